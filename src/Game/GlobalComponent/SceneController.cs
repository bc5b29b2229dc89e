/*
 * Manages the scene sequence at startup and on restart through a single instance. A static hook
 * loads StaticScene additively after the first scene loads. Awake shows a temporary camera and the
 * loading panel. Start then runs the PerformanceDetecting scene until the performance flag is set,
 * loads Game if it is missing, makes it the active scene and hides the loading UI. RestartGame
 * unloads Game and ShopRoom and loads Game again behind the same panel. The static fields carry
 * scene handles, the current async operation and the panel across these calls.
 */
using Game.GlobalComponent.Quality;
using System.Collections;
using Tools.Extensions.AdvancedCoroutines;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.GlobalComponent
{
    public class SceneController : MonoBehaviour
    {
        public GameObject LoadingCanvasPrefab;
        public GameObject TemporaryCamera;
        private static SceneController instance;

        private static WaitingPanelController waitPanel;
        private GameObject LoadingCanvasInstance;

        private static AsyncOperation sceneLoadingOperation;

        private static Scene staticScene;
        private static Scene gameScene;

        private static bool wasInitialised;

        /// <summary>
        /// Runs once after the first scene loads. It only starts the StaticScene load and stores
        /// the operation; nothing here waits on it.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        public static void OnAfterFirstSceneLoad()
        {
            if (staticScene.isLoaded)
            {
                return;
            }

            Debug.Log(BaseProfile.ResolveValue<bool>(nameof(SystemSettingsList.PerformanceDetected)));

            sceneLoadingOperation = SceneManager.LoadSceneAsync("StaticScene", LoadSceneMode.Additive);
        }

        private void Awake()
        {
            // -- If there is no instance of this GameObject, set it to this object.
            if (instance == null)
            {
                instance = this;
            }
            // -- If there already exists an instance, destroy this script.
            else if (instance != this)
            {
                Destroy(this);
                return;
            }

            // A finished operation is cleared; one still running is left in place.
            if (sceneLoadingOperation != null && sceneLoadingOperation.isDone)
            {
                sceneLoadingOperation = null;
            }

            // A scene that is not loaded yet yields a handle whose isLoaded is false, and Start
            // branches on that for Game.
            gameScene = SceneManager.GetSceneByName("Game");
            staticScene = SceneManager.GetSceneByName("StaticScene");


            TemporaryCamera.SetActive(true);


            LoadingCanvasInstance = Instantiate(LoadingCanvasPrefab, transform);
            waitPanel = LoadingCanvasInstance.GetComponentInChildren<WaitingPanelController>(true);
            waitPanel.PanelWaiting.SetActive(true);
        }

        private IEnumerator Start()
        {
            // Unscaled time is used, so a timeScale of zero does not stall startup.
            yield return new WaitForSecondsRealtime(.5f);

            if (!BaseProfile.ResolveValue<bool>(nameof(SystemSettingsList.PerformanceDetected)))
            {
                // -- Start runnig short testing scene
                RunPerfomanceTestScene();
                // Waits on the field that RunPerfomanceTestScene has just set, which is the same
                // object it returns.
                yield return sceneLoadingOperation;
                
                SceneManager.SetActiveScene(
                    SceneManager.GetSceneByName("PerformanceDetecting"));
                // Polls once per frame until the flag turns true; if it never does, startup stays
                // here.
                while (!BaseProfile.ResolveValue<bool>(nameof(SystemSettingsList.PerformanceDetected)))
                {
                    yield return null;
                }
                SceneManager.UnloadSceneAsync("PerformanceDetecting");
            }

            
            if (!gameScene.isLoaded)
            {
                // -- Then start running the game scene
                yield return RunGameScene();

                // The handle cached in Awake was taken before Game was loaded, so it is fetched
                // again before activation.
                gameScene = SceneManager.GetSceneByName("Game");
                SceneManager.SetActiveScene(gameScene);
            }

            TemporaryCamera.SetActive(false);
            
            // -- Every subscription on SceneLoaded calls in one frame
            yield return null;
            SectorManager.Instance.ResetDynamicWorldCenter();

            LoadingCanvasInstance.GetComponentInChildren<PrivacyViewController>(true).enabled = true;

            // -- Finaly disable loading window
            waitPanel.PanelWaiting.SetActive(false);
        }

        private static AsyncOperation RunPerfomanceTestScene()
        {
            // Game is unloaded first, so the test scene runs without it.
            if (gameScene.isLoaded)
 {
                SceneManager.UnloadSceneAsync(gameScene);
            }
            
            sceneLoadingOperation = SceneManager.LoadSceneAsync("PerformanceDetecting", LoadSceneMode.Additive);
            sceneLoadingOperation.allowSceneActivation = true;

            return sceneLoadingOperation;
        }

        public static AsyncOperation RunGameScene()
        {
            sceneLoadingOperation = SceneManager.LoadSceneAsync("Game", LoadSceneMode.Additive);
            sceneLoadingOperation.allowSceneActivation = true;

            return sceneLoadingOperation;
        }

        /// <summary>
        /// Relies on Awake having set instance; before that, every instance access here throws.
        /// </summary>
        public static void RestartGame(MenuPanelManager panel)
        {
            panel.ResetSaves();
            instance.TemporaryCamera.SetActive(true);

            // This Game unload is kept as the current operation. The ShopRoom unload below starts
            // as soon as the chain is built, so both unloads run at the same time and are then
            // awaited one after the other.
            sceneLoadingOperation = SceneManager.UnloadSceneAsync("Game");
            
            instance.StartCoroutine(ShowPanelWhile(instance.
                WaitForLoading(SceneManager.UnloadSceneAsync("ShopRoom"))
                .Then(instance.WaitForLoading(sceneLoadingOperation))
                .Then(WaitForGameScene())
                .Then(() =>
                {
                    // Fetched again because the earlier handle referred to the Game scene that was
                    // just unloaded.
                    gameScene = SceneManager.GetSceneByName("Game");
                    SceneManager.SetActiveScene(gameScene);
                    instance.TemporaryCamera.SetActive(false);
                })));
        }

        private static IEnumerator WaitForGameScene()
        {
            yield return RunGameScene();
        }

        IEnumerator WaitForLoading(AsyncOperation loading)
        {
            // One frame passes before the operation is awaited.
            yield return null;
            yield return loading;
        }

        private static IEnumerator ShowPanelWhile(IEnumerator waiter)
        {
            waitPanel.PanelWaiting.SetActive(true);
            // Yielding a nested IEnumerator in a Unity coroutine runs it to the end, so the panel
            // stays visible for the whole restart chain.
            yield return waiter;
            waitPanel.PanelWaiting.SetActive(false);
        }
    }
}

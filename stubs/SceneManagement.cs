// Stand-in for the Unity engine's scene loading (UnityEngine.SceneManagement): scenes hold no content; not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement;

/// <summary>
/// Only Additive exists here, while Unity also has Single, which unloads the open scenes first.
/// </summary>
public enum LoadSceneMode { Additive }

internal class SceneData
{
    public string name;
    public bool loaded;
}

public struct Scene
{
    internal SceneData data;
    public string name => data?.name;
    public bool isLoaded => data?.loaded == true;
}

public static class SceneManager
{
    private static readonly List<SceneData> scenes = new List<SceneData>();
    private static SceneData active;

    public static event Action<Scene, LoadSceneMode> sceneLoaded;

    /// <summary>
    /// Any name loads here, as an empty scene, unlike Unity, which needs the scene to be in the
    /// build settings.
    /// </summary>
    public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
    {
        var scene = new SceneData { name = sceneName };
        scenes.Add(scene);
        return StandInHost.Schedule(() =>
        {
            scene.loaded = true;
            sceneLoaded?.Invoke(new Scene { data = scene }, mode);
        });
    }

    public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

    // As in the engine, a scene that is not loaded gives no operation.
    public static AsyncOperation UnloadSceneAsync(Scene scene) => !scene.isLoaded ? null : StandInHost.Schedule(() =>
    {
        scene.data.loaded = false;
        scenes.Remove(scene.data);
        if (active == scene.data) active = scenes.FirstOrDefault(other => other.loaded);
    });

    public static Scene GetSceneByName(string name) => new Scene { data = scenes.FirstOrDefault(scene => scene.name == name) };
    public static Scene GetActiveScene() => new Scene { data = active };

    public static bool SetActiveScene(Scene scene)
    {
        if (scene.isLoaded) active = scene.data;
        return scene.isLoaded;
    }

    internal static void Clear()
    {
        scenes.ForEach(scene => scene.loaded = false);
        scenes.Clear();
        active = null;
        sceneLoaded = null;
    }
}

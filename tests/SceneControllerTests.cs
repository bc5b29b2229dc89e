/// <summary>
/// Drives SceneController through whole frames and checks the scenes it loads, unloads and
/// activates, along with its temporary camera, waiting panel and player placement. Launch runs with
/// and without a stored PerformanceDetected key. Restart is sampled frame by frame so the panel
/// covering the reload can be seen mid-way. A last check ties the boss AI graph's start state to
/// the XNode node type.
/// </summary>
public class SceneControllerTests : World
{
    private static bool PanelShown(SceneController loader) =>
        loader.gameObject.GetComponentInChildren<WaitingPanelController>(true).PanelWaiting.activeSelf;

    private static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

    /// <summary>
    /// World's constructor clears the host before each case, so the key exists only when
    /// detectedBefore is true.
    /// </summary>
    [Theory, InlineData(false), InlineData(true)]
    public void LaunchOpensGameAfterThePerformanceSceneOnlyWhileNothingIsStored(bool detectedBefore)
    {
        if (detectedBefore) PlayerPrefs.SetInt("PerformanceDetected", 1);
        Player(new Vector3(3, 0, 0));
        var loader = Loader();
        // The second loader must lose its SceneController component while its GameObject survives,
        // as the final assert checks.
        var duplicate = Loader();

        var active = Watch(40, () => SceneManager.GetActiveScene().name);

        Assert.Equal(!detectedBefore, active.Contains("PerformanceDetecting"));
        Assert.Equal("Game", active.Last());
        Assert.True(Loaded("StaticScene") && !Loaded("PerformanceDetecting"));
        Assert.False(loader.TemporaryCamera.activeSelf || PanelShown(loader));
        Assert.Equal(new Vector3(3, 0, 0), SectorManager.Instance.DynamicWorldCenter);
        Assert.True(loader.gameObject.GetComponentInChildren<PrivacyViewController>(true).enabled);
        Assert.True(duplicate.gameObject && duplicate.gameObject.GetComponent<SceneController>() == null);
    }

    [Fact]
    public void RestartClearsSavesAndReloadsGameBehindThePanel()
    {
        Player(Vector3.zero);
        var loader = Loader();
        SceneManager.LoadSceneAsync("ShopRoom", LoadSceneMode.Additive);
        Run(2);

        SceneController.RestartGame(new GameObject("Menu").AddComponent<MenuPanelManager>());
        var states = Watch(20, () => (Loaded("Game"), PanelShown(loader), loader.TemporaryCamera.activeSelf));

        Assert.False(PlayerPrefs.HasKey("PerformanceDetected") || Loaded("ShopRoom"));
        // Some sampled frame must show Game unloaded while the panel and temporary camera both
        // cover the reload.
        Assert.Contains((false, true, true), states);
        Assert.Equal((true, false, false), states.Last());
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BossGraphAssetHoldsItsStartState()
    {
        var graph = ScriptableObject.CreateInstance<Game.Mission.Boss.AI.AIGraph>();
        graph.m_StartState = ScriptableObject.CreateInstance<Game.Mission.Boss.AI.State>();

        Assert.IsAssignableFrom<XNode.Node>(graph.m_StartState);
    }
}

// Does the engine's part and drives each job once; SceneObjects is shared with the tests.
using System;
using System.Linq;
using Game.Character.CharacterController;
using Game.Effects;
using Game.EventScheduling;
using Game.GlobalComponent;
using Game.GlobalComponent.Quality;
using Game.Mission.Boss.AI;
using Game.Weapons;
using UnityEngine;
using UnityEngine.SceneManagement;
using static SceneObjects;

// The player stands at (5, 0, 0), so Player puts its camera at (5, 1.5, 0) and its muzzle at (5,
// 1.5, 0.5), both facing +z.
var spawn = new Vector3(5, 0, 0);
var weapon = Player(spawn);
var (owner, cone, loader) = (weapon.WeaponOwner, weapon.Muzzle.GetComponent<ConeCollisionChecker>(), Loader());
// This handler is added after the one Loader adds, so for every scene the PerformanceDetected key
// is already written when this line prints.
SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine($"  {scene.name} loaded");
// The key string has to match nameof(SystemSettingsList.PerformanceDetected) used by Loader. The
// panel is looked up under the loader's own object, inactive children included. The scene name
// prints blank while no scene is active.
void Show(string step) => Console.WriteLine($"{step}: active scene {SceneManager.GetActiveScene().name}, ShopRoom loaded {SceneManager.GetSceneByName("ShopRoom").isLoaded}, panel "
    + $"{loader.gameObject.GetComponentInChildren<WaitingPanelController>(true).PanelWaiting.activeSelf}, temporary camera {loader.TemporaryCamera.activeSelf}, saves {PlayerPrefs.HasKey("PerformanceDetected")}");

// Two seconds is 32 frames of 1/16 s. The first frame also runs every method marked
// RuntimeInitializeOnLoadMethod, and each frame runs Start on behaviours that have woken but not
// yet started.
Run(2);
Show("Launched");
// The centre stays (0, 0, 0) unless ResetDynamicWorldCenter has run, which would copy the player's
// position, (5, 0, 0).
Console.WriteLine($"  world centre {SectorManager.Instance.DynamicWorldCenter}, privacy view {loader.gameObject.GetComponentInChildren<PrivacyViewController>(true).enabled}");

// FarTarget is 9.5 units ahead of the muzzle on its axis, inside the default cone of 15 units and
// 30 degrees.
var far = Target("FarTarget", spawn + new Vector3(0, 1.5f, 10));
weapon.ModeContext.Attack(owner, cone, weapon.Damage);
// Index 0 is the EnergyProjectile prefab, which Player leaves active. FindObjectsOfType lists
// objects in the order they were made, so the first copy made after it sits at index 1.
var shot = UnityEngine.Object.FindObjectsOfType<Projectile>()[1];
Console.WriteLine($"Energy shot: projectile at {shot.transform.position}, velocity {shot.GetComponent<Rigidbody>().velocity}, owner {shot.Owner.name}, damage {shot.ProjectileDamage}; FarTarget health {far.Health}");
Run(1);
// NearTarget is only 0.7 units ahead of the muzzle.
var near = Target("NearTarget", spawn + new Vector3(0, 1.5f, 1.2f));
weapon.ModeContext.Attack(owner, cone, weapon.Damage);
// As with projectiles, index 0 is the Explosion prefab made in Player.
Console.WriteLine($"Near shot: explosion at {UnityEngine.Object.FindObjectsOfType<ExplosionBase>()[1].transform.position}; health NearTarget {near.Health}, FarTarget {far.Health}, player {owner.Health}");

weapon.ModeContext.SubscribeOnModeSwitch(mode => Console.WriteLine($"Mode {mode}: {weapon.ModeContext.CurrentStrategy.GetType().Name}"));
weapon.ModeContext.SetMode(1);
weapon.ModeContext.Attack(owner, cone, 1);
// The test and the print come first and Run(1) follows each body, so this prints nine times, at
// 3.00 s through 11.00 s, after the earlier 2 + 1 seconds.
for (int second = 0; second < 9; second++, Run(1))
    Console.WriteLine($"  {Time.time:F2}s: energy {weapon.EnergyCurrent}, flame {weapon.VfxContainer.gameObject.activeSelf}; health NearTarget {near.Health}, FarTarget {far.Health}, player {owner.Health}");

// The load completes two frames after it is asked for, so Run(0.25), which is four frames,
// finishes it and fires the sceneLoaded handlers.
SceneManager.LoadSceneAsync("ShopRoom", LoadSceneMode.Additive);
Run(0.25f);
SceneController.RestartGame(new GameObject("Menu").AddComponent<MenuPanelManager>());
// This runs two frames, enough for a scene operation asked for inside the RestartGame call itself
// to complete before the Restarting print.
Run(0.125f);
Show("Restarting");
Run(1);
Show("Restarted");

var graph = ScriptableObject.CreateInstance<AIGraph>();
graph.m_StartState = ScriptableObject.CreateInstance<State>();
Console.WriteLine($"Boss AI graph: {graph}, start state {graph.m_StartState}");

/// <summary>
/// Builds the player, the managers, targets and the loader, and advances the world in fixed frames.
/// </summary>
public static class SceneObjects
{
    /// <summary>
    /// A sixteenth is exact in binary, so 16 frames add up to exactly one second and Time.time
    /// stays on whole values.
    /// </summary>
    public const float FrameTime = 1 / 16f;

    public static void Run(float seconds)
    {
        // This runs ceil(seconds / FrameTime) frames: Run(1) runs 16, Run(0.1) runs 2 and Run(0)
        // runs none.
        for (float time = 0; time < seconds; time += FrameTime) StandInHost.RunFrame(FrameTime);
    }

    // The loader wakes once the scene's fields are set, as when its scene opens.
    public static SceneController Loader()
    {
        var canvas = new GameObject("LoadingCanvas");
        var panel = Make("PanelWaiting", Vector3.zero, canvas);
        panel.SetActive(false);
        // Show searches for these components under the loader's object, not on this canvas.
        canvas.AddComponent<WaitingPanelController>().PanelWaiting = panel;
        canvas.AddComponent<PrivacyViewController>().enabled = false;
        var loader = new GameObject("Loader");
        // AddComponent on an inactive object skips Awake, and SetActive(true) below calls it only
        // after both fields are set.
        loader.SetActive(false);
        var controller = loader.AddComponent<SceneController>();
        (controller.LoadingCanvasPrefab, controller.TemporaryCamera) = (canvas, new GameObject("TemporaryCamera"));
        loader.SetActive(true);
        // The PerformanceDetecting scene's content is not written; this stores its finding as it would.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            // The stored 1 reads back as true through BaseProfile.ResolveValue<bool>.
            if (scene.name == "PerformanceDetecting") PlayerPrefs.SetInt(nameof(SystemSettingsList.PerformanceDetected), 1);
        };
        return controller;
    }

    // The managers, and a player with a weapon in mode 0, looking along +z.
    public static PersonalWeapon Player(Vector3 position)
    {
        // The player is itself a Target, with a collider of radius 0.5, a rigid body and 100
        // health at the spawn point.
        var player = Target("Player", position).gameObject;
        var managers = new GameObject("Managers");
        // The managers' object is active, so each Awake runs inside AddComponent and sets its
        // Instance at once.
        managers.AddComponent<PoolManager>();
        managers.AddComponent<Scheduler>();
        managers.AddComponent<SectorManager>();
        managers.AddComponent<TargetManager>().Camera = Make("Camera", new Vector3(0, 1.5f, 0), player).AddComponent<Camera>();
        var muzzle = Make("Muzzle", new Vector3(0, 1.5f, 0.5f), player);
        muzzle.AddComponent<ConeCollisionChecker>();
        var vfx = Make("FlameVfx", Vector3.zero, muzzle);
        vfx.SetActive(false);

        var projectile = new GameObject("EnergyProjectile");
        projectile.AddComponent<Rigidbody>();
        // The projectile and explosion prefabs stay active in the world, so FindObjectsOfType
        // returns them too.
        projectile.AddComponent<Projectile>().ExplosionPrefab = new GameObject("Explosion");
        projectile.GetComponent<Projectile>().ExplosionPrefab.AddComponent<ExplosionBase>();

        // Awake runs inside AddComponent, so ModeContext and its strategies exist before the
        // fields below are assigned.
        var weapon = player.AddComponent<PersonalWeapon>();
        (weapon.WeaponOwner, weapon.Projectile, weapon.Muzzle, weapon.VfxContainer) = (player.GetComponent<HitEntity>(), projectile, muzzle.transform, vfx.transform);
        weapon.WeaponEffectVisualPrefab = new GameObject("FireView");
        weapon.WeaponEffectVisualPrefab.AddComponent<FireViewController>();
        weapon.EnergyCurrent = 2;
        player.AddComponent<PlayerManager>().WeaponController = player.AddComponent<WeaponController>();
        player.GetComponent<WeaponController>().CurrentWeapon = weapon;
        return weapon;
    }

    public static HitEntity Target(string name, Vector3 position)
    {
        var target = Make(name, position, null);
        target.AddComponent<Collider>();
        target.AddComponent<Rigidbody>();
        return target.AddComponent<HitEntity>();
    }

    private static GameObject Make(string name, Vector3 offset, GameObject parent)
    {
        var made = new GameObject(name);
        // The offset is added to the parent's world position with no rotation. The object is
        // placed before it is parented, and SetParent keeps that place. With no parent, or with a
        // destroyed one, the offset is the world position.
        made.transform.position = (parent ? parent.transform.position : Vector3.zero) + offset;
        made.transform.SetParent(parent ? parent.transform : null);
        return made;
    }
}

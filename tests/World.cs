/*
 * Shared imports plus the base every test class derives from, which resets StandInHost per test
 * and samples state frame by frame.
 */
global using System.Collections.Generic;
global using System.Linq;
global using Game.Character.CharacterController;
global using Game.EventScheduling;
global using Game.GlobalComponent;
global using Game.Weapons;
global using UnityEngine;
global using UnityEngine.SceneManagement;
global using Xunit;
global using static SceneObjects;

// The tests share one stand-in world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World
{
    protected World() => StandInHost.Clear();

    /// <summary>
    /// Runs one FrameTime frame before each sample, so the list holds exactly frames values.
    /// </summary>
    protected static List<T> Watch<T>(int frames, System.Func<T> observe) =>
        Enumerable.Range(0, frames).Select(frame => { StandInHost.RunFrame(FrameTime); return observe(); }).ToList();
}

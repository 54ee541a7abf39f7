using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the game's scene afresh; the engine's state is shared, so the tests run one at a time.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly Scene Scene;

    protected GameTest()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(7);
        Scene = Scene.Build();
    }

    public void Dispose() => Engine.Reset();

    protected static void Run(float seconds) => Program.Run(seconds);

    protected void Point(float x, float y) => Program.Glide(Scene.Camera, new Vector3(x, y));

    /// <summary>The jar standing in a sector, counted from 0; sector i stands at x = -6 + 4i.</summary>
    protected GameObject Jar(int sector) => Scene.Sectors[sector].occupyingObject;

    /// <summary>A part of an object by its name, active or not.</summary>
    protected static T Part<T>(GameObject owner, string name) where T : Component =>
        Array.Find(owner.transform.GetComponentsInChildren<T>(true), c => c.name == name);

    protected TemperatureController Heat(int sector) => Jar(sector).GetComponent<TemperatureController>();
}

using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in is one static scene, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene and fresh stand-ins.
/// </summary>
public abstract class SceneTest : IDisposable
{
    private static readonly string _shippedConfig = GameCfgFile.FilePath;

    protected SceneTest()
    {
        EngineHost.Reset();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        GameCfgFile.FilePath = _shippedConfig;
        Facebook.instance = new Facebook();
        OnlineGameService.OpenFeint = new OnlineGameService("OpenFeint");
        OnlineGameService.The9GameZone = new OnlineGameService("The9 GameZone");
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
    }

    /// <summary>
    /// Adds the component to a new object, which wakes once the settings are in.
    /// </summary>
    protected static T Add<T>(Action<T> settings = null) where T : Component
    {
        GameObject gameObject = new GameObject(typeof(T).Name);
        gameObject.SetActive(false);
        T component = gameObject.AddComponent<T>();
        if (settings != null) settings(component);
        gameObject.SetActive(true);
        return component;
    }

    protected static void Run(float seconds)
    {
        for (float time = 0.0f; time < seconds - 0.001f; time += 0.02f) EngineHost.Frame(0.02f);
    }

    /// <summary>
    /// Runs frames in real time, for what waits on the network or on a stopwatch.
    /// </summary>
    protected static void RunUntil(Func<bool> condition, double timeout = 10.0)
    {
        Stopwatch stopwatch = Stopwatch.StartNew();
        while (!condition())
        {
            if (stopwatch.Elapsed.TotalSeconds > timeout) return;
            EngineHost.Frame(0.02f);
            Thread.Sleep(5);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a new engine (the stand-in keeps static state), PlayerPrefs in a fresh
/// folder, and the game's own static state cleared, as a new start of the game would have it.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string Dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> Log = new List<string>();

    protected EngineTest()
    {
        EngineHost.Reset();
        Directory.CreateDirectory(Dir);
        EngineHost.PlayerPrefsPath = Path.Combine(Dir, "prefs.json");
        MainController.QualityChangedListeners = new List<MainController.OnQualityChangedCall>();
        Spy.Storage.Clear();
        typeof(Spy).GetField("Listener", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Efir.Listeners = null;
        DairyView.jurnalMessages.Clear();
        Grid.Reset();
        Application.logMessageReceived += (m, s, t) => Log.Add(t + ": " + m);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }

    /// <summary>A new object in the scene, under parent if given.</summary>
    protected static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    protected static T Make<T>(string name, GameObject parent = null) where T : Component
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>Runs frames until done() or the time is out (servers answer in real time).</summary>
    protected static bool Until(Func<bool> done, double seconds = 20)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < seconds)
        {
            EngineHost.Step();
            Thread.Sleep(2);
        }
        return done();
    }

    /// <summary>A loopback port nothing listens on.</summary>
    internal static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    protected static PointerEventData Pointer()
    {
        return new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
    }

    protected static void Click(GameObject go)
    {
        ExecuteEvents.Execute(go, Pointer(), ExecuteEvents.pointerClickHandler);
    }
}

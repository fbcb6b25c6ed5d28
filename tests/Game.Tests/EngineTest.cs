using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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

    protected static PointerEventData Pointer()
    {
        return new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
    }

    protected static void Click(GameObject go)
    {
        ExecuteEvents.Execute(go, Pointer(), ExecuteEvents.pointerClickHandler);
    }
}

/*
 * The start: plays the host's part for the game's scripts, as Unity would. It registers the levels
 * "Start" and "Main" (Scenes.cs), loads "Start", runs
 * frames and takes host input lines from standard input:
 *   type <object> <text>   types the text into the named input field
 *   click <object>         clicks the named object (button, toggle, ...)
 *   key <KeyCode>          presses a key (Space, Return, A, ...)
 *   wait <seconds>         lets time pass
 *   quit                   quits the game
 * After each line it prints what the screen shows: active objects and their texts.
 * Usage: Example [portal server url] [PlayerPrefs file]
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length > 0) Scenes.ServerUrl = args[0];
        if (args.Length > 1) EngineHost.PlayerPrefsPath = args[1];
        Scenes.Register();
        Application.LoadLevel("Start");
        Step();
        for (int i = 0; i < 600 && !LoginShown() && User().Length == 0; i++) Step();
        Run(1f);
        Print();

        string line;
        while (!EngineHost.HasQuit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            GameObject target = words.Length > 1 ? Find(words[1]) : null;
            switch (words[0])
            {
                case "type":
                    InputField field = target != null ? target.GetComponent<InputField>() : null;
                    if (field != null) field.text = words.Length > 2 ? words[2] : string.Empty;
                    else Console.WriteLine("no input field " + (words.Length > 1 ? words[1] : ""));
                    break;
                case "click":
                    if (target != null) ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                    else Console.WriteLine("no object " + (words.Length > 1 ? words[1] : ""));
                    break;
                case "key":
                    EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    break;
                case "wait":
                    Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("commands: type <object> <text> | click <object> | key <KeyCode> | wait <seconds> | quit");
                    continue;
            }
            Run(1f);
            Print();
        }
        if (!EngineHost.HasQuit) Application.Quit();
        return 0;
    }

    // Frames run in real time, so that answers from the server arrive as they would in the game.
    static void Step()
    {
        EngineHost.Step(1f / 30f);
        System.Threading.Thread.Sleep(33);
    }

    static void Run(float seconds)
    {
        for (int i = 0; i < seconds * 30 && !EngineHost.HasQuit; i++) Step();
    }

    static bool LoginShown()
    {
        AuthorizationView view = UnityEngine.Object.FindObjectOfType<AuthorizationView>();
        return view != null && view.authorizationPanel.gameObject.activeInHierarchy;
    }

    /// <summary>The logged-in user ("" before login).</summary>
    static string User()
    {
        AuthorizationController auth = UnityEngine.Object.FindObjectOfType<AuthorizationController>();
        return auth != null ? auth.UserKey : string.Empty;
    }

    static GameObject Find(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
    }

    // ------------------------------------------------------------------ what the screen shows

    static int printed;

    static void Print()
    {
        Console.WriteLine("--- screen, " + Time.time.ToString("F1") + " s ---");
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
            Print(t, 0);
        foreach (string url in EngineHost.OpenedUrls.Skip(printed)) Console.WriteLine("(opened " + url + ")");
        string user = User();
        if (user.Length > 0) Console.WriteLine("(logged in as " + user + ")");
        printed = EngineHost.OpenedUrls.Count;
    }

    static void Print(Transform t, int depth)
    {
        if (!t.gameObject.activeSelf) return;
        string shown = Shown(t.gameObject);
        if (shown != null) Console.WriteLine(new string(' ', depth * 2) + t.name + shown);
        foreach (Transform child in t) Print(child, shown != null ? depth + 1 : depth);
    }

    static string Shown(GameObject go)
    {
        InputField field = go.GetComponent<InputField>();
        if (field != null) return ": [" + field.text + "]";
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null) return toggle.isOn ? ": [x]" : ": [ ]";
        if (go.GetComponent<Button>() != null) return ": (button)";
        Text text = go.GetComponent<Text>();
        if (text != null && text.enabled && text.text.Length > 0 && text.color.a > 0) return ": " + text.text;
        Image image = go.GetComponent<Image>();
        if (image != null && image.enabled && image.color.a > 0.01f) return image.color.a < 0.99f ? " (alpha " + image.color.a.ToString("F2") + ")" : string.Empty;
        return null;
    }
}

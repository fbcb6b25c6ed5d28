/*
 * Tests login, logout, the activity log, collections loaded from the server and the DEBUG actions,
 * against a real `PortalServer` process. Each test instance starts its own server in `Dir` with
 * user demo/demo. Each test builds a minimal login scene with `BuildScene`, starts it with
 * `Launch`, drives the UI through `Click`, and then waits with `Until` for scene state or server
 * output. Server output lines have the form "METHOD path user -> status body", with "-" as the
 * user before login. Assertions match that text exactly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Log in, log out, the activity log and the collections from the server and the DEBUG server actions,
/// against the portal server stand-in started as a process on a free loopback port.
/// </summary>
public class PortalTests : EngineTest, IDisposable
{
    readonly PortalServer server;
    AuthorizationView view;
    AuthorizationController auth;
    AudioController audio;
    LocationCollectionsManager collections;
    CommonData data;
    MessagesView messages;

    /// <summary>
    /// The server is started in the constructor, so every test begins with a fresh server and users
    /// file.
    /// </summary>
    public PortalTests() { server = new PortalServer(Dir); }

    /// <summary>
    /// Kills the server before the base teardown runs.
    /// </summary>
    public new void Dispose()
    {
        server.Dispose();
        base.Dispose();
    }

    /// <summary>The login objects of the Main scene and the listeners of the login.</summary>
    void BuildScene(string url)
    {
        var events = Make<EventSystem>("EventSystem");
        auth = Make<AuthorizationController>("AuthorizationController");
        auth.serverUrl = url;
        var http = Make("HttpManager");
        http.AddComponent<HttpWWWController>();
        http.AddComponent<HttpManager>();
        Make<Spy>("Spy");

        view = Make<AuthorizationView>("AuthorizationView");
        // The login controls are children of `authorizationPanel`; the tests check its active
        // state to tell whether login is still being asked for.
        view.authorizationPanel = Make("Panel", view.gameObject, false).AddComponent<Image>();
        view.loginField = Make<InputField>("Login", view.authorizationPanel.gameObject);
        view.passwordField = Make<InputField>("Password", view.authorizationPanel.gameObject);
        view.rememberParams = Make<Toggle>("Remember", view.authorizationPanel.gameObject);
        view.loginButton = Make<Button>("LoginButton", view.authorizationPanel.gameObject);
        view.loginButton.onClick.AddListener(view.Login);
        view.registerButton = Make<Button>("RegisterButton", view.authorizationPanel.gameObject);
        view.registerButton.onClick.AddListener(view.Register);
        view.errorPanel = Make("Error", view.gameObject, false).AddComponent<Image>();
        view.errorText = Make<Text>("ErrorText", view.errorPanel.gameObject);
        Make<Button>("CloseError", view.errorPanel.gameObject).onClick.AddListener(view.CloseError);
        events.firstSelectedGameObject = view.loginField.gameObject;

        var sound = Make("AudioController");
        sound.AddComponent<AudioSource>();
        audio = sound.AddComponent<AudioController>();
        data = Make<CommonData>("CommonData");
        // One group with two items, with `maxCount` 2 and 1. The collections test expects their
        // counts to be 1 and 1 after a reload.
        data.collections = new List<CollectionGroup> { new CollectionGroup { name = "Минералы", items = new List<CollectionItem> {
            new CollectionItem { name = "Базальт", maxCount = 2 }, new CollectionItem { name = "Андезит", maxCount = 1 } } } };
        collections = Make<LocationCollectionsManager>("LocationCollectionsManager");
        messages = Make<MessagesView>("MessagesView");
        messages.messagePanel = Make("MessagePanel", messages.gameObject, false);
        messages.text = Make<Text>("Text", messages.messagePanel);
    }

    /// <summary>The Main scene after the logos: StartLogoShow hands over to StartAuthorize.</summary>
    void Launch(string url = null)
    {
        // A null url means the test server. The failure tests pass a free port that nothing
        // listens on, so every request fails to connect.
        BuildScene(url ?? server.Url);
        // Runs one engine step before `StartAuthorize`, as the Main scene does after the logos.
        EngineHost.Step();
        auth.StartAuthorize();
    }

    /// <summary>A new start of the game: new engine and scene, same PlayerPrefs file, same server.</summary>
    void Restart()
    {
        EngineHost.Reset();
        // Subscribes again after the reset so the new start's log messages still land in `Log`.
        Application.logMessageReceived += (m, s, t) => Log.Add(t + ": " + m);
        Launch();
    }

    void LogIn(string login, string password, bool remember = false)
    {
        view.loginField.text = login;
        view.passwordField.text = password;
        view.rememberParams.isOn = remember;
        // The click reaches `view.Login` through the listener added in `BuildScene`.
        Click(view.loginButton.gameObject);
    }

    void LogInAsDemo()
    {
        LogIn("demo", "demo");
        Assert.True(Until(() => auth.UserKey == "demo"));
    }

    /// <summary>Waits until the server has printed each line expected.</summary>
    void Received(params string[] expected)
    {
        // On failure, the message dumps every server line to show what did arrive.
        Assert.True(Until(() => expected.All(e => server.Lines.Contains(e))), string.Join("\n", server.Lines));
    }

    /// <summary>Waits until the server has taken a POST /general from demo whose body holds each part.</summary>
    void ReceivedGeneral(params string[] parts)
    {
        // Only requests made as demo count; `parts.All(l.Contains)` requires every part to appear
        // in that one line's body.
        Assert.True(Until(() => server.Lines.Any(l => l.StartsWith("POST /general demo -> 200 {") && parts.All(l.Contains))), string.Join("\n", server.Lines));
    }

    const string Rescue = "eb80ff1c4a8c90b59f45f20023f637f6"; // FSH of "Спасение"

    [Fact]
    public void Login_sets_the_user_and_tells_the_listeners()
    {
        // The music volume is stored per login under "music_volume" plus the login, so 0.3 must be
        // applied only after demo logs in.
        PlayerPrefs.SetFloat("music_volumedemo", 0.3f);
        PlayerPrefs.SetInt("demo", 1);
        Launch();
        Assert.True(view.authorizationPanel.gameObject.activeSelf);
        Spy.Inform(Spy.Act.SystemStart, "SystemInfo:"); // before login, as MainController.Start sends it
        // The act is sent before login, so the server logs its user as "-".
        Assert.True(Until(() => server.Lines.Any(l => l.StartsWith("POST /general - -> 200 {") && l.Contains("SystemStart"))));
        Click(view.registerButton.gameObject);
        // Register makes no server request; it only opens the sign-up page, which the engine host
        // records in `OpenedUrls`.
        Assert.Equal(new[] { "https://www.learning-portal.example/auth/signup.html" }, EngineHost.OpenedUrls);

        // Captured before login; a later change of `selectedCollectionGroup` shows the collections
        // were loaded from the server.
        CollectionGroup unloaded = collections.selectedCollectionGroup;
        LogInAsDemo();
        Assert.False(view.authorizationPanel.gameObject.activeSelf);
        Assert.Equal(0.3f, audio.MusicVolume);
        ReceivedGeneral("\"Act\" : \"LogOn\"", "\"UserLogin\":\"demo\"");
        Assert.True(Until(() => collections.selectedCollectionGroup != unloaded));
        Assert.Contains("GET /actions?from=0 demo -> 200", server.Lines);

        // A Space press followed by one step resets the "demo" pref, set to 1 above, to 0.
        EngineHost.PressKey(KeyCode.Space);
        EngineHost.Step();
        Assert.Equal(0, PlayerPrefs.GetInt("demo"));
    }

    [Theory]
    [InlineData("demo", "wrong", false, "Неверный логин или пароль")]
    [InlineData("demo", "demo", true, "Нет связи с сервером")]
    [InlineData("", "demo", false, null)]
    [InlineData("demo", "", false, null)]
    public void Login_that_fails_shows_the_error_and_an_empty_field_sends_nothing(string login, string password, bool unreachable, string error)
    {
        // With an empty login or password, the case expects no error text and no request; the
        // wrong password and the unreachable server each have their own message.
        Launch(unreachable ? "http://127.0.0.1:" + FreePort() : null);
        LogIn(login, password);
        if (error == null)
        {
            // The server's first line is its startup line, so any further line means a request was
            // sent; the 0.5 s timeout keeps this negative check short.
            Assert.False(Until(() => server.Lines.Length > 1 || view.errorPanel.gameObject.activeSelf, 0.5));
        }
        else
        {
            Assert.True(Until(() => view.errorPanel.gameObject.activeSelf));
            Assert.Equal(error, view.errorText.text);
            Click(view.errorPanel.transform.Find("CloseError").gameObject);
            Assert.False(view.errorPanel.gameObject.activeSelf);
        }
        // A failed or skipped login leaves `UserKey` empty and the login panel shown.
        Assert.Equal("", auth.UserKey);
        Assert.True(view.authorizationPanel.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Remember_me_decides_whether_the_next_start_logs_in_by_itself(bool remember)
    {
        Launch();
        LogIn("demo", "demo", remember);
        Assert.True(Until(() => auth.UserKey == "demo"));

        Restart();
        // `Until` returns whether the condition came true. The wait is 10 s when a login is
        // expected and only 0.5 s when none should happen.
        Assert.Equal(remember, Until(() => auth.UserKey == "demo", remember ? 10 : 0.5));
        // The login panel stays hidden only when the remembered login ran by itself.
        Assert.Equal(!remember, view.authorizationPanel.gameObject.activeSelf);
    }

    [Fact]
    public void Spy_acts_reach_the_server_as_SendAct_builds_them()
    {
        Launch();
        LogInAsDemo();
        Spy.Inform(Spy.Act.MissionStart, "Спасение", "2000");
        Spy.Inform(Spy.Act.LocationGo, "Подножье");
        Spy.Inform(Spy.Act.ItemUse, "Базальт");
        Spy.Inform(Spy.Act.ItemApply, "Dirt", "Grass", Spy.Success);
        Spy.Inform(Spy.Act.ItemTake, "Screwdriver", "Capsule");
        // Eighteen `LookInfo` acts whose text holds a newline and a backslash. Below, the test
        // expects them to yield 18 general posts and a `Stat:LookMore30Info:M1` action.
        for (int i = 0; i < 18; i++)
            Spy.Inform(Spy.Act.LookInfo, "Code" + i, "commonText", "строка\nи \\");
        Spy.Inform(Spy.Act.MissionBreak, "Спасение", "2000");
        Spy.Inform(Spy.Act.MissionFinish, "Спасение", "2000");

        // `Received` checks only that each line is present, not their order.
        Received("PUT /mission/" + Rescue + " demo -> 200 {\"status\":1}",
            "PUT /mission/" + Rescue + "/locations/SceneA1 demo -> 200 {\"status\":1}",
            "PUT /mission/" + Rescue + "/items/aeecb085effd3049f72e3922382aec5f demo -> 200 {\"type\":\"ItemUse\"}",
            "PUT /mission/" + Rescue + "/actions/ItemApply:Grass:Dirt:success demo -> 200 {\"action_type\":1}",
            "PUT /mission/" + Rescue + "/actions/Stat:LookMore30Info:M1 demo -> 200 {\"action_type\":1}",
            "PUT /mission/" + Rescue + " demo -> 200 {\"status\":3}",
            "PUT /mission/" + Rescue + " demo -> 200 {\"status\":2}");
        ReceivedGeneral("\"Act\" : \"ItemTake\"", "\"TakeFrom\":\"Capsule\"");
        // The JSON body carries the newline as \n and the backslash as \\; all 18 posts must
        // arrive.
        Assert.True(Until(() => server.Lines.Count(l => l.StartsWith("POST /general demo -> 200") && l.Contains("\"_MessageText\":\"строка\\nи \\\\\"")) == 18));
        Spy.Inform(Spy.Act.MissionStart, "Охота за ДНК", "10000"); // no knife on the caveman, no screwdriver taken
        Spy.Inform(Spy.Act.MissionFinish, "Охота за ДНК", "10000");
        // Paths with "!" before the action name are expected on finishing this mission for the two
        // actions it never saw.
        Assert.True(Until(() => new[] { "ItemApply:Knife:ManAgressive-SN:success", "ItemTake:Screwdriver" }.All(h => server.Lines.Any(l => l.Contains("/actions/!" + h)))));
    }

    [Fact]
    public void A_failed_send_is_only_logged_and_SaveActs_writes_Spy_log()
    {
        // No login happens, and the port has no listener, so the `ItemTake` send fails.
        Launch("http://127.0.0.1:" + FreePort());
        Spy.Inform(Spy.Act.ItemTake, "Screwdriver", "Capsule");
        // The failure must appear only as a plain log message starting "Spy.HttpTransferFailed",
        // with no Error or Exception entries.
        Assert.True(Until(() => Log.Any(l => l.StartsWith("Log: Spy.HttpTransferFailed"))));
        Assert.DoesNotContain(Log, l => l.StartsWith("Error") || l.StartsWith("Exception"));

        string cwd = Directory.GetCurrentDirectory();
        // `SaveActs` writes Spy.log relative to the current directory, so the directory is
        // switched to `Dir` and restored in `finally` even if it throws.
        Directory.SetCurrentDirectory(Dir);
        try { Spy.SaveActs(); }
        finally { Directory.SetCurrentDirectory(cwd); }
        // The act is written as its name and arguments joined by colons.
        Assert.Equal("ItemTake:Screwdriver:Capsule", File.ReadAllLines(Path.Combine(Dir, "Spy.log"))[0]);
    }

    [Fact]
    public void Collections_come_back_from_the_server_after_a_restart()
    {
        Launch();
        CollectionGroup unloaded = collections.selectedCollectionGroup;
        LogInAsDemo();
        Spy.Inform(Spy.Act.ItemCollect, "Базальт", "5");
        Spy.Inform(Spy.Act.ItemCollect, "Андезит", "7");
        Spy.Inform(Spy.Act.TaskCompleted, "M1A1", "Сбор образцов");
        // No mission was started, so the mission segment of each path is empty, giving "//".
        Received("PUT /mission//actions/ItemCollect:Базальт:5 demo -> 200 {\"action_type\":1}",
            "PUT /mission//actions/ItemCollect:Андезит:7 demo -> 200 {\"action_type\":1}",
            "PUT /mission//actions/TaskCompleted:M1A1 demo -> 200 {\"action_type\":1}");
        Assert.True(Until(() => collections.selectedCollectionGroup != unloaded));
        collections.selectedCollectionGroup = data.collections[0];
        Application.Quit();

        Restart();
        unloaded = collections.selectedCollectionGroup;
        LogInAsDemo();
        Assert.True(Until(() => collections.selectedCollectionGroup != unloaded));
        // Each saved entry's id is the number sent with `ItemCollect`, here 5 and 7, and both are
        // marked collected.
        Assert.Equal(new[] { "5 Базальт", "7 Андезит" }, collections.SavedState.Select(s => s.id + " " + s.name + (s.collected ? "" : " not collected")).OrderBy(s => s));
        // After the reload, each item's count is 1, even though the acts carried 5 and 7.
        Assert.Equal(new[] { 1, 1 }, data.collections[0].items.Select(i => i.count));
        Assert.Same(data.collections[0], collections.selectedCollectionGroup);
    }

    [Fact]
    public void Debug_points_from_the_server_and_a_new_session()
    {
        bool restarted = false;
        // `NewWelridexSession` loads the "Start" level; this handler records that and rebuilds the
        // scene, so the old references are replaced.
        EngineHost.RegisterLevel("Start", () => { restarted = true; BuildScene(server.Url); });
        Launch();
        CollectionGroup unloaded = collections.selectedCollectionGroup;
        LogInAsDemo();
        Spy.Inform(Spy.Act.ItemCollect, "Базальт", "5");
        // Three collect acts, one of them repeated; the rating expected below is 2.
        Spy.Inform(Spy.Act.ItemCollect, "Базальт", "5");
        Spy.Inform(Spy.Act.ItemCollect, "Андезит", "7");
        Received("PUT /mission//actions/ItemCollect:Андезит:7 demo -> 200 {\"action_type\":1}");
        DEBUG.GetPlayerRating();
        Assert.True(Until(() => messages.text.text == "Начислено очков: 2"), messages.text.text);

        // Changed just before the session ends, so the value saved to the PlayerPrefs file proves
        // the logoff stored it under demo's key.
        audio.MusicVolume = 0.25f;
        DEBUG.NewWelridexSession();
        Assert.True(Until(() => restarted));
        ReceivedGeneral("\"Act\" : \"LogOff\"", "\"UserLogin\":\"demo\"");
        Assert.Contains("\"music_volumedemo\":0.25", File.ReadAllText(EngineHost.PlayerPrefsPath));

        // Repeats the steps of `Launch` on the rebuilt scene. The login panel must show again, so
        // the new session does not log in by itself.
        EngineHost.Step();
        auth.StartAuthorize();
        Assert.True(view.authorizationPanel.gameObject.activeSelf);
        LogInAsDemo();
        Assert.True(Until(() => collections.selectedCollectionGroup != unloaded));
        // The new session starts with no saved collections, and the rating falls to 0.
        Assert.Empty(collections.SavedState);
        DEBUG.GetPlayerRating();
        Assert.True(Until(() => messages.text.text == "Начислено очков: 0"), messages.text.text);
    }
}

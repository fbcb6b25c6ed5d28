/*
 * The main menu's timeline, mission start and exit, the era and year conversions, and resource
 * loading are tested by building scenes of game components under an inactive root, which Go then
 * switches on. Services builds the shared singletons and Menu adds the timeline menu and
 * everything a mission needs. The tests then call the game's methods and pass engine time with
 * EngineHost.Run, or real time with StepUntil when a loopback Server must answer. Server answers
 * each request on a background thread through a given function and counts hits, so retries and
 * failed downloads can be counted. Results come from singletons, Spy.Storage and PlayerPrefs;
 * NoExceptions checks the log EngineTest collects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Main menu: timeline, mission start, the Grid path, leaving a mission, loading.</summary>
public class MenuTests : EngineTest
{
    /// <summary>
    /// Objects made by UI() without a parent go under root. It stays inactive while a scene is
    /// built, so all components start together when Go switches it on.
    /// </summary>
    GameObject root;

    /// <summary>
    /// The URL points at a loopback port that had no listener when FreePort chose it.
    /// </summary>
    static string Loopback() { return "http://127.0.0.1:" + FreePort(); }

    /// <summary>A loopback server: answers a path with (status, body) after a delay, counts hits.</summary>
    internal sealed class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Each server takes its own URL from a free loopback port when it is constructed.
        /// </summary>
        public readonly string Url = Loopback();
        public int Hits;
        public Server(Func<string, (int, string)> answer, int delayMs = 0)
        {
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    // GetContext blocks until a request comes, and the loop's step closes each
                    // response. Dispose closes the listener, which makes GetContext throw, and the
                    // catch then ends the background thread.
                    for (HttpListenerContext c; (c = listener.GetContext()) != null; c.Response.Close())
                    {
                        // The hit is counted before the delay, so Hits includes requests that are
                        // still waiting to be answered.
                        Interlocked.Increment(ref Hits);
                        Thread.Sleep(delayMs);
                        (c.Response.StatusCode, string body) = answer(c.Request.Url.AbsolutePath);
                        // The answer function gets the request path, for example
                        // "/assets/mission3", and returns the status code and body text; the body
                        // is written as UTF-8.
                        c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }
        public void Dispose() { listener.Close(); }
    }

    /// <summary>A UI object under parent (default: the scene root, inactive while the scene is built).</summary>
    GameObject UI(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // A null parent means root.
        go.transform.SetParent((parent ?? root).transform, false);
        go.SetActive(active);
        return go;
    }

    T Add<T>(string name, GameObject parent = null) where T : Component { return UI(name, parent).AddComponent<T>(); }

    static GameObject Asset(string name)
    {
        // Made with a RectTransform and passed to EngineHost.MakeAsset, for use as a prefab or
        // registered resource.
        var go = new GameObject(name, typeof(RectTransform));
        EngineHost.MakeAsset(go);
        return go;
    }

    /// <summary>
    /// Each mission gets 3 inventory slots, two main quests and one additional quest. The second
    /// main quest and the additional quest start visible, and the second main quest starts
    /// completed; the start test expects the first main quest visible, the second hidden and not
    /// completed, and the additional one hidden.
    /// </summary>
    static Mission M(int id, string name, long ago, float time) => new Mission(time)
    {
        ID = id, Name = name, timeAgo = ago, Description = "О " + name, startMessage = "Начало: " + name,
        invetorySlotAmount = 3, MessagesByCode = new KeyedMessage[0], HeaderImage = new Sprite(),
        quests = new QuestList { mainQuests = new List<Quest> { new Quest(), new Quest { id = 1, visible = true, compleated = true } }, additionalQuests = new List<Quest> { new Quest { visible = true } } }
    };

    /// <summary>
    /// Era 1 spans years -3e9 to -1e9 at percents 0 to 0.5, and era 2 spans -65e6 to 0 at percents
    /// 0.5 to 1. For example, percent 0.6 is a fifth of the way through era 2: -65e6 + 0.2 × 65e6 =
    /// -52e6, as the theory expects. Missions 2 and 3 share the year -13e6 at times 0.7 and 0.9.
    /// </summary>
    static List<Era> Eras() => new List<Era>
    {
        new Era { ID = 1, Time = 0.2f, Coordinates = "12,34", CodeName = "Альфа", EarthPrefab = Asset("Earth1"),
            timeAgoStart = -3000000000, timeAgoEnd = -1000000000, customPercentStart = 0f, customPercentEnd = 0.5f,
            Missions = new List<Mission> { M(1, "Спасение", -2000000000, 0.25f) } },
        new Era { ID = 2, Time = 0.8f, Coordinates = "56,78", CodeName = "Бета", EarthPrefab = Asset("Earth2"),
            timeAgoStart = -65000000, timeAgoEnd = 0, customPercentStart = 0.5f, customPercentEnd = 1f,
            Missions = new List<Mission> { M(2, "Вымирание", -13000000, 0.7f), M(3, "Охота", -13000000, 0.9f) } },
    };

    /// <summary>A mission prefab: LocationManager, Canvas and two hidden locations.</summary>
    GameObject MissionPrefab(string name)
    {
        // Both locations start hidden; starting the mission is expected to show SceneStart only.
        GameObject p = Asset(name);
        p.AddComponent<Canvas>();
        var lm = p.AddComponent<LocationManager>();
        foreach (string loc in new[] { "SceneStart", "SceneA1" })
            lm.locations.Add(UI(loc, p, false).AddComponent<Location>());
        return p;
    }

    GameObject ButtonPrefab()
    {
        GameObject b = Asset("MissionButton");
        b.AddComponent<Image>();
        b.AddComponent<Animator>();
        var mb = b.AddComponent<MissionButton>();
        // A click on the button calls the MissionButton's DisplayMission.
        b.AddComponent<Button>().onClick.AddListener(mb.DisplayMission);
        Add<Text>("Label", b);
        return b;
    }

    Text Tx(Component c, string name = "Text") { return Add<Text>(name, c.gameObject); }

    ClimateMissionPanel Climate(GameObject parent)
    {
        var c = Add<Animator>("Climate", parent).gameObject.AddComponent<ClimateMissionPanel>();
        (c.Coordinates, c.CodeName, c.infoPanelAnimator) = (Tx(c), Tx(c), c.GetComponent<Animator>());
        return c;
    }

    /// <summary>Grid objects, login, telemetry, sound and era data.</summary>
    UIController Services()
    {
        root = new GameObject("Scene");
        root.SetActive(false);
        Add<MainController>("Main");
        Add<PlayerController>("Player");
        // Login points at a port with no listener, so no login request is answered.
        Add<AuthorizationController>("Auth").serverUrl = Loopback();
        var http = UI("Http");
        http.AddComponent<HttpManager>().httpController = http.AddComponent<HttpWWWController>();
        Add<Spy>("Spy");
        Add<CommonMessages>("Messages");
        // "tick" is the clip the timeline pointers' SoundController plays; the scrub test checks
        // that it played.
        Add<AudioSource>("Audio").gameObject.AddComponent<AudioController>().sounds = new[] { new AudioClip("tick") };
        var ui = Add<UIController>("UI");
        ui.BlackoutImage = Add<Image>("Blackout", ui.gameObject);
        Add<CommonData>("Data").eras = Eras();
        return ui;
    }

    /// <summary>The live path's menu (timeline, mission list, description) and what a mission needs.</summary>
    void Menu(string baseUrl = null)
    {
        // Menu builds on Services and needs the root it makes. baseUrl, when given, becomes the
        // ResourceManager's download base.
        Services();
        var tc = Add<TimelineController>("Timeline");
        tc.missionPointerPrefab = Asset("Pointer");
        tc.missionPointerPrefab.AddComponent<TimelinePointer>();
        tc.missionPointerPrefab.AddComponent<SoundController>().clipName = "tick";
        var slider = Add<Slider>("AgeSlider", tc.gameObject);
        ((RectTransform)slider.transform).sizeDelta = new Vector2(1000, 20);
        // Each slider change goes to both the timeline update and the globe's texture offset.
        slider.onValueChanged.AddListener(tc.OnChangeTimelineValue);
        slider.onValueChanged.AddListener(tc.SetOffsetEarth);
        tc.ageSlider = slider.gameObject;
        var info = Add<TimelineInfoView>("Info");
        (info.timeText, info.nameText) = (Tx(info), Tx(info));
        Climate(null);
        var panel = Add<MissionPanelView>("Missions");
        panel.missionPrefabButton = ButtonPrefab();
        panel.noMissionHint = UI("Hint", null, false);
        var earth = Add<EarthAnimatedTexture>("Earth", UI("EarthGroup"));
        earth.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        earth.planetStateYears = new[] { -3000000000L, -1000000000L, -50000000L, 0L };
        var rotation = earth.gameObject.AddComponent<RotationController>();
        (rotation.Angle, rotation.Speed) = (new Vector3(0, 1, 0), 10);
        (rotation.RenderedByCamera, rotation.CursorOverlayTriger) = (Add<Camera>("EarthCamera"), Add<EarthInformation>("EarthHover"));
        var smd = Add<SelectedMissionDescription>("Selected");
        GameObject d = smd.missionDescriptionObj = UI("Description", smd.gameObject, false);
        (smd.NameText, smd.DescriptionText, smd.HeaderImage) = (Add<Text>("Name", d), Add<Text>("Text", d), Add<Image>("Header", d));

        var mm = Add<MissionManager>("MissionManager");
        mm.missionRoot = Add<Camera>("MissionRoot").gameObject;
        // The mission root starts hidden; showing a mission is expected to turn it on and put the
        // mission's instance under it.
        mm.missionRoot.SetActive(false);
        (mm.mainCamera, mm.menuObject) = (UI("MenuCamera"), UI("Menu"));
        Add<FadeController>("Fade");
        var clock = Add<EngineClockController>("Clock");
        clock.Clock = UI("ClockFace", clock.gameObject, false);
        var loader = Add<Loader>("Loader");
        GameObject l = loader.gameObject;
        (loader.LoaderPanel, loader.progressSlider, loader.ErrorPanel) = (Add<Image>("Panel", l), Add<Slider>("Progress", l), UI("Error", l, false));
        // Without a baseUrl, downloads go to a port nobody listens on.
        Add<ResourceManager>("Resources").baseUrl = baseUrl ?? Loopback();
        var inv = Add<InventoryController>("Inventory");
        GameObject i = inv.gameObject;
        (inv.additionalSlot, inv.inventoryScrollRect, inv.InventorySlotPrefab) = (UI("Additional", i), Add<ScrollRect>("Scroll", i), Asset("Slot"));
        inv.inventoryScrollRect.content = (RectTransform)UI("Content", inv.inventoryScrollRect.gameObject).transform;
        inv.InventorySlotPrefab.AddComponent<InventorySlot>();
        (inv.ghostItem, inv.camera) = (Add<Image>("Ghost", i), mm.missionRoot.GetComponent<Camera>());
        inv.ghostItem.gameObject.SetActive(false);
        var text = Add<TextDisplayView>("TextView");
        GameObject t = text.rootPanel = UI("TextPanel", text.gameObject, false);
        (text.text, text.Scroll) = (Add<Text>("Text", t), Add<Scrollbar>("Scroll", t));
        var detector = Add<DetectorView>("DetectorView");
        detector.detectorObject = UI("Detector", detector.gameObject);
        detector.dotPosition = (RectTransform)UI("Dot", detector.detectorObject).transform;
        // The detector dot named SceneStart is placed at (10, 20), and the start test expects the
        // moving dot to end up there.
        var start = UI("SceneStart", detector.detectorObject);
        start.transform.localPosition = new Vector3(10, 20, 0);
        detector.dotsPosition = new[] { (RectTransform)start.transform };
        var finish = Add<MissionFinishControler>("Finish");
        var award = UI("Award", finish.gameObject, false);
        (finish.Congratulation, finish.Emblem) = (Add<Text>("Text", award), Add<Animator>("Emblem", award));
        var map = Add<CanvasGroup>("MapCase");
        // The report case starts closed to pointer input; leaving a mission is expected to open it
        // and show the highlight.
        map.blocksRaycasts = false;
        var mc = map.gameObject.AddComponent<MapCase>();
        (mc.MapCaseActivator, mc.Eras, mc.MapHighlight) = (map, new List<Report>(), UI("Highlight", map.gameObject, false));
    }

    void Go()
    {
        root.SetActive(true);
        EngineHost.Run(1.5f); // the scene's fade from black
    }

    /// <summary>
    /// EngineTest's log lines begin with the log type, so an exception logs as "Exception: ...".
    /// </summary>
    void NoExceptions() { Assert.DoesNotContain(Log, l => l.StartsWith("Exception")); }

    /// <summary>
    /// First throws when no mission has that ID.
    /// </summary>
    static Mission Data(int id) => CommonData.inst.eras.SelectMany(e => e.Missions).First(m => m.ID == id);
    /// <summary>
    /// The last act in Spy whose name starts with "Mission", such as MissionStart, MissionFinish or
    /// MissionBreak; it throws if there is none.
    /// </summary>
    static Spy.Act LastAct => Spy.Storage.Last(a => a.ActName.StartsWith("Mission"));

    /// <summary>Steps frames while real time passes (loopback downloads) until done or 10 s.</summary>
    static void StepUntil(Func<bool> done, Action eachFrame = null)
    {
        var sw = Stopwatch.StartNew();
        while (!done() && sw.Elapsed.TotalSeconds < 10)
        {
            EngineHost.Step();
            eachFrame?.Invoke();
            Thread.Sleep(2);
        }
    }

    [Fact]
    public void Scrubbing_the_timeline_shows_the_era_and_activates_the_nearby_missions()
    {
        Menu();
        Go();
        var slider = TimelineController.inst.ageSlider.GetComponent<Slider>();
        Assert.Equal(2, slider.transform.childCount); // missions 2 and 3 share one pointer
        Text time = TimelineInfoView.inst.timeText, name = TimelineInfoView.inst.nameText;
        var panel = MissionPanelView.inst;
        var climate = ClimateMissionPanel.inst;
        var material = EarthAnimatedTexture.inst.GetComponent<Renderer>().sharedMaterial;

        slider.value = 0.3f; // percent 0.7: no mission near
        Assert.Equal(("<b>39</b> млн. лет назад", "<b>Кайнозой</b>, Палеоген"), (time.text, name.text));
        Assert.Equal(0, panel.transform.childCount);

        // The slider runs opposite to the percent, so value 0.77 is percent 0.23. Mission 1 at
        // 0.25 is near, so the slider is moved to 1 - 0.25 = 0.75.
        slider.value = 0.77f; // near mission 1 (percent 0.25): snaps to it
        Assert.Equal(0.75f, slider.value);
        Assert.Equal(("<b>2</b> млрд. лет назад", "<b>Протерозой</b>"), (time.text, name.text));
        Assert.Equal(("12,34", "Альфа", true), (climate.Coordinates.text, climate.CodeName.text, climate.infoPanelAnimator.GetBool("Shown")));
        Assert.Equal("Миссия \"Спасение\"", panel.GetComponentInChildren<Text>().text);
        Assert.False(panel.noMissionHint.activeSelf);
        Assert.Equal("tick", AudioController.inst.GetComponent<AudioSource>().clip.name);
        Assert.Equal(new Vector2(0.5f, 0.5f), material.mainTextureOffset);
        Assert.True(Quaternion.Euler(225, 0, 0) == EarthAnimatedTexture.inst.transform.localRotation); // the second of four steps from 90 to 360
        Assert.Equal(1f, CommonData.inst.eras[1].GetCustomPercentByTime(0)); // the era's end time gives its end percent

        // Value 0.11 is percent 0.89, near both 0.9 missions of era 2; both are listed in list
        // order.
        slider.value = 0.11f; // near missions 2 and 3 (percent 0.9)
        Assert.Equal(("<b>13</b> млн. лет назад", "<b>Кайнозой</b>, Неоген", "Бета"), (time.text, name.text, climate.CodeName.text));
        Assert.Equal(new[] { "Миссия \"Вымирание\"", "Миссия \"Охота\"" }, panel.GetComponentsInChildren<Text>().Select(t => t.text));
        Assert.Equal(new Vector2(0.5f, 0f), material.mainTextureOffset);

        slider.value = 0.4f; // away: the panel closes and the hint shows
        Assert.False(climate.infoPanelAnimator.GetBool("Shown"));
        Assert.Equal(0, panel.transform.childCount);
        Assert.True(panel.noMissionHint.activeSelf);

        // The globe swells while the pointer is on it and shrinks back when it leaves.
        var rotation = EarthAnimatedTexture.inst.GetComponent<RotationController>();
        // The globe's parent, EarthGroup, is the object whose scale grows and shrinks.
        Transform group = rotation.transform.parent;
        EngineHost.Run(0.2f);
        Assert.Equal(1f, group.localScale.x);
        ExecuteEvents.Execute(rotation.CursorOverlayTriger.gameObject, Pointer(), ExecuteEvents.pointerEnterHandler);
        EngineHost.Run(0.2f);
        float big = group.localScale.x;
        // After 0.2 s of hover the scale has grown past 1.15.
        Assert.True(big > 1.15f);
        ExecuteEvents.Execute(rotation.CursorOverlayTriger.gameObject, Pointer(), ExecuteEvents.pointerExitHandler);
        EngineHost.Run(0.1f);
        Assert.True(group.localScale.x < big);
    }

    [Theory]
    [InlineData(0f, -3000000000L)]
    [InlineData(0.25f, -2000000000L)]
    [InlineData(0.5f, -1000000000L)] // on the border the first era wins
    [InlineData(0.6f, -52000000L)]
    [InlineData(1f, 0L)]
    [InlineData(1.2f, 0L)]           // no era: year 0
    public void Era_percent_maps_to_time(float percent, long year)
    {
        // CommonData is added under an inactive root, which is then switched on, so it starts with
        // the eras already set.
        root = new GameObject("Scene");
        root.SetActive(false);
        Add<CommonData>("Data").eras = Eras();
        root.SetActive(true);
        Assert.InRange(CommonData.inst.GetYearByCustomPersent(percent), year - 64, year + 64);
    }

    [Theory]
    [InlineData(-5000000000L, "<b>5</b> млрд. лет назад", "", "")]
    [InlineData(-2000000000L, "<b>2</b> млрд. лет назад", "Протерозой", "Протерозой")]
    [InlineData(-300000000L, "<b>300</b> млн. лет назад", "Палеозой, Каменноугольный", "Каменноугольный")]
    [InlineData(-12500L, "<b>12</b> тыc. лет назад", "Кайнозой, Четвертичный", "Четвертичный")]
    [InlineData(-999L, "<b>999</b> лет назад", "Кайнозой, Четвертичный", "Четвертичный")]
    [InlineData(1500L, "<b>1</b> тыc. лет", "Кайнозой, Четвертичный", "Четвертичный")]
    public void Year_and_era_texts(long year, string text, string fullName, string shortName)
    {
        // The cases cover each suffix: billions, millions, thousands, plain years, and a positive
        // year without "назад".
        Assert.Equal(text, Make<CommonData>("Data").GetTextYear(year));
        Assert.Equal(fullName, CommonData.GetEraNameByYear(year, true));
        Assert.Equal(shortName, CommonData.GetEraNameByYear(year, false));
    }


    [Fact]
    public void Choosing_a_mission_and_starting_it_shows_its_first_location()
    {
        Menu();
        GameObject scanner = Asset("Scanner");
        EngineHost.RegisterResource("mission1", MissionPrefab("Mission1"));
        Go();
        Mission mission = Data(1);
        // The additional item set here is expected to appear as "Scanner(Clone)" in the
        // inventory's additional slot.
        mission.additionalItem = scanner;
        MissionPanelView.inst.Fill(new List<Mission> { mission });
        // Clicking the filled list's first button shows the chosen mission's description.
        MissionPanelView.inst.GetComponentInChildren<Button>().onClick.Invoke();
        var smd = SelectedMissionDescription.inst;
        Assert.True(smd.missionDescriptionObj.activeSelf);
        Assert.Equal(("Спасение", "О Спасение", mission.HeaderImage), (smd.NameText.text, smd.DescriptionText.text, smd.HeaderImage.sprite));
        bool started = false;
        var mm = MissionManager.inst;
        mm.OnMissionStart += () => started = true;

        smd.StartMission();
        // Half a second after the start the blackout is still partly visible, the menu is still
        // shown and the description is closed.
        EngineHost.Run(0.5f);
        Image black = Grid.UI.BlackoutImage;
        Assert.True(black.color.a > 0.2f && mm.menuObject.activeSelf && !smd.missionDescriptionObj.activeSelf); // fading out
        EngineHost.Run(1.2f);

        // The act's first two values are the mission name and its timeAgo written as text.
        Assert.Equal(new[] { "MissionStart", "Спасение", "-2000000000" }, new[] { LastAct.ActName, LastAct[0], LastAct[1] });
        Assert.True(mm.missionRoot.activeSelf);
        Assert.False(mm.menuObject.activeSelf || mm.mainCamera.activeSelf);
        Transform shown = mm.missionRoot.transform.GetChild(0);
        Assert.Equal(mm.missionRoot.GetComponent<Camera>(), shown.GetComponent<Canvas>().worldCamera);
        Assert.True(shown.Find("SceneStart").gameObject.activeSelf && !shown.Find("SceneA1").gameObject.activeSelf);
        // The three slots come from invetorySlotAmount = 3.
        Assert.Equal(3, InventoryController.inst.inventoryScrollRect.content.childCount);
        Assert.Equal("Scanner(Clone)", InventoryController.inst.additionalSlot.transform.GetChild(0).name);
        Assert.Equal(("Начало: Спасение", true), (TextDisplayView.inst.text.text, TextDisplayView.inst.rootPanel.activeSelf));
        Assert.Equal(new Vector3(10, 20, 0), DetectorView.inst.dotPosition.localPosition);
        Assert.Equal(new[] { true, false }, mission.quests.mainQuests.Select(q => q.visible));
        Assert.False(mission.quests.mainQuests[1].compleated || mission.quests.additionalQuests[0].visible);
        // The clock is shown and OnMissionStart has not fired yet; both change after the next 3.1
        // s.
        Assert.True(EngineClockController.inst.Clock.activeSelf && !started);

        EngineHost.Run(3.1f);
        Assert.False(EngineClockController.inst.Clock.activeSelf || black.enabled);
        Assert.True(started);
        NoExceptions();
    }


    /// <summary>
    /// done is the saved mission_completed count. A completed mission shows award message min(done,
    /// 2) and saves min(done + 1, 2): done 0 shows award 0 and saves 1, done 9 shows award 2 and
    /// saves 2. A broken-off mission leaves the count unchanged.
    /// </summary>
    [Theory]
    [InlineData(false, false, 0)] // broken off; no additional item
    [InlineData(true, true, 0)]   // completed (first award); with an additional item
    [InlineData(true, false, 1)]
    [InlineData(true, false, 2)]  // the last award repeats
    [InlineData(true, false, 9)]
    public void Leaving_a_mission_restores_the_menu_and_a_completed_one_is_awarded(bool completed, bool withItem, int done)
    {
        Menu();
        PlayerPrefs.SetInt("mission_completed", done);
        EngineHost.RegisterResource("mission2", MissionPrefab("Mission2"));
        Go();
        Mission mission = Data(2);
        if (withItem) mission.additionalItem = Asset("Scanner");
        var mm = MissionManager.inst;
        mm.ShowMission(mission);
        // Five seconds let the mission finish loading and fade in before it is left.
        EngineHost.Run(5f);
        Assert.NotNull(ResourceManager.GetResource("mission2"));
        // Only a completed run reports MissionFinish, through this OnMissionComplete handler;
        // otherwise the exit is expected to report MissionBreak.
        if (completed)
            mm.OnMissionComplete += () => Spy.Inform(Spy.Act.MissionFinish, mm.currentMission.Name, mm.currentMission.timeAgo.ToString());
        // The menu is added after Go under the active root, and ExitToMenu is expected to hide it.
        var menu = Add<InGameMenuView>("InGameMenu");

        menu.ExitToMenu();
        EngineHost.Run(1.6f);
        Assert.False(menu.gameObject.activeSelf || mm.missionRoot.activeSelf || DetectorView.inst.detectorObject.activeSelf);
        Assert.True(mm.menuObject.activeSelf && mm.mainCamera.activeSelf);
        Assert.Equal(0, mm.missionRoot.transform.childCount + InventoryController.inst.additionalSlot.transform.childCount);
        Assert.Null(ResourceManager.GetResource("mission2"));
        Assert.Equal(new[] { completed ? "MissionFinish" : "MissionBreak", "Вымирание", "-13000000" }, new[] { LastAct.ActName, LastAct[0], LastAct[1] });
        Assert.Null(mm.currentMission);
        Assert.True(MapCase.inst.MapHighlight.activeSelf && MapCase.inst.MapCaseActivator.blocksRaycasts);
        var finish = MissionFinishControler.inst;
        Assert.Equal(completed, finish.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(completed ? CommonMessages.Get("MissionCompletedAward:" + Math.Min(done, 2)) : "", finish.Congratulation.text);
        Assert.Equal(completed ? Math.Min(done + 1, 2) : done, PlayerPrefs.GetInt("mission_completed"));
        NoExceptions();
        EngineHost.Run(5f);
        Assert.False(finish.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void A_mission_missing_from_Resources_is_downloaded_with_progress_and_unloaded_on_exit()
    {
        // Each request waits 300 ms before the answer, so the loader's progress shows over several
        // frames.
        using (var server = new Server(path => path.EndsWith("/mission3") ? (200, "mission3\n") : (404, ""), 300))
        {
            // The base URL has an "/assets" part; the server only looks at how the path ends.
            Menu(server.Url + "/assets");
            GameObject prefab = MissionPrefab("Mission3");
            EngineHost.RegisterBundleAsset("mission3", prefab);
            Go();
            var mm = MissionManager.inst;
            var loader = Loader.inst;
            float shownProgress = -1;
            mm.ShowMission(Data(3));
            StepUntil(() => mm.missionRoot.activeSelf, () =>
            {
                // The progress is recorded only while both the loader panel and its slider are
                // shown, so it holds the last value seen before the mission appears.
                if (loader.LoaderPanel.gameObject.activeSelf && loader.progressSlider.gameObject.activeSelf) shownProgress = loader.progressSlider.value;
            });
            Assert.Equal(0.5f, shownProgress);
            Assert.False(loader.LoaderPanel.gameObject.activeSelf);
            Assert.Equal("Mission3(Clone)", mm.missionRoot.transform.GetChild(0).name);
            // The bundle's prefab is kept under the mission's name and returned by GetResource.
            Assert.Same(prefab, ResourceManager.GetResource("mission3"));
            loader.BeginLoading(server, 0.2f);
            Assert.Equal(0.2f, loader.progressSlider.value); // the mission's job has ended
            // The downloaded bundle is kept in CURR until the mission is left.
            AssetBundle bundle = ResourceManager.inst.CURR;
            Assert.True(bundle != null);

            EngineHost.Run(3.5f);
            mm.ExitToMenu();
            EngineHost.Run(1.6f);
            // A destroyed or unloaded Unity object compares equal to null, which is how the unload
            // shows.
            Assert.True(bundle == null && mm.menuObject.activeSelf); // unloaded
            Assert.Null(ResourceManager.GetResource("mission3"));
        }
    }

    [Fact]
    public void Resources_come_first_FreeResources_forgets_the_named_and_five_failed_downloads_show_the_error()
    {
        using (var server = new Server(path => (404, "")))
        {
            Menu(server.Url);
            EngineHost.RegisterResource("ui/a", Asset("A"));
            EngineHost.RegisterResource("b", Asset("B"));
            Go();
            var rm = ResourceManager.inst;
            // Both names are registered resources, so they are available right after the
            // coroutines start, with no frame stepped.
            rm.StartCoroutine(rm.LoadResource("ui/a", typeof(GameObject)));
            rm.StartCoroutine(rm.LoadResource("b", typeof(GameObject)));
            Assert.Equal("A", ((GameObject)ResourceManager.GetResource("ui/a")).name);
            ResourceManager.FreeResources(new[] { "ui/a" });
            Assert.Null(ResourceManager.GetResource("ui/a"));
            Assert.Null(ResourceManager.GetResource("ui/a", typeof(RectTransform)));
            Assert.Equal("B", ((GameObject)ResourceManager.GetResource("b")).name);
            // No request reached the server, since registered resources are used before any
            // download.
            Assert.Equal(0, server.Hits);

            rm.StartCoroutine(rm.LoadResource("absent", typeof(GameObject)));
            StepUntil(() => Loader.inst.ErrorPanel.activeSelf);
            EngineHost.Run(0.5f);
            // Five hits for "absent": each failed download is retried until the fifth, and then
            // the error panel shows.
            Assert.Equal(5, server.Hits);
            Assert.True(Loader.inst.ErrorPanel.activeSelf);
            Assert.Null(ResourceManager.GetResource("absent"));
        }
    }

    [Fact]
    public void Loader_shows_the_mean_of_pending_jobs_and_hides_when_the_last_ends()
    {
        Menu();
        Go();
        var loader = Loader.inst;
        loader.ErrorPanel.SetActive(true);
        // A new job hides the error panel. A job at 0 keeps the progress slider hidden.
        loader.BeginLoading("a");
        Assert.Equal((false, true, false), (loader.ErrorPanel.activeSelf, loader.LoaderPanel.gameObject.activeSelf, loader.progressSlider.gameObject.activeSelf)); // all at 0
        loader.BeginLoading("a", 0.2f);
        loader.BeginLoading("b", 0.6f);
        // Pending jobs a at 0.2 and b at 0.6 average to 0.4.
        Assert.Equal(0.4f, loader.progressSlider.value, 5);
        loader.BeginLoading("c", 1f); // a finished job is not counted
        loader.BeginLoading("b", 0.8f);
        // c at 1 is finished and left out, so a at 0.2 and b at 0.8 give 0.5.
        Assert.Equal(0.5f, loader.progressSlider.value, 5);
        loader.EndLoading("a");
        Assert.True(loader.LoaderPanel.gameObject.activeSelf);
        loader.EndLoading("b");
        // With a and b ended and c finished, no job is pending, so the panel hides.
        Assert.False(loader.LoaderPanel.gameObject.activeSelf);
    }

    /// <summary>A 1000-wide slider whose left edge is at x = 0, its handle a child.</summary>
    Slider OldSlider(GameObject parent, UnityEngine.Events.UnityAction<float> onChange)
    {
        var s = Add<Slider>("Slider", parent);
        ((RectTransform)s.transform).sizeDelta = new Vector2(1000, 20);
        ((RectTransform)s.transform).pivot = new Vector2(0, 0.5f);
        s.handleRect = (RectTransform)UI("Handle", s.gameObject).transform;
        s.onValueChanged.AddListener(onChange);
        return s;
    }

    [Fact]
    public void Era_and_mission_selection_start_a_mission_environment()
    {
        UIController ui = Services();
        var msc = Add<MissionSelectionController>("MSC");
        // Missions is the flat list of all eras' missions, in era order.
        msc.Missions = (msc.Eras = Eras()).SelectMany(e => e.Missions).ToList();
        ui.MissionUI = Add<MissionUI>("MissionUI");
        ui.MissionUI.gameObject.SetActive(false);
        ui.MissionTextDisplayer = Add<Image>("MissionText").gameObject.AddComponent<TextDisplayController>();
        Text missionText = Add<Text>("Text", ui.MissionTextDisplayer.gameObject);
        var env = Add<EnviromentController>("Env");
        (env.MissonSelectionEnviroment, env.MissionSelectCanvas) = (UI("SelectionEnviroment"), UI("SelectCanvas"));
        env.Camera = Add<Camera>("Camera").gameObject;
        // The camera starts as perspective; starting a mission is expected to make it
        // orthographic.
        env.Camera.GetComponent<Camera>().orthographic = false;

        var esu = ui.EraSelectionUI = Add<ErasSelectionUI>("EraSelection");
        esu.EraPointerPrefab = Asset("EraPointer");
        esu.EraPointerPrefab.AddComponent<EraSelectionPointer>();
        esu.EraPointerPrefab.AddComponent<Image>().color = Color.gray;
        Slider eraSlider = OldSlider(esu.gameObject, esu.OnSliderUpdate);
        esu.AgeSlider = eraSlider.gameObject;
        GameObject e = esu.gameObject;
        (esu.MissionDescription, esu.MissionStartButton, esu.InfoPanel) = (UI("EraDescription", e), UI("EraStart", e), Add<Animator>("InfoPanel", e));
        esu.Handler = Add<HandlerController>("Handler", e);
        esu.Handler.CircleAnimators = new[] { esu.Handler.gameObject.AddComponent<Animator>() };
        (esu.ClimatePanel, esu.EarthController) = (Climate(e), Add<EarthGameObjectController>("EarthHolder", e));
        (esu.MissionPrefabButton, esu.PanelOfMissions) = (ButtonPrefab(), UI("MissionList", e).transform);

        var msu = Add<MissionSelectionUI>("MissionSelection");
        msu.transform.position = new Vector3(300, 0, 0); // the slider away from the world's origin
        msu.MissionPointerPrefab = Asset("MissionPointer");
        msu.MissionPointerPrefab.AddComponent<MissionSelectionPointer>();
        msu.MissionPointerPrefab.AddComponent<Image>();
        Slider missionSlider = OldSlider(msu.gameObject, msu.OnSliderUpdate);
        msu.AgeSlider = missionSlider.gameObject;
        var smd = Add<SelectedMissionDescription>("MissionDescription", msu.gameObject);
        (smd.NameText, smd.DescriptionText) = (Tx(smd), Tx(smd));
        (msu.MissionDescription, msu.MissionStartButton) = (smd.gameObject, UI("MissionStart", msu.gameObject));

        GameObject envPrefab = Asset("MissionEnviroment");
        var me = envPrefab.AddComponent<MissionEnviroment>();
        foreach (int x in new[] { 1, 5 })
        {
            me.Scenes.Add(Add<Scene>(x == 1 ? "SceneA" : "SceneB", envPrefab));
            me.Scenes.Last().transform.localPosition = new Vector3(x, 2, -10);
        }
        me.MissionLogic = new MissionLogic { MissionStartText = "Задание: найти капсулу", DetectorPrefab = Asset("DetectorFrame") };
        Add<Detector>("Needle", me.MissionLogic.DetectorPrefab);
        // The environment prefab is registered under the resource path used for mission 2.
        EngineHost.RegisterResource("MissionsEnviromentPrefabs/Mission2/MissionEnviroment", envPrefab);
        Go();
        Image eraPointer = eraSlider.GetComponentsInChildren<EraSelectionPointer>()[0].GetComponent<Image>();

        eraSlider.value = 0.2f;
        eraSlider.value = 0.21f; // handle next to era 1's pointer, twice within the earth's 0.3 s
        // The era pointer near the handle turns white and goes back to gray once the handle moves
        // away.
        Assert.Equal(Color.white, eraPointer.color);
        Assert.Equal("Альфа", esu.ClimatePanel.CodeName.text);
        Assert.True(esu.InfoPanel.GetBool("Appear") && esu.Handler.CircleAnimators[0].GetBool("true"));
        Assert.Equal("Миссия \"Спасение\"", esu.PanelOfMissions.GetComponentInChildren<Text>().text);
        EngineHost.Run(0.4f);
        Assert.Equal("Earth1(Clone)", esu.EarthController.transform.GetChild(0).name);
        // Two quick moves still leave a single earth instance under the holder.
        Assert.Equal(1, esu.EarthController.transform.childCount);
        eraSlider.value = 0.5f;
        Assert.Equal(Color.gray, eraPointer.color);
        esu.NotDisplayEra();
        EngineHost.Step();
        Assert.True(esu.InfoPanel.GetBool("Hide") && esu.Handler.CircleAnimators[0].GetBool("false"));
        Assert.False(esu.ClimatePanel.infoPanelAnimator.GetBool("Shown") || esu.MissionStartButton.activeSelf);
        Assert.Equal(0, esu.PanelOfMissions.childCount);

        missionSlider.value = 0.5f;
        Assert.False(smd.gameObject.activeSelf || msu.MissionStartButton.activeSelf);
        // Value 0.702 puts the handle on mission 2's pointer at time 0.7, which shows its
        // description and start button.
        missionSlider.value = 0.702f; // handle on mission 2's pointer
        Assert.True(smd.gameObject.activeSelf && msu.MissionStartButton.activeSelf);
        Assert.Equal(("Вымирание", "О Вымирание"), (smd.NameText.text, smd.DescriptionText.text));

        msu.OnMissionStartButtonPress();
        EngineHost.Run(3f); // fade out, switch, fade in
        Assert.False(env.MissonSelectionEnviroment.activeSelf || env.MissionSelectCanvas.activeSelf || esu.gameObject.activeSelf);
        Assert.True(ui.MissionUI.gameObject.activeSelf && env.Camera.GetComponent<Camera>().orthographic);
        // The camera has moved to the first scene's position, (1, 2, -10).
        Assert.Equal(new Vector3(1, 2, -10), env.Camera.transform.position);
        Assert.Equal("Задание: найти капсулу", missionText.text);
        Assert.True(missionText.gameObject.activeSelf);
        Assert.False(ui.MissionUI.transform.GetChild(0).Find("Needle").gameObject.activeSelf); // the detector, hidden

        // Scenes can be switched by index, here 1 for SceneB at x = 5, or by name.
        env.CurrentMissionEnviroment.SwitchScene(1);
        EngineHost.Run(3f);
        Assert.Equal(new Vector3(5, 2, -10), env.Camera.transform.position);
        env.CurrentMissionEnviroment.SwitchScene("SceneA");
        EngineHost.Run(1.6f);
        Assert.Equal(new Vector3(1, 2, -10), env.Camera.transform.position);
        NoExceptions();
    }

    [Fact]
    public void Only_the_item_an_object_waits_for_activates_it_and_moves_the_tree_mission_on()
    {
        Services();
        var env = Add<EnviromentController>("Env");
        (env.MissonSelectionEnviroment, env.MissionSelectCanvas) = (UI("SelectionEnviroment"), UI("SelectCanvas"));
        env.Camera = Add<Camera>("Camera").gameObject;
        var td = Add<Image>("TextPanel").gameObject.AddComponent<TextDisplayController>();
        Text text = Add<Text>("Text", td.gameObject);
        td.BlackoutImage = Add<Image>("TextBlackout");
        GameObject envPrefab = Asset("MissionEnviroment");
        var tree = envPrefab.AddComponent<TreeMission>();
        tree.Scenes.Add(Add<Scene>("Lake", envPrefab));
        // Messages for the Start location: step 0 shows "У озера" and step 1 "Шипы срезаны".
        tree.MissionQuests = new List<Quests> { new Quests { Location = Missin2Locations.Start, Messages = new List<Messages> {
            new Messages { StepOfQuest = 0, Parts = new[] { "У озера" } }, new Messages { StepOfQuest = 1, Parts = new[] { "Шипы срезаны" } } } } };
        (tree.Objects, tree.PointOfEnters) = (new[] { Add<ObjectWithPromt>("Promt", envPrefab) }, new Collider[0]);
        var thorns = Add<InaractableObject>("Thorns", envPrefab);
        thorns.gameObject.AddComponent<BoxCollider>().size = new Vector3(20, 20, 1);
        // The thorns' 20 by 20 collider sits at (200, 100), where the mouse is placed, so a
        // dropped item lands on them.
        thorns.transform.localPosition = new Vector3(200, 100, 0);
        // Only the Knife item can activate the thorns; Stone is made the same way as a decoy.
        thorns.ActivatedByItem = Add<PickableItem>("Knife", UI("KnifeSlot", envPrefab));
        Add<PickableItem>("Stone", UI("StoneSlot", envPrefab));
        EngineHost.RegisterResource("MissionsEnviromentPrefabs/Mission2/MissionEnviroment", envPrefab);
        Go();
        env.CreateAndSwitchEnviroment(Data(2));
        EngineHost.Run(0.5f);
        Assert.Equal("У озера", text.text);
        env.CurrentMissionEnviroment.GetComponent<TreeMission>().EnablePlayer(false); // a second blackout text
        Assert.False(env.CurrentMissionEnviroment.GetComponentInChildren<Collider>().enabled);
        // ReturnToMission is called after EnablePlayer(false), before the items are picked.
        td.ReturnToMission();
        EngineHost.SetMouse(new Vector3(200, 100, 0));
        // Reversed, the Stone comes first and must leave the text unchanged; the Knife then moves
        // the quest on.
        foreach (PickableItem item in env.CurrentMissionEnviroment.GetComponentsInChildren<PickableItem>().Reverse())
        {
            // The first call picks the item up and the second, a frame later, drops it over the
            // thorns.
            item.PickItem();
            EngineHost.Step();
            item.PickItem(); // let go over the thorns
            EngineHost.Run(0.5f);
            Assert.Equal(item.name == "Knife" ? "Шипы срезаны" : "У озера", text.text);
        }
        NoExceptions();
    }
}

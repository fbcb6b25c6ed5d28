/*
 * Sound volume, the in-game menu and the DEBUG menu are tested by building small scenes in code,
 * then driving them with clicks, slider values and engine frames. Each test calls a scene builder
 * and reads results from the game's singletons, from PlayerPrefs and from the fields the builders
 * fill. The builders are SoundScene (through StartGame and Restart), MenuScene, and DebugScene,
 * which builds on MenuScene. The sound tests log in against a PortalServer on a loopback port, so
 * Login polls with Until while frames run. Fields such as settings, music, quality and dbg are
 * only valid after their builder has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Sound volume, the in-game menu, the DEBUG menu.</summary>
public class MenuSoundDebugTests : EngineTest
{

    /// <summary>
    /// The RectTransform is added before the requested component, so Slider, Image, Text and the
    /// like sit on a rect-based object.
    /// </summary>
    static T Ui<T>(string name, GameObject parent = null, bool active = true) where T : Component
    {
        GameObject go = Make(name, parent, active);
        go.AddComponent<RectTransform>();
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Click sends a pointer click to the object through ExecuteEvents, and Button turns that click
    /// into its onClick, which runs action.
    /// </summary>
    static void Btn(string name, GameObject parent, UnityAction action) { Ui<Button>(name, parent).onClick.AddListener(action); }

    /// <summary>
    /// Builds the objects the login path needs: HTTP, an AuthorizationController aimed at the given
    /// loopback port, Spy, the login view, and audio with three sounds and one music clip.
    /// MenuScene passes FreePort(), so no server answers there.
    /// </summary>
    static void Account(int port)
    {
        Make<HttpWWWController>("Http").gameObject.AddComponent<HttpManager>();
        Make<AuthorizationController>("Authorization").serverUrl = "http://127.0.0.1:" + port;
        Make<Spy>("Spy");
        Make<AuthorizationView>("AuthorizationView").authorizationPanel = Ui<Image>("Panel");
        Make("Audio").AddComponent<AudioSource>();
        // AudioController shares its object with the AudioSource, and Source() searches that
        // object's AudioSource components by clip name.
        AudioController audio = GameObject.Find("Audio").AddComponent<AudioController>();
        // These clip names are the ones the scene refers to: "click" for ClickBtn, "rock" for the
        // collection sound, and "theme" for the looping music.
        audio.sounds = new[] { new AudioClip("click"), new AudioClip("take_item"), new AudioClip("rock") };
        audio.musics = new[] { new AudioClip("theme") };
    }

    /// <summary>
    /// These fields are filled by SoundScene and read by the two volume tests.
    /// </summary>
    GameObject settings, clickBtn, collectBtn;
    Slider music, sound;

    /// <summary>
    /// SoundScene runs as the builder of the "Start" level, so it runs again on every load of that
    /// level, including the reload after a log-out.
    /// </summary>
    void SoundScene(int port)
    {
        Account(port);
        // Theme is made inactive and only switched on once clipName, loop and playOnAwake are set,
        // so its Awake and OnEnable already see these values.
        SoundController theme = Make("Theme", null, false).AddComponent<SoundController>();
        theme.clipName = "theme"; theme.loop = theme.playOnAwake = true;
        theme.gameObject.SetActive(true);
        clickBtn = Make("ClickBtn");
        clickBtn.AddComponent<SoundController>().clipName = "click";
        clickBtn.GetComponent<SoundController>().PlaySeparately = true;
        CommonData data = Make<CommonData>("CommonData");
        data.collections = new List<CollectionGroup>();
        // The current collection name matches CollectionsName in the SoundsAssotiate below, which
        // pairs it with "rock". Clicking collectBtn should therefore play that clip.
        data.currentCollectionName = "Минералы";
        collectBtn = Make("CollectBtn");
        collectBtn.AddComponent<CollectBtnSound>().SoundsAssotiative = new SoundsAssotiate { CollectionsName = new[] { "Минералы" }, SoundsName = new[] { "rock" } };
        // Settings starts inactive; the tests switch it on after login, before they read or move
        // the sliders.
        settings = Make("Settings", null, false);
        music = VolumeSlider("MusicVolume");
        sound = VolumeSlider("SoundVolume");
    }

    /// <summary>
    /// The setter is chosen by parent name: "MusicVolume" calls MusicChange, and any other name
    /// calls AudioChange.
    /// </summary>
    Slider VolumeSlider(string parent)   // each slider calls its own setter, as wired in the scene
    {
        Slider slider = Ui<Slider>("Slider", Make(parent, settings));
        SliderSoundControler ctl = slider.gameObject.AddComponent<SliderSoundControler>();
        slider.onValueChanged.AddListener(v => { if (parent == "MusicVolume") ctl.MusicChange(); else ctl.AudioChange(); });
        return slider;
    }

    static void Login(string user)
    {
        // The user name is passed as both the first and second argument of Authorize.
        AuthorizationController.inst.Authorize(user, user, false, false);
        // Login counts as finished only when the key matches and a positive music volume has been
        // applied, polled for up to Until's default 20 s.
        Assert.True(Until(() => AuthorizationController.inst.UserKey == user && AudioController.inst.MusicVolume > 0));
    }

    static AudioSource Source(string clip)
    {
        // Single throws if no source, or more than one, plays a clip with that name, so each clip
        // must have exactly one source.
        return AudioController.inst.GetComponents<AudioSource>().Single(s => s.clip != null && s.clip.name == clip);
    }

    PortalServer StartGame()
    {
        // The portal gets the test's temporary folder and two account lines, for demo and kid. The
        // caller owns the portal and disposes it.
        var portal = new PortalServer(Dir, "demo demo\nkid kid\n");
        Restart(portal);
        return portal;
    }

    void Restart(PortalServer portal)
    {
        // The builder is registered before the load so that LoadLevel can run it; the Step that
        // follows lets the new scene's objects start.
        EngineHost.RegisterLevel("Start", () => SoundScene(portal.Port));
        Application.LoadLevel("Start");
        EngineHost.Step();
    }

    static void Logout()   // the game's log-out: a new session, and it restarts at "Start"
    {
        // The old instance is kept so the wait can tell when it is gone. Unity's == null is true
        // for a destroyed object, so the loop waits until the scene has been torn down and rebuilt
        // with a new AudioController.
        AudioController before = AudioController.inst;
        AuthorizationController.inst.NewWelridexSession();
        Assert.True(Until(() => before == null && AudioController.inst != null));
    }


    [Fact]
    public void Volume_sliders_set_the_sources_and_the_volume_comes_back_at_the_next_login()
    {
        using (PortalServer portal = StartGame())
        {
            Login("demo");
            settings.SetActive(true);
            // Before any change the music slider shows full volume, 1.
            Assert.Equal(1f, music.value);
            Click(clickBtn);
            Assert.True(Source("click").isPlaying);
            AudioController.inst.PlaySeparateSound("take_item", 0, 1);
            AudioController.inst.StopLoopSound("click"); // the other clip's timed stop still comes
            // 1.1 s of engine time passes, beyond the 1 given to PlaySeparateSound, and take_item
            // is then expected to have stopped.
            EngineHost.Run(1.1f);
            Assert.False(Source("take_item").isPlaying);

            // Setting value fires onValueChanged at once, so the theme source's volume can be
            // checked without stepping a frame.
            music.value = 0.25f;
            sound.value = 0.5f;
            Assert.Equal(0.25f, Source("theme").volume);
            EngineHost.Step();
            Click(collectBtn);
            Assert.True(Source("rock").isPlaying);
            Assert.Equal(0.5f, Source("rock").volume);

            Application.Quit();
            // Quit makes the quit handlers save the prefs. The saved key joins "music_volume" with
            // the user name.
            Assert.Contains("music_volumedemo", File.ReadAllText(EngineHost.PlayerPrefsPath));

            // the next run of the game: a new engine reads the saved prefs
            EngineHost.Reset();
            // The same portal keeps serving the accounts; only the engine has been reset before
            // the level is loaded again.
            Restart(portal);
            Login("demo");
            Assert.Equal(0.25f, AudioController.inst.MusicVolume);
            Assert.Equal(0.25f, Source("theme").volume);
        }
    }

    [Fact]
    public void Volume_is_kept_per_user_on_logout_and_a_new_user_starts_at_full_volume()
    {
        using (StartGame())
        {
            Login("demo");
            settings.SetActive(true);
            music.value = 0.3f;
            sound.value = 0.6f;
            Logout();
            Login("kid");
            // kid has no saved volume, so both volumes start at 1.
            Assert.Equal(1f, AudioController.inst.MusicVolume);
            Assert.Equal(1f, AudioController.inst.AudioVolume);
            Logout();
            Login("demo");
            // demo's values from before the two log-outs come back, so volumes are stored per
            // user.
            Assert.Equal(0.3f, AudioController.inst.MusicVolume);
            Assert.Equal(0.6f, AudioController.inst.AudioVolume);
        }
    }


    /// <summary>
    /// These fields are filled by MenuScene and read by the menu, quality and DEBUG tests.
    /// </summary>
    GameObject menu, fancy, collectionPanel;
    Slider quality;
    Text about;
    bool missionEnded;

    /// <summary>
    /// Builds the in-game menu with no server. Account gets a free port nobody listens on, and
    /// Grid.Init runs after every object the menu uses has been made.
    /// </summary>
    void MenuScene()
    {
        Make<CommonMessages>("CommonMessages");
        Account(FreePort());
        UIController ui = Make<UIController>("UI");
        ui.BlackoutImage = Ui<Image>("Blackout", ui.gameObject);
        Make<FadeController>("Fade");
        // missionEnded turns true when MissionManager raises OnMissionEnd; ToMenu and the DEBUG
        // mission test check it.
        Make<MissionManager>("MissionManager").OnMissionEnd += () => missionEnded = true;
        Make<CommonData>("CommonData").collections = new List<CollectionGroup>();
        CollectionPanelView panel = Make<CollectionPanelView>("Collections");
        // The collection panel starts hidden; ShowCollections is expected to show it and hide the
        // menu.
        collectionPanel = Make("CollectionPanel", panel.gameObject, false);
        panel.collectionPanel = collectionPanel;
        panel.scrollRect = Ui<ScrollRect>("Scroll", collectionPanel);
        panel.scrollRect.content = Make("Content", panel.scrollRect.gameObject).AddComponent<RectTransform>();
        panel.scrollRect.verticalScrollbar = Ui<Scrollbar>("Bar", collectionPanel);
        fancy = Make("Fancy");
        // The OffOnLowQuality object is hidden at quality levels 0 and 1 and shown at 2 and 5, as
        // the quality theory checks.
        fancy.AddComponent<OffOnLowQuality>();
        menu = Make("InGameMenu");
        InGameMenuView view = menu.AddComponent<InGameMenuView>();
        view.QualitySlider = quality = Ui<Slider>("Quality", menu);
        // SetQualityLevel takes no argument, so the view reads the new level from its own
        // QualitySlider.
        quality.onValueChanged.AddListener(v => view.SetQualityLevel());
        view.AboutText = about = Ui<Text>("AboutText", menu);
        Btn("About", menu, view.About);
        Btn("Collections", menu, view.ShowCollections);
        Btn("ToMenu", menu, view.ExitToMenu);
        Btn("Exit", menu, view.ExitGame);
        Grid.Init();
    }

    /// <summary>
    /// Finds the button by its name among menu's direct children and clicks it.
    /// </summary>
    void Press(string button) { Click(menu.transform.Find(button).gameObject); }

    [Fact]
    public void In_game_menu_sets_quality_shows_about_and_collections_and_exits()
    {
        MenuScene();
        // After one frame the view has set the slider to its maximum, 5, and the value is 5 as
        // well.
        EngineHost.Step();
        Assert.Equal(5f, quality.maxValue);
        Assert.Equal(5f, quality.value);
        Assert.True(fancy.activeSelf);

        Press("About");
        Assert.Contains("версия 0.999", about.text);

        Press("Collections");
        Assert.True(collectionPanel.activeSelf);
        Assert.False(menu.activeSelf);

        // The previous button hid the menu, so it is shown again before the next press.
        menu.SetActive(true);
        Press("ToMenu");
        Assert.True(missionEnded);
        Assert.False(menu.activeSelf);

        menu.SetActive(true);
        AudioController.inst.MusicVolume = 0.4f;
        Press("Exit");
        Assert.True(EngineHost.HasQuit);
        // The key read here has no user name appended to it.
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("music_volume"));   // OnApplicationQuit handlers ran
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, false)]
    [InlineData(2, true)]
    public void Quality_slider_tells_the_quality_listeners(int level, bool fancyShown)
    {
        MenuScene();
        EngineHost.Step();
        // The slider's listener sets the game's quality level, and the quality listeners switch
        // fancy on or off.
        quality.value = level;
        Assert.Equal(level, QualitySettings.GetQualityLevel());
        Assert.Equal(fancyShown, fancy.activeSelf);
        quality.value = 5;
        Assert.True(fancy.activeSelf);
    }


    /// <summary>
    /// These are the expected DEBUG button labels, in order; the first DEBUG test compares them to
    /// Labels() with order kept.
    /// </summary>
    static readonly string[] DebugLabels =
    {
        "Активировать отчёт", "ResetIntro", "Сбросить коллекцию (устарело)", "SetCollections", "Добавить инструменто-место",
        "ResetFinishCongratulations", "PresentFinish", "LoadTEST", "DisableLoader", "Системная информация",
        "Начисленные очки (с сервера BELVOLIX)", "Проверять уровень образцов (вкл/выкл)", "Записать Spy.log",
        "Новая сессия (всё пропадёт, перезапуск)",
    };

    DEBUG dbg;
    Helpview help;
    CollectionGroup group;

    /// <summary>
    /// The object is passed to EngineHost.MakeAsset, the same as the other prefabs these tests
    /// register or instantiate.
    /// </summary>
    static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        EngineHost.MakeAsset(go);
        return go;
    }

    /// <summary>The DEBUG prefab as StartLogoShow loads it, and the singletons its actions touch.</summary>
    void DebugScene()
    {
        MenuScene();
        GameObject prefab = Prefab("DEBUG");
        DEBUG d = prefab.AddComponent<DEBUG>();
        // The prefab gets a Menu child holding a Panel with a vertical layout. The tests read
        // these through dbg.Menu and dbg.Panel.
        Ui<VerticalLayoutGroup>("Panel", Make("Menu", prefab));
        d.LOG = LogView("LOG", prefab);
        d.LOGSPY = LogView("LOGSPY", prefab);
        (d.Line = Prefab("Line")).AddComponent<Button>();
        Ui<Text>("Label", d.Line);
        EngineHost.RegisterResource("DEBUG", prefab);

        help = Ui<Helpview>("Help");
        help.gameObject.AddComponent<Animator>();
        help.StartHelp = Make("StartHelp");
        ObjectTooltip tip = Ui<ObjectTooltip>("Tooltip");
        tip.image = tip.gameObject.AddComponent<Image>();

        MapCase map = Make<MapCase>("MapCase");
        map.Eras = new List<Report>();
        map.MapHighlight = Make("MapHighlight", null, false);
        map.MapCaseActivator = map.gameObject.AddComponent<CanvasGroup>();
        map.MapCaseActivator.blocksRaycasts = false;   // the report is off until a mission is done

        InventoryController inventory = Make<InventoryController>("Inventory");
        inventory.inventoryScrollRect = Ui<ScrollRect>("Scroll", inventory.gameObject);
        inventory.inventoryScrollRect.content = Make("Content", inventory.gameObject).AddComponent<RectTransform>();
        inventory.ghostItem = Ui<Image>("Ghost", null, false);
        (inventory.InventorySlotPrefab = Prefab("Slot")).AddComponent<RectTransform>().gameObject.AddComponent<InventorySlot>();

        MissionFinishControler finish = Make<MissionFinishControler>("Finish");
        Make("Award", finish.gameObject, false);
        finish.Congratulation = Ui<Text>("Congratulation", finish.gameObject);
        finish.Emblem = finish.gameObject.AddComponent<Animator>();

        // basalt starts at 1 of 3 and andesite at 0 of 2. SetCollections should raise both to
        // their maxCount, and the reset should bring both to 0.
        group = new CollectionGroup
        {
            name = "Минералы",
            items = new List<CollectionItem> { new CollectionItem { name = "basalt", count = 1, maxCount = 3 }, new CollectionItem { name = "andesite", maxCount = 2 } }
        };
        CommonData.inst.collections.Add(group);
        // The one saved state, id 7, is marked collected by SetCollections and removed by the
        // collection reset.
        Make<LocationCollectionsManager>("Collections").SavedState.Add(new CollectionItemStateModel { id = 7, name = "basalt" });

        Loader loader = Make<Loader>("Loader");
        loader.LoaderPanel = Ui<Image>("LoaderPanel", loader.gameObject);
        loader.progressSlider = Ui<Slider>("Progress", loader.gameObject);
        loader.ErrorPanel = Make("Error", loader.gameObject, false);
        Make<ResourceManager>("Resources");
        // SHAR is only registered as a bundle asset, not as a resource, so LoadTEST has to fetch
        // it over the network.
        EngineHost.RegisterBundleAsset("SHAR", new GameObject("SHAR"));
        EngineClockController clock = Make<EngineClockController>("EngineClock");
        clock.Clock = Make("Clock", clock.gameObject, false);
        MessagesView messages = Make<MessagesView>("Messages");
        messages.messagePanel = Make("MessagePanel", messages.gameObject, false);
        messages.text = Ui<Text>("Text", messages.messagePanel);

        Object.Instantiate(Resources.Load("DEBUG", typeof(GameObject)));   // as StartLogoShow.Awake does
        dbg = DEBUG.inst;
        // One frame passes so the instantiated DEBUG object and the other singletons can start.
        EngineHost.Step();
    }

    static DebugText LogView(string name, GameObject parent)
    {
        // The log view starts hidden; DebugText groups its object, its Text and a Scrollbar child.
        Text text = Ui<Text>(name, parent, false);
        return new DebugText { OBJECT = text.gameObject, TEXT = text, SCROLL = Ui<Scrollbar>("Scroll", text.gameObject) };
    }

    /// <summary>
    /// The labels are the texts of every Text under Panel, in hierarchy order, so extra labels or
    /// changed order fail the exact comparison.
    /// </summary>
    string[] Labels() { return dbg.Panel.GetComponentsInChildren<Text>().Select(t => t.text).ToArray(); }

    void Action(string label)
    {
        // Single throws if no button, or more than one, carries the label.
        Click(dbg.Panel.GetComponentsInChildren<Button>().Single(b => b.GetComponentInChildren<Text>().text == label).gameObject);
    }

    [Fact]
    public void Debug_menu_opens_from_help_lists_its_actions_and_shows_log_and_spy()
    {
        DebugScene();
        Assert.False(dbg.Menu.activeSelf);
        // The DEBUG menu starts hidden and OnDropDebug on the help view opens it.
        help.OnDropDebug();
        Assert.True(dbg.Menu.activeSelf);
        Assert.Equal(DebugLabels, Labels());

        UnityEngine.Debug.Log("строка журнала");
        dbg.ShowHideLog();
        Assert.True(dbg.LOG.OBJECT.activeSelf);
        Assert.Contains("Log: строка журнала", dbg.LOG.TEXT.text);

        // The level-check action flips PickUpCollectionItemView.SkipLevelTest and shows the
        // message the next asserts read.
        Action("Проверять уровень образцов (вкл/выкл)");
        Assert.True(PickUpCollectionItemView.SkipLevelTest);
        Assert.Equal("Проверка уровня: False", MessagesView.inst.text.text);
        dbg.ShowSpy();
        Assert.True(dbg.LOGSPY.OBJECT.activeSelf);
        Assert.Contains("Проверка уровня: False", dbg.LOGSPY.TEXT.text);
        Action("Проверять уровень образцов (вкл/выкл)");
        Assert.False(PickUpCollectionItemView.SkipLevelTest);
        Assert.Contains("Проверка уровня: True", dbg.LOGSPY.TEXT.text);   // the shown acts follow Spy
    }

    [Fact]
    public void Debug_actions_do_what_their_labels_say()
    {
        DebugScene();
        help.OnDropDebug();

        Action("Активировать отчёт");
        Assert.True(MapCase.inst.IsEnabled() && MapCase.inst.MapHighlight.activeSelf);
        Action("Активировать отчёт");
        Assert.False(MapCase.inst.IsEnabled() || MapCase.inst.MapHighlight.activeSelf);

        PlayerPrefs.SetInt("", 1);
        PlayerPrefs.SetInt("mission_completed", 2);
        // After both reset actions, the two prefs set just above read 0.
        Action("ResetIntro");
        Action("ResetFinishCongratulations");
        Assert.Equal(0, PlayerPrefs.GetInt(""));
        Assert.Equal(0, PlayerPrefs.GetInt("mission_completed"));

        Action("SetCollections");
        Assert.All(group.items, i => Assert.Equal(i.maxCount, i.count));
        Assert.True(LocationCollectionsManager.inst.SavedState.Single().collected);
        Action("Сбросить коллекцию (устарело)");
        Assert.All(group.items, i => Assert.Equal(0, i.count));
        Assert.Empty(LocationCollectionsManager.inst.SavedState);
        // Even after the reset, the saved collection_data still names andesite.
        Assert.Contains("andesite", PlayerPrefs.GetString("collection_data"));

        Action("Добавить инструменто-место");
        // One tool slot is added to the inventory, which started empty.
        Assert.Single(InventoryController.inst.slots);

        Action("DisableLoader");
        Assert.False(Loader.inst.LoaderPanel.gameObject.activeSelf);

        Action("Системная информация");
        // The system info text goes into the LOG view.
        Assert.Contains("Graphics memory: 1024 MB", dbg.LOG.TEXT.text);

        Spy.Inform(Spy.Act.ItemUse, "лупа");
        // Spy.log lives in the working folder; it is deleted before the action so the read sees
        // only the new file, and deleted again afterwards.
        File.Delete("Spy.log");
        Action("Записать Spy.log");
        Assert.Contains("лупа", File.ReadAllText("Spy.log"));
        File.Delete("Spy.log");

        // The award object is the finish controller's first child, the hidden "Award" made in
        // DebugScene.
        GameObject award = MissionFinishControler.inst.transform.GetChild(0).gameObject;
        Action("PresentFinish");
        Assert.False(dbg.Menu.activeSelf);
        Assert.True(award.activeSelf);
        Assert.Equal(CommonMessages.Get("MissionCompletedAward", 0), MissionFinishControler.inst.Congratulation.text);
        // 5.1 s later the award is hidden again.
        EngineHost.Run(5.1f);
        Assert.False(award.activeSelf);

        // While missing is false the server answers a path ending in /SHAR with 200; once it is
        // true, every path gets 404.
        bool missing = false;
        using (var server = new MenuTests.Server(path => path.EndsWith("/SHAR") && !missing ? (200, "SHAR\n") : (404, ""), 100))
        {
            ResourceManager.inst.baseUrl = server.Url;
            // PresentFinish closed the DEBUG menu, so it is opened again before the next action.
            help.OnDropDebug();
            Action("LoadTEST");   // not among the Resources: over the network, with the loader's progress
            Assert.True(Until(() => GameObject.Find("SHAR(Clone)") != null, 10));
            Assert.False(Loader.inst.LoaderPanel.gameObject.activeSelf);
            Loader.inst.BeginLoading(server, 0.2f);
            Assert.Equal(0.2f, Loader.inst.progressSlider.value); // the test bundle's job has ended
            Assert.True(EngineClockController.inst.Clock.activeSelf);
            // 3.2 s of engine time lets the clock hide and the blackout fade fully out.
            EngineHost.Run(3.2f);
            Assert.False(EngineClockController.inst.Clock.activeSelf);
            Assert.True(Grid.UI.BlackoutImage.color.a <= 0f);

            // SHAR is forgotten so the second LoadTEST has to go to the server again, and this
            // time gets 404.
            ResourceManager.FreeResources(new[] { "SHAR" });
            missing = true;
            Action("LoadTEST");
            Assert.True(Until(() => Loader.inst.ErrorPanel.activeSelf, 10));
            // 6 hits: one successful download earlier, then five failed tries before the error
            // panel shows.
            Assert.Equal(6, server.Hits);
        }
    }

    /// <summary>
    /// MissionActA clears missionEnded, so a click on its button can be seen; the method names
    /// become the button labels.
    /// </summary>
    void MissionActA() { missionEnded = false; }
    void MissionActB() { }

    [Fact]
    public void Mission_actions_are_listed_while_the_mission_runs_and_removed_at_its_end()
    {
        DebugScene();
        help.OnDropDebug();
        // The round runs twice, so the actions must be addable again after a mission end has
        // removed them.
        for (int mission = 0; mission < 2; mission++)
        {
            dbg.AddActions(MissionActA, MissionActB);
            EngineHost.Step();
            Assert.Equal(DebugLabels.Concat(new[] { "MissionActA", "MissionActB" }).OrderBy(l => l), Labels().OrderBy(l => l));   // order aside
            missionEnded = true;
            Action("MissionActA");
            // The click on "MissionActA" ran the method, which cleared missionEnded.
            Assert.False(missionEnded);

            // ToMenu ends the mission, and the actions added for it are expected to disappear from
            // the list.
            Press("ToMenu");
            EngineHost.Step();
            Assert.Equal(DebugLabels.OrderBy(l => l), Labels().OrderBy(l => l));
            menu.SetActive(true);
        }
    }
}

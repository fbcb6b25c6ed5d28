using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Play inside a mission (J7-J11, J15, J16): the main scene's mission UI (texts, messages,
/// tooltip, help, inventory, detector, pop-up, diary) and a mission prefab's objects, built in
/// code and driven by pointer events and button clicks.
/// </summary>
public class MissionPlayTests : EngineTest
{
    public class Handler : MissionEventsHandler
    {
        public List<string> Got = new List<string>();
        public void On(string name, System.Action<GameObject> then = null)
        {
            AddEventHandler(name, go => { Got.Add(name + ":" + go.name); if (then != null) then(go); });
        }
    }

    Mission mission;
    MissionManager manager;
    TextDisplayView texts;
    Button closeText;
    MessagesView messages;
    ObjectTooltip tooltip;
    Helpview help;
    SetCursor cursor;
    InventoryController inv;
    DetectorView detector;
    InGamePopUp popUp;
    GameObject root;
    LocationManager locations;
    Handler handler;
    Camera cam;

    static GameObject UI(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    static T UI<T>(string name, GameObject parent = null) where T : Component
    {
        return UI(name, parent).AddComponent<T>();
    }

    static Quest Q(int id, string name, int previous = -1)
    {
        return new Quest { id = id, name = name, previousQuestId = previous };
    }

    List<string> Acts(string act)
    {
        return Spy.Storage.Where(a => a.ActName == act).Select(a => string.Join("|", Enumerable.Range(0, a.Args).Select(i => a[i]))).ToList();
    }

    /// <summary>The main scene's objects a mission uses, a mission with two locations, started.</summary>
    void StartMission(int slots = 3)
    {
        var net = Make("Net");
        net.AddComponent<HttpWWWController>();
        net.AddComponent<HttpManager>();
        net.AddComponent<AuthorizationController>().serverUrl = "http://127.0.0.1:1";
        net.AddComponent<Spy>();
        Make<CommonMessages>("CommonMessages");
        mission = new Mission(0)
        {
            Name = "Спасение", ID = 1, invetorySlotAmount = slots, startMessage = "Старт <t>миссии</t>",
            MessagesByCode = new[] { new KeyedMessage { Name = "ExampleTake", Text = "Свой текст" }, new KeyedMessage { Name = "Wrong", Text = "Не подходит" }, new KeyedMessage { Name = "DetectorOn", Text = "Детектор включён" } },
            quests = new QuestList { mainQuests = new List<Quest> { Q(0, "Найти капсулу"), Q(1, "Починить", 0) }, additionalQuests = new List<Quest> { Q(0, "Собрать образцы") } }
        };
        mission.quests.mainQuests[0].visible = true;
        var data = Make("CommonData", null, false).AddComponent<CommonData>();
        data.eras.Add(new Era { Missions = new List<Mission> { mission } });
        data.collections = new List<CollectionGroup>();
        data.gameObject.SetActive(true);

        var ui = Make<UIController>("UI");
        ui.BlackoutImage = UI<Image>("Blackout", ui.gameObject);
        Grid.Init();
        Make<FadeController>("Fade");
        manager = Make<MissionManager>("MissionManager");
        manager.mainCamera = Make("MainCamera", null, false);
        manager.currentMission = mission;
        cam = Make<Camera>("Camera");
        var canvas = Make<Canvas>("Canvas");
        canvas.worldCamera = cam;

        texts = UI<TextDisplayView>("TextDisplay", canvas.gameObject);
        texts.rootPanel = UI("Panel", texts.gameObject, false);
        texts.text = UI<Text>("Text", texts.rootPanel);
        texts.Scroll = UI<Scrollbar>("Scroll", texts.rootPanel);
        closeText = UI<Button>("Close", texts.rootPanel);
        closeText.onClick.AddListener(texts.HidePanel);

        messages = UI<MessagesView>("Messages", canvas.gameObject);
        messages.messagePanel = UI("MessagePanel", messages.gameObject, false);
        messages.text = UI<Text>("Text", messages.messagePanel);

        var tip = UI("Tooltip", canvas.gameObject);
        var tipImage = tip.AddComponent<Image>();
        tooltip = tip.AddComponent<ObjectTooltip>();
        tooltip.image = tipImage;
        tooltip.text = UI<Text>("Text", tip);
        tooltip.canvas = canvas;

        cursor = Make<SetCursor>("Cursor");
        cursor.cursorTexture = new Texture2D(32, 32);
        cursor.cursorHelp = new Texture2D(32, 32);
        var helpGo = UI("HelpButton", canvas.gameObject);
        helpGo.AddComponent<Image>();
        helpGo.AddComponent<Animator>();
        help = helpGo.AddComponent<Helpview>();
        help.Normal = Sprite.Create(null, new Rect(0, 0, 8, 8), Vector2.zero);
        help.Pressed = Sprite.Create(null, new Rect(0, 0, 8, 8), Vector2.zero);
        help.StartHelp = UI("StartHelp", canvas.gameObject);

        inv = UI<InventoryController>("Inventory", canvas.gameObject);
        inv.camera = cam;
        inv.ghostItem = UI<Image>("Ghost", inv.gameObject);
        inv.ghostItem.gameObject.SetActive(false);
        inv.additionalSlot = UI("AdditionalSlot", inv.gameObject);
        inv.inventoryScrollRect = UI<ScrollRect>("Scroll", inv.gameObject);
        inv.inventoryScrollRect.content = UI<RectTransform>("Content", inv.inventoryScrollRect.gameObject);
        inv.inventoryScrollRect.horizontalScrollbar = UI<Scrollbar>("Bar", inv.gameObject);
        var slot = new GameObject("InventorySlot", typeof(RectTransform));
        EngineHost.MakeAsset(slot);
        var s = slot.AddComponent<InventorySlot>();
        s.highlight = UI<Image>("Highlight", slot);
        s.collectionAmount = UI("Amount", slot, false);
        UI<Text>("Count", s.collectionAmount);
        inv.InventorySlotPrefab = slot;

        var det = UI("Detector", canvas.gameObject);
        det.AddComponent<MessagesController>().key = "DetectorOn";
        detector = det.AddComponent<DetectorView>();
        detector.detectorObject = UI("Screen", det, false);
        detector.dotPosition = UI<RectTransform>("Dot", detector.detectorObject);
        detector.dotsPosition = new[] { "SceneStart", "SceneA1" }.Select((n, i) =>
        {
            var d = UI<RectTransform>(n, detector.detectorObject);
            d.localPosition = new Vector3(10 * (i + 1), 5, 0);
            return d;
        }).ToArray();

        popUp = UI<InGamePopUp>("PopUp", canvas.gameObject);
        popUp.panel = UI("Panel", popUp.gameObject, false);
        popUp.okButton = UI<Button>("Ok", popUp.panel);
        UI<Text>("Text", popUp.okButton.gameObject);
        popUp.cancelButton = UI<Button>("Cancel", popUp.panel);
        UI<Text>("Text", popUp.cancelButton.gameObject);

        // the mission prefab: its handler and locations
        root = UI("Mission1", canvas.gameObject);
        locations = root.AddComponent<LocationManager>();
        handler = root.AddComponent<Handler>();
        root.AddComponent<MissionEventsManager>();
        foreach (var n in new[] { "SceneStart:Побережье", "SceneA1:Подножье" })
        {
            var loc = UI(n.Split(':')[0], root, false).AddComponent<Location>();
            loc.locationName = n.Split(':')[1];
            locations.locations.Add(loc);
        }
        locations.InitStartLocation();
        EngineHost.Run(1.5f);
    }

    void NoErrors()
    {
        System.IO.File.WriteAllLines("/tmp/wt5log.txt", Log);
        Assert.DoesNotContain(Log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }

    GameObject Location(int i) { return locations.locations[i].gameObject; }

    InventoryItem Item(string name, ItemTypes type, GameObject parent)
    {
        var go = UI(name, parent);
        var item = go.AddComponent<InventoryItem>();
        item.icon = go.AddComponent<Image>();
        item.itemType = type;
        item.MergeEvent = "";
        return item;
    }

    /// <summary>A slot of a location holding an item of type, named by its InteractiveItem.</summary>
    LocaionSlot LocSlot(string name, ItemTypes type, int location = 0)
    {
        var go = UI(name, Location(location));
        var item = Item(type.ToString(), type, go);
        go.AddComponent<InteractiveItem>().description = name;
        var slot = go.AddComponent<LocaionSlot>();
        slot.spriteRenderer = go.AddComponent<Image>();
        return slot;
    }

    MissionObject MissionObj(string name, string eventName, params ItemTypes[] activators)
    {
        var mo = UI(name, Location(0)).AddComponent<MissionObject>();
        mo.eventName = eventName;
        mo.activatorType = activators;
        mo.messageId = "Wrong";
        return mo;
    }

    static void Enter(GameObject go)
    {
        ExecuteEvents.Execute(go, Pointer(), ExecuteEvents.pointerEnterHandler);
    }

    // ------------------------------------------------------------------ J7 locations

    [Fact]
    public void Switching_location_fades_swaps_locations_reports_and_empties_hands()
    {
        StartMission();
        var knife = LocSlot("Нож", ItemTypes.Knife);
        Click(knife.gameObject);
        Click(inv.slots[0].gameObject);
        Assert.NotNull(inv.currentUsedItem);
        tooltip.ShowTooltip("Подсказка", Vector3.zero, 10);
        messages.ShoMessage("Сообщение");

        locations.SwitchLocationByName("SceneA1");
        Assert.Equal(new Vector3(20, 5, 0), detector.dotPosition.localPosition);
        EngineHost.Run(1f);
        Assert.True(Location(0).activeSelf);
        Assert.True(Grid.UI.BlackoutImage.enabled);
        EngineHost.Run(1f);
        Assert.False(Location(0).activeSelf);
        Assert.True(Location(1).activeSelf);
        Assert.Same(locations.locations[1], locations.GetCurrentLocation());
        Assert.Equal(new[] { "Побережье", "Подножье" }, Acts("LocationGo"));
        Assert.False(tooltip.GetComponent<Image>().enabled);
        Assert.False(messages.messagePanel.activeSelf);
        Assert.Null(inv.currentUsedItem);
        Assert.Equal(ItemTypes.Knife, inv.slots[0].item.itemType);
        EngineHost.Run(2f);
        Assert.False(Grid.UI.BlackoutImage.enabled);

        locations.SwitchLocationByName("SceneA1");
        EngineHost.Run(3f);
        Assert.Equal(2, Acts("LocationGo").Count);
        Assert.False(Grid.UI.BlackoutImage.enabled);
        NoErrors();
    }

    // ------------------------------------------------------------------ J8 texts and messages

    [Fact]
    public void Texts_queue_in_order_close_runs_OnCloseText_once_and_go_to_the_diary()
    {
        StartMission();
        Assert.True(texts.rootPanel.activeSelf);
        Assert.Equal("Старт <color=white>миссии</color>", texts.text.text);
        Click(closeText.gameObject);
        messages.ShoMessage("Сообщение");
        int closed = 0;
        texts.OnCloseText += () => closed++;

        texts.ShowText("Первый", "Второй");
        Assert.False(messages.messagePanel.activeSelf);
        Assert.Equal("Первый", texts.text.text);
        Click(closeText.gameObject);
        Assert.False(texts.rootPanel.activeSelf);
        Assert.Equal(1, closed);
        EngineHost.Run(0.9f);
        Assert.False(texts.rootPanel.activeSelf);
        EngineHost.Run(0.2f);
        Assert.True(texts.rootPanel.activeSelf);
        Assert.Equal("Второй", texts.text.text);
        Click(closeText.gameObject);
        EngineHost.Run(1.5f);
        Assert.False(texts.rootPanel.activeSelf);
        Assert.Equal(1, closed);
        Assert.Equal(new[] { "Старт <t>миссии</t>", "Первый", "Второй" }, DairyView.jurnalMessages);
        Assert.Equal(new[] { "unknownKey|commonText|Первый", "unknownKey|commonText|Второй" }, Acts("LookInfo").Skip(2));
        NoErrors();
    }

    [Theory]
    [InlineData("ExampleTake", "Свой текст")]
    [InlineData("ExampleIgnore", "Отказаться")]
    public void A_code_is_looked_up_in_the_mission_first_then_in_CommonMessages(string code, string text)
    {
        StartMission();
        TextDisplayView.ShowTextByCode(code);
        Assert.Equal(text, texts.text.text);
        MessagesView.ShowMessageByCode(code);
        Assert.Equal(text, messages.text.text);
        Assert.Equal(new[] { code + "|commonText|" + text, code + "|message|" + text }, Acts("LookInfo").Skip(1));
    }

    [Fact]
    public void Messages_hide_after_their_time_and_a_message_object_shows_its_code_on_click()
    {
        StartMission();
        messages.ShoMessage("Нет места", 2f);
        EngineHost.Run(1.9f);
        Assert.True(messages.messagePanel.activeSelf);
        EngineHost.Run(0.2f);
        Assert.False(messages.messagePanel.activeSelf);

        var sign = UI<MessagesController>("Sign", Location(0));
        sign.key = "Wrong";
        sign.duration = 3f;
        Click(sign.gameObject);
        Assert.Equal("Не подходит", messages.text.text);
        EngineHost.Run(2.9f);
        Assert.True(messages.messagePanel.activeSelf);
        messages.ShowHelpMessage("Справка");
        EngineHost.Run(2.9f);
        Assert.Equal("Справка", messages.text.text);
        Assert.True(messages.messagePanel.activeSelf);
        EngineHost.Run(0.2f);
        Assert.False(messages.messagePanel.activeSelf);
        Assert.Equal(new[] { "unknownKey|message|Нет места", "Wrong|message|Не подходит", "unknownKey|help|Справка" }, Acts("LookInfo").Skip(1));
    }

    [Fact]
    public void DisplayController_shows_its_key_on_first_entry_its_queue_on_click_and_once_at_start()
    {
        StartMission();
        Click(closeText.gameObject);
        var dc = Location(1).AddComponent<DisplayController>();
        dc.key = "ExampleTake";
        dc.messagesQueue = new[] { "ExampleIgnore", "Wrong" };
        locations.SwitchLocationByName("SceneA1");
        EngineHost.Run(1.6f);
        Assert.True(texts.rootPanel.activeSelf);
        Assert.Equal("Свой текст", texts.text.text);
        Click(closeText.gameObject);
        EngineHost.Run(1.1f);
        Assert.False(texts.rootPanel.activeSelf);

        Click(Location(1));
        Assert.Equal("Отказаться", texts.text.text);
        Click(closeText.gameObject);
        EngineHost.Run(1.1f);
        Assert.Equal("Не подходит", texts.text.text);
        Click(closeText.gameObject);
        dc.enabled = false;
        Click(Location(1));
        Assert.False(texts.rootPanel.activeSelf);

        var once = UI("Pepelatz", Location(1)).AddComponent<DisplayController>();
        once.showAndRemoveAtStart = true;
        once.messagesQueue = new[] { "ExampleReturn" };
        EngineHost.Step();
        Assert.Equal("Вернуться в институт", texts.text.text);
        Assert.True(once == null);
        NoErrors();
    }

    // ------------------------------------------------------------------ J9 help and tooltips

    [Fact]
    public void Help_mode_changes_cursor_and_button_and_HelpController_gives_the_help_text()
    {
        StartMission();
        var sign = UI("Sign", Location(0));
        sign.AddComponent<HelpController>().MessageCode = "1_58";
        var capsule = UI("Capsule", Location(0));
        capsule.AddComponent<HelpController>().HelpMessage = "Капсула";
        Click(sign);
        Assert.False(messages.messagePanel.activeSelf);

        Click(help.gameObject);
        Assert.True(help.HelpMode);
        Assert.Same(cursor.cursorHelp, Cursor.current);
        Assert.Same(help.Pressed, help.GetComponent<Image>().overrideSprite);
        Assert.True(help.GetComponent<Animator>().GetBool("Pressed"));
        Assert.False(help.StartHelp.activeSelf);
        Click(sign);
        Assert.Equal(CommonMessages.Get("1_58"), messages.text.text);
        Click(capsule);
        Assert.Equal("Капсула", messages.text.text);
        Assert.Equal(new[] { "1_58|help|" + CommonMessages.Get("1_58"), "unknownKey|help|Капсула" }, Acts("LookInfo").Skip(1));

        Click(help.gameObject);
        Assert.False(help.HelpMode);
        Assert.Same(cursor.cursorTexture, Cursor.current);
        Assert.Same(help.Normal, help.GetComponent<Image>().overrideSprite);
        messages.HideMessage();
        Click(sign);
        Assert.False(messages.messagePanel.activeSelf);

        manager.mainCamera.SetActive(true);
        Click(help.gameObject);
        Assert.True(help.StartHelp.activeSelf);
        Click(help.gameObject);
        Assert.False(help.StartHelp.activeSelf);
        NoErrors();
    }

    [Theory]
    [InlineData("mission object")]
    [InlineData("location slot")]
    [InlineData("message")]
    [InlineData("left button")]
    public void Clicks_on_mission_objects_slots_and_messages_do_nothing_in_help_mode(string what)
    {
        StartMission();
        handler.On("Open");
        int pressed = 0;
        GameObject target;
        LocaionSlot slot = null;
        if (what == "mission object")
        {
            var mo = MissionObj("Door", "Open");
            mo.enableClick = true;
            target = mo.gameObject;
        }
        else if (what == "location slot")
            target = (slot = LocSlot("Палка", ItemTypes.Stick)).gameObject;
        else if (what == "message")
            (target = UI("Sign", Location(0))).AddComponent<MessagesController>().key = "Wrong";
        else
        {
            var lever = (target = UI("Lever", Location(0))).AddComponent<LeftButtonEvent>();
            lever.onLeftClick = new LeftButtonEvent.LeftButton();
            lever.onLeftClick.AddListener(() => pressed++);
        }

        for (int mode = 1; mode >= 0; mode--)
        {
            Click(help.gameObject);
            Click(target);
            ExecuteEvents.Execute(target, Pointer(), ExecuteEvents.pointerDownHandler);
            bool acted = handler.Got.Count + pressed > 0 || messages.messagePanel.activeSelf || slot != null && slot.item == null;
            Assert.Equal(mode == 0, acted);
        }
    }

    [Fact]
    public void Pointing_at_an_interactive_item_shows_its_description_for_its_timer()
    {
        StartMission();
        var stone = UI("Stone", Location(0));
        stone.transform.position = new Vector3(30, 40, 0);
        var ii = stone.AddComponent<InteractiveItem>();
        ii.description = "Камень";
        ii.timer = 2;
        var tipImage = tooltip.GetComponent<Image>();
        Assert.False(tipImage.enabled);
        Enter(stone);
        Assert.True(tipImage.enabled);
        Assert.True(tooltip.text.enabled);
        Assert.Equal("Камень", tooltip.text.text);
        Assert.Equal(30, tooltip.transform.position.x);
        EngineHost.Run(1.9f);
        Assert.True(tipImage.enabled);
        EngineHost.Run(0.2f);
        Assert.False(tipImage.enabled);
        Enter(stone);
        ExecuteEvents.Execute(stone, Pointer(), ExecuteEvents.pointerExitHandler);
        Assert.False(tooltip.text.enabled);
    }
}

/*
 * Exercises play inside one mission from start to finish. StartMission builds the main scene's
 * mission UI by hand (text display, message panel, tooltip, help button, cursor, inventory,
 * detector and pop-up) and a mission root with two locations. Each test then drives it with
 * simulated clicks, pointer events, key presses and time advanced through EngineHost. Tests check
 * the UI objects' state, the named events Handler records and the analytics acts Spy captures,
 * which Acts reads back. Every test except the older-path detector test calls StartMission first,
 * because Location, LocSlot and MissionObj read the locations field that StartMission fills.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Play inside a mission: the main scene's mission UI and a mission's objects.</summary>
public class MissionPlayTests : EngineTest
{
    /// <summary>
    /// Stands in for a mission's event script. Each handled event is added to Got as "event:object
    /// name" in the order raised, so tests can check which events fired and on which object. The
    /// optional follow-up runs after recording, as the quest test does to complete a quest.
    /// </summary>
    public class Handler : MissionEventsHandler
    {
        public List<string> Got = new List<string>();
        public void On(string name, System.Action<GameObject> then = null)
        {
            AddEventHandler(name, go => { Got.Add(name + ":" + go.name); if (then != null) then(go); });
        }
    }

    /// <summary>
    /// StartMission sets these, and the helpers and assertions share them. xUnit creates a new
    /// instance for each test, so nothing carries over between tests.
    /// </summary>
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
    LocationManager locations;
    Handler handler;

    /// <summary>
    /// Parents with worldPositionStays false, so the new RectTransform keeps local defaults under
    /// its parent. Active state is set after parenting, which lets panels start hidden under a live
    /// parent.
    /// </summary>
    static GameObject UI(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    static T UI<T>(string name, GameObject parent = null) where T : Component { return UI(name, parent).AddComponent<T>(); }
    /// <summary>
    /// An 8x8 sprite with no texture. Tests only compare these sprites by reference.
    /// </summary>
    static Sprite S() { return Sprite.Create(null, new Rect(0, 0, 8, 8), Vector2.zero); }
    static KeyedMessage M(string name, string text) { return new KeyedMessage { Name = name, Text = text }; }
    /// <summary>
    /// previous defaults to -1 when no predecessor is given. Q(1, ..., 0) makes quest 1 follow
    /// quest 0, and the quest test expects quest 1 to become visible once quest 0 is completed.
    /// </summary>
    static Quest Q(int id, string name, int previous = -1) { return new Quest { id = id, name = name, previousQuestId = previous }; }
    /// <summary>
    /// Sends the pointer-enter event the event system would raise when the mouse moves over the
    /// object.
    /// </summary>
    static void Enter(GameObject go) { ExecuteEvents.Execute(go, Pointer(), ExecuteEvents.pointerEnterHandler); }
    /// <summary>
    /// Index follows the order of creation in StartMission: 0 is SceneStart and 1 is SceneA1.
    /// </summary>
    GameObject Location(int i) { return locations.locations[i].gameObject; }
    /// <summary>
    /// Catches errors logged inside handlers that did not fail the call that triggered them.
    /// </summary>
    void NoErrors() { Assert.DoesNotContain(Log, l => l.StartsWith("Error") || l.StartsWith("Exception")); }

    List<string> Acts(string act)
    {
        // Turns each captured act with this name into its arguments joined by "|", in capture
        // order. For example, an ItemApply act with Knife, Интерком and success reads
        // "Knife|Интерком|success". An act with no arguments gives an empty string.
        return Spy.Storage.Where(a => a.ActName == act).Select(a => string.Join("|", Enumerable.Range(0, a.Args).Select(i => a[i]))).ToList();
    }

    /// <summary>The main scene's objects a mission uses and a mission with two locations, started.</summary>
    void StartMission(int slots = 3)
    {
        var net = Make("Net");
        // The network stack is present so that acts get sent and Spy records them. The server URL
        // is a loopback address on port 1, so no outside server is contacted.
        foreach (var t in new[] { typeof(HttpWWWController), typeof(HttpManager), typeof(AuthorizationController), typeof(Spy) }) net.AddComponent(t);
        net.GetComponent<AuthorizationController>().serverUrl = "http://127.0.0.1:1";
        // Supplies shared message codes such as ExampleIgnore and ExampleReturn, which later tests
        // resolve when the mission's own MessagesByCode has no match.
        Make<CommonMessages>("CommonMessages");
        // invetorySlotAmount sets the inventory's slot count: 3 by default, 1 in the
        // full-inventory test. startMessage carries a <t> tag, which the text display shows as a
        // white color tag while the diary keeps the raw text.
        mission = new Mission(0)
        {
            Name = "Спасение", ID = 1, invetorySlotAmount = slots, startMessage = "Старт <t>миссии</t>",
            MessagesByCode = new[] { M("ExampleTake", "Свой текст"), M("Wrong", "Не подходит"), M("DetectorOn", "Детектор включён") },
            quests = new QuestList { mainQuests = new List<Quest> { Q(0, "Найти капсулу"), Q(1, "Починить", 0) }, additionalQuests = new List<Quest> { Q(0, "Собрать образцы") } }
        };
        // Only the first main quest starts visible. The diary test expects just that quest listed
        // until completing it reveals the second.
        mission.quests.mainQuests[0].visible = true;
        // CommonData is added to an inactive object and filled before activation, so its
        // activation code already sees the era, the mission and an empty collection list.
        var data = Make("CommonData", null, false).AddComponent<CommonData>();
        data.eras.Add(new Era { Missions = new List<Mission> { mission } });
        data.collections = new List<CollectionGroup>();
        data.gameObject.SetActive(true);

        // Grid.Init runs after UIController exists. The switching test later reaches this blackout
        // image through Grid.UI.
        Make<UIController>("UI").BlackoutImage = UI<Image>("Blackout");
        Grid.Init();
        Make<FadeController>("Fade");
        manager = Make<MissionManager>("MissionManager");
        // The main camera starts inactive. The help test activates it before leaving help mode.
        manager.mainCamera = Make("MainCamera", null, false);
        manager.currentMission = mission;
        var canvas = Make<Canvas>("Canvas");
        canvas.worldCamera = Make<Camera>("Camera");
        var c = canvas.gameObject;

        // Close clicks are wired to HidePanel as a scene button would be, and tests dismiss texts
        // by clicking closeText. The root panel starts hidden.
        texts = UI<TextDisplayView>("TextDisplay", c);
        texts.rootPanel = UI("Panel", texts.gameObject, false);
        texts.text = UI<Text>("Text", texts.rootPanel);
        texts.Scroll = UI<Scrollbar>("Scroll", texts.rootPanel);
        closeText = UI<Button>("Close", texts.rootPanel);
        closeText.onClick.AddListener(texts.HidePanel);
        messages = UI<MessagesView>("Messages", c);
        messages.messagePanel = UI("MessagePanel", messages.gameObject, false);
        messages.text = UI<Text>("Text", messages.messagePanel);
        // The Image and ObjectTooltip share one object. Tests judge the tooltip's visibility from
        // that Image's enabled flag.
        var tip = UI("Tooltip", c);
        var tipImage = tip.AddComponent<Image>();
        tooltip = tip.AddComponent<ObjectTooltip>();
        tooltip.image = tipImage;
        tooltip.text = UI<Text>("Text", tip);
        tooltip.canvas = canvas;

        // The help test compares Cursor.current against these two textures by reference.
        cursor = Make<SetCursor>("Cursor");
        cursor.cursorTexture = new Texture2D(32, 32);
        cursor.cursorHelp = new Texture2D(32, 32);
        // The Image carries the Normal or Pressed override sprite, and the Animator carries the
        // Pressed bool. StartHelp is hidden while help mode is on.
        help = UI<Image>("HelpButton", c).gameObject.AddComponent<Helpview>();
        help.gameObject.AddComponent<Animator>();
        help.Normal = S();
        help.Pressed = S();
        help.StartHelp = UI("StartHelp", c);

        // ghostItem starts hidden and follows the mouse while an item is held. The slot prefab is
        // registered as an asset and the inventory builds its slots from it. Slot count comes from
        // the mission, and slots[2] exists only with the default of three.
        inv = UI<InventoryController>("Inventory", c);
        inv.camera = canvas.worldCamera;
        inv.ghostItem = UI<Image>("Ghost", inv.gameObject);
        inv.ghostItem.gameObject.SetActive(false);
        inv.additionalSlot = UI("AdditionalSlot", inv.gameObject);
        inv.inventoryScrollRect = UI<ScrollRect>("Scroll", inv.gameObject);
        inv.inventoryScrollRect.content = UI<RectTransform>("Content", inv.inventoryScrollRect.gameObject);
        inv.inventoryScrollRect.horizontalScrollbar = UI<Scrollbar>("Bar", inv.gameObject);
        inv.InventorySlotPrefab = UI("InventorySlot");
        EngineHost.MakeAsset(inv.InventorySlotPrefab);
        var s = inv.InventorySlotPrefab.AddComponent<InventorySlot>();
        s.highlight = UI<Image>("Highlight", s.gameObject);
        s.collectionAmount = UI("Amount", s.gameObject, false);
        UI<Text>("Count", s.collectionAmount);
        // The inventory's HelpController is among those the help test disables and re-enables
        // through FindObjectsOfType.
        inv.gameObject.AddComponent<HelpController>().MessageCode = "CollectionsHelp";

        detector = UI<DetectorView>("Detector", c);
        // With the DetectorOn key, the first time the detector shows it also shows "Детектор
        // включён", as the detector test expects.
        detector.gameObject.AddComponent<MessagesController>().key = "DetectorOn";
        detector.detectorObject = UI("Screen", detector.gameObject, false);
        detector.dotPosition = UI<RectTransform>("Dot", detector.detectorObject);
        // Dot targets are named after the location objects. Their positions (10,5) and (20,5) are
        // where the dot sits in SceneStart and SceneA1, as the switching and detector tests
        // assert.
        detector.dotsPosition = new[] { "SceneStart", "SceneA1" }.Select(n => UI<RectTransform>(n, detector.detectorObject)).ToArray();
        detector.dotsPosition[0].localPosition = new Vector3(10, 5, 0);
        detector.dotsPosition[1].localPosition = new Vector3(20, 5, 0);

        popUp = UI<InGamePopUp>("PopUp", c);
        popUp.panel = UI("Panel", popUp.gameObject, false);
        popUp.okButton = UI<Button>("Ok", popUp.panel);
        // Each pop-up button gets a Text child so the pop-up test can read its label.
        UI<Text>("Text", popUp.okButton.gameObject);
        popUp.cancelButton = UI<Button>("Cancel", popUp.panel);
        UI<Text>("Text", popUp.cancelButton.gameObject);

        // The mission root carries the LocationManager, the event Handler and
        // MissionEventsManager, with both locations as inactive children.
        var root = UI("Mission1", c);
        locations = root.AddComponent<LocationManager>();
        handler = root.AddComponent<Handler>();
        root.AddComponent<MissionEventsManager>();
        foreach (var n in new[] { "SceneStart:Побережье", "SceneA1:Подножье" })
        {
            // Each entry splits into the object name and the display name. The display name is
            // what LocationGo acts report.
            var loc = UI(n.Split(':')[0], root, false).AddComponent<Location>();
            loc.locationName = n.Split(':')[1];
            locations.locations.Add(loc);
        }
        // Starting at the first location and then running 1.5 s lets the start fade finish. The
        // texts test expects the start message to be on screen right after this.
        locations.InitStartLocation();
        EngineHost.Run(1.5f);
    }

    /// <summary>A location's slot holding an item of type, named by its InteractiveItem.</summary>
    LocaionSlot LocSlot(string name, ItemTypes type)
    {
        // Builds a location slot under the first location holding an InventoryItem. The item
        // object is named after its type, so ItemTake acts read "Knife|Нож на камне". The icon's
        // 64x48 size is what the ghost copies. An empty MergeEvent means no merge event unless a
        // test sets one.
        var go = UI(name, Location(0));
        var item = UI<InventoryItem>(type.ToString(), go);
        item.icon = item.gameObject.AddComponent<Image>();
        item.icon.rectTransform.sizeDelta = new Vector2(64, 48);
        item.itemType = type;
        item.MergeEvent = "";
        go.AddComponent<InteractiveItem>().description = name;
        var slot = go.AddComponent<LocaionSlot>();
        slot.spriteRenderer = go.AddComponent<Image>();
        return slot;
    }

    /// <summary>
    /// Creates a mission object that raises eventName when activated with one of the activator
    /// types. messageId Wrong makes a wrong item, or no item, show "Не подходит".
    /// </summary>
    MissionObject MissionObj(string name, string eventName, params ItemTypes[] activators)
    {
        var mo = UI<MissionObject>(name, Location(0));
        mo.eventName = eventName;
        mo.activatorType = activators;
        mo.messageId = "Wrong";
        return mo;
    }

    // locations

    [Fact]
    public void Switching_location_fades_swaps_reports_and_empties_hands()
    {
        // Before switching, a knife is held, a tooltip is showing and a message is open, so each
        // of these can be checked as cleared afterwards.
        StartMission();
        Click(LocSlot("Нож", ItemTypes.Knife).gameObject);
        Click(inv.slots[0].gameObject);
        tooltip.ShowTooltip("Подсказка", Vector3.zero, 10);
        messages.ShoMessage("Сообщение");
        int started = 0;
        // The OnStartEvent sits on the inactive second location. Its count must reach exactly 1
        // once that location is entered.
        var onStart = UI<OnStartEvent>("Intro", Location(1));
        onStart.onStart = new UnityEngine.Events.UnityEvent();
        onStart.onStart.AddListener(() => started++);

        locations.SwitchLocationByName("SceneA1");
        // The detector dot jumps to SceneA1's position as soon as the switch is asked for, before
        // the fade.
        Assert.Equal(new Vector3(20, 5, 0), detector.dotPosition.localPosition);
        EngineHost.Run(1f);
        // The old location stays active through the first second of the fade. By two seconds it
        // has been swapped for the new one.
        Assert.True(Location(0).activeSelf);
        EngineHost.Run(1f);
        Assert.False(Location(0).activeSelf);
        Assert.True(Location(1).activeSelf);
        Assert.Equal(new[] { "Побережье", "Подножье" }, Acts("LocationGo"));
        Assert.False(tooltip.GetComponent<Image>().enabled);
        Assert.False(messages.messagePanel.activeSelf);
        // Switching drops the held item back into its inventory slot rather than losing it.
        Assert.Null(inv.currentUsedItem);
        Assert.Equal(ItemTypes.Knife, inv.slots[0].item.itemType);
        EngineHost.Run(2f);
        Assert.False(Grid.UI.BlackoutImage.enabled);
        Assert.Equal(1, started);

        // Switching to the location already shown sends no second LocationGo act, so the count
        // stays at 2.
        locations.SwitchLocationByName("SceneA1");
        EngineHost.Run(3f);
        Assert.Equal(2, Acts("LocationGo").Count);
        NoErrors();
    }

    // texts and messages

    [Fact]
    public void Texts_queue_in_order_run_OnCloseText_once_and_go_to_the_diary()
    {
        StartMission();
        // The <t> tag in startMessage is rendered as a white color tag.
        Assert.Equal("Старт <color=white>миссии</color>", texts.text.text);
        Click(closeText.gameObject);
        messages.ShoMessage("Сообщение");
        int closed = 0;
        texts.OnCloseText += () => closed++;

        // Showing texts hides any open message. The texts queue, with "Первый" shown first.
        texts.ShowText("Первый", "Второй");
        Assert.False(messages.messagePanel.activeSelf);
        Assert.Equal("Первый", texts.text.text);
        Click(closeText.gameObject);
        Assert.False(texts.rootPanel.activeSelf);
        // OnCloseText fires on the first close. The second close at the end of the queue leaves
        // the count at 1.
        Assert.Equal(1, closed);
        EngineHost.Run(1.1f);
        // The next queued text appears about a second after the previous one closes.
        Assert.True(texts.rootPanel.activeSelf);
        Assert.Equal("Второй", texts.text.text);
        Click(closeText.gameObject);
        EngineHost.Run(1.5f);
        Assert.False(texts.rootPanel.activeSelf);
        Assert.Equal(1, closed);
        // The diary journal keeps every shown text raw, including the start message.
        Assert.Equal(new[] { "Старт <t>миссии</t>", "Первый", "Второй" }, DairyView.jurnalMessages);
        // Earlier LookInfo acts are skipped. Each text given directly reports unknownKey with kind
        // commonText.
        Assert.Equal(new[] { "unknownKey|commonText|Первый", "unknownKey|commonText|Второй" }, Acts("LookInfo").Skip(2));

        // by code: the mission's MessagesByCode first, then CommonMessages
        TextDisplayView.ShowTextByCode("ExampleTake");
        Assert.Equal("Свой текст", texts.text.text);
        MessagesView.ShowMessageByCode("ExampleIgnore");
        Assert.Equal("Отказаться", messages.text.text);
        // The unknown code still reports a message act, with empty text.
        MessagesView.ShowMessageByCode("Nobody"); // a code nobody knows: the panel is left alone
        Assert.Equal("Отказаться", messages.text.text);
        Assert.Equal(new[] { "ExampleTake|commonText|Свой текст", "ExampleIgnore|message|Отказаться", "Nobody|message|" }, Acts("LookInfo").Skip(4));
    }

    [Fact]
    public void DisplayController_shows_key_on_entry_queue_on_click_and_once_at_start()
    {
        StartMission();
        Click(closeText.gameObject);
        // The DisplayController on the second location shows its key's text when that location is
        // entered. Clicking the location then plays messagesQueue in order, a second apart.
        var dc = Location(1).AddComponent<DisplayController>();
        dc.key = "ExampleTake";
        dc.messagesQueue = new[] { "ExampleIgnore", "Wrong" };
        locations.SwitchLocationByName("SceneA1");
        EngineHost.Run(1.6f);
        Assert.True(texts.rootPanel.activeSelf);
        Assert.Equal("Свой текст", texts.text.text);
        Click(closeText.gameObject);
        Click(Location(1));
        Assert.Equal("Отказаться", texts.text.text);
        Click(closeText.gameObject);
        EngineHost.Run(1.1f);
        Assert.Equal("Не подходит", texts.text.text);
        Click(closeText.gameObject);

        // showAndRemoveAtStart shows its queue on the first frame and destroys the component.
        // Unity's == treats the destroyed component as null.
        var once = UI("Pepelatz", Location(1)).AddComponent<DisplayController>();
        once.showAndRemoveAtStart = true;
        once.messagesQueue = new[] { "ExampleReturn" };
        EngineHost.Step();
        Assert.Equal("Вернуться в институт", texts.text.text);
        Assert.True(once == null);
        NoErrors();
    }

    // help and tooltips

    [Fact]
    public void Help_mode_sets_cursor_and_button_and_HelpController_gives_help_text()
    {
        StartMission();
        var sign = UI("Sign", Location(0));
        sign.AddComponent<HelpController>().MessageCode = "1_58";
        var capsule = UI("Capsule", Location(0));
        capsule.AddComponent<HelpController>().HelpMessage = "Капсула";
        // All HelpControllers, the inventory's included, are disabled for two clicks to show that
        // help mode toggles with no listeners. The third click turns help mode on with them
        // enabled.
        foreach (var h in Object.FindObjectsOfType<HelpController>()) h.enabled = false; // no listener: help mode still toggles
        Click(help.gameObject);
        Click(help.gameObject);
        foreach (var h in Object.FindObjectsOfType<HelpController>()) h.enabled = true;
        Click(help.gameObject);
        Assert.True(help.HelpMode);
        Assert.Same(cursor.cursorHelp, Cursor.current);
        Assert.Same(help.Pressed, help.GetComponent<Image>().overrideSprite);
        Assert.True(help.GetComponent<Animator>().GetBool("Pressed"));
        Assert.False(help.StartHelp.activeSelf);
        Click(sign);
        // A MessageCode resolves through CommonMessages, while a bare HelpMessage reports
        // unknownKey. Both appear as help-kind LookInfo acts.
        Assert.Equal(CommonMessages.Get("1_58"), messages.text.text);
        Click(capsule);
        Assert.Equal("Капсула", messages.text.text);
        Assert.Equal(new[] { "1_58|help|" + CommonMessages.Get("1_58"), "unknownKey|help|Капсула" }, Acts("LookInfo").Skip(1));

        messages.HideMessage();
        // With the main camera active, leaving help mode restores the normal cursor and sprite,
        // and clicking the sign shows no help message.
        manager.mainCamera.SetActive(true);
        Click(help.gameObject);
        Assert.Same(cursor.cursorTexture, Cursor.current);
        Assert.Same(help.Normal, help.GetComponent<Image>().overrideSprite);
        Click(sign);
        Assert.False(messages.messagePanel.activeSelf);
        Click(help.gameObject);
        Assert.True(help.StartHelp.activeSelf);
        NoErrors();
    }

    [Theory]
    [InlineData("mission object")]
    [InlineData("location slot")]
    [InlineData("message")]
    [InlineData("left button")]
    public void Clicks_do_nothing_in_help_mode(string what)
    {
        StartMission();
        handler.On("Open");
        int pressed = 0;
        GameObject target;
        LocaionSlot slot = null;
        if (what == "mission object")
            (target = MissionObj("Door", "Open").gameObject).GetComponent<MissionObject>().enableClick = true;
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

        // In the first pass (mode 1), the help click turns help mode on and the target must not
        // react. In the second pass the help click turns it off and the same click must act. &&
        // binds tighter than ||, so "slot emptied" counts only when a slot exists.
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
    public void Interactive_item_shows_its_description_for_its_timer()
    {
        // The tooltip moves to the item's x and stays visible for the item's timer of 2 s: still
        // shown at 1.9 s and gone by 2.1 s.
        StartMission();
        var stone = UI("Stone", Location(0));
        stone.transform.position = new Vector3(30, 40, 0);
        var ii = stone.AddComponent<InteractiveItem>();
        ii.description = "Камень";
        ii.timer = 2;
        var tipImage = tooltip.GetComponent<Image>();
        Enter(stone);
        Assert.True(tipImage.enabled);
        Assert.Equal("Камень", tooltip.text.text);
        Assert.Equal(30, tooltip.transform.position.x);
        EngineHost.Run(1.9f);
        Assert.True(tipImage.enabled);
        EngineHost.Run(0.2f);
        Assert.False(tipImage.enabled);
        Enter(stone);
        // A pointer exit hides the tooltip text before the timer runs out.
        ExecuteEvents.Execute(stone, Pointer(), ExecuteEvents.pointerExitHandler);
        Assert.False(tooltip.text.enabled);
    }

    // inventory

    [Fact]
    public void Take_hold_drop_put_back_an_item_and_scroll_the_inventory()
    {
        StartMission();
        var slot = LocSlot("Нож на камне", ItemTypes.Knife);
        var knife = slot.item;
        // Taking the item moves it under the first inventory slot and reports an ItemTake act
        // built from its type and its slot's description.
        Click(slot.gameObject);
        Assert.Null(slot.item);
        Assert.Same(inv.slots[0].transform, knife.transform.parent);
        Assert.Equal(new[] { "Knife|Нож на камне" }, Acts("ItemTake"));

        // Clicking a filled slot puts its item in hand after a frame. The item hides and the ghost
        // takes on the icon's 64x48 size.
        Click(inv.slots[0].gameObject);
        EngineHost.Step();
        Assert.Same(knife, inv.currentUsedItem);
        Assert.False(knife.gameObject.activeSelf);
        Assert.True(inv.ghostItem.gameObject.activeSelf);
        Assert.Equal(new Vector2(64, 48), inv.ghostItem.rectTransform.rect.size);

        // Clicking an empty slot while holding an item drops the item there and hides the ghost.
        Click(inv.slots[2].gameObject);
        Assert.Same(knife, inv.slots[2].item);
        Assert.True(knife.gameObject.activeSelf);
        Assert.False(inv.ghostItem.gameObject.activeSelf);

        Click(inv.slots[2].gameObject);
        EngineHost.Step();
        // Clicking the original location slot with the knife in hand puts it back there, clears
        // the hand and every inventory slot, and reports ItemPutOff.
        Click(slot.gameObject);
        Assert.Same(knife, slot.item);
        Assert.Same(slot.transform, knife.transform.parent);
        Assert.Null(inv.currentUsedItem);
        Assert.All(inv.slots, s => Assert.Null(s.item));
        Assert.Equal(new[] { "Knife|Нож на камне" }, Acts("ItemPutOff"));

        // With three slots, two steps right and one step left leave the scrollbar one step in, at
        // 1/3.
        inv.MoveInventoryRight();
        inv.MoveInventoryRight();
        inv.MoveInventoryLeft();
        Assert.Equal(1 / 3f, inv.inventoryScrollRect.horizontalScrollbar.value, 4);
        NoErrors();
    }

    [Fact]
    public void A_full_inventory_says_no_room_until_a_slot_is_added()
    {
        // With one slot already taken by the stick, the knife stays in its location and "Нет
        // места" shows for about two seconds.
        StartMission(1);
        Click(LocSlot("Палка", ItemTypes.Stick).gameObject);
        var knife = LocSlot("Нож", ItemTypes.Knife);
        Click(knife.gameObject);
        Assert.NotNull(knife.item);
        Assert.Equal("Нет места", messages.text.text);
        EngineHost.Run(2.1f);
        Assert.False(messages.messagePanel.activeSelf);

        // The added slot is parented under the scroll content, and the knife can then be taken
        // into it.
        inv.AddSlotsToInventory(1);
        Assert.Same(inv.inventoryScrollRect.content, inv.slots[1].transform.parent);
        Click(knife.gameObject);
        Assert.Null(knife.item);
        Assert.Equal(ItemTypes.Knife, inv.slots[1].item.itemType);
    }

    [Theory]
    [InlineData(ItemTypes.Dirt, true)]
    [InlineData(ItemTypes.Stick, false)]
    public void Merging_an_item_in_hands_with_one_in_a_slot(ItemTypes mergeWith, bool merges)
    {
        StartMission();
        handler.On("MaskMade");
        var grassSlot = LocSlot("Трава", ItemTypes.Grass);
        var dirtSlot = LocSlot("Грязь", ItemTypes.Dirt);
        InventoryItem grass = grassSlot.item, dirt = dirtSlot.item;
        // The merge happens only when grass's mergeWithType is Dirt, matching dirt's Grass. With
        // Stick, the click on dirt's slot swaps instead: grass goes back to slot 0 and dirt is
        // held.
        grass.mergeWithType = mergeWith;
        dirt.mergeWithType = ItemTypes.Grass;
        dirt.resultType = ItemTypes.Hat;
        dirt.resultTypeSprite = S();
        dirt.MergeEvent = "MaskMade";
        Click(grassSlot.gameObject);
        Click(dirtSlot.gameObject);

        Click(inv.slots[0].gameObject);
        Click(inv.slots[1].gameObject);
        EngineHost.Step();
        if (merges)
        {
            // On a merge, dirt becomes a Hat with the result sprite, grass is destroyed, the hand
            // is emptied, and MaskMade is raised on the dirt item's object.
            Assert.Equal(ItemTypes.Hat, dirt.itemType);
            Assert.Same(dirt.resultTypeSprite, dirt.icon.sprite);
            Assert.True(grass == null && inv.currentUsedItem == null);
            Assert.Equal(new[] { "Dirt|Grass|success" }, Acts("ItemApply"));
            Assert.Equal(new[] { "MaskMade:Dirt" }, handler.Got);
        }
        else
        {
            Assert.Equal(ItemTypes.Dirt, dirt.itemType);
            Assert.Same(dirt, inv.currentUsedItem);
            Assert.Same(grass, inv.slots[0].item);
            Assert.Empty(Acts("ItemApply"));
        }
    }

    // mission objects and quests

    [Fact]
    public void Right_item_dragged_onto_a_mission_object_runs_its_handler_and_quests()
    {
        StartMission();
        // The follow-up completes main quest 0, which reveals quest 1 through its previousQuestId
        // of 0.
        handler.On("UseIntercom", go => mission.quests.CompleateQuest(0));
        Click(LocSlot("Нож", ItemTypes.Knife).gameObject);
        var intercom = MissionObj("Intercom", "UseIntercom", ItemTypes.Stick, ItemTypes.Knife);
        intercom.gameObject.AddComponent<InteractiveItem>().description = "Интерком";
        var knife = inv.slots[0].item;
        // Starting a drag lifts the knife out of its slot and into hand.
        ExecuteEvents.Execute(knife.gameObject, Pointer(), ExecuteEvents.beginDragHandler);
        Assert.Same(knife, inv.currentUsedItem);
        Assert.Null(inv.slots[0].item);
        // the item left its slot disabled: the ghost follows the mouse
        EngineHost.SetMouse(new Vector3(70, 80, 0));
        EngineHost.Step();
        // The ghost tracks the mouse position each frame.
        Assert.Equal(70, inv.ghostItem.transform.position.x);
        // Dropping onto the intercom raises its event. The ItemApply act names the object by its
        // InteractiveItem description.
        ExecuteEvents.Execute(intercom.gameObject, Pointer(), ExecuteEvents.dropHandler);
        Assert.Equal(new[] { "UseIntercom:Intercom" }, handler.Got);
        Assert.Equal(new[] { "Knife|Интерком|success" }, Acts("ItemApply"));
        Assert.True(mission.quests.IsMainQuestCompleted(0));
        Assert.True(mission.quests.mainQuests[1].visible);
        mission.quests.CompleteAdditionalQuest(0);
        // Main and additional completions each report a TaskCompleted act with the quest's name,
        // main first here.
        Assert.Equal(new[] { "M1B0|Найти капсулу", "M1A0|Собрать образцы" }, Acts("TaskCompleted"));
        // Door's event has no registered handler. Clicking it must neither record anything nor log
        // an error.
        var door = MissionObj("Door", "Open"); // its event has no handler: nothing happens
        door.enableClick = true;
        Click(door.gameObject);
        NoErrors();
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Wrong_item_or_none_on_a_mission_object_gives_its_message(bool holding)
    {
        StartMission();
        handler.On("Cut");
        if (holding)
        {
            Click(LocSlot("Палка", ItemTypes.Stick).gameObject);
            Click(inv.slots[0].gameObject);
        }
        var rope = MissionObj("Rope", "Cut", ItemTypes.Knife);
        // The collider lets the rope's own Update detect the mouse release over it, separate from
        // the event system's click.
        rope.gameObject.AddComponent<BoxCollider>().size = new Vector3(10, 10, 1);
        // In the first pass the rope needs a Knife. The loop's increment then sets enableClick, so
        // the second pass treats it as click-only. Both passes must show "Не подходит".
        for (int n = 0; n < 2; n++, rope.enableClick = true) // as needing an item, then click-only
        {
            EngineHost.PressKey(KeyCode.Mouse0);
            EngineHost.Step();
            EngineHost.Step(); // the release over the rope reaches its Update,
            Click(rope.gameObject); // and the event system's click in the same frame
            Assert.Equal("Не подходит", messages.text.text);
        }
        // Across both passes, Cut is raised once and a single not-success ItemApply act is
        // recorded, naming the held item's type or nothing when the hand is empty.
        Assert.Equal(new[] { "Cut:Rope" }, handler.Got);
        Assert.Equal(new[] { (holding ? "Stick" : "") + "|Rope-SN|not success" }, Acts("ItemApply"));
        // The wrong-item message hides on its own after about three seconds.
        EngineHost.Run(3.1f);
        Assert.False(messages.messagePanel.activeSelf);
    }

    [Fact]
    public void Pop_up_buttons_run_their_action_and_close_then_zoom_zone_opens()
    {
        StartMission();
        var zoom = UI("Zoom", Location(0), false).AddComponent<ZoomZone>();
        var capsule = UI("Capsule", Location(0)).AddComponent<OnCapsuleController>();
        capsule.showMenu = true;
        capsule.zoomZone = zoom;
        // With showMenu on, the first capsule click opens the pop-up with its two labelled
        // choices. Cancel closes it.
        Click(capsule.gameObject);
        Assert.True(popUp.panel.activeSelf);
        Assert.Equal("Вернуться в институт", popUp.okButton.GetComponentInChildren<Text>().text);
        Assert.Equal("Продолжить сбор образцов", popUp.cancelButton.GetComponentInChildren<Text>().text);
        Click(popUp.cancelButton.gameObject);
        Assert.False(popUp.panel.activeSelf);

        // The next click on the capsule opens the zoom zone instead of the menu.
        Click(capsule.gameObject);
        Assert.False(popUp.panel.activeSelf);
        Assert.True(zoom.gameObject.activeSelf);
        zoom.ActivateZoomZone(false);
        Assert.False(zoom.gameObject.activeSelf);

        int ok = 0;
        // Clicking OK runs OkAction once and closes the panel.
        popUp.ShowPopUp(new PopUpMenuStructure { OkAction = () => ok++ });
        Click(popUp.okButton.gameObject);
        Assert.Equal(1, ok);
        Assert.False(popUp.panel.activeSelf);
        NoErrors();
    }

    // detector

    [Fact]
    public void Detector_shows_with_a_first_time_message_and_hides()
    {
        StartMission();
        Assert.Equal(new Vector3(10, 5, 0), detector.dotPosition.localPosition);
        var button = UI<Button>("DetectorItem", inv.additionalSlot);
        button.onClick.AddListener(detector.SwitchDetectorActive);
        // Showing the detector the first time also shows its DetectorOn message. After hiding,
        // showing it again brings no message.
        Click(button.gameObject);
        Assert.True(detector.detectorObject.activeSelf);
        Assert.Equal("Детектор включён", messages.text.text);
        messages.HideMessage();
        Click(button.gameObject);
        Assert.False(detector.detectorObject.activeSelf);
        Click(button.gameObject);
        Assert.True(detector.detectorObject.activeSelf);
        Assert.False(messages.messagePanel.activeSelf);
        detector.HideDetector();
        Assert.False(detector.detectorObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void Older_path_detector_is_made_hidden_and_toggled()
    {
        // Builds only UIController with a MissionUI, a detector prefab asset and a
        // MissionEnviroment. The environment stays inactive until MissionLogic is set, so its
        // startup sees the prefab.
        var ui = Make<UIController>("UI");
        ui.BlackoutImage = UI<Image>("Blackout");
        ui.MissionUI = UI<MissionUI>("MissionUI");
        Grid.Init();
        var prefab = UI("DetectorPrefab");
        EngineHost.MakeAsset(prefab);
        UI<Detector>("Detector", prefab);
        var env = Make("Mission", null, false).AddComponent<MissionEnviroment>();
        env.MissionLogic = new MissionLogic { DetectorPrefab = prefab };
        env.gameObject.SetActive(true);
        EngineHost.Step();
        var det = env.MissionLogic.Detector;
        // After one frame, the detector instance sits two levels below MissionUI and starts
        // hidden. Each OnAdditionalSlotClick toggles it.
        Assert.Same(ui.MissionUI.transform, det.transform.parent.parent);
        Assert.False(det.gameObject.activeSelf);
        det.OnAdditionalSlotClick();
        Assert.True(det.gameObject.activeSelf);
        det.OnAdditionalSlotClick();
        Assert.False(det.gameObject.activeSelf);
        NoErrors();
    }

    // diary

    [Fact]
    public void Diary_lists_mission_texts_so_far_and_visible_quests()
    {
        StartMission();
        texts.ShowText("Первый");
        // The diary starts inactive, and Show opens it.
        var diary = UI("Diary", null, false).AddComponent<DairyView>();
        var d = diary.gameObject;
        diary.mainQuestText = UI<Text>("Name", d);
        diary.jurnalContent = UI<RectTransform>("Journal", d);
        diary.mainQuestsGrid = UI("Main", d);
        diary.additionalQuestsGrid = UI("More", d);
        EngineHost.MakeAsset(diary.jurnalItemPrefab = UI("Line"));
        diary.jurnalItemPrefab.AddComponent<Text>().gameObject.AddComponent<LayoutElement>();
        EngineHost.MakeAsset(diary.QuestViewPrefab = UI("Quest"));
        var qv = diary.QuestViewPrefab.AddComponent<QuestView>();
        qv.description = UI<Text>("Text", qv.gameObject);
        qv.checkedImage = UI<Image>("Check", qv.gameObject);
        qv.checkedSprite = S();
        diary.collectionJurnalGrid = UI("Collections", d);
        diary.collectionJurnalPrefab = CollectionTests.GroupPrefab().gameObject;
        // The empty group is still expected among the listed collection groups. The filled group
        // shows count/maxCount, as in "1/2".
        CommonData.inst.collections.Add(new CollectionGroup { name = "Минералы", items = new List<CollectionItem> { new CollectionItem { name = "Базальт", count = 1, maxCount = 2 } } });
        CommonData.inst.collections.Add(new CollectionGroup { name = "Окаменелости", items = new List<CollectionItem>() });
        var open = UI<Button>("DiaryButton");
        open.onClick.AddListener(diary.Show);

        Click(open.gameObject);
        Assert.True(diary.gameObject.activeSelf);
        Assert.Equal("Спасение", diary.mainQuestText.text);
        // Each journal line carries the text on its second line, after the first '\n'.
        Assert.Equal(new[] { "Старт <t>миссии</t>", "Первый" }, diary.jurnalContent.GetComponentsInChildren<Text>().Select(t => t.text.Split('\n')[1]));
        Assert.Equal(new[] { "Найти капсулу" }, diary.mainQuestsGrid.GetComponentsInChildren<QuestView>().Select(q => q.description.text));
        // The additional quest is not visible, so its grid stays empty.
        Assert.Empty(diary.additionalQuestsGrid.GetComponentsInChildren<QuestView>());

        // Completing quest 0 lists quest 1 as well and marks quest 0 with the checked sprite on
        // the next opening.
        mission.quests.CompleateQuest(0);
        Click(open.gameObject);
        EngineHost.Step();
        var quests = diary.mainQuestsGrid.GetComponentsInChildren<QuestView>();
        Assert.Equal(new[] { "Найти капсулу", "Починить" }, quests.Select(q => q.description.text));
        Assert.Same(qv.checkedSprite, quests[0].checkedImage.sprite);
        var groups = diary.collectionJurnalGrid.GetComponentsInChildren<CollectionGroupView>();
        Assert.Equal(new[] { "Минералы", "Окаменелости" }, groups.Select(g => g.collectionGroupHeader.text));
        Assert.Equal("1/2", groups[0].GetComponentInChildren<CollectionItemView>().count.text);
        // LookDiary acts carry a counter after "1|". It rises by exactly one between the two
        // openings.
        var looks = Acts("LookDiary").Select(l => int.Parse(l.Replace("1|", ""))).ToList();
        Assert.Equal(looks[0] + 1, looks[1]);
        NoErrors();
    }
}

/*
 * Plays the three missions end to end inside a simulated engine. Each test calls a StartMission
 * helper, which first builds the main-scene host of controllers through BuildHost, then builds the
 * mission prefab by hand, registers it as a resource and starts it with
 * MissionManager.ShowMission. The test then drives the mission with clicks, held items, mouse
 * drags, pointer events and timed engine runs. Assertions read shared singletons such as
 * InventoryController.inst, TextDisplayView.inst, MissionManager.inst and the Spy action log.
 * Steps inside a test depend on earlier ones, because quests, inventory and shown text carry over
 * from step to step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The three missions: started through MissionManager.ShowMission from a prefab registered
/// as a resource, played through their mission objects, buttons and pointer events.
/// </summary>
public class MissionTests : EngineTest
{
    // ------------------------------------------------------------------ Mission 1

    static readonly string[] Codes1 = { "Cap11_info", "Cap12_mes", "Cap13_mes", "Cap14_mes", "Cap15_mes_obj", "1_58" };

    /// <summary>Mission 1's prefab: the objects its handler and mission objects name.</summary>
    static GameObject Mission1Prefab(int samples)
    {
        // Mission 1 has one location, SceneStart, so child 0 of the root is where every object
        // below is placed.
        var root = MissionPrefab<Mission1EventsHandler>(1, out var h, "SceneStart");
        var loc = root.transform.GetChild(0).gameObject;
        // The FindCapsula button calls the handler's quest method directly, with no MissionObject
        // in between.
        var find = UI("FindCapsula", loc).AddComponent<Button>();
        find.onClick.AddListener(h.CompleteQuestFindCapsula);
        // Bag's dependency is the Backpack button, which starts non-interactable; the full
        // playthrough expects it to become interactable once Bag is clicked.
        var bag = MObj(loc, "Bag", "GetBag");
        bag.dependecyObject = UI("Backpack", loc); bag.dependecyObject.AddComponent<MessagesController>();
        bag.dependecyObject.AddComponent<Button>().interactable = false;
        // The stick sits under StickSlot, and LocaionSlot on that parent is the object a test
        // clicks to pick an item up, the way TapeSlot is clicked for the tape.
        var stick = Item(UI("StickSlot", loc), "Stick", ItemTypes.Stick);
        stick.transform.parent.gameObject.AddComponent<LocaionSlot>();
        // The stick merges with the tape. The tape's result type and merge event are set below,
        // and the playthrough expects the tape to become IsolatedStick after the held stick is
        // clicked on the tape's inventory slot.
        stick.mergeWithType = ItemTypes.InsulatingTape;
        foreach (Type t in new[] { typeof(ObjectHighlighter), typeof(MessagesController), typeof(InteractiveItem), typeof(HelpController) }) stick.gameObject.AddComponent(t);
        // The stick is also a clickable MissionObject raising GetStick, so clicking it puts it
        // into the inventory.
        var mo = stick.gameObject.AddComponent<MissionObject>(); mo.eventName = "GetStick"; mo.enableClick = true;
        var tape = Item(UI("TapeSlot", loc), "Tape", ItemTypes.InsulatingTape);
        tape.transform.parent.gameObject.AddComponent<LocaionSlot>();
        tape.resultType = ItemTypes.IsolatedStick; tape.MergeEvent = "GetIsolatedStick";
        // Blockage accepts either the plain or the isolated stick; MObj leaves enableClick off
        // because activators are given.
        MObj(loc, "Blockage", "CleanBlockageByStick", ItemTypes.Stick, ItemTypes.IsolatedStick);
        MObj(loc, "Intercom", "UseIntercom").dependecyObject = UI("Noise", loc);
        var bolts = UI("Bolts", loc);
        var capsula = UI("Capsula", loc).AddComponent<SpriteSwitcher>();
        // Two sprites: the wire test expects the capsula image to show sprites[1] once all wires
        // are done.
        capsula.image = capsula.gameObject.AddComponent<Image>(); capsula.sprites = new[] { new Sprite(), new Sprite() };
        // Nine parts, with parts[0] replaced by the capsula itself; the bolts, the wire panel and
        // the socket share this array as their dependency objects.
        var parts = Enumerable.Range(0, 9).Select(n => UI("Part" + n, loc)).ToArray();
        parts[0] = capsula.gameObject; parts[1].AddComponent<Image>(); parts[2].AddComponent<Image>().enabled = false;
        // Samples hang under Part7 with ids 1..samples, so with samples = 4 the ids are 1, 2, 3,
        // 4, matching the ids FinishMainQuest marks as collected in saved state.
        for (int n = 0; n < samples; n++) { var c = UI("Sample" + n, parts[7]).AddComponent<LocationCollectionItem>(); c.id = n + 1; c.name = "S" + n; c.collectByType = new ItemTypes[0]; }
        // Two bolts under Bolts, both needing the screwdriver; the playthrough raises RemoveBolt
        // for each and then expects Bolts to be destroyed.
        for (int n = 0; n < 2; n++) { var b = MObj(bolts, "Bolt" + n, "RemoveBolt", ItemTypes.Screwdriver); b.dependecyObject = bolts; b.dependecyObjects = parts; }
        var wires = MObj(loc, "WirePanel", "SetAllWires");
        wires.dependecyObject = capsula.gameObject; wires.dependecyObjects = parts;
        wires.gameObject.AddComponent<ZoomZone>();
        var sprites = Enumerable.Range(0, 6).Select(n => new Sprite()).ToArray();
        // Twelve wires in a row at x = 10n, y = 100. Their 5 by 5 colliders sit 10 units apart, so
        // they never overlap and a drag ends on exactly one wire.
        for (int n = 0; n < 12; n++)
        {
            var w = UI("Wire" + n, wires.gameObject, 10 * n, 100);
            w.AddComponent<Image>(); w.AddComponent<BoxCollider>().size = new Vector3(5, 5, 1);
            // n / 2 gives wires 2k and 2k+1 the same sprite. Wire0 and Wire1 share sprites[0],
            // while Wire0 and Wire2 do not, which is how a matching pair differs from a wrong one.
            w.AddComponent<WireController>().completeImage = sprites[n / 2];
        }
        // Water takes the isolated stick; its dependency is the synchronizer item, which stays
        // inactive until it is fished out.
        var water = MObj(loc, "Water", "PickupSynchronizer", ItemTypes.IsolatedStick);
        water.dependecyObject = Item(loc, "Sync", ItemTypes.Med).gameObject; water.dependecyObject.SetActive(false);
        water.dependecyObjects = new[] { null, UI("SyncInWater", loc) };
        var socket = MObj(loc, "Socket", "SetSynchronizer", ItemTypes.Med);
        socket.gameObject.AddComponent<HelpController>(); socket.gameObject.AddComponent<ObjectHighlighter>();
        // SyncPlaced stays hidden until the synchronizer is placed in the socket.
        socket.dependecyObject = UI("SyncPlaced", loc); socket.dependecyObject.SetActive(false); socket.dependecyObjects = parts;
        var cap = UI("Capsule", loc).AddComponent<OnCapsuleController>();
        // The capsule's zoom zone starts hidden; the popup test expects it to show when the player
        // stays and clicks the capsule again.
        cap.zoomZone = UI("CapsuleZoom", loc).AddComponent<ZoomZone>(); cap.zoomZone.gameObject.SetActive(false);
        MObj(loc, "Samples", "CollectAllSamples");
        return root;
    }

    GameObject StartMission1(int samples = 0)
    {
        BuildHost();
        // Four main quests, two additional quests, the mission 1 codes and the given number of
        // collectable samples.
        return StartMission(MakeMission(1, 4, 2, Codes1), Mission1Prefab(samples));
    }

    [Fact]
    public void Mission1_is_played_from_the_start_back_to_the_institute()
    {
        // MakeMission sets startMessage to "start" + id, so the first shown text is "start1".
        var live = StartMission1();
        Assert.Equal("start1", Shown());
        TextDisplayView.inst.HidePanel();
        Find(live, "FindCapsula").GetComponent<Button>().onClick.Invoke();
        Click(Find(live, "Bag"));
        // The mission is made with four inventory slots, and the test expects a fifth slot once
        // the bag is picked up.
        Assert.Equal(5, InventoryController.inst.slots.Count);
        Assert.True(Find(live, "Backpack").GetComponent<Button>().interactable);
        var stick = Find(live, "Stick").GetComponent<InventoryItem>();
        Click(stick.gameObject);
        Assert.True(InventoryController.inst.ContainsItemInSlots(stick));
        Hold(stick);
        // Clicking Blockage while holding the stick hides Blockage, and the stick stays in the
        // inventory.
        Click(Find(live, "Blockage"));
        Assert.False(Find(live, "Blockage").activeSelf);
        Assert.True(InventoryController.inst.ContainsItemInSlots(stick));
        Click(Find(live, "Intercom"));
        var tape = Find(live, "Tape").GetComponent<InventoryItem>();
        Click(Find(live, "TapeSlot"));
        Hold(stick);
        // The held stick is clicked on the tape's inventory slot, not on a scene object. One
        // engine step later the tape's type reads IsolatedStick.
        Click(InventoryController.inst.slots.First(x => x.item == tape).gameObject);
        EngineHost.Step();
        Assert.Equal(ItemTypes.IsolatedStick, tape.itemType);
        Assert.True(InventoryController.inst.ContainsItemInSlots(ItemTypes.InsulatingTape));
        var bolts = Find(live, "Bolts");
        foreach (GameObject bolt in new[] { Find(live, "Bolt0"), Find(live, "Bolt1") })
        {
            // Bolts are removed by raising the event directly rather than by using a held
            // screwdriver.
            MissionEventsManager.inst.HandleEvent("RemoveBolt", bolt);
            EngineHost.Step();
        }
        // Unity's overloaded == reports a destroyed object as null, so this checks that Bolts was
        // destroyed.
        Assert.True(bolts == null);
        // The drags join pairs (0,1), (2,3) … (10,11), each joining two wires that share a
        // completion sprite.
        for (int k = 0; k < 6; k++) MouseDrag(Find(live, "Wire" + 2 * k), Find(live, "Wire" + (2 * k + 1)));
        Assert.False(Find(live, "WirePanel").activeSelf);
        var sync = Find(live, "Sync").GetComponent<InventoryItem>();
        // The tape now has type IsolatedStick, which is Water's activator.
        Hold(tape);
        Click(Find(live, "Water"));
        Assert.True(InventoryController.inst.ContainsItemInSlots(sync));
        Hold(sync);
        Click(Find(live, "Socket"));
        Assert.Equal(new[] { true, true, true, true }, Done(Quests.mainQuests));
        // Cap13_mes is expected 1.2 seconds after the last main quest, and the finish four seconds
        // after that panel is hidden.
        EngineHost.Run(1.2f);
        Assert.Equal("Cap13_mes", Shown());
        TextDisplayView.inst.HidePanel();
        EngineHost.Run(4);
        // The finish is logged with the mission name as its first argument, the finish window and
        // menu show, and the live mission is destroyed.
        Assert.True(Acted("MissionFinish", "Mission1"));
        Assert.True(MissionFinishControler.inst.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(MissionManager.inst.menuObject.activeSelf);
        Assert.True(live == null);
    }

    [Fact]
    public void Wires_need_the_insulating_tape_and_only_six_matching_pairs_fire_the_event()
    {
        var live = StartMission1();
        // Find throws when no object has the name, so W(n) != null below tests only whether the
        // wire was destroyed.
        GameObject W(int n) { return Find(live, "Wire" + n); }
        // Without the tape in the inventory, even a matching drag only shows Cap11_info and leaves
        // both wires in place.
        MouseDrag(W(0), W(1));
        EngineHost.Step();
        Assert.Equal("Cap11_info", MessagesView.inst.text.text);
        Assert.True(W(0) != null && W(1) != null);
        // The tape is picked up, and then 0 to 2 is tried. Those wires have different sprites, so
        // both stay.
        Click(Find(live, "TapeSlot"));
        MouseDrag(W(0), W(2));
        EngineHost.Step();
        Assert.True(W(0) != null && W(2) != null);
        // Five good pairs leave the panel active and main quest 3 open, because the event fires
        // only on the sixth pair.
        for (int k = 0; k < 5; k++) MouseDrag(W(2 * k), W(2 * k + 1));
        EngineHost.Step();
        Assert.True(Find(live, "WirePanel").activeSelf);
        Assert.False(Quests.IsMainQuestCompleted(3));
        MouseDrag(W(10), W(11));
        Assert.False(Find(live, "WirePanel").activeSelf);
        Assert.True(Quests.IsMainQuestCompleted(3));
        Assert.Equal(Find(live, "Capsula").GetComponent<SpriteSwitcher>().sprites[1], Find(live, "Capsula").GetComponent<Image>().sprite);
    }

    /// <summary>Wires and synchronizer done: FinishMainQuest runs a second later.</summary>
    GameObject FinishMainQuest(int samples, int collectedBefore)
    {
        BuildHost();
        // Saved state marks ids 1..collectedBefore as collected before the mission starts. With
        // (6, 3), ids 1, 2, 3 are saved, leaving three of six samples.
        for (int n = 1; n <= collectedBefore; n++) LocationCollectionsManager.inst.SavedState.Add(new CollectionItemStateModel { id = n, collected = true });
        var live = StartMission(MakeMission(1, 4, 2, Codes1), Mission1Prefab(samples));
        // The wire game is skipped by raising SetAllWires on the panel directly.
        MissionEventsManager.inst.HandleEvent("SetAllWires", Find(live, "WirePanel"));
        var sync = Find(live, "Sync").GetComponent<InventoryItem>();
        // The synchronizer is activated and added to the inventory directly, skipping the water
        // step.
        sync.gameObject.SetActive(true);
        InventoryController.inst.AddItem(sync);
        Hold(sync);
        Click(Find(live, "Socket"));
        EngineHost.Run(1.2f);
        Assert.Equal("Cap13_mes", Shown());
        return live;
    }

    [Theory]
    [InlineData(3, 0, false)]
    [InlineData(4, 0, true)]
    [InlineData(6, 3, false)]
    public void FinishMainQuest_offers_to_stay_only_with_four_samples_left_to_collect(int samples, int collectedBefore, bool stays)
    {
        // Samples left = samples - collectedBefore. (3, 0) leaves 3, (4, 0) leaves 4 and (6, 3)
        // leaves 3, so only the middle case is expected to offer to stay.
        FinishMainQuest(samples, collectedBefore);
        // The mission is captured before the run because currentMission is expected to change
        // after a finish; comparing with it tells whether the mission is still on.
        var mission = MissionManager.inst.currentMission;
        Assert.Equal(stays, OnCapsuleController.inst.showMenu);
        Assert.Equal(stays, mission.quests.additionalQuests[0].compleated);
        TextDisplayView.inst.HidePanel();
        EngineHost.Run(4);
        Assert.Equal(stays, MissionManager.inst.currentMission == mission);
        // With no offer to stay, the mission finishes on its own; with the offer, no finish is
        // logged.
        Assert.Equal(!stays, Acted("MissionFinish"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Capsule_popup_returns_to_the_institute_or_lets_the_player_stay(bool back)
    {
        // Four samples, none collected: the case where the capsule menu is offered.
        var live = FinishMainQuest(4, 0);
        TextDisplayView.inst.HidePanel();
        var capsule = Find(live, "Capsule");
        Click(capsule);
        var pop = InGamePopUp.inst;
        Assert.True(pop.panel.activeSelf);
        // The OK button carries the return-to-institute label.
        Assert.Equal("Вернуться в институт", pop.okButton.GetComponentInChildren<Text>().text);
        (back ? pop.okButton : pop.cancelButton).onClick.Invoke();
        EngineHost.Run(4);
        Assert.Equal(back, Acted("MissionFinish", "Mission1"));
        // This uses Unity's destroyed-object equality, so it holds only when the mission was torn
        // down.
        Assert.Equal(back, live == null);
        if (back) return;
        // After the player stays, showMenu is off, so a second capsule click opens the zoom zone
        // instead of the popup.
        Assert.False(OnCapsuleController.inst.showMenu);
        Click(capsule);
        Assert.True(Find(live, "CapsuleZoom").activeSelf);
    }

    // ------------------------------------------------------------------ Mission 2

    static readonly string[] Codes2 = { "LandEnterFirst", "ForestEnterFirst", "LakeEnter", "LakeEnd1", "LakeEnd2", "LakeEnd3", "LakeEnd4",
        "LandEnd1", "LandEnd2", "LandEnd3", "LandEnd4", "ForestEnd1", "ForestEnd2", "ForestEnd3", "ForestEnd4", "Chan1_mes", "Chan2_mes", "FinalEnd" };
    /// <summary>
    /// Places follows the prefab's scene order after SceneStart, so Places[n] belongs to child n +
    /// 1.
    /// </summary>
    static readonly string[] Places = { "Forest", "Lake", "Land" };

    static GameObject Mission2Prefab()
    {
        var root = MissionPrefab<Mission2EventsHandler>(2, out var h, "SceneStart", "SceneForest", "SceneLake", "SceneLand");
        var start = root.transform.GetChild(0).gameObject;
        for (int n = 0; n < 3; n++)
        {
            var loc = root.transform.GetChild(n + 1).gameObject;
            loc.AddComponent<DisplayController>(); loc.SetActive(false);
            // Each scene is tied to an enter button on the start scene and to main quest n + 1:
            // Forest 1, Lake 2, Land 3. Quest 0 is completed by the connector call.
            h.Assotiations.Add(new Mission2Assotiation { Enters = UI("Enter" + Places[n], start), Locations = loc, QuestID = n + 1, Items = new GameObject[0] });
        }
        // Assotiations is skipped so the list built above is left alone, while every other
        // serialized reference of the handler gets a child of its name.
        Fill(h, "Assotiations");
        h.GlassCap.gameObject.AddComponent<HelpController>();
        // Chair and Ammonite start disabled; the extra-quest test expects both to be enabled
        // later.
        h.Chair.eventName = "Mission2End"; h.Chair.enableClick = true; h.Chair.enabled = false;
        h.Ammonite.eventName = "AmoniteCollect"; h.Ammonite.enableClick = true; h.Ammonite.enabled = false;
        h.Ammonite.gameObject.AddComponent<HelpController>(); h.Ammonite.gameObject.AddComponent<DisplayController>();
        // FishNet is an asset; Fish expects a copy of it under the live mission once the net is
        // used on the pike.
        h.FishNet = UI("FishNet", null); EngineHost.MakeAsset(h.FishNet); h.FishNet.AddComponent<FishNet>();
        Scale(root);
        var items = new[] { ItemTypes.ZipPackage, ItemTypes.CuppingGlass, ItemTypes.Machete, ItemTypes.NetInsects, ItemTypes.NetFish, ItemTypes.MibileAquarium }
            .Select(t => { var slot = UI(t + "Slot", start); slot.AddComponent<LocaionSlot>(); slot.AddComponent<HelpController>(); return Item(slot, t.ToString(), t); }).ToArray();
        // The zip package fills after two plants and then raises CollectAllPlants.
        items[0].collectionCapacity = 2; items[0].collectionFullEvent = "CollectAllPlants";
        // The cupping glass holds two insects in collection group 1; catching Berotida and Ant
        // brings it to 2.
        items[1].collectionCapacity = 2; items[1].collectionGroup = 1; items[1].collectionFullEvent = "CollectAllInsects";
        // The pike sits in a pool in SceneLake (child 2) and needs the fish net.
        var luce = MObj(UI("Pool", root.transform.GetChild(2).gameObject), "Luce", "CatchLuce", ItemTypes.NetFish);
        luce.gameObject.AddComponent<BoxCollider>().size = new Vector3(10, 10, 1);
        // Insects are in SceneLand (child 3), and resin and plants are in SceneForest (child 1).
        MObj(root.transform.GetChild(3).gameObject, "Berotida", "CatchBerotida", ItemTypes.NetInsects);
        MObj(root.transform.GetChild(3).gameObject, "Ant", "CatchAnt", ItemTypes.NetInsects);
        MObj(root.transform.GetChild(1).gameObject, "Resin", "TakeResin");
        MObj(root.transform.GetChild(1).gameObject, "Psilofit", "TakePsilofit", ItemTypes.Machete, ItemTypes.ZipPackage);
        MObj(root.transform.GetChild(1).gameObject, "Semilaria", "TakeSemilaria", ItemTypes.Machete);
        return root;
    }

    GameObject StartMission2()
    {
        BuildHost();
        // Four main quests, one additional quest and eight inventory slots.
        var m = MakeMission(2, 4, 1, Codes2, 8);
        // The connector is the mission's additional item, an asset whose clickable MissionObject
        // raises ConnectorClick.
        m.additionalItem = UI("Connector", null); EngineHost.MakeAsset(m.additionalItem);
        m.additionalItem.AddComponent<Button>(); m.additionalItem.AddComponent<DisplayController>();
        var c = m.additionalItem.AddComponent<MissionObject>(); c.eventName = "ConnectorClick"; c.enableClick = true;
        var live = StartMission(m, Mission2Prefab());
        // Clicking every LocaionSlot in the start scene puts all six tools into the inventory.
        foreach (var slot in live.transform.GetChild(0).GetComponentsInChildren<LocaionSlot>()) Click(slot.gameObject);
        return live;
    }

    static GameObject Connector() { return InventoryController.inst.additionalSlot.transform.GetChild(0).gameObject; }

    static void Enter(GameObject live, string place)
    {
        live.GetComponent<Mission2EventsHandler>().ChooseLocation(Find(live, "Enter" + place));
        // 3.5 seconds of engine time lets the change of location finish before the next step.
        EngineHost.Run(3.5f);
    }

    static void Use(GameObject live, ItemTypes type, string target)
    {
        // An item is picked up only when the hands hold something else, so repeated uses of one
        // tool keep it in hand.
        if (InventoryController.InHands == null || InventoryController.InHands.itemType != type)
            Hold(InventoryController.inst.slots.First(x => x.item != null && x.item.itemType == type).item);
        Click(Find(live, target));
    }

    /// <summary>The fishing mini-game: NetFish held, click the pike, drag the net, let go after frames.</summary>
    static void Fish(GameObject live, int frames)
    {
        var luce = Find(live, "Luce");
        Use(live, ItemTypes.NetFish, "Luce");
        EngineHost.Step();
        var net = live.GetComponentInChildren<FishNet>();
        Assert.NotNull(net);
        // The pointer sits on the pike while the net is dragged.
        EngineHost.SetMouse(luce.transform.position);
        ExecuteEvents.Execute(net.gameObject, Pointer(), ExecuteEvents.beginDragHandler);
        // Frames are converted at 30 per second. With the division starting at 3 and moving 1.5 a
        // second, 25 frames reach 3 + 1.5 × 25/30 = 4.25, inside the 4..5 zone, and 5 frames reach
        // 3.25, outside it.
        EngineHost.Run(frames / 30f);
        ExecuteEvents.Execute(net.gameObject, Pointer(), ExecuteEvents.endDragHandler);
        EngineHost.Step();
    }

    [Fact]
    public void Mission2_is_played_lake_land_forest_then_home()
    {
        var live = StartMission2();
        // The connector completes main quest 0 and unlocks the locations.
        Click(Connector());
        Assert.True(Quests.IsMainQuestCompleted(0));
        Enter(live, "Lake");
        Assert.Equal("LakeEnter", Shown());
        Fish(live, 25);
        Assert.Equal("LakeEnd1", Shown());
        Enter(live, "Land");
        Use(live, ItemTypes.NetInsects, "Berotida");
        Use(live, ItemTypes.NetInsects, "Ant");
        // Two insects fill the cupping glass to its capacity of 2.
        Assert.Equal("LandEnd3", Shown());
        Assert.Equal(2, InventoryController.inst.slots.Single(s => s.item != null && s.item.itemType == ItemTypes.CuppingGlass).item.currentCollectionAmount);
        Enter(live, "Forest");
        Click(Find(live, "Resin"));
        Use(live, ItemTypes.Machete, "Psilofit");
        Use(live, ItemTypes.Machete, "Semilaria");
        // The forest is the last of the three locations here, so finishing it shows Chan1_mes with
        // the popup; OK then leads to ForestEnd4 with all main quests done.
        Assert.Equal("Chan1_mes", Shown());
        Assert.True(InGamePopUp.inst.panel.activeSelf);
        InGamePopUp.inst.okButton.onClick.Invoke();
        Assert.Equal("ForestEnd4", Shown());
        Assert.Equal(new[] { true, true, true, true }, Done(Quests.mainQuests));
        Click(Find(live, "Chair"));
        // Chair raises Mission2End, and five seconds later the finish is logged and the mission
        // destroyed.
        EngineHost.Run(5);
        Assert.True(Acted("MissionFinish", "Mission2"));
        Assert.True(live == null);
    }

    [Theory]
    [InlineData(25, true)]
    [InlineData(5, false)]
    public void Fishing_catches_the_pike_only_when_let_go_inside_the_zone(int frames, bool caught)
    {
        var live = StartMission2();
        Click(Connector());
        Enter(live, "Lake");
        Fish(live, frames);
        // Exactly one of the two clips plays. A catch completes main quest 2 (the lake) and
        // removes the net.
        Assert.Equal(caught, Played("fish_get"));
        Assert.Equal(!caught, Played("fish_lose"));
        Assert.Equal(caught, Quests.IsMainQuestCompleted(2));
        Assert.Equal(caught, live.GetComponentInChildren<FishNet>() == null);
        // In both cases the scale stops blocking raycasts after release.
        Assert.False(ScaleController.inst.GetComponent<CanvasGroup>().blocksRaycasts);
    }

    [Fact]
    public void Mission2_needs_the_connector_before_any_location_and_its_debug_action_lasts_the_mission()
    {
        var live = StartMission2();
        Assert.Contains("AllowAllEnters", DEBUG.inst.Actions.Keys);
        Assert.Contains(DEBUG.inst.Lines, l => l.GetComponentInChildren<Text>(true).text == "AllowAllEnters");
        // Before the connector call the enter is refused: the start scene stays active and a
        // message is shown.
        Enter(live, "Forest");
        Assert.True(Find(live, "SceneStart").activeSelf);
        Assert.Equal("Прежде надо связаться с профессором по передатчику", MessagesView.inst.text.text);
        Click(Connector());
        Enter(live, "Forest");
        Assert.True(Find(live, "SceneForest").activeSelf);
        Assert.Equal("ForestEnterFirst", Shown());
        // Leaving through the menu drops the debug action and logs MissionBreak instead of
        // MissionFinish.
        MissionManager.inst.ExitToMenu();
        EngineHost.Run(3);
        Assert.DoesNotContain("AllowAllEnters", DEBUG.inst.Actions.Keys);
        Assert.True(Acted("MissionBreak", "Mission2"));
    }

    [Fact]
    public void The_extra_quest_taken_from_the_popup_sends_the_player_back_to_the_lake_for_the_ammonite()
    {
        var live = StartMission2();
        var h = live.GetComponent<Mission2EventsHandler>();
        Click(Connector());
        // Forest and Land are marked passed, so the lake is the last location and the catch there
        // brings up the popup.
        foreach (var a in h.Assotiations.Where(x => x.Locations.name != "SceneLake")) a.Passed = true;
        Enter(live, "Lake");
        Fish(live, 25);
        Assert.Equal("Chan1_mes", Shown());
        // Cancel takes the extra quest. OK, as in the full playthrough, goes straight to
        // ForestEnd4.
        InGamePopUp.inst.cancelButton.onClick.Invoke();
        Assert.Equal("Chan2_mes", Shown());
        Assert.True(Quests.additionalQuests[0].visible);
        Assert.True(h.Ammonite.enabled);
        Click(h.Ammonite.gameObject);
        Assert.Equal("LakeEnd4", Shown());
        Assert.True(Quests.additionalQuests[0].compleated);
        Assert.True(h.Chair.enabled);
    }

    // ------------------------------------------------------------------ Mission 3

    static readonly string[] Codes3 = { "Start2_mes", "Start4_mes", "Cave2_mes", "Cave3_mes", "Cave5_mes", "Tiger1_mes", "Field21_info",
        "Meat4_info", "Meat5_info", "Mask1_info", "Hunt1_mes", "Hunt2_mes", "Hunt4_mes_obj", "Home1_mes", "Bone7_mes" };

    static GameObject Mission3Prefab()
    {
        var root = MissionPrefab<Mission3EventsHandler>(3, out var h, "SceneStart", "Land1", "Land2", "Cave");
        // The three non-start locations (Land1, Land2, Cave) start hidden.
        for (int n = 1; n < 4; n++) root.transform.GetChild(n).gameObject.SetActive(false);
        var cave = root.transform.GetChild(3).gameObject;
        // Tiger is assigned before Fill, so Fill keeps it and builds only the remaining
        // references.
        h.Tiger = UI("Tiger", UI("Hunt", cave)); h.Tiger.AddComponent<Animator>();
        Fill(h);
        var img = UI("Bush", cave).AddComponent<Image>();
        // One time-of-day entry holds the bush image with one day and one evening sprite; tests
        // compare the image's sprite with DayTime[0] to tell whether day has come.
        h.TimesOfDay.Add(new TimesAssotiations { Images = new[] { img }, DayTime = new[] { new Sprite() }, EveningTime = new[] { new Sprite() } });
        h.Chair.eventName = "Sleep"; h.Chair.enableClick = true; h.Chair.enabled = false;
        h.SleepOverlay.SetActive(false); h.DaySound.enabled = false;
        h.BreechSight = UI("BreechSight", null); EngineHost.MakeAsset(h.BreechSight); h.BreechSight.AddComponent<BreechSightController>();
        // The target sits on the tiger with an empty event and the rifle as its activator; after a
        // hit its event is expected to be TigerLine.
        var target = MObj(h.Tiger, "TigerTarget", "", ItemTypes.Rifle);
        target.gameObject.AddComponent<BoxCollider>().size = new Vector3(10, 10, 1); target.gameObject.AddComponent<DisplayController>();
        // Three aim objects act as dependencies of both the target and the exit button.
        target.dependecyObjects = Enumerable.Range(0, 3).Select(n => UI("Aim" + n, cave)).ToArray();
        // Clicking the bush opens the rifle mini-game, pointed at the target.
        img.gameObject.AddComponent<RifleMiniGameActivator>().BreechSight = target.gameObject;
        var scale = Scale(root);
        // ExitMG hangs under the scale's ExitMiniGame object and raises DeactivateMG.
        MObj(scale.ExitMiniGame, "ExitMG", "DeactivateMG").dependecyObjects = target.dependecyObjects;
        MObj(cave, "Foot", "FootClick");
        var meatSlot = MObj(cave, "MeatSlot", "MeatPlaced", ItemTypes.Meat); meatSlot.gameObject.AddComponent<LocaionSlot>(); UI("Filling", meatSlot.gameObject);
        // Meat, hat and linner lie in the start scene; StartMission3 picks them all up.
        foreach (var t in new[] { ItemTypes.Meat, ItemTypes.Hat, ItemTypes.Linner }) Item(UI(t + "Pick", root.transform.GetChild(0).gameObject), t.ToString(), t).transform.parent.gameObject.AddComponent<LocaionSlot>();
        return root;
    }

    GameObject StartMission3()
    {
        BuildHost();
        // Eight main quests, one additional quest and six inventory slots.
        var live = StartMission(MakeMission(3, 8, 1, Codes3, 6), Mission3Prefab());
        foreach (var slot in live.transform.GetChild(0).GetComponentsInChildren<LocaionSlot>()) Click(slot.gameObject);
        return live;
    }

    static void Go(GameObject live, string location, bool evening = true)
    {
        var h = live.GetComponent<Mission3EventsHandler>();
        var l = Find(live, location).GetComponent<Location>();
        // The evening-allowed switch is used by default. The plain switch is refused before
        // daytime, as the day-switch test checks.
        if (evening) h.SwitchSceneEveningAloow(l); else h.SwitchScene(l);
        EngineHost.Run(3.5f);
    }

    /// <summary>The rifle: meat placed, the hat in the inventory, click the bush, aim off the tiger, hold, let go on it.</summary>
    static GameObject Shoot(GameObject live, int frames)
    {
        Use(live, ItemTypes.Meat, "MeatSlot");
        Click(Find(live, "Bush"));
        EngineHost.Step();
        var sight = live.GetComponentInChildren<BreechSightController>().gameObject;
        // The pointer is pressed at (50, 50), away from the tiger, and then moved onto it while
        // held.
        EngineHost.SetMouse(new Vector3(50, 50, 0));
        ExecuteEvents.Execute(sight, Pointer(), ExecuteEvents.pointerDownHandler);
        EngineHost.SetMouse(Find(live, "TigerTarget").transform.position);
        // The same timing as fishing: 25 frames reach 4.25 inside the zone, and 5 frames reach
        // 3.25.
        EngineHost.Run(frames / 30f);
        ExecuteEvents.Execute(sight, Pointer(), ExecuteEvents.pointerUpHandler);
        EngineHost.Step();
        return sight;
    }

    [Fact]
    public void Mission3_is_played_from_the_evening_lands_to_the_tiger_and_home()
    {
        var live = StartMission3();
        // The quest list is captured because Quests reads currentMission, which may change once
        // the mission finishes.
        var quests = Quests;
        Go(live, "Land1");
        Assert.Equal("Start2_mes", Shown());
        Go(live, "Land1"); Go(live, "Land2"); Go(live, "Cave");
        Click(Find(live, "Foot"));
        Assert.Equal("Cave2_mes", Shown());
        // Sleeping on the chair is expected to show Start4_mes three seconds later and to enable
        // the day sound.
        Click(Find(live, "Chair"));
        EngineHost.Run(3);
        Assert.Equal("Start4_mes", Shown());
        Assert.True(live.GetComponent<Mission3EventsHandler>().DaySound.enabled);
        foreach (string location in new[] { "Land1", "Cave" })
        {
            Go(live, location);
            // Each switch shows the location and brings the blackout alpha back to 0.
            Assert.True(Find(live, location).activeSelf && Grid.UI.BlackoutImage.color.a <= 0f);
        }
        Assert.Equal("Hunt1_mes", Shown());
        Shoot(live, 25);
        // After the hit the target raises TigerLine, and using the linner on it logs LookInfo with
        // Home1_mes.
        Use(live, ItemTypes.Linner, "TigerTarget");
        Assert.True(Acted("LookInfo", "Home1_mes"));
        Click(Find(live, "Chair"));
        EngineHost.Run(4);
        // On this path main quests 3, 4 and 5 are expected to stay incomplete.
        Assert.Equal(new[] { true, true, true, false, false, false, true, true }, Done(quests.mainQuests));
        Assert.True(Acted("MissionFinish", "Mission3"));
    }

    [Theory]
    [InlineData(25, true)]
    [InlineData(5, false)]
    public void Rifle_hits_the_tiger_only_when_let_go_inside_the_zone(int frames, bool hit)
    {
        var live = StartMission3();
        Go(live, "Cave"); Go(live, "Cave");
        var sight = Shoot(live, frames);
        var target = Find(live, "TigerTarget").GetComponent<MissionObject>();
        Assert.True(Played("zoom_tiger"));
        Assert.Equal(hit, Played("tiger_lay"));
        // A hit sets the target's event to TigerLine, and a miss leaves it empty.
        Assert.Equal(hit ? "TigerLine" : "", target.eventName);
        Assert.Equal(hit, Find(live, "Tiger").GetComponent<Animator>().GetBool("Shoot"));
        Assert.Equal(hit, sight == null);
        if (hit) return;
        // Coroutines are stopped so the division stays where it is set.
        ScaleController.inst.StopAllCoroutines();
        ScaleController.inst.Division.localPosition = Vector3.zero; // outside the zone
        // The event is set to Sleep so the click on the tiger is routed to Sleep; the day sprite
        // 1.1 seconds later shows it was handled.
        target.eventName = "Sleep";
        ExecuteEvents.Execute(sight, Pointer(), ExecuteEvents.pointerDownHandler); // pressed on the tiger
        ExecuteEvents.Execute(sight, Pointer(), ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(sight, Pointer(), ExecuteEvents.pointerClickHandler);
        EngineHost.Run(1.1f);
        var day = live.GetComponent<Mission3EventsHandler>().TimesOfDay[0];
        Assert.Same(day.DayTime[0], day.Images[0].sprite); // slept once
        // ExitMG is expected to destroy the sight and disable ExitMGImg.
        Click(Find(live, "ExitMG"));
        EngineHost.Step();
        Assert.True(sight == null);
        Assert.False(live.GetComponent<Mission3EventsHandler>().ExitMGImg.enabled);
    }

    [Fact]
    public void Mission3_allows_day_switches_only_by_day_and_its_debug_actions_switch_the_time()
    {
        var live = StartMission3();
        var h = live.GetComponent<Mission3EventsHandler>();
        // By evening the plain switch is refused with Field21_info, and Land1 stays hidden.
        Go(live, "Land1", false);
        Assert.False(Find(live, "Land1").activeSelf);
        Assert.Equal("Field21_info", MessagesView.inst.text.text);
        Assert.Contains("SwitchTimes", DEBUG.inst.Actions.Keys);
        Assert.Contains("MiniGameDebug", DEBUG.inst.Actions.Keys);
        // This presses the SwitchTimes debug button. The bush then shows its day sprite, and the
        // plain switch is allowed.
        DEBUG.inst.Lines.First(l => l.GetComponentInChildren<Text>(true).text == "SwitchTimes").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(h.TimesOfDay[0].DayTime[0], h.TimesOfDay[0].Images[0].sprite);
        Go(live, "Land1", false);
        Assert.True(Find(live, "Land1").activeSelf);
    }

    // ------------------------------------------------------------------ builders

    const BindingFlags Fields = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

    /// <summary>Fills the serialized fields an inspector would hold: GameObject/Component fields get
    /// a child of that name (and type), arrays/lists are empty, strings "", serializable classes filled.</summary>
    static T Fill<T>(T c, params string[] skip) where T : Component { FillFields(c, c.gameObject, skip); return c; }

    static void FillFields(object o, GameObject owner, string[] skip, bool nested = false)
    {
        // Stepping through BaseType with DeclaredOnly reads each level's fields once, private base
        // fields included. The walk stops at MonoBehaviour, Component or object.
        for (Type t = o.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                // Only fields an inspector would serialize are filled: public or [SerializeField],
                // not [HideInInspector], and not named in skip.
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector)) || skip.Contains(f.Name)) continue;
                Type ft = f.FieldType; object v = f.GetValue(o);
                bool list = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
                bool plain = ft.IsClass && ft.IsDefined(typeof(SerializableAttribute)) && ft != typeof(string) && !ft.IsArray && !list;
                // Value types are left alone. A Unity object already set is kept, and the cast
                // makes the check use Unity's null, so a destroyed object counts as unset. Any
                // other set reference is kept unless it is a plain serializable class, which is
                // filled below.
                if (ft.IsValueType || (typeof(UnityEngine.Object).IsAssignableFrom(ft) ? (UnityEngine.Object)v != null : v != null && !plain)) continue;
                // Abstract component types and other reference types not handled by the branches
                // below stay null.
                if (ft == typeof(GameObject)) f.SetValue(o, Make(f.Name, owner));
                else if (typeof(Transform).IsAssignableFrom(ft)) f.SetValue(o, UI(f.Name, owner).transform);
                else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract) f.SetValue(o, UI(f.Name, owner).AddComponent(ft));
                else if (ft == typeof(string)) f.SetValue(o, "");
                else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                else if (list) f.SetValue(o, Activator.CreateInstance(ft));
                else if (plain && !nested && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    // A plain class is created through its parameterless constructor and filled
                    // one level deep. The nested flag stops a plain class inside a plain class
                    // from being filled.
                    if (v == null) f.SetValue(o, v = Activator.CreateInstance(ft));
                    FillFields(v, owner, skip, true);
                }
            }
    }

    /// <summary>
    /// Every builder object has a RectTransform; it is parented keeping its local values, then
    /// placed at (x, y, 0) locally.
    /// </summary>
    static GameObject UI(string name, GameObject parent, float x = 0, float y = 0)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static T Add<T>(GameObject root, params string[] skip) where T : Component
    {
        // A child named after the type; skip names the fields Fill must leave unset.
        return Fill(UI(typeof(T).Name, root).AddComponent<T>(), skip);
    }

    /// <summary>The main scene's objects a mission touches (as MainController's scene holds them).</summary>
    protected GameObject BuildHost()
    {
        var host = Make("Host", null, false);
        // The authorization server and the resource base both point at a local port.
        Add<AuthorizationController>(host).serverUrl = "http://127.0.0.1:1";
        Add<HttpWWWController>(host); Add<HttpManager>(host); Add<Spy>(host); Add<CommonMessages>(host);
        Add<UIController>(host, "EraSelectionUI", "MissionUI", "MissionTextDisplayer");
        Add<FadeController>(host); Add<EngineClockController>(host); Add<Loader>(host);
        Add<ResourceManager>(host).baseUrl = "http://127.0.0.1:1";
        // pickUpCollectionItemWindow stays unset. missionRoot, built by Fill, gets a camera, and
        // StartMission reads the live mission as its first child.
        Add<MissionManager>(host, "pickUpCollectionItemWindow").missionRoot.AddComponent<Camera>();
        // The slot prefab is an asset with its item left unset and a Text for the collection
        // amount.
        var slot = UI("Slot", null); EngineHost.MakeAsset(slot);
        Fill(slot.AddComponent<InventorySlot>(), "item").collectionAmount.AddComponent<Text>();
        var inv = Add<InventoryController>(host, "currentUsedItem");
        inv.InventorySlotPrefab = slot;
        // The scroll rect gets a Content child as the place where slots go.
        inv.inventoryScrollRect.content = UI("Content", inv.inventoryScrollRect.gameObject).GetComponent<RectTransform>();
        Add<TextDisplayView>(host); Add<MessagesView>(host); Add<DetectorView>(host);
        var audio = Add<AudioController>(host);
        audio.gameObject.AddComponent<AudioSource>();
        // Five named clips; Played looks for sources playing a clip of one of these names.
        audio.sounds = new[] { "fish_get", "fish_lose", "zoom_tiger", "shoot", "tiger_lay" }.Select(n => new AudioClip(n)).ToArray();
        Add<ObjectTooltip>(host); Add<Helpview>(host).gameObject.AddComponent<Image>().gameObject.AddComponent<Animator>();
        Add<LocationCollectionsManager>(host); Add<MapCase>(host, "CurrentQuestion", "CurrentReport"); Add<MissionFinishControler>(host);
        var pop = Add<InGamePopUp>(host);
        // Both popup buttons get Text children, and the capsule test reads the OK label.
        UI("Text", pop.okButton.gameObject).AddComponent<Text>(); UI("Text", pop.cancelButton.gameObject).AddComponent<Text>();
        var dbg = UI("DEBUG", host).AddComponent<DEBUG>();
        var line = UI("Line", dbg.gameObject); line.AddComponent<Button>(); UI("Text", line).AddComponent<Text>();
        // Menu is moved to first sibling, so GetChild(0) below is Menu and Panel is created under
        // it.
        UI("Menu", dbg.gameObject).transform.SetAsFirstSibling();
        UI("Panel", dbg.transform.GetChild(0).gameObject).AddComponent<VerticalLayoutGroup>();
        // Line is assigned before Fill, so Fill keeps this template with its Button and Text.
        dbg.Line = line; Fill(dbg);
        // The host is switched on only after every controller above has its fields set.
        host.SetActive(true);
        Grid.Init();
        EngineHost.Run(2); // the scene's fade from black
        return host;
    }

    /// <summary>A mission as the era data holds it; each message code's text is the code itself.</summary>
    static Mission MakeMission(int id, int mainQuests, int additionalQuests, string[] codes, int slots = 4)
    {
        // Name "Mission" + id and startMessage "start" + id are what Acted and the first Shown
        // checks compare against.
        var m = new Mission(0) { ID = id, Name = "Mission" + id, timeAgo = 1000, invetorySlotAmount = slots, startMessage = "start" + id,
            MessagesByCode = codes.Select(c => new KeyedMessage { Name = c, Text = c }).ToArray(),
            quests = new QuestList { mainQuests = QuestsOf(mainQuests, "M"), additionalQuests = QuestsOf(additionalQuests, "A") } };
        // The era holds only this mission.
        m.InitMission(new Era { Missions = new List<Mission> { m }, timeAgoEnd = 2000 });
        return m;
    }

    static List<Quest> QuestsOf(int n, string prefix)
    {
        // Ids run 0..n-1 with no previous quest, so no quest waits on another.
        return Enumerable.Range(0, n).Select(i => new Quest { id = i, name = prefix + i, previousQuestId = -1 }).ToList();
    }

    /// <summary>The catch zone's scale: the division runs from 3 to the right at 1.5 a second; the zone is 4..5.</summary>
    static ScaleController Scale(GameObject root)
    {
        // Fill creates Division, Starto, End, StartBorder, EndBorder and ExitMiniGame as children.
        var scale = Fill(UI("Scale", root).AddComponent<ScaleController>());
        scale.gameObject.AddComponent<CanvasGroup>(); scale.Division.gameObject.AddComponent<Image>();
        float[] xs = { 0, 6, 4, 5 };
        // Select is used for its side effect and forced by ToList: Starto at 0, End at 6,
        // StartBorder at 4, EndBorder at 5.
        new[] { scale.Starto, scale.End, scale.StartBorder, scale.EndBorder }.Select((g, n) => g.transform.localPosition = new Vector3(xs[n], 0, 0)).ToList();
        return scale;
    }

    /// <summary>A mission prefab root (asset: no life cycle) with its locations.</summary>
    static GameObject MissionPrefab<THandler>(int id, out THandler handler, params string[] locations) where THandler : MissionEventsHandler
    {
        var root = UI("Mission" + id, null);
        EngineHost.MakeAsset(root);
        root.AddComponent<Canvas>();
        var lm = root.AddComponent<LocationManager>();
        // Locations are added first and in order, so for Mission 1 child n of the root is location
        // n, and child 0 is the start scene.
        foreach (string l in locations) lm.locations.Add(UI(l, root).AddComponent<Location>());
        root.AddComponent<MissionEventsManager>();
        handler = root.AddComponent<THandler>();
        return root;
    }

    static MissionObject MObj(GameObject parent, string name, string eventName, params ItemTypes[] activators)
    {
        var go = UI(name, parent);
        go.AddComponent<Image>();
        var mo = go.AddComponent<MissionObject>();
        // enableClick is on only when no activator item is given.
        mo.eventName = eventName; mo.activatorType = activators; mo.enableClick = activators.Length == 0;
        mo.messageId = ""; mo.dependecyObjects = new GameObject[0];
        return mo;
    }

    static InventoryItem Item(GameObject parent, string name, ItemTypes type)
    {
        var go = UI(name, parent);
        var item = go.AddComponent<InventoryItem>();
        item.icon = go.AddComponent<Image>(); item.itemType = type; item.MergeEvent = ""; item.collectionFullEvent = "";
        return item;
    }

    /// <summary>Registers the prefab and starts the mission as a player does; returns the live mission.</summary>
    GameObject StartMission(Mission m, GameObject prefab)
    {
        // The path is MissionsEnviromentPrefabs/MissionN/MissionN, where N is the mission id.
        EngineHost.RegisterResource("MissionsEnviromentPrefabs/Mission" + m.ID + "/Mission" + m.ID, prefab);
        bool started = false;
        MissionManager.inst.OnMissionStart += () => started = true;
        // Steps the engine, sleeping 1 ms between steps, until OnMissionStart fires or ten
        // wall-clock seconds pass; on failure the assert message lists Log.
        MissionManager.inst.ShowMission(m);
        // the bundle request (ResourceManager tries the network first) fails in real time
        for (var until = DateTime.Now.AddSeconds(10); !started && DateTime.Now < until; System.Threading.Thread.Sleep(1)) EngineHost.Step();
        Assert.True(started, string.Join("\n", Log));
        // The live mission is the first child of missionRoot.
        return MissionManager.inst.missionRoot.transform.GetChild(0).gameObject;
    }

    static GameObject Find(GameObject root, string name)
    {
        // true includes inactive objects. First throws when nothing matches, and with duplicate
        // names such as "Text" it returns the first match.
        return root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
    }

    static void Hold(InventoryItem item)
    {
        // Clicking the slot takes the item into the hands; the assert confirms it.
        Click(InventoryController.inst.slots.First(s => s.item == item).gameObject);
        Assert.Equal(item, InventoryController.InHands);
    }

    /// <summary>
    /// Returns null while the panel is hidden, so comparing with a code also checks that the panel
    /// is open.
    /// </summary>
    static string Shown() { return TextDisplayView.inst.rootPanel.activeSelf ? TextDisplayView.inst.text.text : null; }

    static bool Acted(string act, string arg0 = null)
    {
        // A null arg0 matches an act with any arguments.
        return Spy.Storage.Any(a => a.ActName == act && (arg0 == null || a[0] == arg0));
    }

    /// <summary>
    /// Reads the current mission at each access, not once.
    /// </summary>
    static QuestList Quests { get { return MissionManager.inst.currentMission.quests; } }

    static bool Played(string clip)
    {
        return AudioController.inst.GetComponents<AudioSource>().Any(a => a.clip != null && a.clip.name == clip && a.isPlaying);
    }

    static bool[] Done(List<Quest> q) { return q.Select(x => x.compleated).ToArray(); }

    /// <summary>Drags the mouse from one object to another with the left button (down, move, up).</summary>
    static void MouseDrag(GameObject from, GameObject to)
    {
        // Presses the left button over from, steps, then moves the pointer over to and steps
        // again.
        EngineHost.SetMouse(from.transform.position);
        EngineHost.PressKey(KeyCode.Mouse0);
        EngineHost.Step();
        EngineHost.SetMouse(to.transform.position);
        EngineHost.Step();
    }
}

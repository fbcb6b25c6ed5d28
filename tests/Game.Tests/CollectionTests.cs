/*
 * Checks choosing a collection, picking up samples and the collection counters. Each test builds a
 * small mission scene with the base class's Make and the UI helper, then drives it with clicks,
 * EngineHost.Step and EngineHost.Run. Scene fills the instance fields the tests inspect: the two
 * collection groups held by CommonData, the pick-up window, the message and congratulation panels,
 * and the audio controller. Game state is reached through static members such as
 * LocationCollectionsManager.inst, CommonData.inst and Spy.Storage, and Acts turns the stored Spy
 * acts into short strings for comparison. PickUpCollectionItemView.SkipLevelTest is also static,
 * so the test that sets it restores it in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Choosing the collection, collecting a sample, the counters.</summary>
public class CollectionTests : EngineTest
{
    /// <summary>
    /// Set by Scene for each test: the two groups placed in CommonData.collections, the pick-up
    /// window, the congratulation and message panels with their texts, and the audio controller
    /// whose playing sources are checked.
    /// </summary>
    CollectionGroup minerals, fossils;
    PickUpCollectionItemView window;
    GameObject completedPanel, messagePanel;
    Text completedText, messageText;
    AudioController audio;

    /// <summary>
    /// The description wraps the name in &lt;t&gt; tags, and the tests expect the window to show
    /// them as colour tags: "Это &lt;t&gt;Андезит&lt;/t&gt;" is read back as "Это
    /// &lt;color=white&gt;Андезит&lt;/color&gt;".
    /// </summary>
    static CollectionItem Item(string name, int level, int max)
    {
        return new CollectionItem { name = name, description = "Это <t>" + name + "</t>", level = level, maxCount = max };
    }

    /// <summary>
    /// Builds a ScrollRect with a Content child and one scrollbar, set as the horizontal or the
    /// vertical bar according to the flag; the group prefab uses the horizontal kind, the panels
    /// use the vertical one.
    /// </summary>
    static ScrollRect Scroll(string name, GameObject parent, bool horizontal)
    {
        var rect = UI<ScrollRect>(name, parent);
        rect.content = UI<RectTransform>("Content", rect.gameObject);
        var bar = UI<Scrollbar>("Bar", rect.gameObject);
        if (horizontal) rect.horizontalScrollbar = bar; else rect.verticalScrollbar = bar;
        return rect;
    }

    /// <summary>A collection group's prefab with its items' prefab, as the collections panel and the diary hold them.</summary>
    internal static CollectionGroupView GroupPrefab()
    {
        var itemPrefab = UI<CollectionItemView>("Item");
        EngineHost.MakeAsset(itemPrefab.gameObject);
        itemPrefab.icon = itemPrefab.gameObject.AddComponent<Image>();
        itemPrefab.name = UI<Text>("Name", itemPrefab.gameObject);
        itemPrefab.count = UI<Text>("Count", itemPrefab.gameObject);
        var groupPrefab = UI<CollectionGroupView>("Group");
        EngineHost.MakeAsset(groupPrefab.gameObject);
        groupPrefab.gameObject.SetActive(false);
        groupPrefab.collectionItemPrefab = itemPrefab.gameObject;
        groupPrefab.collectionGroupHeader = UI<Text>("Header", groupPrefab.gameObject);
        groupPrefab.collectionGroupIcon = UI<Image>("Icon", groupPrefab.gameObject);
        groupPrefab.toggle = UI<Toggle>("Toggle", groupPrefab.gameObject);
        groupPrefab.collectionScrollRect = Scroll("Items", groupPrefab.gameObject, true);
        return groupPrefab;
    }

    /// <summary>Login, Spy (to a closed loopback port) and the texts.</summary>
    internal static void Server()
    {
        var auth = Make<AuthorizationController>("Auth");
        auth.serverUrl = "http://127.0.0.1:1";
        auth.gameObject.AddComponent<HttpWWWController>();
        auth.gameObject.AddComponent<HttpManager>();
        auth.gameObject.AddComponent<Spy>();
        auth.gameObject.AddComponent<CommonMessages>();
    }

    /// <summary>
    /// The RectTransform is given to the GameObject constructor, so every UI object gets one
    /// instead of a plain Transform; SetParent with false keeps the local position rather than the
    /// world one.
    /// </summary>
    internal static T UI<T>(string name, GameObject parent = null) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>What a mission scene holds for collecting: server side, data, window, messages, sound.</summary>
    void Scene()
    {
        Server();
        // Levels and maxima matter to the checks: Базальт and Андезит are level 1 with one to
        // collect, Гейзерит is level 2, and the fossil Губка needs two.
        minerals = new CollectionGroup { name = "Минералы", items = new List<CollectionItem> { Item("Базальт", 1, 1), Item("Андезит", 1, 1), Item("Гейзерит", 2, 1) } };
        fossils = new CollectionGroup { name = "Окаменелости", items = new List<CollectionItem> { Item("Губка", 1, 2) } };
        var data = Make<CommonData>("CommonData");
        data.collections = new List<CollectionGroup> { minerals, fossils };
        // An empty name means no collection is chosen until a test calls Select or clicks a
        // toggle.
        data.currentCollectionName = "";
        Make<LocationCollectionsManager>("Collections");
        var a = Make("Audio");
        a.AddComponent<AudioSource>();
        audio = a.AddComponent<AudioController>();
        // The clip names must match what is played: "take_item" for any pick-up and "stone", which
        // the collect button maps to the Минералы group below.
        audio.sounds = new[] { new AudioClip("take_item"), new AudioClip("stone") };
        var tip = UI<ObjectTooltip>("Tooltip");
        tip.image = tip.gameObject.AddComponent<Image>();
        tip.text = UI<Text>("Text", tip.gameObject);
        Make<Helpview>("Help").StartHelp = Make("StartHelp");

        var messages = Make<MessagesView>("Messages");
        messagePanel = Make("Panel", messages.gameObject);
        messages.messagePanel = messagePanel;
        messages.text = messageText = UI<Text>("Text", messagePanel);

        window = UI<PickUpCollectionItemView>("PickUp");
        window.PanelImage = UI<Image>("Panel", window.gameObject).gameObject;
        window.headerText = UI<Text>("Header", window.PanelImage);
        window.descriptionText = UI<Text>("Description", window.PanelImage);
        window.scrollRect = Scroll("Scroll", window.PanelImage, false);
        window.collectBtnImage = UI<Image>("Collect", window.PanelImage);
        window.collectBtnImage.gameObject.AddComponent<CollectBtnSound>().SoundsAssotiative =
            new SoundsAssotiate { CollectionsName = new[] { "Минералы" }, SoundsName = new[] { "stone" } };
        window.collectBtnImage.gameObject.AddComponent<Button>().onClick.AddListener(window.TryPickUp);
        window.collectBtnText = UI<Text>("Text", window.collectBtnImage.gameObject);
        window.CompletedMessager = Make<CollectionCompletedControler>("Completed");
        completedPanel = Make("Panel", window.CompletedMessager.gameObject, false);
        window.CompletedMessager.Congratulation = completedText = UI<Text>("Text", completedPanel);

        var manager = Make<MissionManager>("MissionManager");
        manager.pickUpCollectionItemWindow = window;
        // The mission carries an empty message list, so no mission-specific message is found for
        // any code.
        manager.currentMission = new Mission(0) { MessagesByCode = new KeyedMessage[0] };
        EngineHost.Step();
    }

    static LocationCollectionItem Sample(string name, int id, int level = 1)
    {
        var item = Make<LocationCollectionItem>("Sample " + id);
        item.name = name;
        item.id = id;
        item.level = level;
        return item;
    }

    static void Select(CollectionGroup group) // as CollectionGroupView.OnGroupSelectionChanged does
    {
        LocationCollectionsManager.inst.selectedCollectionGroup = group;
        CommonData.inst.currentCollectionName = group.name;
    }

    /// <summary>The player clicks the sample, then the collect button of the window.</summary>
    void Collect(LocationCollectionItem sample)
    {
        Click(sample.gameObject);
        // The window opened by the first click gets one step before its button is clicked, the
        // same order the single-collect test follows by hand.
        EngineHost.Step();
        Click(window.collectBtnImage.gameObject);
    }

    internal static List<string> Acts(string name)
    {
        // Each stored Spy act with the given name becomes its first two values joined by '|'. For
        // example, collecting Андезит with id 42 gives "Андезит|42", and an act with an empty
        // second value gives "Андезит|".
        return Spy.Storage.Where(a => a.ActName == name).Select(a => a[0] + "|" + a[1]).ToList();
    }

    // ---------------------------------------------------------------- choosing the collection

    [Fact]
    public void The_panel_lists_the_groups_and_a_toggle_chooses_the_collection_kept_at_quit()
    {
        Scene();
        var menu = Make<InGameMenuView>("InGameMenu");
        var panel = Make<CollectionPanelView>("CollectionPanel");
        panel.collectionPanel = Make("Panel", panel.gameObject, false);
        panel.BlackOut = Make("BlackOut", panel.gameObject, false);
        panel.scrollRect = Scroll("Scroll", panel.collectionPanel, false);

        var groupPrefab = GroupPrefab();
        var arrow = UI<ArrowScrollbar>("Right", groupPrefab.gameObject);
        arrow.Direction = 1;
        arrow.ParentRect = groupPrefab.collectionScrollRect;
        arrow.Bar = groupPrefab.collectionScrollRect.horizontalScrollbar;
        panel.collectionGroupPrefab = groupPrefab.gameObject;
        minerals.icon = new Sprite();
        // Only Базальт is counted, so the expected item lines read "Базальт 1/1" and zero for the
        // others.
        minerals.items[0].count = 1;

        menu.ShowCollections();
        EngineHost.Step();

        Assert.False(menu.gameObject.activeSelf);
        Assert.True(panel.collectionPanel.activeSelf);
        var groups = panel.groups;
        Assert.Equal(new[] { "Минералы", "Окаменелости" }, groups.Select(g => g.collectionGroupHeader.text));
        Assert.Same(minerals.icon, groups[0].collectionGroupIcon.sprite);
        Assert.Equal(new[] { "Базальт 1/1", "Андезит 0/1", "Гейзерит 0/1" },
            groups[0].GetComponentsInChildren<CollectionItemView>().Select(v => v.name.text + " " + v.count.text));

        // Clicking the second toggle after the first must leave only fossils chosen: the first
        // group's toggle turns off, and both the manager's group and CommonData's name follow the
        // last click.
        Click(groups[0].toggle.gameObject);
        Click(groups[1].toggle.gameObject);
        Assert.Same(fossils, LocationCollectionsManager.inst.selectedCollectionGroup);
        Assert.Equal("Окаменелости", CommonData.inst.currentCollectionName);
        Assert.False(groups[0].toggle.isOn);

        // With three items in the group, the test expects each step to move the bar by a third:
        // the arrow click gives 1/3, ScrollRight 2/3, and two ScrollLeft calls bring it back to 0.
        var bar = groups[0].collectionScrollRect.horizontalScrollbar;
        Click(groups[0].GetComponentInChildren<ArrowScrollbar>().gameObject);
        Assert.Equal(1f / 3, bar.value, 3);
        groups[0].ScrollRight();
        Assert.Equal(2f / 3, bar.value, 3);
        groups[0].ScrollLeft();
        groups[0].ScrollLeft();
        Assert.Equal(0f, bar.value, 3);

        menu.ExitGame();
        Assert.True(EngineHost.HasQuit);
        EngineHost.PlayerPrefsPath = EngineHost.PlayerPrefsPath; // read back from the file
        // The kept value is stored as JSON, so it is deserialized as a string before being
        // compared with the chosen group's name.
        Assert.Equal("Окаменелости", JsonFx.Json.JsonReader.Deserialize<string>(PlayerPrefs.GetString("selectedCollectionGroup")));
    }

    // ---------------------------------------------------------------- collecting a sample

    [Fact]
    public void A_sample_clicked_and_collected_counts_informs_and_goes()
    {
        Scene();
        Select(minerals);
        var sample = Sample("Андезит", 42);
        EngineHost.Step();

        Click(sample.gameObject);
        Assert.True(window.PanelImage.activeSelf);
        Assert.Equal("Андезит", window.headerText.text);
        Assert.Equal("Это <color=white>Андезит</color>", window.descriptionText.text);
        // Opening the window records an ItemPressed act with an empty second value and a LookInfo
        // act naming the description key and the message.
        Assert.Equal(new[] { "Андезит|" }, Acts("ItemPressed"));
        Assert.Equal(new[] { "collectionDescription_Андезит|collectionMessage" }, Acts("LookInfo"));

        EngineHost.Step();
        Click(window.collectBtnImage.gameObject);
        EngineHost.Step();
        // Андезит is the second item of the minerals group, so its count goes from 0 to 1.
        Assert.Equal(1, minerals.items[1].count);
        Assert.Equal(new[] { "Андезит|42" }, Acts("ItemCollect"));
        // Compared with == null as Unity objects are, so a destroyed sample counts as null.
        Assert.True(sample == null);
        Assert.False(window.PanelImage.activeSelf);
        // Both clips are expected to play at once on separate sources, one for the pick-up and one
        // from the collect button's mapping for minerals; sorting makes the order of sources
        // irrelevant.
        Assert.Equal(new[] { "stone", "take_item" }, audio.GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).OrderBy(n => n));
        // Other minerals are still missing, so no congratulation is shown.
        Assert.False(completedPanel.activeSelf);
    }

    [Fact]
    public void The_last_sample_of_the_collections_brings_the_congratulation()
    {
        Scene();
        Select(fossils);
        // With every mineral full and Губка at 1 of 2, this sample is the last one missing from
        // all collections.
        foreach (var i in minerals.items) i.count = i.maxCount;
        fossils.items[0].count = 1;
        var sample = Sample("Губка", 7);
        EngineHost.Step();

        Collect(sample);
        Assert.True(completedPanel.activeSelf);
        Assert.Equal(CommonMessages.Get("CollectionCompleted"), completedText.text);
        // After 5.5 seconds of run time, the test expects the congratulation panel to be hidden
        // again.
        EngineHost.Run(5.5f);
        Assert.False(completedPanel.activeSelf);
    }

    [Theory]
    [InlineData("Губка", 1, false, "CollectionWrongType")]        // other group
    [InlineData("Гейзерит", 2, false, "CollectionWrongLevel")]    // level 1 not done yet
    [InlineData("Гейзерит", 2, true, null)]                       // level check off
    public void Group_and_level_checks(string name, int level, bool skipLevel, string message)
    {
        Scene();
        Select(minerals);
        minerals.items[0].count = 1;
        PickUpCollectionItemView.SkipLevelTest = skipLevel;
        // Губка belongs to fossils while minerals are chosen, which gives the wrong-type case.
        // Гейзерит is level 2 while Андезит, a level 1 item, is still at 0, which gives the
        // wrong-level case unless the check is skipped.
        try
        {
            var sample = Sample(name, 5, level);
            EngineHost.Step();
            Collect(sample);
            EngineHost.Step();

            var model = CommonData.inst.FindCollectionItem(name);
            // A rejected sample keeps a count of 0, stays in the scene and brings up the message
            // panel; an accepted one is counted and removed.
            Assert.Equal(message == null ? 1 : 0, model.count);
            Assert.Equal(message != null, sample != null);
            Assert.Equal(message != null, messagePanel.activeSelf);
            if (message == "CollectionWrongType") Assert.Equal(CommonMessages.Get(message), messageText.text);
            // The level message is expected to be formatted with the lower-cased name of the
            // missing level 1 item followed by a full stop.
            if (message == "CollectionWrongLevel") Assert.Equal(string.Format(CommonMessages.Get(message), "андезит."), messageText.text);
        }
        finally { PickUpCollectionItemView.SkipLevelTest = false; }
    }

    [Fact]
    public void A_sample_collected_before_is_gone_when_its_location_loads()
    {
        Scene();
        // The saved state marks only id 3 as collected, so of two samples with the same name only
        // that one is expected to go: the state is matched by id, not by name.
        LocationCollectionsManager.inst.SavedState.Add(new CollectionItemStateModel { id = 3, name = "Базальт", collected = true });
        var taken = Sample("Базальт", 3);
        var other = Sample("Базальт", 4);
        EngineHost.Step();
        EngineHost.Step();
        Assert.True(taken == null);
        Assert.False(other == null);
    }

    [Fact]
    public void Inventory_sample_is_collected_with_the_held_tool()
    {
        Scene();
        var inventory = Make<InventoryController>("Inventory");
        inventory.ghostItem = UI<Image>("Ghost");
        inventory.ghostItem.gameObject.SetActive(false);
        var slot = UI<InventorySlot>("Slot", inventory.gameObject);
        slot.collectionAmount = UI<Text>("Amount", slot.gameObject).gameObject;
        var net = UI<InventoryItem>("Net", slot.gameObject);
        slot.item = net;
        net.itemType = ItemTypes.NetInsects;
        net.collectionCapacity = 3;
        // The net is held while the scene steps, then dropped before the first click to check that
        // a click with nothing held neither collects nor logs an exception.
        inventory.currentUsedItem = net;
        var sample = Sample("Губка", 9);
        sample.collectToInventory = true;
        sample.collectByType = new[] { ItemTypes.NetInsects };
        EngineHost.Step();
        inventory.currentUsedItem = null;
        Click(sample.gameObject); // nothing held: the sample stays
        Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
        inventory.currentUsedItem = net;

        Click(sample.gameObject);
        EngineHost.Step();
        Assert.True(sample == null);
        Assert.Equal(1, fossils.items[0].count);
        // An inventory sample goes to the held item rather than the window: the slot shows the
        // collected amount against the net's capacity of 3, and the saved state for id 9 is marked
        // collected.
        Assert.Equal("1/3", slot.collectionAmount.GetComponent<Text>().text);
        Assert.True(LocationCollectionsManager.inst.GetItemState(9).collected);
        Assert.False(window.PanelImage.activeSelf);
    }

    [Fact]
    public void A_collection_item_view_shows_its_description_without_the_collect_button()
    {
        Scene();
        Select(minerals);
        var panel = Make<CollectionPanelView>("CollectionPanel");
        panel.BlackOut = Make("BlackOut", panel.gameObject, false);
        var view = UI<CollectionItemView>("Item");
        view.icon = view.gameObject.AddComponent<Image>();
        view.name = UI<Text>("Name", view.gameObject);
        view.count = UI<Text>("Count", view.gameObject);
        // The view is filled with Гейзерит, a level 2 item not yet collected, and is clicked
        // outside any pick-up.
        view.Fill(minerals.items[2]);

        Click(view.gameObject);
        Assert.True(panel.BlackOut.activeSelf);
        // From the collection panel, the window only describes the item: the blackout shows and
        // the collect button stays hidden.
        Assert.False(window.collectBtnImage.gameObject.activeSelf);
        Assert.True(window.PanelImage.activeSelf);
        Assert.Equal("Это <color=white>Гейзерит</color>", window.descriptionText.text);
    }

    // ---------------------------------------------------------------- counters

    [Fact]
    public void The_counter_follows_the_collected_samples()
    {
        Scene();
        Select(minerals);
        var counter = UI<GetCollectionCount>("Counter");
        var text = counter.gameObject.AddComponent<Text>();
        var sample = Sample("Базальт", 11);
        // The test waits 1.2 seconds of run time before each read; the first number goes from 0 to
        // 1 once one Базальт is collected, while the second stays 0.
        EngineHost.Run(1.2f);
        Assert.Equal("0 0", text.text);

        Collect(sample);
        EngineHost.Run(1.2f);
        Assert.Equal("1 0", text.text);
    }
}

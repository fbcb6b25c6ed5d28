/*
 * Runs a mission with three collecting locations (forest, lake and land). Awake registers named
 * event handlers on the base class and caches one association record per location. Each location
 * has its own set of completion flags. When a location's last flag is set, its ending method picks
 * a text based on which other locations are already Passed, completes that location's quest and
 * marks it Passed. ChooseLocation refuses to switch scenes until ConnectorClick has run, and
 * PrepareToChoosen then decides which entries stay open. After the third location, an optional
 * ammonite quest is offered once through a popup, and EndDialog and Mission2End close the mission.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Event-driven controller. Every handler receives the clicked GameObject, and each location's
/// progress is tracked both by private flags here and by the Passed and AllowEnter fields of its
/// association.
/// </summary>
public class Mission2EventsHandler : MissionEventsHandler
{
    /// <summary>
    /// Counts machete hits on the thicket. Calls one through six raise it from 0 to 6, so the
    /// seventh call clears the thicket.
    /// </summary>
    private int _macheteThiketCut;
    private bool _forest;
    private bool _land;
    private bool _lake;
    /// <summary>
    /// Set by AdditionalQuestAdd, so the popup is offered only once. After that, the last
    /// location's ending shows its "4" text and calls EndDialog instead.
    /// </summary>
    private bool _suggested;
    /// <summary>
    /// Entry object of the location last chosen in ChooseLocation. PrepareToChoosen, RejectAddQuest
    /// and AddQUestActivate read it.
    /// </summary>
    private GameObject _currentEnter;
    public CanvasGroup Pepelatz;
    public Sprite ZipFullInInventory;
    public Sprite ZipFullInCapsule;
    public Image ZipCap;
    public Sprite GlassFullInInventory;
    public Sprite GlassFullInCapsule;
    public Image GlassCap;
    public GameObject FishNet;
    public MissionObject Chair;
    public MissionObject Ammonite;
    private bool _locationInProcess = true;
    [SerializeField]
    public List<Mission2Assotiation> Assotiations = new List<Mission2Assotiation>();
    /// <summary>
    /// Blocks ChooseLocation until ConnectorClick clears it.
    /// </summary>
    private bool _shallConnectToProf = true;
    public GameObject[] Items;
    /// <summary>
    /// Cached in Awake by scene name, so the ending methods can compare the other locations' Passed
    /// flags directly.
    /// </summary>
    private Mission2Assotiation aForest;
    private Mission2Assotiation aLake;
    private Mission2Assotiation aLand;

    private void Awake()
    {
        // Handlers are keyed by strings, and some keys differ from the method names ("Osmotelsa"
        // maps to Osmotrelsa, "DeactivateMG" maps to DeactivateMinGame). Senders must use the key
        // strings.
        AddEventHandler("CleanThiket", CleanThiket);
        AddEventHandler("TakeResin", TakeResin);
        AddEventHandler("TakePsilofit", TakePsilofit);
        AddEventHandler("TakeSemilaria", TakeSemilaria);
        AddEventHandler("CatchBerotida", CatchBerotida);
        AddEventHandler("CatchAnt", CatchAnt);
        AddEventHandler("CatchLuce", CatchLuce);
        AddEventHandler("Osmotelsa", Osmotrelsa);
        AddEventHandler("CollectAllInsects", CollectAllInsects);
        AddEventHandler("CollectAllPlants", CollectAllPlants);
        AddEventHandler("ConnectorClick", ConnectorClick);
        AddEventHandler("UseLoupe", UseLoupe);
        AddEventHandler("UseFlareGunOrLoupe", UseFlareGunOrLoupe);
        AddEventHandler("AmoniteCollect", AmoniteCollect);
        AddEventHandler("ExitMiniGame", ExitMiniGame);
        AddEventHandler("Mission2End", Mission2End);
        AddEventHandler("DeactivateMG", DeactivateMinGame);

        // List.Find returns null when no Locations object has the exact name. Awake then throws on
        // the next lines, so Assotiations must contain all three scene names.
        aForest = Assotiations.Find(x => x.Locations.name == "SceneForest");
        aLake = Assotiations.Find(x => x.Locations.name == "SceneLake");
        aLand = Assotiations.Find(x => x.Locations.name == "SceneLand");

        // Sets the display key for each location's first entry. Land and forest get "First" keys,
        // and the lake gets a plain entry key.
        aLand.Locations.GetComponent<DisplayController>().key = "LandEnterFirst";
        aForest.Locations.GetComponent<DisplayController>().key = "ForestEnterFirst";
        aLake.Locations.GetComponent<DisplayController>().key = "LakeEnter";

        // Registers AllowAllEnters with DEBUG.inst as a debug action.
        DEBUG.inst.AddActions(AllowAllEnters);
    }

    /// <summary>
    /// Opens all three entries without looking at Passed.
    /// </summary>
    private void AllowAllEnters()
    {
        aLake.AllowEnter = true;
        aLand.AllowEnter = true;
        aForest.AllowEnter = true;
    }

    /// <summary>
    /// Each hit below the threshold shakes the thicket and plays the machete sound. Once the count
    /// reaches 6, the next hit removes the thicket.
    /// </summary>
    private void CleanThiket(GameObject thicket)
    {
        if (_macheteThiketCut < 6)
        {
            _macheteThiketCut++;
            // Moves 0.1 to the right. ShakeThiket moves it back 0.1 after a tenth of a second, so
            // the net displacement is zero.
            thicket.transform.localPosition += new Vector3(0.1f, 0, 0);
            StartCoroutine(ShakeThiket(thicket));
            AudioController.inst.PlaySeparateSound("machete_use", 0, 0);
        }
        else
        {
            Debug.Log("CleanThiket");
            // Shows the object hidden behind the thicket, hides the thicket, and changes the first
            // dependency's message key to "2_20".
            thicket.GetComponent<MissionObject>().dependecyObject.SetActive(true);
            thicket.SetActive(false);
            var o = thicket.GetComponent<MissionObject>().dependecyObjects[0];
            o.GetComponent<MessagesController>().key = "2_20";
        }
    }

    /// <summary>
    /// Second half of the shake: waits 0.1 seconds, then undoes the offset added in CleanThiket.
    /// </summary>
    private IEnumerator ShakeThiket(GameObject o)
    {
        yield return new WaitForSeconds(0.1f);
        o.transform.localPosition += new Vector3(-0.1f, 0, 0);
    }

    private bool _psilofitTake;
    private bool _resinTake;
    private bool _luceCatch;

    /// <summary>
    /// The flag is set before ForestEnding, so the completion check can see it. The held item is
    /// cleared afterwards.
    /// </summary>
    private void TakeResin(GameObject o)
    {
        _resinTake = true;
        ForestEnding();
        Destroy(o);
        AudioController.inst.PlaySeparateSound("resin", 0, 0);
        AudioController.inst.PlaySeparateSound("resin_machine", 0, 0);
        InventoryController.inst.SetCurrentUsedItem(null);
    }

    /// <summary>
    /// Needs a ZipPackage somewhere in the inventory and the machete in hand. When either is
    /// missing, a hint picks whichever is absent.
    /// </summary>
    private void TakePsilofit(GameObject plant)
    {
        if (_psilofitTake) return;

        if (InventoryController.inst.ContainsItem(ItemTypes.ZipPackage) &&
            InventoryController.inst.currentUsedItem.itemType == ItemTypes.Machete)
        {
            // The first ZipPackage slot found takes one sample. When currentCollectionAmount
            // reaches collectionCapacity, both the inventory icon and the capsule icon switch to
            // their full sprites.
            foreach (var slot in InventoryController.inst.slots)
            {
                if (slot.item != null && slot.item.itemType == ItemTypes.ZipPackage)
                {
                    slot.item.CollectItem();
                    if (slot.item.currentCollectionAmount >= slot.item.collectionCapacity)
                    {
                        slot.item.gameObject.GetComponent<Image>().sprite = ZipFullInInventory;
                        ZipCap.sprite = ZipFullInCapsule;
                        slot.item.locationSlot.gameObject.GetComponent<HelpController>().HelpMessage =
                            "Пакеты с образцами растений";
                    }
                    plant.GetComponent<MissionObject>().enabled = false;
                    plant.SetActive(false);
                    // The flag is set before ForestEnding so the forest check counts this plant.
                    if (!_psilofitTake) _psilofitTake = true;
                    else return;
                    ForestEnding();
                    // A successful take returns here, so the machete sound at the end plays only
                    // on the hint paths.
                    return;
                }
            }
        }
        else if (InventoryController.inst.currentUsedItem.itemType == ItemTypes.Machete)
            MessagesView.ShowMessageByCode("NeedZip");
        else if (InventoryController.inst.currentUsedItem.itemType == ItemTypes.ZipPackage)
            MessagesView.ShowMessageByCode("NeedM");

        AudioController.inst.PlaySeparateSound("machete_use", 0, 0);
    }

    private bool _ginkoTake;


    /// <summary>
    /// Unlike TakePsilofit, this checks only that a ZipPackage exists and never checks the held
    /// item. The plant stays active, but its MissionObject and grid highlight are switched off.
    /// </summary>
    private void TakeSemilaria(GameObject obj)
    {
        if (_ginkoTake) return;

        // Compared against each slot so the hint is shown only once the loop reaches the final
        // slot without finding a package. A package found earlier hits the break first.
        var lastSlot = InventoryController.inst.slots[InventoryController.inst.slots.Count - 1];

        foreach (var slot in InventoryController.inst.slots)
        {
            if (slot.item != null)
            {
                if (slot.item.itemType == ItemTypes.ZipPackage)
                {
                    slot.item.CollectItem();
                    if (slot.item.currentCollectionAmount >= slot.item.collectionCapacity)
                    {
                        slot.item.gameObject.GetComponent<Image>().sprite = ZipFullInInventory;
                        ZipCap.sprite = ZipFullInCapsule;
                        slot.item.locationSlot.gameObject.GetComponent<HelpController>().HelpMessage =
                            "Пакеты с образцами растений";
                    }
                    obj.GetComponent<MissionObject>().enabled = false;
                    HighLightGridCurve gridCurve = obj.GetComponentInChildren<HighLightGridCurve>();
                    if (gridCurve != null)
                        gridCurve.GridEnable = false;
                    if (!_ginkoTake) _ginkoTake = true;
                    else return;
                    ForestEnding();
                    break;
                }
                if (slot == lastSlot)
                {
                    // The hint depends on the held item: the machete gives "NeedZip", and anything
                    // else gives "NeedM".
                    if (InventoryController.inst.currentUsedItem.itemType == ItemTypes.Machete)
                        MessagesView.ShowMessageByCode("NeedZip");
                    else MessagesView.ShowMessageByCode("NeedM");
                }
            }
            else if (slot == lastSlot)
            {
                if (InventoryController.inst.currentUsedItem.itemType == ItemTypes.Machete)
                    MessagesView.ShowMessageByCode("NeedZip");
                else MessagesView.ShowMessageByCode("NeedM");
            }
        }

        // Runs after the break as well, so the sound plays on both success and failure.
        AudioController.inst.PlaySeparateSound("machete_use", 0, 0);
    }

    private bool _berotidaCatched;


    /// <summary>
    /// Needs the insect net in hand. The first CuppingGlass slot gets one sample, then LandEnding
    /// runs and the insect is destroyed.
    /// </summary>
    private void CatchBerotida(GameObject go)
    {
        if (InventoryController.inst.currentUsedItem.itemType == ItemTypes.NetInsects)
        {
            if (_berotidaCatched) return;
            var lastSlot = InventoryController.inst.slots[InventoryController.inst.slots.Count - 1];

            foreach (var slot in InventoryController.inst.slots)
            {
                if (slot.item != null)
                {
                    if (slot.item.itemType == ItemTypes.CuppingGlass)
                    {
                        slot.item.CollectItem(1);
                        if (slot.item.currentCollectionAmount >= slot.item.collectionCapacity)
                        {
                            slot.item.gameObject.GetComponent<Image>().sprite = GlassFullInInventory;
                            GlassCap.sprite = GlassFullInCapsule;
                            GlassCap.gameObject.GetComponent<HelpController>().HelpMessage =
                                "Банки с образцами насекомых";
                        }
                        go.GetComponent<MissionObject>().enabled = false;
                        Debug.Log("Mission2EventHandler: Berotida Catch!");
                        if (!_berotidaCatched) _berotidaCatched = true;
                        else return;
                        LandEnding();
                        Destroy(go);
                        break;
                    }
                    // Reached only for occupied slots, so an empty last slot gives no NeedGlass
                    // hint.
                    if (slot == lastSlot)
                    {
                        MessagesView.ShowMessageByCode("NeedGlass");
                    }
                }
            }
            AudioController.inst.PlaySeparateSound("ant_net_use", 0, 0);
        }
        else MessagesView.inst.ShowHelpMessage("2_56", CommonMessages.Get("2_56"));
    }

    private bool _antCatched;

    /// <summary>
    /// Same flow as CatchBerotida, but the insect is destroyed before LandEnding. Whichever of the
    /// two captures comes second is the one that completes the land location.
    /// </summary>
    private void CatchAnt(GameObject go)
    {
        if (InventoryController.inst.currentUsedItem.itemType == ItemTypes.NetInsects)
        {
            if (_antCatched) return;
            var lastSlot = InventoryController.inst.slots[InventoryController.inst.slots.Count - 1];
            foreach (var slot in InventoryController.inst.slots)
            {
                if (slot.item != null)
                {
                    if (slot.item.itemType == ItemTypes.CuppingGlass)
                    {
                        slot.item.CollectItem(1);
                        if (slot.item.currentCollectionAmount >= slot.item.collectionCapacity)
                        {
                            slot.item.gameObject.GetComponent<Image>().sprite = GlassFullInInventory;
                            GlassCap.sprite = GlassFullInCapsule;
                            GlassCap.gameObject.GetComponent<HelpController>().HelpMessage =
                                "Банки с образцами насекомых";
                        }
                        Debug.Log("Ant Catch!");
                        Destroy(go.gameObject);
                        if (!_antCatched) _antCatched = true;
                        else return;
                        LandEnding();
                        break;
                    }
                    if (slot == lastSlot)
                    {
                        MessagesView.ShowMessageByCode("NeedGlass");
                    }
                }
            }
            AudioController.inst.PlaySeparateSound("ant_net_use", 0, 0);
        }
        else MessagesView.inst.ShowHelpMessage("2_56", CommonMessages.Get("2_56"));
    }

    private void CollectAllInsects(GameObject o)
    {

    }

    private void CollectAllPlants(GameObject o)
    {

    }


    /// <summary>
    /// Reads the static InHands rather than inst.currentUsedItem. The fish net in hand plus an
    /// aquarium in inventory starts the minigame.
    /// </summary>
    private void CatchLuce(GameObject o)
    {
        if (InventoryController.InHands.itemType == ItemTypes.NetFish)
        {
            if (InventoryController.inst.ContainsItem(ItemTypes.MibileAquarium))
                MinigameStart(o);
            else MessagesView.ShowMessageByCode("2_57_NeedAqua");
        }
        else
        {
            // Without the net in hand, the slots are scanned. If a fish net is anywhere in the
            // inventory, the first message suggests using it; otherwise the last slot triggers the
            // "need a net" message.
            var lastSlot = InventoryController.inst.slots[InventoryController.inst.slots.Count - 1];

            foreach (var slot in InventoryController.inst.slots)
            {
                if (slot.item != null)
                {
                    if (slot.item.itemType == ItemTypes.NetFish)
                    {
                        MessagesView.inst.ShoMessage("\tЛучше для этого использовать сачок");
                        break;
                    }
                    if (slot == lastSlot && slot.item.itemType != ItemTypes.NetFish)
                        MessagesView.inst.ShoMessage("\tДля ловли рыбы надо использовать сачок");
                }
                else if (slot == lastSlot)
                    MessagesView.inst.ShoMessage("\tДля ловли рыбы надо использовать сачок");
            }
        }
    }

    private bool _miniGame;
    private GameObject _netFish;

    /// <summary>
    /// The _miniGame guard keeps a single net instance. The net is spawned at this handler's
    /// position as its child, the hands are hidden, and a listener is added so returning the hands
    /// to the inventory ends the game.
    /// </summary>
    private void MinigameStart(GameObject o)
    {
        Debug.Log("Mission2EventHandler: start mini game");
        if (!_miniGame)
        {
            _miniGame = true;
            _netFish = Instantiate(FishNet);
            _netFish.transform.position = gameObject.transform.position;
            _netFish.transform.parent = gameObject.transform;
            InventoryController.HideHands();
            Efir.AddListener(OnReturnNetToInventory);
        }
    }

    /// <summary>
    /// Returns true for every kind of message, and only "HandsToInventory" deactivates the
    /// minigame.
    /// </summary>
    private bool OnReturnNetToInventory(string kind, object o)
    {
        Debug.Log("Щучий слушатель эфира вызвался");
        if (kind != "HandsToInventory") return true;
        DeactivateMinGame(null);
        return true;
    }

    /// <summary>
    /// Marks the fish as caught before LakeEnding so the lake check passes. It then destroys the
    /// parent of the sending object.
    /// </summary>
    private void ExitMiniGame(GameObject o)
    {
        _luceCatch = true;
        Debug.Log("Mission2EventHandler: exit mini game");
        DeactivateMinGame(o);
        LakeEnding();
        Destroy(o.transform.parent.gameObject);
    }

    /// <summary>
    /// Undoes MinigameStart: clears the guard, destroys the net, shows the hands and removes the
    /// listener. The argument is unused, so a null value, as passed by OnReturnNetToInventory, is
    /// accepted.
    /// </summary>
    private void DeactivateMinGame(GameObject o)
    {
        Debug.Log("Mission2EventHandler: deactivate mini game");
        _miniGame = false;
        Destroy(_netFish);
        InventoryController.ShowHands();
        Efir.RemoveListener(OnReturnNetToInventory);
    }

    /// <summary>
    /// Acts only once both insects are caught. For example, if the forest is Passed but the lake is
    /// not, "LandEnd2" is shown. When both are Passed, land is the last location, so the popup is
    /// offered, or, if it was already offered, "LandEnd4" and EndDialog follow.
    /// </summary>
    private void LandEnding()
    {
        if (_berotidaCatched && _antCatched)
        {
            if (!aForest.Passed && !aLake.Passed)
                TextDisplayView.ShowTextByCode("LandEnd1");
            else if (aForest.Passed && !aLake.Passed)
                TextDisplayView.ShowTextByCode("LandEnd2");
            else if (!aForest.Passed && aLake.Passed)
                TextDisplayView.ShowTextByCode("LandEnd3");
            else if (aForest.Passed && aLake.Passed)
            {
                if (!_suggested)
                    AdditionalQuestAdd();
                else
                {
                    TextDisplayView.ShowTextByCode("LandEnd4");
                    EndDialog();
                }
            }
            // The quest completes and Passed is set in every branch. Passed is written after the
            // text choice so it does not affect this location's own check.
            NextQuest(aLand);
            aLand.Passed = true;
            InventoryController.inst.SetCurrentUsedItem(null);
        }
    }

    /// <summary>
    /// Completes main quest 0.
    /// </summary>
    private void Osmotrelsa(GameObject o)
    {
        MissionManager.inst.currentMission.quests.CompleateQuest(0);
    }

    /// <summary>
    /// Runs after each forest pickup but acts only when resin, psilofit and ginko are all taken.
    /// Text selection follows the same pattern as LandEnding, using the lake and land Passed flags.
    /// </summary>
    private void ForestEnding()
    {
        if (_resinTake && _psilofitTake && _ginkoTake)
        {
            if (!aLake.Passed && !aLand.Passed)
                TextDisplayView.ShowTextByCode("ForestEnd1");
            else if (!aLake.Passed && aLand.Passed)
                TextDisplayView.ShowTextByCode("ForestEnd2");
            else if (aLake.Passed && !aLand.Passed)
                TextDisplayView.ShowTextByCode("ForestEnd3");
            else if (aLake.Passed && aLand.Passed)
            {
                if (!_suggested)
                    AdditionalQuestAdd();
                else
                {
                    TextDisplayView.ShowTextByCode("ForestEnd4");
                    EndDialog();
                }
            }
            NextQuest(aForest);
            aForest.Passed = true;
        }
    }

    /// <summary>
    /// Acts once the fish is caught, choosing a text from the forest and land Passed flags. It
    /// follows the same last-location rule as the other endings.
    /// </summary>
    private void LakeEnding()
    {
        if (_luceCatch)
        {
            if (!aForest.Passed && !aLand.Passed)
                TextDisplayView.ShowTextByCode("LakeEnd1");
            else if (aForest.Passed && !aLand.Passed)
                TextDisplayView.ShowTextByCode("LakeEnd2");
            else if (!aForest.Passed && aLand.Passed)
                TextDisplayView.ShowTextByCode("LakeEnd3");
            else if (aForest.Passed && aLand.Passed)
            {
                if (!_suggested)
                    AdditionalQuestAdd();
                else
                {
                    TextDisplayView.ShowTextByCode("LakeEnd4");
                    EndDialog();
                }
            }
            NextQuest(aLake);
            aLake.Passed = true;
        }
    }


    /// <summary>
    /// The popup's Cancel button (labelled "ExampleTake") activates the extra quest, and the Ok
    /// button ("ExampleReturn") rejects it. Closing the text display shows the popup again through
    /// the OnCloseText handler added here.
    /// </summary>
    private void AdditionalQuestAdd()
    {
        _suggested = true;
        TextDisplayView.ShowTextByCode("Chan1_mes");
        var ps = new PopUpMenuStructure();
        ps.CancelAction = AddQUestActivate;
        ps.OkAction = RejectAddQuest;
        ps.OnCancelBtnText = CommonMessages.Get("ExampleTake");
        ps.OnOkBtnText = CommonMessages.Get("ExampleReturn");
        TextDisplayView.inst.OnCloseText += () => { InGamePopUp.inst.ShowPopUp(ps); };
        InGamePopUp.inst.ShowPopUp(ps);
        InventoryController.inst.SetCurrentUsedItem(null);
    }

    /// <summary>
    /// Adds a DisplayController to the Pepelatz object with the single queued message "FinalEnd",
    /// starts the horror loop, plays a roar and enables Chair.
    /// </summary>
    private void EndDialog()
    {
        var d = (DisplayController) Pepelatz.gameObject.AddComponent(typeof(DisplayController));
        d.messagesQueue = new string[1];
        d.messagesQueue[0] = "FinalEnd";
        d.key = "FinalEnd";
        AudioController.inst.PlayLoopSound("horror_loop", 0);
        AudioController.inst.PlaySeparateSound("dino_agr1", 0, 0);

        Chair.enabled = true;
    }

    /// <summary>
    /// Reruns the ending of the current location, which is identified by a substring of
    /// _currentEnter's name. Because _suggested is now true, that ending shows its "4" text and
    /// calls EndDialog, and it completes the quest and sets Passed again.
    /// </summary>
    private void RejectAddQuest()
    {
        if (_currentEnter.name.Contains("Land"))
            LandEnding();
        else if (_currentEnter.name.Contains("Lake"))
            LakeEnding();
        else if (_currentEnter.name.Contains("Forest"))
            ForestEnding();
    }

    /// <summary>
    /// If the player is at the lake entry, the text is shown now. Otherwise a self-removing
    /// DisplayController is attached to the lake so the text appears when the lake is entered.
    /// </summary>
    private void AddQUestActivate()
    {
        if (aLake.Enters == _currentEnter)
        {
            TextDisplayView.ShowTextByCode("Chan2_mes");
        }
        else
        {
            var d = (DisplayController) aLake.Locations.AddComponent(typeof(DisplayController));
            d.showAndRemoveAtStart = true;
            d.messagesQueue = new string[1];
            d.messagesQueue[0] = "Chan2_mes";
        }

        // Reopens the lake by setting Passed back to false and allowing entry. It also enables the
        // Ammonite and makes the first additional quest visible.
        aLake.AllowEnter = true;
        aLake.Passed = false;
        Ammonite.enabled = true;
        Ammonite.gameObject.GetComponent<HelpController>().HelpMessage =
            "Именнно про этот образец нам и гворил профессор.";
        _locationInProcess = true;
        Ammonite.GetComponent<DisplayController>().enabled = false;

        MissionManager.inst.currentMission.quests.additionalQuests[0].visible = true;
    }

    private void Mission2End(GameObject o)
    {
        StartCoroutine(FinishMission());
    }

    /// <summary>
    /// The fade runs as a separate coroutine alongside this one. After two seconds the loop sound
    /// stops, and the handler reporting mission completion to Spy is attached before ExitToMenu.
    /// The handler's own object is then destroyed.
    /// </summary>
    private IEnumerator FinishMission()
    {
        StartCoroutine(FadeController.inst.Blakout(true));
        AudioController.inst.PlaySeparateSound("dino_agr3", 0, 0);
        yield return new WaitForSeconds(2f);
        AudioController.inst.StopLoopSound("horror_loop");
        MissionManager.inst.OnMissionComplete += () =>
        {
            Spy.Inform(Spy.Act.MissionFinish, MissionManager.inst.currentMission.Name,
                MissionManager.inst.currentMission.timeAgo.ToString());
        };
        MissionManager.inst.ExitToMenu();
        Destroy(gameObject);
    }

    /// <summary>
    /// Finds the association whose Enters matches the clicked object. An unknown object leaves
    /// assotiation null, so the else branch would throw.
    /// </summary>
    public void ChooseLocation(GameObject choosenLoc)
    {
        var assotiation = Assotiations.Find(x => x.Enters == choosenLoc);
        if (_shallConnectToProf)
        {
            MessagesView.inst.ShoMessage("Прежде надо связаться с профессором по передатчику");
        }
        else
        {
            // Recorded before the switch so later calls to PrepareToChoosen and RejectAddQuest
            // know which location is current.
            _currentEnter = assotiation.Enters;
            gameObject.GetComponent<LocationManager>().SwitchLocationByName(assotiation.Locations.name);
        }
    }

    private void SetItems(Mission2Assotiation loc)
    {
        foreach (var item in Items)
        {
            if (!loc.IsItemAttached(item))
            {
                var m = item.GetComponent<MessagesController>();
                if (m == null)
                {
                    var messagesController = item.AddComponent<MessagesController>();
                    messagesController.key = "Cap1_info";
                }
            }
            else
            {
                item.GetComponent<LocaionSlot>().disableInteraction = false;
                var m = item.GetComponent<MessagesController>();
                if (m != null)
                    Destroy(item.GetComponent<MessagesController>());
            }
        }
    }

    private void NextQuest(Mission2Assotiation loc)
    {
        MissionManager.inst.currentMission.quests.CompleateQuest(loc.QuestID);
    }

    /// <summary>
    /// Opens every entry that is neither current nor Passed. For example, with the forest current
    /// and land Passed, only the lake stays open.
    /// </summary>
    public void PrepareToChoosen()
    {
        _locationInProcess = false;
        foreach (var assotiation in Assotiations)
        {
            if (assotiation.Enters != _currentEnter && !assotiation.Passed)
            {
                assotiation.AllowEnter = true;
            }
            else
            {
                assotiation.AllowEnter = false;
            }
        }
    }

    /// <summary>
    /// Removes the block on choosing locations and completes main quest 0 if it is still open. It
    /// then opens the entries and disables the additional slot's button so the connector cannot be
    /// used again.
    /// </summary>
    private void ConnectorClick(GameObject o)
    {
        _shallConnectToProf = false;
        if(!MissionManager.inst.currentMission.quests.IsMainQuestCompleted(0))
            MissionManager.inst.currentMission.quests.CompleateQuest(0);
        AudioController.inst.PlaySeparateSound("connector",0,0);
        Debug.Log("Mission2EventHandler.ConnectorClick: Prepare to choosen");
        PrepareToChoosen();
        Destroy(InventoryController.inst.additionalSlot.gameObject.GetComponentInChildren<DisplayController>());
        InventoryController.inst.additionalSlot.gameObject.GetComponentInChildren<Button>().interactable = false;
    }

    /// <summary>
    /// Completes additional quest 0 and ends the mission in the same way as the lake's final
    /// branch, with "LakeEnd4" and EndDialog.
    /// </summary>
    private void AmoniteCollect(GameObject o)
    {
        Destroy(o);
        MissionManager.inst.currentMission.quests.CompleteAdditionalQuest(0);
        AudioController.inst.PlaySeparateSound("shell_get", 0, 0);
        TextDisplayView.ShowTextByCode("LakeEnd4");
        EndDialog();
    }

    private void UseLoupe(GameObject o)
    {
        Debug.Log("Use loupe");
    }

    private void UseFlareGunOrLoupe(GameObject o)
    {
        Debug.Log("Use flare gun or Loupe");
    }
}

/// <summary>
/// Serializable record tying a location's entry object to its scene root, its entry and passed
/// flags, its quest id and its attached items. The handler changes AllowEnter and Passed at run
/// time.
/// </summary>
[Serializable]
public class Mission2Assotiation
{
    [SerializeField]
    public GameObject Enters;
    [SerializeField]
    public GameObject Locations;
    [SerializeField]
    public bool AllowEnter;
    [SerializeField]
    public bool Passed;
    [SerializeField]
    public int QuestID;
    /// <summary>
    /// Compares by reference and returns true at the first match in Items, or false if there is
    /// none.
    /// </summary>
    public bool IsItemAttached(GameObject item)
    {
        foreach (var anItem in Items)
        {
            if (anItem == item)
            {
                return true;
            }
        }
        return false;
    }
    [SerializeField]
    public GameObject[] Items;
}

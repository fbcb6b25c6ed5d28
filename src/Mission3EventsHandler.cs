/*
 * Runs one mission as a chain of named events and location switches, and all of them share the
 * private progress flags declared below. Awake registers the handlers in the base class
 * dictionary, where MissionEventsManager finds them by event name. SwitchScene,
 * SwitchSceneEveningAloow and SwitchToCapsula are the public entry points for moving between
 * locations. Play starts in the evening: visiting both lands and clicking the footprints enables
 * the chair, and Sleep flips the scene to day. Placing meat while holding a hat opens the shooting
 * minigame, whose success leads through TigerLine to GoToHome. TimesAssotiations swaps sprites
 * whenever the time of day flips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Mission3EventsHandler : MissionEventsHandler
{
    /// <summary>
    /// Each entry is reskinned through SwitchSprite every time SwitchTimes toggles _day.
    /// </summary>
    [SerializeField]
    public List<TimesAssotiations> TimesOfDay;
    public MissionObject Chair;
    public GameObject SleepOverlay;
    public MissionObject Tusk;
    public SpriteRenderer ExitMGImg;
    public GameObject BreechSight;
    public GameObject Tiger;
    public SoundController DaySound;
    public SoundController EveningSound;
    public GameObject StayArrow;    
    /// <summary>
    /// True from the moment a breech sight is instantiated until DeactivateMinGame or
    /// MiniGameSuccess destroys it; StartMiniGame refuses to start while it is set.
    /// </summary>
    [HideInInspector]
    public bool MiniGameEnabled = false;
    /// <summary>
    /// Reset to false on every SwitchSceneEveningAloow call and set again only when the target's
    /// name contains "Cave".
    /// </summary>
    [HideInInspector]
    public bool CaveLoc = false;
    /// <summary>
    /// Starts false, so the mission opens in the evening and SwitchScene refuses to move until the
    /// first sleep flips it.
    /// </summary>
    bool _day;
    /// <summary>
    /// Until the first switch call, SwitchSceneEveningAloow and SwitchToCapsula show the start
    /// message instead of changing location.
    /// </summary>
    bool _firstSwitch = true;
    bool _pole1;
    bool _pole2;
    bool _cave;
    bool _firstStepPassed;
    bool _caveMesageDayShowing;
    bool _huntMessageDayShowing;
    bool _hatGet;
    bool _minGameMesShowing;
    bool _meatPlaced;
    bool _minigameSucceed;
    bool _tuskQuestTaken;
    bool _aggressiveManIs = true;
    /// <summary>
    /// Counts TakeSecretItem calls, one per picked-up secret item.
    /// </summary>
    int _stepOfSecretQuest;
    GameObject _breech;
    LocaionSlot GrassLocationSlot;
    bool wasSleepMessage;
    /// <summary>
    /// Derived only from the two pole flags; the empty setter discards assignments, so it turns
    /// true once both lands have been visited.
    /// </summary>
    bool _landsChecked
    {
        get
        {
            return _pole1 && _pole2;
        }
        set { }
    }

    /// <summary>
    /// Event names here must match the eventName strings on the scene's mission objects, and
    /// re-registering a name replaces its handler. The two debug actions can flip the time of day
    /// and force the minigame.
    /// </summary>
    void Awake()
    {
        AddEventHandler("FootClick", FootprintsClick);
        AddEventHandler("Sleep", Sleep);
        AddEventHandler("TakeTusk", TakeTusk);
        AddEventHandler("TakeMeat", TakeMeat);
        AddEventHandler("TakeSecretItem", TakeSecretItem);
        AddEventHandler("AgressiveD", AgressiveManDissapear);
        AddEventHandler("CureMan", CureMan);
        AddEventHandler("DeactivateMG", DeactivateMinGame);
        AddEventHandler("StartMG", StartMiniGame);
        AddEventHandler("MeatPlaced", MeatPlaced);
        AddEventHandler("HatGet", HatGet);
        AddEventHandler("TakeGrass", TakeGrassOrDirt);
        AddEventHandler("MGSuccess", MiniGameSuccess);
        AddEventHandler("TigerLine", TigerLiner);
        AddEventHandler("GoToHome", GoTohome);
        AddEventHandler("GetCrossbreeding", GetCrossbreeding);
        DEBUG.inst.AddActions(SwitchTimes, MiniGameDebug);
    }

    /// <summary>
    /// Called after sleeping and from the debug action, so every call reskins all TimesOfDay
    /// entries for the new value.
    /// </summary>
    void SwitchTimes()
    {
        _day = !_day;
        foreach (var t in TimesOfDay)
        {
            t.SwitchSprite(_day);
        }
    }

    /// <summary>
    /// Builds the same minigame sight as StartMiniGame, but under the Tiger's parent, with success
    /// already set and without any quest checks.
    /// </summary>
    void MiniGameDebug()
    {
        MiniGameEnabled = true;
        var breech = Instantiate(BreechSight);
        ExitMGImg.enabled = true;
        _minigameSucceed = true;
        _breech = breech;
        _breech.transform.position = gameObject.transform.position;
        _breech.transform.parent = Tiger.transform.parent;
        // Right after reparenting, the sight is the last child; childCount - 2 moves it one place
        // earlier. Example: four children plus the sight give 5, so it goes to index 3 and the
        // former last child stays after it.
        _breech.transform.SetSiblingIndex(Tiger.transform.parent.childCount - 2);
        _breech.transform.localScale = Vector3.one;
        Tiger.SetActive(true);
    }

    /// <summary>
    /// Either path destroys the footprints, so each footprint object reacts once. If the lands are
    /// still unvisited, only _cave is kept, and the first step is completed later in WaitForMorning
    /// when the last land is visited.
    /// </summary>
    void FootprintsClick(GameObject o)
    {
        _cave = true;
        if (_landsChecked)
        {
            TextDisplayView.ShowTextByCode("Cave2_mes");
            MissionManager.inst.currentMission.quests.CompleateQuest(0);
            _firstStepPassed = true;
            SleepOverlay.SetActive(true);
            Chair.enabled = true;
        }
        else
        {
            TextDisplayView.ShowTextByCode("Cave3_mes");
        }
        Destroy(o);
    }

    /// <summary>
    /// Daytime-only travel: in the evening it shows an info message and leaves the location
    /// unchanged.
    /// </summary>
    public void SwitchScene(Location l)
    {

        if (!_day)
        {
            MessagesView.ShowMessageByCode("Field21_info");
            return;
        }
        GetComponent<LocationManager>().SwitchLocationByName(l.name);
        var locationName = l.gameObject.name;
        if (locationName.Contains("Huntloc"))
        {
            // The hunt message waits until the cave message has appeared; WaitForHuntMessage
            // checks its own flag again.
            if (_caveMesageDayShowing && !_huntMessageDayShowing)
            StartCoroutine(WaitForHuntMessage());
        }
        if (locationName.Contains("Stay"))
        {
            if (_aggressiveManIs)
            {
                StartCoroutine(WaitForAggresiveManMessage());
            }
        }

        
    }

    /// <summary>
    /// Works at any time of day. The pole flags are set before the _firstSwitch check, so even the
    /// very first click, which only shows the start message, still counts as a land visit.
    /// </summary>
    public void SwitchSceneEveningAloow(Location l)
    {
        CaveLoc = false;
        if (l.gameObject.name.Contains("Land1"))
        {
            _pole1 = true;
            // Whichever land comes last, with the footprints already clicked, starts the morning
            // step. Example: footprints, then Land1, then Land2: only on Land2 are both poles and
            // _cave true.
            if (_landsChecked && _cave)
            {
                StartCoroutine(WaitForMorning());
            }
        }
        else if (l.gameObject.name.Contains("Land2"))
        {
            _pole2 = true;
            if (_landsChecked && _cave)
            {
                StartCoroutine(WaitForMorning());
            }
        }

        if (_firstSwitch)
        {
            StartMessage();
            return;
        }

        GetComponent<LocationManager>().SwitchLocationByName(l.name);
        if (l.gameObject.name.Contains("Cave"))
        {
            Debug.Log(_minigameSucceed + " minigameSucced");
            CaveLoc = true;
            // After the minigame succeeded, every cave visit puts the tiger back in its final shot
            // pose.
            if (_minigameSucceed)
            {
                Debug.Log("try play sleep");
                StartCoroutine(ShowTigerShot());
            }
        }
        // The tiger message appears once, on the first daytime cave visit after the first step.
        if (_day && _firstStepPassed && l.gameObject.name.Contains("Cave") && !_caveMesageDayShowing)
        {
            StartCoroutine(WaitForCaveMessage());
        }

        if (_day && _firstStepPassed && l.gameObject.name.Contains("Cave"))
        {
            // The key hint needs meat (held or already placed) plus a hat, and _minGameMesShowing
            // limits it to one showing.
            if (Singleton<InventoryController>.inst.ContainsItem(ItemTypes.Meat) || _meatPlaced)
            {
                if (Singleton<InventoryController>.inst.ContainsItem(ItemTypes.Hat) && !_minGameMesShowing)
                {
                    _minGameMesShowing = true;
                    StartCoroutine(WaitForKeyMes());
                }
            }
        }
    }

    /// <summary>
    /// Both message coroutines call this, so the arrow appears when the second of the two messages
    /// has been shown.
    /// </summary>
    void UnlockStayDoor()
    {
        if (_caveMesageDayShowing && _huntMessageDayShowing)
        {
            StayArrow.SetActive(true);
        }
    }

    IEnumerator WaitForKeyMes()
    {
        yield return new WaitForSeconds(1);
        TextDisplayView.ShowTextByCode("Hunt1_mes");
    }

    IEnumerator ShowTigerShot()
    {
        yield return new WaitForSeconds(1);
        int hashShoot = Animator.StringToHash("TigerShoot");
        // Layer -1 picks the state's layer, and normalized time 1 starts the clip at its end, so
        // the tiger jumps straight to the final pose.
        Tiger.GetComponent<Animator>().Play(hashShoot, -1, 1f);
    }

    /// <summary>
    /// Wired as the popup's cancel action, and the cancel button carries the "ExampleTake" text, so
    /// pressing it accepts the tusk quest.
    /// </summary>
    void AddQestApplied()
    {
        MissionManager.inst.currentMission.quests.additionalQuests[0].visible = true;
        Tusk.enabled = true;
        Tusk.gameObject.GetComponent<MessagesController>().enabled = false;
        _tuskQuestTaken = true;
    }

    IEnumerator WaitForHuntMessage()
    {
        if (!_huntMessageDayShowing)
        {
            // The flag is set before waiting, so calls made during the one-second delay cannot
            // queue a second message.
            _huntMessageDayShowing = true;
            yield return new WaitForSeconds(1);
            TextDisplayView.ShowTextByCode("Skel1_mes");
            MissionManager.inst.currentMission.quests.mainQuests[4].visible = true;
            var popupMenu = new PopUpMenuStructure();
            popupMenu.CancelAction = AddQestApplied;
            popupMenu.OnCancelBtnText = CommonMessages.Get("ExampleTake");
            popupMenu.OnOkBtnText = CommonMessages.Get("ExampleIgnore");
            // The popup opens only when the shown text is closed; the flag guard means the
            // subscription is added once.
            Singleton<TextDisplayView>.inst.OnCloseText += () => { InGamePopUp.inst.ShowPopUp(popupMenu); };
            InventoryController.inst.SetCurrentUsedItem(null);
            UnlockStayDoor();
        }
    }    

    IEnumerator WaitForAggresiveManMessage()
    {
        yield return new WaitForSeconds(3);
        // Checked again after the delay, because the man may have been removed during those three
        // seconds.
        if (_aggressiveManIs)
        {
            TextDisplayView.ShowTextByCode("Hum1_mes");
        }
    }

    IEnumerator WaitForCaveMessage()
    {
        if (!_caveMesageDayShowing)
        {
            _caveMesageDayShowing = true;
            yield return new WaitForSeconds(1);
            TextDisplayView.ShowTextByCode("Tiger1_mes");            
            MissionManager.inst.currentMission.quests.CompleateQuest(2);
            UnlockStayDoor();
        }
    }

    /// <summary>
    /// Completes the first step only if FootprintsClick has not already done it, and shows the
    /// sleep hint once and only in the evening.
    /// </summary>
    IEnumerator WaitForMorning()
    {
        if (!_firstStepPassed)
        {
            _firstStepPassed = true;
            Chair.enabled = true;
            SleepOverlay.SetActive(true);
            MissionManager.inst.currentMission.quests.CompleateQuest(0);
        }
        if (!wasSleepMessage && !_day)
        {
            yield return new WaitForSeconds(2);
            TextDisplayView.ShowTextByCode("Cave5_mes");
            wasSleepMessage = true;
        }
    }

    /// <summary>
    /// Starts the fade to black and destroys the evening SoundController component, then WaitSleep
    /// finishes the change one second later.
    /// </summary>
    void Sleep(GameObject o)
    {  
        StartCoroutine(FadeController.inst.Blakout(true));
        Destroy(EveningSound);
        StartCoroutine(WaitSleep());
    }

    /// <summary>
    /// Switches the sprites while the screen is dark, then fades back, hides the sleep overlay,
    /// completes quest 1 and disables the chair until TigerLiner re-enables it.
    /// </summary>
    IEnumerator WaitSleep()
    {
        yield return new WaitForSeconds(1);
        SwitchTimes();
        StartCoroutine(FadeController.inst.Blakout(false));
        TextDisplayView.ShowTextByCode("Start4_mes");
        SleepOverlay.SetActive(false);
        MissionManager.inst.currentMission.quests.CompleateQuest(1);
        DaySound.enabled = true;
        Chair.enabled = false;
    }

    /// <summary>
    /// Uses dependency slots 0 to 4: copies the sprite of 0 onto 4 and the sprite of 2 onto 1,
    /// hides 3 and disables 4's interaction, so at least five entries are required.
    /// </summary>
    void TakeTusk(GameObject o)
    {
        var mo = o.GetComponent<MissionObject>();
        mo.dependecyObjects[4].GetComponent<Image>().sprite = mo.dependecyObjects[0].GetComponent<Image>().sprite;
        mo.dependecyObjects[1].GetComponent<Image>().sprite = mo.dependecyObjects[2].GetComponent<Image>().sprite;
        mo.dependecyObjects[3].SetActive(false);
        mo.dependecyObjects[4].GetComponent<MissionObject>().enabled = false;
        MissionManager.inst.currentMission.quests.CompleteAdditionalQuest(0);
        AudioController.inst.PlaySeparateSound("tusk", 0, 0);
        if (MissionManager.inst.currentMission.quests.IsMainQuestCompleted(7))
        {
            TextDisplayView.ShowTextByCode("Bone8_mes");
        }
        // A crossbreeding knife in use is consumed; any other item only plays a different sound.
        if (InventoryController.inst.currentUsedItem.itemType == ItemTypes.crossbreedingKnife)
        {
            InventoryController.inst.RemoveItem(InventoryController.inst.currentUsedItem);
            Destroy(InventoryController.inst.currentUsedItem.gameObject);
            InventoryController.inst.ItemInHands = null;
            InventoryController.inst.ghostItem.gameObject.SetActive(false);
        }
        else
        {
            AudioController.inst.PlaySeparateSound("bolgarka", 0, 0);
        }
    }

    void TakeGrassOrDirt(GameObject o)
    {
        // The added slot only carries the item for the inventory attempt; on failure it is
        // destroyed again and the clicked object stays in place.
        LocaionSlot dirtSlot = o.AddComponent<LocaionSlot>(); //создаём нужную вариацию слота
        dirtSlot.item = o.GetComponent<MissionObject>().dependecyObjects[1].GetComponent<InventoryItem>();//получаем компонент itemDirt, в задачках фактически словарь.  
        if (InventoryController.inst.AddItem(dirtSlot.item))//если получилось  в InventoryController добавить предмет
        {

            dirtSlot.item.locationSlot = o.GetComponent<MissionObject>().dependecyObjects[0].GetComponent<LocaionSlot>();
            if (dirtSlot.item.itemType == ItemTypes.Grass)
            {

                AudioController.inst.PlaySeparateSound("biolog_touch", 0, 0);
                // HatGet later reads this slot, so grass has to be taken before the hat event
                // arrives.
                GrassLocationSlot = o.GetComponent<MissionObject>().dependecyObjects[0].GetComponent<LocaionSlot>();
            }
            else
            {
                AudioController.inst.PlaySeparateSound("dirt_get", 0, 0);
            }
            Destroy(o);
        }
        else
        {
            MessagesView.inst.ShoMessage("Нет места");
            Destroy(dirtSlot);
        }
    }


    /// <summary>
    /// Shares the _firstSwitch gate with SwitchSceneEveningAloow, so whichever of them is used
    /// first only shows the start message.
    /// </summary>
    public void SwitchToCapsula(GameObject o)
    {
        if (_firstSwitch)
        {
            StartMessage();
            return;
        }
        o.SetActive(true);
    }

    void StartMessage()
    {
        TextDisplayView.ShowTextByCode("Start2_mes");
        _firstSwitch = false;
        MissionManager.inst.currentMission.quests.mainQuests[0].visible = true;
    }

    /// <summary>
    /// Dependency 0 is the meat item and dependency 1 its slot. When the inventory accepts the
    /// meat, quest 3 is completed, and the hint depends on whether the hat was already obtained.
    /// </summary>
    void TakeMeat(GameObject o)
    {
        InventoryItem Meat = o.GetComponent<MissionObject>().dependecyObjects[0].GetComponent<InventoryItem>();
        if (InventoryController.inst.AddItem(Meat))//если получилось  в InventoryController добавить предмет
        {
            o.GetComponent<MissionObject>().dependecyObjects[0].SetActive(true);
            o.GetComponent<MissionObject>().dependecyObjects[1].SetActive(true);
            Meat.locationSlot = o.GetComponent<MissionObject>().dependecyObjects[1].GetComponent<LocaionSlot>();
            MissionManager.inst.currentMission.quests.CompleateQuest(3);
            AudioController.inst.PlaySeparateSound("meat_get", 0, 0);
            AudioController.inst.PlaySeparateSound("dirt_get", 0, 0);
            InventoryController.inst.SetCurrentUsedItem(null);
            if (!_hatGet)
            {
                TextDisplayView.ShowTextByCode("Hat2_mes");
            }
            else
            {
                TextDisplayView.ShowTextByCode("Hat4_mes");
            }
        }
        else
        {
            Singleton<MessagesView>.inst.ShoMessage("Нет места");
        }
    }

    void TakeSecretItem(GameObject o)
    {
        AudioController.inst.PlaySound("take_item", 0);
        AudioController.inst.PlaySeparateSound("tusk", 0, 0);
        // The destroyed object's own name is used as the text code to show.
        TextDisplayView.ShowTextByCode(o.name);
        _stepOfSecretQuest++;
        Destroy(o);
    }

    /// <summary>
    /// Does nothing until the hunt message has appeared. A knife or shredder in hand is refused
    /// with a message; any other used item is consumed, and its type picks the sound.
    /// </summary>
    void AgressiveManDissapear(GameObject o)
    {
        if (_huntMessageDayShowing)
        {
            if (InventoryController.InHands.itemType == ItemTypes.Knife)
            {
                MessagesView.ShowMessageByCode("HumOnKnife");
                return;
            }
            if (InventoryController.InHands.itemType == ItemTypes.Shredder4000)
            {
                MessagesView.ShowMessageByCode("HumOnShredder");
                return;
            }
            _aggressiveManIs = false;
            Destroy(o);
            if (InventoryController.inst.currentUsedItem.itemType == ItemTypes.Shell)
            {
                AudioController.inst.PlaySeparateSound("shell_get", 0, 0);
            }
            else if (InventoryController.inst.currentUsedItem.itemType == ItemTypes.Ballon)
            {
                AudioController.inst.PlaySeparateSound("paint_balon", 0, 0);
            }
            else if (InventoryController.inst.currentUsedItem.itemType == ItemTypes.Zippo)
            {
                AudioController.inst.PlaySeparateSound("lighter", 0, 0);
            }
            // The same remove, destroy, show icon and clear sequence also appears in CureMan and
            // MeatPlaced.
            InventoryController.inst.RemoveItem(InventoryController.inst.currentUsedItem);
            Destroy(InventoryController.inst.currentUsedItem.gameObject);
            InventoryController.inst.currentUsedItem.ShowIcon();
            InventoryController.inst.SetCurrentUsedItem(null);
            MissionManager.inst.currentMission.quests.CompleateQuest(4);
            AudioController.inst.PlaySeparateSound("lance_drop", 0, 0);
        }
    }

    /// <summary>
    /// Swaps in the sprite of dependency 0 and replaces the DisplayController with a
    /// MessagesController, so later clicks show the fixed info key.
    /// </summary>
    void CureMan(GameObject o)
    {
        o.GetComponent<Image>().sprite = o.GetComponent<MissionObject>().dependecyObjects[0].GetComponent<Image>().sprite;
        o.GetComponent<InteractiveItem>().description = "Спасеный охотник";
        Destroy(o.GetComponent<DisplayController>());
        MessagesController m = o.AddComponent<MessagesController>();
        m.key = ("Hit4_info");
        InventoryController.inst.RemoveItem(InventoryController.inst.currentUsedItem);
        Destroy(InventoryController.inst.currentUsedItem.gameObject);
        InventoryController.inst.currentUsedItem.ShowIcon();
        InventoryController.inst.SetCurrentUsedItem(null);
        AudioController.inst.PlaySound("insulating_tape", 0);
        AudioController.inst.PlaySeparateSound("resin_machine", 0, 0);
    }

    void StartMiniGame(GameObject o)
    {
        // Starts only when all four hold: no minigame running, a hat in the inventory, meat placed
        // and no earlier success.
        if (!MiniGameEnabled && Singleton<InventoryController>.inst.ContainsItem(ItemTypes.Hat) && _meatPlaced && !_minigameSucceed)
        {
            MissionManager.inst.currentMission.quests.CompleateQuest(6);
            MiniGameEnabled = true;            
            var breech = Instantiate(BreechSight);             
            ExitMGImg.enabled = true;
            _breech = breech;
            _breech.transform.position = gameObject.transform.position;
            _breech.transform.parent = o.transform.parent;
            _breech.transform.SetSiblingIndex(o.transform.parent.childCount-2);            
            _breech.transform.localScale = Vector3.one;
            o.GetComponent<MissionObject>().dependecyObjects[0].SetActive(true);         
            
            AudioController.inst.PlaySeparateSound("bush", 0f, 0f);
            AudioController.inst.PlaySeparateSound("gun_loading", 0f, 0f);
            AudioController.inst.PlaySeparateSound("growl", 0f, 0f);
        }
        else
        {
            // Only two refusals get a message: meat held but not placed, or meat placed without a
            // hat. Other refusals, such as a running or finished minigame, stay silent.
            if (Singleton<InventoryController>.inst.ContainsItem(ItemTypes.Meat) && !_meatPlaced)
            {
                MessagesView.ShowMessageByCode("Meat4_info");
                return;
            }
            else if (!Singleton<InventoryController>.inst.ContainsItem(ItemTypes.Hat) && _meatPlaced)
            {
                MessagesView.ShowMessageByCode("Meat5_info");                 
                return;
            }
        }
    }

    /// <summary>
    /// Leaves _minigameSucceed untouched, so an exited minigame can be started again.
    /// </summary>
    void DeactivateMinGame(GameObject o)
    {            
        MiniGameEnabled = false;        
        ExitMGImg.enabled = false;
        Debug.Log("exit min game");        
        Destroy(_breech);
        _breech = null;
        o.GetComponent<MissionObject>().dependecyObjects[0].SetActive(false);

    }

    /// <summary>
    /// Destroys every hat found in the inventory slots and repurposes the same mission object: its
    /// event becomes TigerLine, triggered by the Linner item.
    /// </summary>
    void MiniGameSuccess(GameObject o)
    {
        Debug.Log("Success");
        MiniGameEnabled = false;
        ExitMGImg.enabled = false;
        Debug.Log("exit min game");        
        Destroy(_breech);
        _breech = null;
        _minigameSucceed = true;
        AudioController.inst.PlaySeparateSound("tiger_lay", 0, 0);

        foreach (InventorySlot slot in InventoryController.inst.slots)
        {
            if (slot.item != null && slot.item.itemType == ItemTypes.Hat)
            {
                Destroy(slot.item.gameObject);
            }
        }

        MissionObject mo = o.GetComponent<MissionObject>();
        mo.eventName = "TigerLine";
        mo.activatorType[0] = ItemTypes.Linner;
        Animator TigerAnim = o.transform.parent.gameObject.GetComponent<Animator>();
        TigerAnim.SetBool("Shoot", true);        
        DisplayController dc = o.GetComponent<DisplayController>();
        // Replaces the object's message queue with one entry, dropping any earlier messages.
        dc.messagesQueue=new string[1];
        dc.messagesQueue[0] = "Hunt4_mes_obj";
        StartCoroutine(TigerMes(TigerAnim));

        // Dependency 0 is the one that DeactivateMinGame toggles, so it no longer exists after
        // success.
        Destroy(mo.dependecyObjects[0]);
        Destroy(mo.dependecyObjects[1]);
        Destroy(mo.dependecyObjects[2]);

    }

    /// <summary>
    /// Shows the hunt message two seconds after success.
    /// </summary>
    IEnumerator TigerMes(Animator anim)
    {
        yield return new WaitForSeconds(2);        
        MessagesView.ShowMessageByCode("Hunt2_mes");
    }

    /// <summary>
    /// Points the chair at GoToHome, so the next chair use ends the mission. The tusk reminder
    /// appears only if the additional quest was taken and is still unfinished.
    /// </summary>
    void TigerLiner(GameObject o)
    {
        MissionManager.inst.currentMission.quests.CompleateQuest(7);
        Chair.eventName = "GoToHome";
        Chair.enabled = true;
        AudioController.inst.PlaySeparateSound("roulette", 0f, 0f);
        InventoryController.inst.SetCurrentUsedItem(null);
        if (_tuskQuestTaken && !MissionManager.inst.currentMission.quests.additionalQuests[0].compleated)
        {
            TextDisplayView.ShowTextByCode("Bone7_mes");
        }
        else
        {
            TextDisplayView.ShowTextByCode("Home1_mes");
        }
    }

    void GoTohome(GameObject o)
    {
        // The subscription runs before ExitToMenu, so the mission finish is reported when
        // completion fires.
        MissionManager.inst.OnMissionComplete += () => {
           Spy.Inform(Spy.Act.MissionFinish, MissionManager.inst.currentMission.Name, MissionManager.inst.currentMission.timeAgo.ToString()); };
        MissionManager.inst.ExitToMenu();
    }


    /// <summary>
    /// Uses GrassLocationSlot from TakeGrassOrDirt. Quest 3 is the one completed by TakeMeat, so
    /// the message depends on whether the meat was already taken.
    /// </summary>
    void HatGet(GameObject o)
    {
        MissionManager.inst.currentMission.quests.CompleateQuest(5);
        _hatGet = true;
        o.GetComponent<InventoryItem>().locationSlot = GrassLocationSlot;
        GrassLocationSlot.gameObject.GetComponent<InteractiveItem>().description = "Маскировка";
        AudioController.inst.PlaySeparateSound("grass_dirt", 0, 0);
        if (!MissionManager.inst.currentMission.quests.IsMainQuestCompleted(3))
        {
            TextDisplayView.ShowTextByCode("Hat1_mes");
        }
        else
        {
            TextDisplayView.ShowTextByCode("Hat5_mes");
        }
    }

    void MeatPlaced(GameObject o)
    {
        var meatSlot = o.GetComponent<LocaionSlot>();
        // Interaction is unlocked only long enough for PutInSLot, then locked, so the placed meat
        // cannot be picked up again.
        meatSlot.disableInteraction = false;
        _meatPlaced = true;
        AudioController.inst.PlaySeparateSound("dirt_get", 0f, 0f);
        AudioController.inst.PlaySound("take_item", 0);
        meatSlot.PutInSLot(InventoryController.inst.currentUsedItem);
        meatSlot.disableInteraction = true;
        InventoryController.inst.RemoveItem(InventoryController.inst.currentUsedItem);
        Destroy(InventoryController.inst.currentUsedItem.gameObject);
        InventoryController.inst.currentUsedItem.ShowIcon();
        InventoryController.inst.SetCurrentUsedItem(null);
        if (!InventoryController.inst.ContainsItem(ItemTypes.Hat))
        {
            MessagesView.ShowMessageByCode("Mask1_info");
        }
        // Destroys the slot's first child once the meat is in place.
        GameObject filling = o.transform.GetChild(0).gameObject;
        Destroy(filling);

    }

    /// <summary>
    /// Picks one of three texts from the state of additional quest 0: completed, accepted but open,
    /// or not yet offered.
    /// </summary>
    void GetCrossbreeding(GameObject o)
    {
        if (MissionManager.inst.currentMission.quests.additionalQuests[0].compleated)
        {
            TextDisplayView.ShowTextByCode("GetCrossAfter");
        }
        else if (MissionManager.inst.currentMission.quests.additionalQuests[0].visible)
        {
            TextDisplayView.ShowTextByCode("GetCrossbreeding");
        }
        else
            TextDisplayView.ShowTextByCode("GetCrossBefore");
    }
}



/// <summary>
/// Pairs each Image by index with the same index in DayTime and EveningTime, so both sprite arrays
/// need at least as many entries as Images.
/// </summary>
[Serializable]
public class TimesAssotiations
{
    [SerializeField]
    public Image[] Images;
    [SerializeField]
    public Sprite[] DayTime;
    [SerializeField]
    public Sprite[] EveningTime;

    public void SwitchSprite(bool isDay)
    {
        var sprites = new Sprite[Images.Length];
        if (isDay)
        {
            sprites = DayTime;
        }
        else
        {
            sprites = EveningTime;
        }
        // Null images are skipped. For each other image, the first Animator found among its
        // children, including inactive ones, is disabled together with that object's
        // SoundController.
        for (int i = 0; i < Images.Length; i++)
        {
            if (Images[i] != null)
            {
                Images[i].sprite = sprites[i];
                var anims = Images[i].gameObject.GetComponentsInChildren<Animator>(true);
                if (anims.Length > 0)
                {
                    anims[0].enabled = false;
                    anims[0].gameObject.GetComponent<SoundController>().enabled = false;
                }
                else
                {
                    Debug.Log("No animator");
                }
            }
        }
    }
}

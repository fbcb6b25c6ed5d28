/*
 * Maps mission-one event names to handlers through the base class's AddEventHandler. Each handler
 * gets the scene object the event fired on and mostly works through its MissionObject's
 * dependecyObject and dependecyObjects, changing inventory, sprites, sounds and quest completion.
 * The two main steps, SetSynchronizer and SetAllWires, each remove their own handler and then
 * start FinishMainQuest. Only the call made after both handlers are gone finishes the mission, and
 * it counts the remaining collection items to choose between an extra quest and returning to the
 * menu.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Mission1EventsHandler : MissionEventsHandler
{
    #region Inits

    /// <summary>
    /// Both blockage events share CleanBlockage, which picks its sound from the item held at the
    /// time.
    /// </summary>
    private void Awake()
    {
        AddEventHandler("CleanBlockageByShredder", CleanBlockage);
        AddEventHandler("CleanBlockageByStick", CleanBlockage);
        AddEventHandler("GetBag", GetBag);
        AddEventHandler("GetStick", GetStick);
        AddEventHandler("UseIntercom", UseIntercom);
        AddEventHandler("SetSynchronizer", SetSynchronizer);
        AddEventHandler("PickupSynchronizer", PickupSynchronizer);
        AddEventHandler("RemoveBolt", RemoveBolt);
        AddEventHandler("SetAllWires", SetAllWires);
        AddEventHandler("CollectAllSamples", CollectAllSamples);
        AddEventHandler("GetIsolatedStick", GetIsolatedStick);
        AddEventHandler("GetCat", GetCat);
    }

    #endregion

    /// <summary>
    /// The held item is captured before the used item is cleared, and the sound is chosen from that
    /// saved reference.
    /// </summary>
    private void CleanBlockage(GameObject go)
    {
        InventoryItem inHands = InventoryController.InHands;

        go.SetActive(false);
        Singleton<InventoryController>.inst.SetCurrentUsedItem(null);
        if (inHands.itemType == ItemTypes.Stick || inHands.itemType == ItemTypes.IsolatedStick)
        {
            Singleton<AudioController>.inst.PlaySound("Shtanga_stone");

        }
        else if (inHands.itemType == ItemTypes.Shredder4000)
        {
            Singleton<AudioController>.inst.PlaySound("bolgarka");
        }
    }

    /// <summary>
    /// Completes quest 0. Unlike the handlers, it takes no object and is not registered in Awake.
    /// </summary>
    public void CompleteQuestFindCapsula()
    {
        Singleton<MissionManager>.inst.currentMission.quests.CompleateQuest(0);
    }

    /// <summary>
    /// Adds one inventory slot, then removes the MessagesController from the dependency object and
    /// enables its Button, so that object becomes usable instead of showing a message.
    /// </summary>
    private void GetBag(GameObject missionObject)
    {
        MissionObject obj = missionObject.GetComponent<MissionObject>();
        Singleton<InventoryController>.inst.AddSlotsToInventory(1);
        Destroy(obj.dependecyObject.GetComponent<MessagesController>());
        Button b = obj.dependecyObject.GetComponent<Button>();
        b.enabled = true;
        b.interactable = true;
        missionObject.SetActive(false);
    }

    /// <summary>
    /// The stick's scene components are stripped only when AddItem succeeds, with the highlight
    /// switched off before its component is destroyed. When it fails, the stick stays in the scene
    /// and a message is shown.
    /// </summary>
    private void GetStick(GameObject go)
    {
        InventoryItem invItem = go.GetComponent<InventoryItem>();
        if (Singleton<InventoryController>.inst.AddItem(invItem))
        {
            ObjectHighlighter h = go.GetComponent<ObjectHighlighter>();
            h.HighLightOff();
            Destroy(h);
            Destroy(go.GetComponent<MissionObject>());
            Destroy(go.GetComponent<MessagesController>());
            Destroy(go.GetComponent<InteractiveItem>());
            Destroy(go.GetComponent<HelpController>());
            invItem.draggingEnabled = true;
            invItem.InitInventoryItem();
            invItem.locationSlot.RemoveItem();
            Singleton<InventoryController>.inst.SetCurrentUsedItem(null);
            Singleton<AudioController>.inst.PlaySeparateSound("take_item");
        }
        else
        {
            Singleton<MessagesView>.inst.ShoMessage("Некуда положить");
        }
    }

    /// <summary>
    /// Removes the dependency object and completes quest 1.
    /// </summary>
    private void UseIntercom(GameObject go)
    {
        MissionObject missionObject = go.GetComponent<MissionObject>();
        Destroy(missionObject.dependecyObject);
        Singleton<MissionManager>.inst.currentMission.quests.CompleateQuest(1);
        Singleton<AudioController>.inst.PlaySeparateSound("interference");
    }

    /// <summary>
    /// Reparents the item in use onto the socket and then destroys that item. The handler removes
    /// itself before starting FinishMainQuest, so the check there already counts this step as done.
    /// </summary>
    private void SetSynchronizer(GameObject go)
    {
        MissionObject obj = go.GetComponent<MissionObject>();
        obj.dependecyObject.SetActive(true);
        Destroy(go.GetComponent<ObjectHighlighter>());
        go.GetComponent<HelpController>().MessageCode = "1_58";
        Singleton<InventoryController>.inst.currentUsedItem.transform.SetParent(go.transform);
        Destroy(Singleton<InventoryController>.inst.currentUsedItem.gameObject);
        go.GetComponent<Image>().color = Color.white;
        RemoveEventHandler("SetSynchronizer");
        // The dependecyObjects array is handed to the coroutine before the MissionObject component
        // is destroyed.
        StartCoroutine(FinishMainQuest(obj.dependecyObjects));
        Destroy(obj);
        Singleton<MissionManager>.inst.currentMission.quests.CompleateQuest(2);
        Singleton<InventoryController>.inst.SetCurrentUsedItem(null);
        Singleton<AudioController>.inst.PlaySound("place_energy_modul");
    }

    /// <summary>
    /// Both branches clean up the held item in the same way, but in a different order. On success
    /// the new item is added first; on failure the held item is removed first to free its slot, and
    /// AddItem is called again without checking the result.
    /// </summary>
    private void PickupSynchronizer(GameObject go)
    {
        MissionObject obj = go.GetComponent<MissionObject>();
        obj.dependecyObject.SetActive(true);
        obj.dependecyObjects[1].SetActive(false);
        InventoryItem invItem = obj.dependecyObject.GetComponent<InventoryItem>();
        invItem.InitInventoryItem();
        if (Singleton<InventoryController>.inst.AddItem(invItem))
        {
            Destroy(go);
            // говнокод
            Singleton<InventoryController>.inst.RemoveItem(Singleton<InventoryController>.inst.currentUsedItem);
            Destroy(Singleton<InventoryController>.inst.currentUsedItem.gameObject);
            Singleton<InventoryController>.inst.ItemInHands = null;
            Singleton<InventoryController>.inst.ghostItem.gameObject.SetActive(false);
        }
        else
        {
            // говнокод
            Singleton<InventoryController>.inst.RemoveItem(Singleton<InventoryController>.inst.currentUsedItem);
            Destroy(Singleton<InventoryController>.inst.currentUsedItem.gameObject);
            Singleton<InventoryController>.inst.ItemInHands = null;
            Singleton<InventoryController>.inst.ghostItem.gameObject.SetActive(false);

            Singleton<InventoryController>.inst.AddItem(invItem);
            Destroy(go);
        }
        Singleton<AudioController>.inst.PlaySound("Shtanga_water");
        Singleton<AudioController>.inst.PlaySeparateSound("take_item");
    }

    /// <summary>
    /// Each bolt is a child of obj, and Unity's Destroy only takes effect at the end of the frame,
    /// so childCount still includes this bolt. Example: with two bolts left, the first call sees 2
    /// and does nothing, and the second sees 1 and opens the panel.
    /// </summary>
    private void RemoveBolt(GameObject go)
    {
        GameObject obj = go.GetComponent<MissionObject>().dependecyObject;
        SpriteSwitcher spriteSwitcher = go.GetComponent<MissionObject>().dependecyObjects[0].GetComponent<SpriteSwitcher>();
        Destroy(go);
        Singleton<AudioController>.inst.PlaySound("screw");
        if (obj.transform.childCount <= 1)
        {
            Singleton<InventoryController>.inst.SetCurrentUsedItem(null);
            Singleton<AudioController>.inst.PlaySound("Mini_game_start");
            spriteSwitcher.SetSprite(0);
            Destroy(obj);
        }
    }

    /// <summary>
    /// Switches the capsule sprite to index 1, swaps which of dependecyObjects 1 and 2 is visible,
    /// turns off the zoom zone and completes quest 3.
    /// </summary>
    private void SetAllWires(GameObject go)
    {
        MissionObject obj = go.GetComponent<MissionObject>();
        SpriteSwitcher capsulaSprite = obj.dependecyObject.GetComponent<SpriteSwitcher>();
        capsulaSprite.SetSprite(1);
        obj.dependecyObjects[1].GetComponent<Image>().enabled = false;
        obj.dependecyObjects[2].GetComponent<Image>().enabled = true;
        ZoomZone z = go.GetComponent<ZoomZone>();
        z.ActivateZoomZone(false);
        RemoveEventHandler("SetAllWires");
        StartCoroutine(FinishMainQuest(obj.dependecyObjects));
        Destroy(obj);
        Singleton<MissionManager>.inst.currentMission.quests.CompleateQuest(3);
        Singleton<InventoryController>.inst.SetCurrentUsedItem(null);
    }

    /// <summary>
    /// Does nothing unless both main-step handlers have been removed. It expects at least nine
    /// objects: 3 to 5 and 8 are destroyed, 6 gets a message and moves down 10 units, and 7 holds
    /// the collection items, inactive ones included.
    /// </summary>
    private IEnumerator FinishMainQuest(GameObject[] capsulaObjects)
    {
        if (!ContainsEventHandler("SetAllWires") && !ContainsEventHandler("SetSynchronizer"))
        {
            yield return new WaitForSeconds(1.0f);
            for (int i = 3; i < 6; i++)
            {
                Destroy(capsulaObjects[i]);
            }
            Destroy(capsulaObjects[8]);
            MessagesController m = capsulaObjects[6].AddComponent<MessagesController>();
            m.key = "Cap15_mes_obj";
            capsulaObjects[6].transform.position -= new Vector3(0, 10, 0);
            // говнокод
            Singleton<AudioController>.inst.PlaySeparateSound("Prof_disappearance");

            // рассчитываем коллекции
            LocationCollectionItem[] collectionItems = capsulaObjects[7].GetComponentsInChildren<LocationCollectionItem>(true);
            // With enough items the extra quest 0 is completed and the capsule menu is shown.
            // Otherwise a mission-finish report is hooked to OnMissionComplete, and closing the
            // text exits to the menu.
            if (IsAddQuestMayComplete(collectionItems))
            {
                Singleton<TextDisplayView>.inst.ShowText(
                    Singleton<MissionManager>.inst.currentMission.GetMessage("Cap13_mes"),
                    Singleton<MissionManager>.inst.currentMission.GetMessage("Cap14_mes")
                );
                Singleton<MissionManager>.inst.currentMission.quests.CompleteAdditionalQuest(0);
                Singleton<OnCapsuleController>.inst.showMenu = true;
            }
            else
            {
                Singleton<TextDisplayView>.inst.ShowText(
                    Singleton<MissionManager>.inst.currentMission.GetMessage("Cap13_mes"),
                    Singleton<MissionManager>.inst.currentMission.GetMessage("Cap14_mes")
                );

                Singleton<MissionManager>.inst.OnMissionComplete += () =>
                {
                    Spy.Inform(Spy.Act.MissionFinish, new[] { Singleton<MissionManager>.inst.currentMission.Name, Singleton<MissionManager>.inst.currentMission.timeAgo.ToString() });
                };

                Singleton<TextDisplayView>.inst.OnCloseText += Singleton<MissionManager>.inst.ExitToMenu;
            }
        }
        yield return null;
    }

    // вычисляет достаточно ли было собрано коллекций для завершения миссии
    // если коллекций меньше 4х просто отключает собранные коллекции, после завершения квеста
    private bool IsAddQuestMayComplete(LocationCollectionItem[] collectionItems)
    {

        // Items already marked collected in SavedState are flagged and destroyed; each remaining
        // item is counted and set to go to the inventory. Example: 6 items with 3 already
        // collected gives a count of 3, so false.
        int itemCount = 0;

        foreach (LocationCollectionItem item in collectionItems)
        {
            // The lookup uses the saved state loaded at login; an item with no entry counts as not
            // collected.
            CollectionItemStateModel itemState = Singleton<LocationCollectionsManager>.inst.GetItemState(item.id);
            if (itemState != null && itemState.collected == true)
            {
                // если коллекция уже собрана
                item.collected = true;
                Destroy(item.gameObject);

            }else
            {
                itemCount++;
                item.collectToInventory = true;
            }
        }

        Debug.Log("colection item count: " + itemCount);

        if(itemCount < 4)
        {
            return false;
        }

        return true;

    }

    /// <summary>
    /// Completes extra quest 1 and shows the capsule menu only if every main quest is done. It then
    /// hooks the finish report, exits to the menu and destroys the GameObject this handler sits on.
    /// </summary>
    private void CollectAllSamples(GameObject go)
    {
        Singleton<MissionManager>.inst.currentMission.quests.CompleteAdditionalQuest(1);
        if (Singleton<MissionManager>.inst.currentMission.quests.IsAllMainQuestCompleted())
        {
            Singleton<OnCapsuleController>.inst.showMenu = true;
        }
        Singleton<MissionManager>.inst.OnMissionComplete += () =>
        {
            Spy.Inform(Spy.Act.MissionFinish, new[] { Singleton<MissionManager>.inst.currentMission.Name, Singleton<MissionManager>.inst.currentMission.timeAgo.ToString() });
        };
        Singleton<MissionManager>.inst.ExitToMenu();
        Destroy(gameObject);
    }

    /// <summary>
    /// Builds a new GameObject with an Image, uses that Image as the icon of an InventoryItem of
    /// type InsulatingTape, and adds it to the inventory without checking the result.
    /// </summary>
    private void GetIsolatedStick(GameObject o)
    {
        Singleton<AudioController>.inst.PlaySeparateSound("insulating_tape");

        InventoryItem tape = new GameObject("InsulatingTape", typeof(Image)).AddComponent<InventoryItem>();
        tape.icon = tape.GetComponent<Image>();
        tape.itemType = ItemTypes.InsulatingTape;
        Singleton<InventoryController>.inst.AddItem(tape);
    }

    /// <summary>
    /// Registered in Awake but has an empty body, so the GetCat event changes nothing.
    /// </summary>
    private void GetCat(GameObject o)
    {

    }

}

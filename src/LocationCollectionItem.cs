/*
 * Makes a scene object collectable by clicking it. On Start it makes sure an InteractiveItem
 * exists, then looks up saved state by id and destroys itself if the item was already collected. A
 * left click outside help mode does one of two things: it opens the pick-up window, or, for
 * inventory items, collects the object when the held item's type is listed in collectByType.
 * SaveState writes the state back to LocationCollectionsManager under id, so each placed item
 * needs a distinct non-zero id, which NumeratorRun can assign.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;

/// <summary>
/// Компонент для объектов, которые пользователь может положить в свой блокнот
/// </summary>
public class LocationCollectionItem : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// This field hides the inherited Object.name, so lookups in CommonData and the pick-up window
    /// use this value, not the GameObject's name.
    /// </summary>
    public string name;
    public int level;
    public bool collected;

    public bool collectToInventory;
    public ItemTypes[] collectByType;

    public int collectionGroup;

    InteractiveItem ia;
    public int id;
    CollectionItemStateModel state;

    public void Start()
    {
        ia = GetComponent<InteractiveItem>();
        // A fallback InteractiveItem is created with this item's name as its description and a
        // timer of 2.
        if (ia == null) // если объект не интерактивный, то сделаем из него интерактивный
        {
            ia = gameObject.AddComponent<InteractiveItem>();
            ia.description = name;
            ia.timer = 2;
        }
        Debug.Log("Allocated [" + id + "] collectionItem " + name);
        // State is loaded after the InteractiveItem is in place, so an already collected object is
        // destroyed only once setup has finished.
        LoadState();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
            return;

        if (Singleton<Helpview>.inst.HelpMode)
            return;

        // Items that are not collected to the inventory go through PickUpCollectionItemView, which
        // checks collection group and level before picking up.
        if (!collectToInventory)
        {
            MissionManager.inst.pickUpCollectionItemWindow.collectBtnImage.gameObject.SetActive(true);
            MissionManager.inst.pickUpCollectionItemWindow.Show(this);
            Spy.Inform(Spy.Act.ItemPressed, name);
        }
        else if (collected == false) // пока не положили в инвентарь
        {
            // With an empty collectByType array or nothing held this test is never true, so the item
            // cannot be collected by applying a held item.
            if (InventoryController.inst.currentUsedItem != null && collectByType.Any(x => x == InventoryController.inst.currentUsedItem.itemType))
            {
                // Both branches mark the item collected, notify CommonData and destroy the object.
                // Only when collections[1] contains the name is the state also saved through
                // SaveState.
                CollectionItem item = CommonData.inst.collections[1].FindItem(name);

                if (item != null)
                {
                    collected = true;
                    SaveState();
                    CommonData.inst.PickUpCollectionItem(name);
                    if (InventoryController.inst.currentUsedItem.CollectItem(collectionGroup))
                        collected = true;
                    Destroy(gameObject);   
                }
                else
                {
                    collected = true;
                    CommonData.inst.PickUpCollectionItem(name);
                    if (InventoryController.inst.currentUsedItem.CollectItem(collectionGroup))
                        collected = true;
                    Destroy(gameObject);
                }
            }
        }    
    }

    public void NumeratorRun()
    {
        if (id == 0)
        {
            // Random.Range with integers excludes the upper bound, so the id falls in 1 to
            // int.MaxValue - 1. Uniqueness against other items is not checked.
            id = Random.Range(1, int.MaxValue);
            Debug.Log("id " + id + " automaticly added to collection item");
        }
    }

    void LoadState()
    {
        // Unity overloads == so that a destroyed component compares equal to null, which this
        // check relies on.
        if (this == null)
        {
            Debug.LogError("Попытка загрузить состояние удалённого объетка");
            return;
        }
        state = LocationCollectionsManager.inst.GetItemState(id);

        Debug.Log("name: " + id + " collected " + LocationCollectionsManager.inst.GetItemState(id));
        // A null state means nothing was ever saved for this id, so the item is treated as not
        // collected.
        if (state != null && state.collected)
        {
            collected = true;
            if (gameObject != null)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            collected = false;
        }
    }

    public void SaveState()
    {
        // Only collected items are written, so saving can never record an item as uncollected.
        if (!collected)
        {
            return;
        }

        // An existing state object is updated in place. Otherwise a new one is built from id and
        // name before being handed to the manager.
        if (state != null)
        {
            state.collected = collected;
        }
        else
        {
            state = new CollectionItemStateModel();
            state.id = id;
            state.name = name;
            state.collected = collected;
        }

        LocationCollectionsManager.inst.SetItemState(state);
    }
}

/*
 * Keeps a row of UI inventory slots inside a scroll view, plus one item held "in hands" that
 * follows the cursor as a tinted ghost image. SetupInventory rebuilds the slots, and AddItem and
 * RemoveItem put items into or take them out of InventorySlot objects. SetCurrentUsedItem moves an
 * item from its slot into the hands. Before that, it sends any different held item that is in no
 * slot back to the inventory and broadcasts "HandsToInventory" for it. Each frame Update hides the
 * held item's own object and moves the ghost to the mouse's world position. The Contains queries
 * cover both the slots and the held item, and AddItem uses them to keep the last empty slot free
 * for a held item that has no slot.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InventoryController : Singleton<InventoryController>{
	public InventoryItem currentUsedItem;

	public GameObject additionalSlot;

	public List<InventorySlot> slots = new List<InventorySlot>();
	/// <summary>
	/// When true, AddItem keeps the last empty slot free for the held item if that item sits in no
	/// slot.
	/// </summary>
	public bool IsHandItemOccupiedSlot = true;
	public ScrollRect  inventoryScrollRect;
	public GameObject InventorySlotPrefab;
	
	public Image ghostItem;
	public Camera camera;


	int slotsCount;

	public void MoveInventoryRight()
	{
		// Steps the scrollbar by one slot's share of its 0..1 range, so with 4 slots each press
		// adds 0.25.
		inventoryScrollRect.horizontalScrollbar.value += 1.0f / slots.Count;
	}

	public void MoveInventoryLeft()
	{
		inventoryScrollRect.horizontalScrollbar.value -= 1.0f / slots.Count;
	}

	public void AddSlotsToInventory(int count)
	{
		for (int i = 0; i < count; i++)
		{
			InventorySlot slot = Instantiate(InventorySlotPrefab).GetComponent<InventorySlot>();
			RectTransform slotRT = slot.GetComponent<RectTransform>();
			// SetParent keeps world values by default, so scale and local position are reset
			// afterwards to undo the parent's transform.
			slotRT.SetParent(inventoryScrollRect.content);
			slotRT.localScale = Vector3.one;
			slotRT.localPosition = Vector3.zero;
			slots.Add(slot);
		}
	}

	public void ClearSlots()
	{
		foreach (InventorySlot slot in slots)
		{
			Destroy(slot.gameObject);
		}
		// Destroy only takes effect at the end of the frame, so the list is emptied at once while
		// the objects still exist this frame.
		slots.Clear();
	}

	public void SetupInventory(int slotsCount = 3)
	{
		this.slotsCount = slotsCount;
		// Existing slots are cleared first, so calling setup again replaces the slots rather than
		// adding to them.
		ClearSlots();
		AddSlotsToInventory(slotsCount);
	}

	/// <summary>
	/// currentItem, ItemInHands and the static InHands all read the same currentUsedItem field;
	/// InHands reaches it through the singleton inst.
	/// </summary>
	public InventoryItem currentItem
	{
		get{return currentUsedItem;}
		set{currentUsedItem = value;}
	}

	public InventoryItem ItemInHands
	{
		get{return currentUsedItem;}
		set{currentUsedItem = value;}
	}

	public static InventoryItem InHands
	{
		get{return inst.currentUsedItem;}
	}

	public bool AddItem(InventoryItem item)
	{
		// Refuses a new item when the held item is in no slot and only one slot is empty. For
		// example, with 3 slots and 2 filled, a held item without a slot blocks any item not
		// already in the inventory.
		if(IsHandItemOccupiedSlot && ItemInHands != null && item!=ItemInHands  &&  CountEmptySlot() == 1 &&  !ContainsItem(item) && !ContainsItemInSlots(ItemInHands))
			return false;
		
		// An item already in a slot is set again in that slot, so adding it twice never takes a
		// second slot.
		InventorySlot slot = slots.Find(x => x.item == item);
		if (slot != null)
		{
			slot.SetItem(item);
			return true;
		}
		else
		{
			// Otherwise the first empty slot in list order takes it; false when every slot is
			// full.
			slot = slots.Find(x => x.IsEmpty());
			if (slot != null)
			{
				slot.SetItem(item);
				return true;
			}
		}
		return false;
	}

	public void FromInventoryToLocation()
	{
		// The item is taken out of the slots first, then sent back to its location;
		// currentUsedItem itself is not cleared here.
		RemoveItem(currentItem);
		currentItem.ReturnToLocationSlot();
	}

	public void RemoveToLocationCurrentUsedItem()
	{
		RemoveItem(currentUsedItem);
		currentUsedItem.ReturnToLocationSlot();
	}

	public void RemoveItem(InventoryItem item)
	{
		RemoveItemFromSlots(item);
	
	}

	public void RemoveItemFromSlots(InventoryItem item)
	{
		// Every slot that holds the item is cleared, not just the first.
		foreach (InventorySlot slot in slots)
		{
			if (slot.item == item)
				slot.RemoveItem();
		}
	}

	void DisableHighlight(InventoryItem item)
	{
		
		InventorySlot slot = slots.Find(x => x.item == item);
		if(slot != null)
		{
			slot.SetHighlight(false);
		}
	}

	public void SetAditionalSlot(GameObject additionalItem)
	{
		additionalItem = Instantiate(additionalItem);
		additionalItem.GetComponent<RectTransform>().SetParent(additionalSlot.transform);
		additionalItem.transform.localPosition = Vector3.zero;
		additionalItem.transform.localScale = Vector3.one;	
		// The copy goes under additionalSlot and becomes the first sibling, so it draws behind
		// later children; ExitToMunuCoroutine destroys child 0 of this slot.
		additionalItem.transform.SetAsFirstSibling();

	}

	bool ReturnUsedToInventary()
	{		
		// Returns true when nothing is held; otherwise it returns AddItem's result. The hands are
		// cleared and the broadcast is sent whatever that result is.
		bool added = true;
		ghostItem.gameObject.SetActive(false);
		if (currentUsedItem != null)
		{
			added = AddItem(currentUsedItem);
			InventoryItem temp = currentUsedItem;
			currentUsedItem = null;
			Debug.Log ("\tИнвентарь: Сообщаем в эфир: Messages.HandsToInvenory");
			Efir.Broadcast ("HandsToInventory", temp);
		}
		return added;
	}

	public void FreeHands()
	{
		// Clears the hands without putting the item in a slot or broadcasting anything.
		currentUsedItem = null;
		ghostItem.gameObject.SetActive(false);
	}

	public static void HideHands()
	{
		if(inst.ghostItem != null)
			inst.ghostItem.gameObject.SetActive(false);
	}

	public static void ShowHands()
	{
		if(InHands !=null && inst.ghostItem != null)
			inst.ghostItem.gameObject.SetActive(true);
	}

	public void SetCurrentUsedItem(InventoryItem item)
	{	
		Debug.Log ("\tВыполняем InventoryController.SetCurrentUsedItem(" + (item!=null ? item.name : "null") + "))\r\n\t\tв руках сейчас: " + (InHands != null ? InHands.name : "null" ) );
		if(item == null)
		{
			// A null item means empty the hands; first the held item's slot highlight is switched
			// off.
			DisableHighlight(currentUsedItem);
		}
		// A different held item with no slot goes back to the inventory before the new one is
		// taken.
		if(currentUsedItem != null && currentUsedItem != item && !ContainsItemInSlots(currentUsedItem)) 
		{
			ReturnUsedToInventary();
		}

		if(item != null)
		{
			Debug.Log ("\tудаляем из слота и берём в руки (InventoryController.SetCurrentUsedItem())");
			RemoveItem(item);
			currentUsedItem = item;	
			Image currentItemImage = currentUsedItem.GetComponent<Image>();
			// The slot is looked up before the reparenting on the next line, because afterwards
			// the item's parent is this controller.
			InventorySlot itemSlot = item.transform.parent.GetComponent<InventorySlot>();
			currentItemImage.transform.SetParent(transform);

			if (itemSlot == null)
				Debug.Log("Не найден текущий Slot для InventoryItem()");
		}else
		{
			Debug.Log ("\tтупо зануляем текущий предмет в руках");
			// Broadcasts only if something was still held; if ReturnUsedToInventary ran above,
			// this is already null.
			InventoryItem temp = currentUsedItem;
			currentUsedItem = null;
			if (temp != null)
				Efir.Broadcast ("HandsToInventory", temp);
		}
		if(currentUsedItem)// если новый предмет для привязки к курсору не равен Null
		{
			Debug.Log ("\tвключаем ghostItem ");
			// The ghost copies the held item's icon sprite and size, so it matches the item it
			// stands in for.
			ghostItem.sprite = currentUsedItem.icon.sprite;
			ghostItem.rectTransform.SetWidth(currentUsedItem.icon.rectTransform.GetWidth());
			ghostItem.rectTransform.SetHeight(currentUsedItem.icon.rectTransform.GetHeight());
			ghostItem.gameObject.SetActive(true);
			ghostItem.color = new Color(0.4f,0.8f,2,0.9f);
		}
		
		else
		{
			Debug.Log ("\tвыключаем ghostItem ");
			ghostItem.gameObject.SetActive(false);
		}

	}

	public bool ContainsItem(InventoryItem item)
	{
		// The held item counts as owned even though it sits in no slot.
		if (ItemInHands != null && ItemInHands == item)
			return true;
		return ContainsItemInSlots(item);
	}

	public bool ContainsItemInSlots(InventoryItem item)
	{
		return slots.Any(x => x.item == item);
	}

	public bool ContainsItem(ItemTypes type)
	{
		if (ItemInHands != null && ItemInHands.itemType == type)
			return true;
		return ContainsItemInSlots(type);
	}

	public bool ContainsItemInSlots(ItemTypes type)
	{
		// Also checks the held item, so this and ContainsItem(ItemTypes) give the same answer.
		if (ItemInHands != null && ItemInHands.itemType == type)
			return true;
		return slots.Any(x => x.item != null && x.item.itemType == type);
	}

	public bool HasEmptySlot() 
	{
		return slots.Any(x => x.item == null);
	}

	public int CountEmptySlot()
	{
		// Uses the same empty test as HasEmptySlot (item == null), but counts the slots instead of
		// stopping at the first.
		int count = 0;
		foreach(InventorySlot slot in slots) {
			if (slot.item == null)
				count++;
		}
		return count;
	}

	void Update()
	{
		if (currentUsedItem != null)
		{
			// The held item's own object stays hidden every frame while the ghost takes its place
			// on screen.
			currentUsedItem.gameObject.SetActive(false);
		}
		if (ghostItem.gameObject.activeSelf)
		{
			Vector3 mousePosition = Input.mousePosition;
			mousePosition = inst.camera.ScreenToWorldPoint(mousePosition);
			// Only x and y come from the mouse's world point; the ghost keeps its own z.
			ghostItem.rectTransform.transform.position = new Vector3(mousePosition.x, mousePosition.y, ghostItem.rectTransform.position.z);

		}
	}
}

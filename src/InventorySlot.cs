/*
 * Inventory slot that shows one item, a highlight and an optional collection counter. A click with
 * an empty hand picks the slot's item up. A click with a held item merges it into the slot's item
 * when the types match, or places it if the slot is empty. A drop does the same, and it can also
 * send the slot's item back to its location slot to make room. SetItem and RemoveItem keep the
 * item's inventorySlot back-reference and its enabled state in step with the slot.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventorySlot : Slot, IPointerClickHandler, IDropHandler
{
	public Image highlight;

	public GameObject collectionAmount;

	public InventorySlot()
	{
	}

	/// <summary>
	/// Works on the controller's currentItem. It merges, swaps or places that item and returns
	/// true, or returns false when nothing happened.
	/// </summary>
	private bool AcceptItemInHands()
	{
		if (this.item != null)
		{
			InventoryItem currentItem = Singleton<InventoryController>.inst.currentItem;
			// Only an item coming from another inventory slot can merge. The held item is
			// destroyed and the slot's item changes type.
			if (currentItem.inventorySlot)
			{
				if (currentItem.mergeWithType == this.item.itemType)
				{
					this.item.SetNewMergeType();
					Singleton<InventoryController>.inst.RemoveItem(currentItem);
					UnityEngine.Object.Destroy(currentItem.gameObject);
					return true;
				}
			}
			else if (this.item.locationSlot != null)
			{
				this.item.locationSlot.PutInSLot(this.item);
				this.RemoveItem();
				this.DropItemInSlot();
				return true;
			}
		}
		else
		{
			this.DropItemInSlot();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Places the current item, empties its old location slot, clears the hands and re-enables the
	/// item's raycasts.
	/// </summary>
	private void DropItemInSlot()
	{
		this.SetItem(Singleton<InventoryController>.inst.currentItem);
		if (this.item.locationSlot != null)
			this.item.locationSlot.RemoveItem();
		Singleton<InventoryController>.inst.SetCurrentUsedItem(null);
		this.item.Drop();
	}

	public void OnDrop(PointerEventData eventData)
	{
		Debug.LogError("Ошибка!!! Суда управдение не должно передаваться с 2015.08.17!");
		if (Singleton<InventoryController>.inst.ItemInHands == null)
		{
			return;
		}
		this.AcceptItemInHands();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		Debug.Log("Начали обработку нажатия на InventarySlot:");
		if (this.item != null)
		{
			// A matching merge type wins over picking up: the held item is removed from the
			// inventory, the hands are freed and the item is destroyed.
			InventoryItem itemInHands = Singleton<InventoryController>.inst.ItemInHands;
			if (itemInHands != null && itemInHands.mergeWithType == this.item.itemType)
			{
				Debug.Log("\tв слоте чему сделать Merge");
				this.item.SetNewMergeType();
				Singleton<InventoryController>.inst.RemoveItem(itemInHands);
				Singleton<InventoryController>.inst.FreeHands();
				UnityEngine.Object.Destroy(itemInHands.gameObject);
				return;
			}
			Debug.Log("\tв слоте что-то есть - пытамся взять в руки");
			Singleton<InventoryController>.inst.SetCurrentUsedItem(this.item);
			// RemoveItem disables the item component and clears its inventorySlot while it is in
			// hands.
			if (this.item != null)
			{
				this.RemoveItem();
			}
		}
		else
		{
			Debug.Log("\tслот пустой:");
			// Places the held item, clears the hands and the controller's currentItem, and empties
			// the item's old location slot.
			if (Singleton<InventoryController>.inst.currentUsedItem != null)
			{
				Debug.Log("\tв руках предмет - бросим");
				this.SetItem(Singleton<InventoryController>.inst.currentUsedItem);
				Singleton<InventoryController>.inst.SetCurrentUsedItem(null);
				if (this.item.locationSlot != null)
				{
					this.item.locationSlot.RemoveItem();
				}
				Singleton<InventoryController>.inst.currentItem = null;
				this.item.Drop();
			}
			else
			{
				Debug.Log("\tи в руках пусто - ничего не делаем");
			}
		}
		// The highlight is on only while this slot's item is the controller's current item.
		if (this.item)
		{
			if (Singleton<InventoryController>.inst.currentUsedItem == this.item)
			{
				this.highlight.enabled = true;
			}
			else
			{
				this.highlight.enabled = false;
			}
		}
		else
		{
			this.highlight.enabled = false;
		}
	}

	public override void RemoveItem()
	{
		if (this.item != null)
		{
			// The item's back-reference is cleared before base.RemoveItem drops the slot's own
			// reference.
			this.item.enabled = false;
			this.item.inventorySlot = null;
		}
		base.RemoveItem();
		this.collectionAmount.SetActive(false);
	}

	public void SetHighlight(bool enable)
	{
		this.highlight.enabled = enable;
	}

	/// <summary>
	/// Re-enables the item, links it back to this slot, reparents it here and resets its Image tint
	/// to opaque white.
	/// </summary>
	public override void SetItem(InventoryItem item)
	{
		base.SetItem(item);
		item.enabled = true;
		item.inventorySlot = this;
		item.ShowIcon();
		item.SetPosition(base.transform);
		Image image = item.GetComponent<Image>();
		if (image)
		{
			image.color = new Color(1f, 1f, 1f, 1f);
		}
		this.highlight.enabled = false;
		// The counter shows only for items with a collection capacity above zero.
		if (item.collectionCapacity > 0)
		{
			this.collectionAmount.SetActive(true);
			this.UpdateItemColelctionAmount();
		}
		else
		{
			this.collectionAmount.SetActive(false);
		}
	}

	/// <summary>
	/// Shows text such as "2/5"; CollectItem also reaches it through SendMessageUpwards.
	/// </summary>
	public void UpdateItemColelctionAmount()
	{
		this.collectionAmount.GetComponentInChildren<Text>().text = this.item.currentCollectionAmount + "/" + this.item.collectionCapacity;
	}
}

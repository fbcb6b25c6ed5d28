/*
 * Scene slot that is the fixed home of one InventoryItem. Clicking an occupied slot with empty
 * hands moves the item into the inventory and fades the slot image to 0.2. Clicking or dropping
 * while holding returns the item, but only if this slot is its home. Hover shows the item
 * transparently and turns on the highlight image. disableInteraction stops every handler and keeps
 * a placed item's icon visible.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LocaionSlot : Slot, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IDropHandler
{
	public Image spriteRenderer;

	public Image highlightImage;

	public bool disableInteraction;

	private CanvasGroup canvasGroup;

	public LocaionSlot()
	{
	}

	/// <summary>
	/// If none is assigned, the first InventoryItem among the children becomes this slot's item,
	/// and its home is set to this slot.
	/// </summary>
	private void Awake()
	{
		if (!this.item)
		{
			this.item = base.GetComponentInChildren<InventoryItem>();
		}
		if (this.item != null)
		{
			this.item.locationSlot = this;
		}
	}

	/// <summary>
	/// Acts only when the slot is empty and the held item's home is this slot. It returns true in
	/// every case.
	/// </summary>
	public bool AcceptItemFromHands(InventoryItem inHands)
	{
		if (inHands != null && this.item == null && this == inHands.locationSlot)
		{
			Debug.Log("\t\tinHands=" + inHands.name + "  locationSlot=" + inHands.locationSlot);
			Singleton<InventoryController>.inst.RemoveItem(inHands);
			this.SetItem(inHands);
			this.item.SetPosition(base.transform);
			// The slot image becomes opaque and the item icon goes transparent, so the scene art
			// stands for the item.
			this.SetAlphaImage(1f);
			Singleton<InventoryController>.inst.FreeHands();
			this.item.Drop();
			this.item.SetAlpha(0f);
		}
		return true;
	}

	/// <summary>
	/// Dims the slot the same way RemoveItem does, to alpha 0.2, and hides the highlight.
	/// </summary>
	public void FadeSlot()
	{
		if (this.highlightImage)
		{
			this.highlightImage.gameObject.SetActive(false);
		}
		this.SetAlphaImage(0.2f);
	}

	public void OnDrop(PointerEventData eventData)
	{
		if (this.disableInteraction)
		{
			return;
		}
		InventoryItem itemInHands = Singleton<InventoryController>.inst.currentItem;
		Debug.Log("\tLocationSlot.OnDrop() : empty=" + (this.item == null));
		this.AcceptItemFromHands(itemInHands);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// Only the left button counts, and clicks are ignored while help mode is on.
		if (eventData.button == PointerEventData.InputButton.Left)
		{
			if (Singleton<Helpview>.inst.HelpMode)
			{
				return;
			}
			this.OnClick();
		}
	}

	public override void OnClick()
	{
		if (this.disableInteraction)
		{
			return;
		}
		InventoryItem itemInHands = Singleton<InventoryController>.inst.ItemInHands;
		Debug.Log("\tLocationSlot.OnClick(): item=" + (this.item != null ? this.item.name : "none"));
		InteractiveItem interactiveItem = base.gameObject.GetComponent<InteractiveItem>();
		// The logging title falls back to the object name plus " noTitle" without an
		// InteractiveItem.
		string title = base.gameObject.name + " noTitle";
		if (interactiveItem != null)
		{
			title = interactiveItem.description.ToString();
		}
		if (this.item != null && itemInHands == null)
		{
			Debug.Log("\t\tПодбираем объект в инвентарь");
			// The slot is emptied only when AddItem succeeds. On failure a message shows for 2
			// seconds and the item stays.
			if (Singleton<InventoryController>.inst.AddItem(this.item))
			{
				Spy.Inform(Spy.Act.ItemTake, new string[] { this.item.itemType.ToString(), title });
				this.item.SetAlpha(1f);
				this.RemoveItem();
			}
			else
			{
				Singleton<MessagesView>.inst.ShoMessage("Нет места", 2f);
			}
		}
		else if (this.item == null && itemInHands != null)
		{
			Debug.Log("\t\tПрименяем то, что в руках (" + itemInHands.name + ") к LocationSlot");
			// Logs the put-off attempt before AcceptItemFromHands checks that this slot is the
			// item's home.
			Spy.Inform(Spy.Act.ItemPutOff, new string[] { itemInHands.itemType.ToString(), title });
			this.AcceptItemFromHands(itemInHands);
		}
		else
		{
			Debug.Log("\t\tНе делаем ничего");
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (this.disableInteraction)
		{
			return;
		}
		if (this.item != null)
		{
			this.item.gameObject.SetActive(true);
			// Activates the item but keeps it fully transparent.
			this.item.ShowIcon(0f);
		}
		if (this.highlightImage)
		{
			this.highlightImage.gameObject.SetActive(true);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (this.disableInteraction)
		{
			return;
		}
		if (this.highlightImage)
		{
			this.highlightImage.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Leaves a faint 0.2-alpha image where the item was.
	/// </summary>
	public override void RemoveItem()
	{
		base.RemoveItem();
		this.SetAlphaImage(0.2f);
	}

	public void SetAlphaImage(float alpha)
	{
		if (this.spriteRenderer)
		{
			this.spriteRenderer.color = new Color(1f, 1f, 1f, alpha);
		}
	}

	/// <summary>
	/// Puts the item back in its home slot and re-enables its raycasts. Interactive slots hide the
	/// icon, and the item shows through the opaque slot image.
	/// </summary>
	public void PutInSLot(InventoryItem item)
	{
		base.SetItem(item);
		item.SetPosition(base.transform);
		if (this.disableInteraction)
		{
			item.ShowIcon();
		}
		else
		{
			item.HideIcon();
		}
		item.Drop();
		if (this.spriteRenderer)
		{
			this.spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
		}
	}
}

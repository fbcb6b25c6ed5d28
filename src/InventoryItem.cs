/*
 * Inventory item UI that moves between location slots, inventory slots and the player's hands.
 * Awake makes sure layout and raycast components exist. The drag handlers turn off raycast
 * blocking, register the item with InventoryController and detach it from its slot. Drop turns
 * raycasts back on. The item also counts collected pieces against a capacity, changes type when
 * merged, and fires mission events for both.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryItem : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
	public ItemTypes itemType;

	public Image icon;

	public bool draggingEnabled = true;

	public LocaionSlot locationSlot;

	public int collectionCapacity;

	public int collectionGroup;

	public int currentCollectionAmount;

	public string collectionFullEvent;

	public InventorySlot inventorySlot;

	public ItemTypes mergeWithType;

	public Sprite resultTypeSprite;

	public ItemTypes resultType;

	public string MergeEvent;

	private RectTransform rectTransform;

	private AspectRatioFitter arf;

	private CanvasGroup canvasGroup;

	private Transform inventoryTransform;

	private bool dragging;

	public InventoryItem()
	{
	}

	/// <summary>
	/// Runs InitInventoryItem here so Drop and the drag handlers find the cached components.
	/// </summary>
	private void Awake()
	{
		this.InitInventoryItem();
	}

	/// <summary>
	/// Reverses OnBeginDrag: raycasts hit the item again and the layout fitter is re-enabled.
	/// </summary>
	public void Drop()
	{
		base.GetComponent<CanvasGroup>().blocksRaycasts = true;
		this.arf.enabled = true;
		this.dragging = false;
		this.inventoryTransform = null;
	}

	/// <summary>
	/// Alpha is set to opaque first, so a later ShowIcon() shows the item fully visible.
	/// </summary>
	public void HideIcon()
	{
		this.SetAlpha(1f);
		this.icon.enabled = false;
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Adds an AspectRatioFitter and a CanvasGroup when they are missing, so the later component
	/// uses never find null.
	/// </summary>
	public void InitInventoryItem()
	{
		this.rectTransform = base.GetComponent<RectTransform>();
		this.arf = base.GetComponent<AspectRatioFitter>();
		if (!this.arf)
		{
			this.arf = base.gameObject.AddComponent<AspectRatioFitter>();
		}
		this.canvasGroup = base.GetComponent<CanvasGroup>();
		if (!this.canvasGroup)
		{
			this.canvasGroup = base.gameObject.AddComponent<CanvasGroup>();
		}
		if (this.canvasGroup == null)
		{
			this.canvasGroup = base.gameObject.AddComponent<CanvasGroup>();
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (!this.draggingEnabled)
		{
			return;
		}
		// Lets raycasts pass through the moving item so slots under the pointer still get the
		// events.
		base.GetComponent<CanvasGroup>().blocksRaycasts = false;
		this.dragging = false;
		Singleton<InventoryController>.inst.SetCurrentUsedItem(this);
		// If the item came from an inventory slot, that slot is emptied right away; the item
		// itself stays under that parent.
		InventorySlot slot = base.transform.parent.GetComponent<InventorySlot>();
		if (slot != null)
		{
			slot.RemoveItem();
		}
		eventData.dragging = false;
		// Clears the pointer's drag state. The item is then carried as the current item rather
		// than through a normal drag.
		eventData.Reset();
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!this.draggingEnabled)
		{
			return;
		}
		Vector3 position = Input.mousePosition;
		// Converts the screen position with the controller's camera. The item's own z is kept so
		// its depth stays the same.
		position = Singleton<InventoryController>.inst.camera.ScreenToWorldPoint(position);
		this.rectTransform.transform.position = new Vector3(position.x, position.y, this.rectTransform.position.z);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (!this.draggingEnabled)
		{
			return;
		}
		// Runs only while dragging is true.
		if (!this.dragging)
		{
			return;
		}
		Debug.LogError("OnEndDrag - по новой методике суда управление приходить не должно");
		base.GetComponent<CanvasGroup>().blocksRaycasts = true;
		this.arf.enabled = true;
		this.dragging = false;
		// Goes back to a stored inventory parent if there is one. Otherwise the location slot
		// shows its image and the icon turns transparent.
		if (this.inventoryTransform != null)
		{
			this.SetPosition(this.inventoryTransform);
		}
		else
		{
			this.locationSlot.SetAlphaImage(1f);
			this.SetAlpha(0f);
		}
		base.StartCoroutine(this.ResetCurrentItem());
	}

	/// <summary>
	/// Clears the current item one frame later, so code that runs later in the same frame still
	/// sees this item.
	/// </summary>
	private IEnumerator ResetCurrentItem()
	{
		yield return null;
		Singleton<InventoryController>.inst.SetCurrentUsedItem(null);
		yield break;
	}

	public void PickUp()
	{
		Singleton<InventoryController>.inst.AddItem(this);
	}

	public void ReturnToLocationSlot()
	{
		if (this.locationSlot != null)
		{
			this.locationSlot.PutInSLot(this);
		}
	}

	public bool CollectItem()
	{
		return this.CollectItem(this.collectionGroup);
	}

	/// <summary>
	/// Returns false without changes when the group differs. With capacity 3, the event fires on
	/// the third call and again on every call after that.
	/// </summary>
	public bool CollectItem(int itemGroup)
	{
		if (itemGroup != this.collectionGroup)
		{
			return false;
		}
		this.currentCollectionAmount = this.currentCollectionAmount + 1;
		if (this.currentCollectionAmount >= this.collectionCapacity)
		{
			Singleton<MissionEventsManager>.inst.HandleEvent(this.collectionFullEvent, base.gameObject);
		}
		// Reaches this object and its parents, so an enclosing InventorySlot refreshes its
		// "amount/capacity" label.
		base.SendMessageUpwards("UpdateItemColelctionAmount");
		return true;
	}

	public void SetAlpha(float alpha)
	{
		Debug.Log("\tУстановка прозрачности для InventoryItem: " + alpha);
		// While dragging, a request for alpha 0 is ignored so the item stays visible.
		if (this.dragging && alpha == 0f)
		{
			return;
		}
		this.icon.color = new Color(this.icon.color.r, this.icon.color.g, this.icon.color.b, alpha);
	}

	/// <summary>
	/// Logs the merge with the old types first, then takes the result type and sprite. MergeEvent
	/// fires only if it is non-empty.
	/// </summary>
	public void SetNewMergeType()
	{
		Spy.Inform(Spy.Act.ItemApply, new string[] { this.itemType.ToString(), this.mergeWithType.ToString(), Spy.Success });
		this.itemType = this.resultType;
		this.icon.sprite = this.resultTypeSprite;
		if (this.MergeEvent.Length != 0)
		{
			Singleton<MissionEventsManager>.inst.HandleEvent(this.MergeEvent, base.gameObject);
		}
	}

	/// <summary>
	/// Reparents the item and resets local position and scale, so the item sits centred at unit
	/// scale in the new parent.
	/// </summary>
	public void SetPosition(Transform parent)
	{
		base.transform.SetParent(parent);
		base.transform.localPosition = Vector3.zero;
		base.transform.localScale = Vector3.one;
		this.icon.SetNativeSize();
	}

	public void ShowIcon()
	{
		this.icon.enabled = true;
		base.gameObject.SetActive(true);
	}

	public void ShowIcon(float alpha)
	{
		this.ShowIcon();
		this.SetAlpha(alpha);
	}
}

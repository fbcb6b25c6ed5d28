/*
 * Base slot that holds a single InventoryItem reference; subclasses override its virtual methods
 * to add display and back-reference handling.
 */
using UnityEngine;

public class Slot : MonoBehaviour
{
	public InventoryItem item;

	public Slot()
	{
	}

	public virtual bool IsEmpty()
	{
		// Uses Unity's null check, so a destroyed item also counts as empty.
		return (this.item == null);
	}

	public virtual void OnClick()
	{
	}

	public virtual void RemoveItem()
	{
		this.item = null;
	}

	public virtual void SetItem(InventoryItem item)
	{
		this.item = item;
	}
}

/*
 * Base class for inventory items shown under a UI RectTransform. Picking and dragging move the
 * parent RectTransform to the mouse. Ending a drag calls ActivateItem, which raycasts from the
 * mouse up to 100 units and hands this item to any InaractableObject it hits. Subclasses override
 * these virtual steps.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    public ItemTypes ItemType;
    public virtual void ActivateItem()
    {
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100))
        {
            InaractableObject io =
                hit.collider.gameObject.GetComponent<InaractableObject>();
            if (io != null)
            {
                hit.collider.gameObject.GetComponent<InaractableObject>().ActivationCheck(this);
            }
        }
    }

    public virtual void PickItem()
    {
        RectTransform rect = gameObject.transform.parent.GetComponent<RectTransform>();
        Vector2 mousePos = Input.mousePosition;
        // Takes only the screen x and y; the rect keeps its own z.
        rect.transform.position = new Vector3(mousePos.x, mousePos.y, rect.position.z);
    }
    public virtual void DragItem()
    {
        RectTransform rect = gameObject.transform.parent.GetComponent<RectTransform>();
        Vector2 mousePos = Input.mousePosition;
        rect.transform.position = new Vector3(mousePos.x, mousePos.y, rect.position.z);
    }

    public virtual void EndDragItem()
    {
        ActivateItem();
    }
    public Sprite GetIcon()
    {
        // Reads the sprite from the SpriteRenderer on this same GameObject.
        return GetComponent<SpriteRenderer>().sprite;
    }
    public virtual bool IsPick()
    {
        // Base items never report being held; PickableItem overrides this.
        return false;
    }
}

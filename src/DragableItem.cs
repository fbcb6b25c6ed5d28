/*
 * An Item used by dragging. ActivateItem raycasts from the mouse and passes this item to
 * ActivationCheck on any InaractableObject it hits. PickItem moves the parent RectTransform to the
 * cursor.
 */
using UnityEngine;

public class DragableItem : Item
{
    public override void ActivateItem()
    {
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // The ray is limited to 100 units; anything farther away is ignored.
        if (Physics.Raycast(ray, out hit, 100))
        {
            InaractableObject io = hit.collider.gameObject.GetComponent<InaractableObject>();
            if ( io != null)
            {
                hit.collider.gameObject.GetComponent<InaractableObject>().ActivationCheck(this);
            }
        }
    }

    public override void PickItem()
    {
        var rect = gameObject.transform.parent.GetComponent<RectTransform>();
        var mousePos = Input.mousePosition;
        // Only x and y follow the cursor; the rect keeps its own z.
        rect.transform.position = new Vector3(mousePos.x, mousePos.y, rect.position.z);
    }
}

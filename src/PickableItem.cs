/*
 * An Item that PickItem toggles between held and released. While held, Update keeps the parent
 * RectTransform at the mouse every frame. On the first frame after release, it activates the item
 * at the mouse and snaps the rect back to its parent's position. DragItem is overridden to do
 * nothing.
 */
using UnityEngine;

public class PickableItem : Item
{
    private bool Take;
    private bool _toInventory;
    public override void PickItem()
    {
        Take = !Take;
    }

    public void SetTake(bool value)
    {
        Take = value;
    }

    public override bool IsPick()
    {
        return Take;
    }
    public override void DragItem()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Take)
        {
            _toInventory = true;
            var rect = gameObject.transform.parent.GetComponent<RectTransform>();
            var mousePos = Input.mousePosition;
            rect.transform.position = new Vector3(mousePos.x, mousePos.y, rect.position.z);
        }
        else if(_toInventory)
        {
            _toInventory = false;
            ActivateItem();
            var rect = gameObject.transform.parent.GetComponent<RectTransform>();
            if(rect != null)
                rect.position =  rect.parent.position;
        }
    }
}

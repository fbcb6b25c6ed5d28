/*
 * An InaractableObject that can hold an Item. OnActivation moves ActivatedByItem under this
 * transform, copies its sprite and marks the object as not empty, which turns its Highlighter back
 * on. AddToInventory checks for an optional ObjectWithPromt child. If that child is selectable and
 * the object is not empty, _empty is set. If it holds something but is not selectable, the prompt
 * is shown instead.
 */
using UnityEngine;

public class ItemObject : InaractableObject {
    public GameObject Item;
    private bool _empty;

    public void AddToInventory()
    {
        var promt = gameObject.GetComponentInChildren<ObjectWithPromt>();
        if (promt != null)
        {
            if (gameObject.GetComponentInChildren<ObjectWithPromt>().Selectable && !_empty)
            {
                Debug.Log("Try add to inventory");
                _empty = true;
            }
            else if (!_empty)
            {
                gameObject.GetComponentInChildren<ObjectWithPromt>().ShowPromt();
            }
        }
        else
        {
            // Without a prompt child, this path only logs and never changes _empty.
            if (!_empty)
            { 
                Debug.Log("Try add to inventory");
            }
        }
    }

    public override void OnActivation()
    {
        Debug.Log("Removed");
        // The position is set before parenting, so the item lands on this object's world position.
        ActivatedByItem.transform.position = transform.position;
        ActivatedByItem.transform.parent = transform;
        Debug.Log(ActivatedByItem.transform.position + " " + ActivatedByItem.name);
        // Needs a SpriteRenderer both here and on the activating item.
        GetComponent<SpriteRenderer>().sprite = ActivatedByItem.GetComponent<SpriteRenderer>().sprite;
        SetEmpty(false);
    }

    private void SetEmpty(bool value)
    {
        _empty = value;
        if (value)
        {
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.2f);
            GetComponent<Highlighter>().IsActive = false;
        }
        else
        {
            GetComponent<Highlighter>().IsActive = true;
        }
    }
}

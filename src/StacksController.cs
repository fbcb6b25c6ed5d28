/*
 * UI counterpart of Stacks for an inventory slot. Start caches the Image and the child Texts and
 * hides them. AssotiateWithItem shows them, links itself to the item's Stacks and copies its
 * current and limit texts. Later count changes then arrive through Stacks.Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class StacksController : MonoBehaviour
{
    public Text[] Texts;
    private Image _img;
    private Slot _slot;

    void Start()
    {
        _slot = GetComponentInParent<Slot>();
        _img = GetComponent<Image>();
        Texts = GetComponentsInChildren<Text>();
        ShowStacks(false);
    }

    public void ShowStacks(bool value)
    {
        _img.enabled = value;
        foreach (Text text  in Texts)
        {
            text.enabled = value;
        }
    }

    public void AssotiateWithItem(Item item)
    {
        var itemStacks = item.GetComponentInChildren<Stacks>();
        // Items without a Stacks child leave the display as it was, hidden or shown.
        if (itemStacks != null)
        {
            ShowStacks(true);
            itemStacks.StacksDisplay = this;
            Texts[0].text = itemStacks.Texts[0].text;
            Texts[Texts.Length - 1].text = itemStacks.Texts[itemStacks.Texts.Length - 1].text;
        }

    }
}

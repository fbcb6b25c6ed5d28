/*
 * Shows one collection group as a header, an icon and a horizontally scrolling row of item views.
 * Fill builds the row. The toggle, wired in Start, records this group as the selected one in the
 * location manager and writes its name to CommonData.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionGroupView : MonoBehaviour
{
    public Text collectionGroupHeader;
    public Image collectionGroupIcon;
    public ScrollRect collectionScrollRect;
    public GameObject collectionItemPrefab;
    private CollectionGroup group;
    public Toggle toggle;
    /// <summary>
    /// Заполняет группу коллекций
    /// </summary>
    /// <param name="collectionGroup"></param>
    public void Fill(CollectionGroup collectionGroup)
    {
        group = collectionGroup;
        collectionGroupHeader.text = collectionGroup.name;
        collectionGroupIcon.sprite = collectionGroup.icon;
        foreach (CollectionItem item in collectionGroup.items)
        {
            // Each item gets its own view from the prefab, placed under the scroll content.
            CollectionItemView itemView = Object.Instantiate(collectionItemPrefab).GetComponent<CollectionItemView>();
            itemView.Fill(item);
            itemView.SetParent(collectionScrollRect.content);
        }
        gameObject.SetActive(true);
        // SetParent keeps world scale by default, so the scale is reset to one after reparenting.
        SetScale();
        // Starts the row scrolled to the left end.
        collectionScrollRect.horizontalScrollbar.value = 0;
    }

    public void SetParent(RectTransform nParent)
    {
        this.transform.SetParent(nParent);
    }

    private void SetScale()
    {
        RectTransform rectTransform = this.GetComponent<RectTransform>();
        rectTransform.localScale = Vector3.one;
    }

    public void ActivateCollection()
    {
        Singleton<CommonData>.inst.currentCollectionName = collectionGroupHeader.text;
    }

    public void ScrollLeft()
    {
        // Steps by one item's share of the scrollbar range, e.g. 4 items gives a step of 0.25.
        collectionScrollRect.horizontalScrollbar.value -= 1.0f / group.items.Count;
    }

    public void ScrollRight()
    {
        collectionScrollRect.horizontalScrollbar.value += 1.0f / group.items.Count;
    }

    void Start()
    {
        toggle.onValueChanged.AddListener(OnGroupSelectionChanged);
    }

    public void OnGroupSelectionChanged(bool check)
    {
        // Only the toggle turning on reacts; turning off leaves the selection as it was.
        if (check)
        {
            Singleton<LocationCollectionsManager>.inst.selectedCollectionGroup = group;
            ActivateCollection();
        }
    }
}

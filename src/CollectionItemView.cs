/*
 * Shows one collection item's icon, name and progress count. A click opens the pickup view for
 * that item with its collect button hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CollectionItemView : MonoBehaviour, IPointerClickHandler
{
    public Image icon;
    public Text name;
	public Text count;
    /// <summary>
    /// Заполнить объект коллекции переданным параметром <paramref name="item"/>
    /// </summary>
    /// <param name="item">Элемент коллекции</param>
    public void Fill(CollectionItem item)
    {
		// Items with a count of zero or less show the inactive icon.
		icon.sprite = item.count > 0 ? item.icon : item.iconInactive;
        name.text = item.name;
        count.text = item.count + "/" + item.maxCount;
        this.gameObject.SetActive(true);
        if (item.level > 1)
        {
            // Higher levels tint the name toward white: level 2 gives a factor of 0.5, level 3
            // gives 1, which is fully white.
            this.name.color = Color.Lerp(this.name.color, Color.white, (item.level - 1) / 2f);
        }

        this.gameObject.SetActive(true);
    }
    public void SetParent(RectTransform nParent)
    {
        this.transform.SetParent(nParent);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Singleton<CollectionPanelView>.inst.BlackOut.SetActive(true);
        Singleton<PickUpCollectionItemView>.inst.collectBtnImage.gameObject.SetActive(false);
        // The pickup view gets a new item holding only the name.
        LocationCollectionItem lci = new LocationCollectionItem();
        lci.name = name.text;
        Singleton<PickUpCollectionItemView>.inst.Show(lci);
    }
}

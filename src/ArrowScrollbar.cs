using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ArrowScrollbar : MonoBehaviour, IPointerClickHandler
{
    public int Direction;
    public int Count; //Количество элеменов в Scrool
    public Scrollbar Bar; //Полоска на Scroll
    public ScrollRect ParentRect; //Обязательное поле, обозначет тот же Scroll где расположен Scrollbar

    void Start()
    {
        Count = ParentRect.gameObject.GetComponentsInChildren<CollectionItemView>().Length;
        _distance = (float)Direction / Count; //Сдвиг на 1 элемент
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("Click");
        Bar.value += _distance; //Само перемещение на 1 элемент
    }

    public float _distance;

}

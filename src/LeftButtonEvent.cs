/*
 * Raises onLeftClick on a left mouse press over this object. It does not fire while help mode is
 * on or while an inventory item is being used. It also runs in edit mode.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[AddComponentMenu("Event/LeftButtonEvent"), ExecuteInEditMode]
public class LeftButtonEvent : MonoBehaviour, IPointerDownHandler
{
    [System.Serializable]
    public class LeftButton : UnityEvent { }

    public LeftButton onLeftClick;

    private void Start()
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Here we check if Helpview is on or not
        if(eventData.button == PointerEventData.InputButton.Left && !Helpview.inst.HelpMode 
            && Singleton<InventoryController>.inst.currentUsedItem == null)
        {
            Debug.Log("LeftButtonEvent: left click on " + this.name);
            onLeftClick.Invoke();
        }
    }
}

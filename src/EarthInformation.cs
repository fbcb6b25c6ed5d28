using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// MouseOn is true while the pointer is over this object; RotationController reads it.
/// </summary>
public class EarthInformation : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public bool MouseOn;

    public void OnPointerEnter(PointerEventData eventData)
    {
        MouseOn = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        MouseOn = false;
    }
}

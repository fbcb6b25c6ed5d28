/*
 * Names a scene object: while the pointer is over it, ObjectTooltip shows description at the
 * object's place for at most timer seconds. An empty description shows nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InteractiveItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public string description;
    public float timer;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (string.IsNullOrEmpty(description))
            return;

        ObjectTooltip tooltip = Singleton<ObjectTooltip>.inst;
        // ShowTooltip turns the viewport point back into a world point through the same camera.
        Vector3 position = tooltip.canvas.worldCamera.WorldToViewportPoint(transform.position);
        tooltip.ShowTooltip(description, position, timer);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Singleton<ObjectTooltip>.inst.HideTooltip();
    }
}

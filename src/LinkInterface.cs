/*
 * Handles pointer clicks on this object by doing nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LinkInterface : MonoBehaviour, IPointerClickHandler {
    public void OnPointerClick(PointerEventData eventData)
    {
    }
}

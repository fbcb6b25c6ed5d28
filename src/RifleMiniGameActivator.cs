/*
 * A click sends the StartMG event to the mission events manager, passing the BreechSight object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RifleMiniGameActivator : MonoBehaviour, IPointerClickHandler

{
    public GameObject BreechSight;

    public void OnPointerClick(PointerEventData eventData)
    {
        Singleton<MissionEventsManager>.inst.HandleEvent("StartMG",this.BreechSight);
    }
}

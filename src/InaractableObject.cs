/*
 * A scene object that reacts when a matching Item is used on it. ActivationCheck compares the item
 * with ActivatedByItem. OnActivation fires ActivationEvent and, if the current mission has a
 * TreeMission, advances it with Missin2Locations.Start.
 */
using UnityEngine;
using UnityEngine.Events;

public class InaractableObject : MonoBehaviour
{
    public Item ActivatedByItem;
    public UnityEvent ActivationEvent = new UnityEvent();

    public virtual void OnActivation()
    {
        ActivationEvent.Invoke();
        TreeMission mission = Grid.ENV.CurrentMissionEnviroment.GetComponent<TreeMission>();
        if (mission != null)
        {
            mission.NextStep(Missin2Locations.Start);
        }
    }

    public void ActivationCheck(Item item)
    {
        // Compares references, so a different Item instance of the same type does not match.
        if (item == ActivatedByItem)
        {
            OnActivation();
        }
    }
}

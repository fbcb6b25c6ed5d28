/*
 * Routes named events to the MissionEventsHandler on the same object, which is looked up in Start.
 */
using UnityEngine;

public class MissionEventsManager : Singleton<MissionEventsManager>
{
    MissionEventsHandler missionEventHandler;
    // Use this for initialization
    void Start()
    {
        missionEventHandler = GetComponent<MissionEventsHandler>();
        if (missionEventHandler == null)
        {
            Debug.LogError("No mission events handler found");
        }

    }


    public void HandleEvent(string eventName, GameObject sender)
    {
        // Works only after Start has found a handler.
        missionEventHandler.EventHandling(eventName, sender);
    }
}

/*
 * Keeps a name-to-action map. Subclasses fill it, and EventHandling runs the action for a name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MissionEventsHandler : MonoBehaviour
{
    protected Dictionary<string, Action<GameObject>> handlers = new Dictionary<string, Action<GameObject>>();

    public void EventHandling(string eventName, GameObject sender)
    {
        // Unknown names and null actions are ignored without an error.
        if (handlers.ContainsKey(eventName) && handlers[eventName] != null)
        {
            handlers[eventName](sender);
        }
    }

    protected void AddEventHandler(string eventName, Action<GameObject> handler)
    {
        // Assigning by index means a repeated name replaces the earlier handler.
        handlers[eventName] = handler;
    }

    protected void RemoveEventHandler(string eventName)
    {
        handlers.Remove(eventName);
    }

    protected bool ContainsEventHandler(string eventName)
    {
        return handlers.ContainsKey(eventName);
    }
}

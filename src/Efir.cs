/*
 * A static message bus. Delegates registered through AddListener receive every Broadcast as a kind
 * string plus an object, and their boolean results are combined with AND. The listener list is
 * created on the first AddListener call, and a delegate already in it is not added again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Efir
{
    [HideInInspector]
    public static List<Listener> Listeners;

    public delegate bool Listener(string kind, object o);

    [HideInInspector]
    public class Messages
    {
        public const string PanelOpened = "PanelOpened";
        public const string HandsToInvenory = "HandsToInventory";
    }

    public static void AddListener(Listener l)
    {
        if (Listeners == null)
        {
            Listeners = new List<Listener>();
        }

        if (!Listeners.Contains(l))
        {
            Listeners.Add(l);
        }
    }

    public static void RemoveListener(Listener l)
    {
        if (Listeners != null && Listeners.Contains(l))
        {
            Listeners.Remove(l);
        }
    }

    public static bool Broadcast(string message, object o)
    {
        bool rtn = true;

        // Propagate to any listeners
        if (Listeners != null)
        {
            for (int n = 0; n < Listeners.Count; n++)
            {
                // &= does not short-circuit, so every listener still runs after one returns false.
                // With no listeners, Broadcast returns true.
                rtn &= Listeners[n].Invoke(message, o);
            }
        }

        Debug.Log($"В эфире: {message}");

        return rtn;
    }
}

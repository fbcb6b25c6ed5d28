/*
 * A concrete UnityEvent subclass that carries a single int argument.
 */
using UnityEngine;
using UnityEngine.Events;

public class IntEvent : UnityEvent<int>
{
    public IntEvent()
    {
    }
}

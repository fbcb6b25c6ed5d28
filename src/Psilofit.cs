/*
 * An InaractableObject with a needed item type; its activation does nothing.
 */
using UnityEngine;

public class Psilofit : InaractableObject
{
    public ItemTypes NeedItem;
    public override void OnActivation() { }
}

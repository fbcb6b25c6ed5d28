/*
 * An InaractableObject whose activation does nothing; it holds a needed item type and a destroyed
 * flag.
 */
using UnityEngine;

public class ObjectContainerNeed : InaractableObject {
    public ItemTypes NeedItem;
    public bool IsDestroyed;
    public override void OnActivation() { }
}

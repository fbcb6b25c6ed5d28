/*
 * An ItemObject whose StartMinigame only writes a debug log line.
 */
using UnityEngine;

public class DragableMiniGameItem : ItemObject
{
    public void StartMinigame()
    {
        Debug.Log("DO!");
    }
}

/*
 * Stores a mission ID on a slider marker so the mission can be found again.
 */
using UnityEngine;

public class MissionSelectionPointer : MonoBehaviour
{
    public int MissionID;
}

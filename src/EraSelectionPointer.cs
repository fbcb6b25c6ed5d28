/*
 * A component that only holds a public integer EraID.
 */
using UnityEngine;

public class EraSelectionPointer : MonoBehaviour
{
    public int EraID;
}

/*
 * Holds the lists of missions and eras that are offered for selection.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionSelectionController : MonoBehaviour
{
    public List<Mission> Missions = new List<Mission>();
    public List<Era> Eras = new List<Era>();
}

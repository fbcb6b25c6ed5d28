/*
 * Scene point whose own transform serves as the camera point, and which lists its zoom zones.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene : MonoBehaviour
{
    public List<ZoomZone> ZoomZones = new List<ZoomZone>();

    public Transform CameraPoint
    {
        get { return this.transform; }
    }
}

/*
 * Zoom area of a Scene with a target camera size; ActivateZoomZone records the state and shows or
 * hides the zone's GameObject to match it.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class ZoomZone : MonoBehaviour
{
    public Scene Scene;
    public float ZoomedCameraSize;
    /// <summary>
    /// Tracks the last ActivateZoomZone call, not whether the GameObject is active right now.
    /// </summary>
    private bool _isActive = false;

    public bool IsActive
    {
        get { return _isActive; }
    }

    public void ActivateZoomZone(bool state = true)
    {
        _isActive = state;
        if (state)
        {
            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}

/*
 * Shows or hides a detector object and counts clicks on an extra slot. OnAdditionalSlotClick flips
 * the active state through SetState, which stores the flag and activates or deactivates this
 * GameObject.
 */
using UnityEngine;

public class Detector : MonoBehaviour
{
    private bool _isActive = false;
    private int _activationsCount;

    void Awake()
    {
    }

    public void OnAdditionalSlotClick()
    {
        // The count only ever moves from 0 to 1; later clicks leave it at 1.
        if (_activationsCount <= 0)
        {
            _activationsCount++;
        }
        SetState(!_isActive);

    }

    public void DisplayDirectionAtScene(string scene_name)
    {
    }

    public void SetState(bool state)
    {
        _isActive = state;
        if (state)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void DisplayDetectorHint()
    {
    }
}

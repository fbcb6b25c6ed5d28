/*
 * An InaractableObject that can be activated ReusableTimes times. The activation after that swaps
 * in EndImage and disables its collider, so the mouse raycast no longer hits it. It does not fire
 * ActivationEvent or advance the TreeMission.
 */
using UnityEngine;

public class Thorns : InaractableObject
{
    public int ReusableTimes;
    public Sprite EndImage;
    private int _usedTimes;
    public override void OnActivation()
    {
        // With ReusableTimes 2, the first two activations only count up and the third shows
        // EndImage.
        if(_usedTimes < ReusableTimes)
        {
            _usedTimes++;
        }
        else if(_usedTimes == ReusableTimes)
        {
            GetComponent<SpriteRenderer>().sprite = EndImage;
            GetComponent<Collider>().enabled = false;
        }
    }
}

/*
 * Advances the linked TreeMission with Missin2Locations.Start only once; the _used flag makes
 * later NextStep calls do nothing.
 */
using UnityEngine;

public class LakeZoomZoneNextStep : MonoBehaviour
{
    public TreeMission TreeM;
    private bool _used = false;

    public void NextStep()
    {
        if (!_used)
        {
            _used = true;
            TreeM.NextStep(Missin2Locations.Start);
        }
    }
}

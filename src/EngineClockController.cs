/*
 * Presents the time machine clock once a mission has been shown: the Clock object is switched on
 * and switched off again presentTime seconds later. MissionManager waits for this before it
 * raises OnMissionStart.
 */
using System.Collections;
using UnityEngine;

public class EngineClockController : Singleton<EngineClockController>
{
    public GameObject Clock;
    public float presentTime = 3f;

    public IEnumerator MissionPresent()
    {
        Clock.SetActive(true);
        yield return new WaitForSeconds(presentTime);
        Clock.SetActive(false);
    }
}

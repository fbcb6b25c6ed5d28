/*
 * Marks one point on a timeline for an era, holding its missions and a position taken from the
 * last added mission's percent. SetState activates the point when a slider percent falls within
 * 0.04 of that position on either side, filling the mission and climate panels once. Otherwise it
 * deactivates the point and clears them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TimelinePointer : MonoBehaviour {

	private Era era;
	
	private bool activated = false;

	private List<Mission> missions = new List<Mission>();
	private float percent;
	private float timelineSelectionOffset = 0.04f;

	public void InitTimelinePointer(Era era){
		this.era = era;
	}
	
	public void AddMission(Mission mission){
		if (!missions.Contains (mission)) {
			missions.Add(mission);
		}
		// Runs even for a duplicate mission, so the position always follows the last mission
		// passed in.
		percent = mission.percent;
	}

	public List<Mission> GetMissionsList(){
		return missions;
	}

	public bool IsMissionNearePercent(float targetPercent){
		// Both bounds are exclusive: at a percent of 0.5, the point is near for values strictly
		// between 0.46 and 0.54.
		return targetPercent > percent - timelineSelectionOffset && targetPercent < percent + timelineSelectionOffset;
	}

	public void SetState(float tPercent){
		if (IsMissionNearePercent(tPercent)) {
			Activate();
			return;
		}
		Deactivate();
	}
	
	private void Activate()
    {
		// Snaps the slider to 1 minus the first mission's percent on every call, so at least one
		// mission must have been added.
		Singleton<TimelineController>.inst.ageSlider.GetComponent<Slider> ().value = 1f-missions [0].percent;
		
        if (activated == true)
		{
			Debug.Log("point activated " +era.ID);
			return;
		}
		Debug.Log("Activate " +era.ID);
		this.gameObject.GetComponent<SoundController>().Play();
		Singleton<ClimateMissionPanel>.inst.SetInformation(era.Coordinates,era.CodeName);
		activated = true;
		Singleton<MissionPanelView>.inst.Fill(missions);
		Singleton<MissionPanelView>.inst.HintNoMissionShow(false);

	}

	private void Deactivate()
	{
		if (activated == false)
		{
			return;
		}
		Debug.Log("Deactivate "+era.ID);
		Singleton<ClimateMissionPanel>.inst.RemoveInformation();
		activated = false;
		Singleton<MissionPanelView>.inst.Clear();
		Singleton<MissionPanelView>.inst.HintNoMissionShow(true);

	}

}

/*
 * Places one pointer for each distinct mission timeAgo along an age slider, and updates the year
 * and era caption as the slider moves. Slider values are flipped with 1 - value before being
 * turned into a year, so a slider value of 0 maps to percent 1. Missions with the same timeAgo
 * share one pointer through the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimelineController : Singleton<TimelineController>
{
	public GameObject missionPointerPrefab;
	public GameObject ageSlider;

	/// <summary>
	/// Keyed by mission.timeAgo, so missions at the same time share one pointer.
	/// </summary>
	Dictionary<long, TimelinePointer> timelinePointers = new Dictionary<long, TimelinePointer>();

	void Start()
	{
		CreateMissionsPointer();
	}

	public void OnChangeTimelineValue(float value)
	{
		// The slider runs opposite to the percent scale, so 0.3 on the slider becomes percent 0.7.
		long year = CommonData.inst.GetYearByCustomPersent(1 - value);
		string era = CommonData.GetEraNameByYear(year, true);
		if (era != null)
		{
			era = "<b>" + era;
			// Only the part before the first comma is bold, so "A, B" becomes "<b>A</b>, B"; a
			// name with no comma is bold throughout.
			int pos = era.IndexOf(","); // жирным выделяется только часть названия эпохи до запятой
			if (pos >= 0)
				era = era.Insert(pos, "</b>");
			else
				era += "</b>";
		}
		TimelineInfoView.inst.SetTimeInfo(CommonData.inst.GetTextYear(year), era);
		ActivatePointerOnTimeline(1 - value);
	}

	public void SetOffsetEarth(float value)
	{
		long year = CommonData.inst.GetYearByCustomPersent(1 - value);
		EarthAnimatedTexture.inst.SetOffset(year);
	}

	/// <summary>
	/// Creates the mission pointer on timeline.
	/// </summary>
	public void CreateMissionsPointer()
	{
		foreach (Era era in CommonData.inst.eras)
		{
			foreach (Mission mission in era.Missions)
			{
				CreateMissionPoint(era, mission);
			}
		}
	}

	void CreateMissionPoint(Era era, Mission mission)
	{
		if (timelinePointers.ContainsKey(mission.timeAgo))
		{
			TimelinePointer pointer = timelinePointers[mission.timeAgo];
			// A later mission at the same timeAgo joins the existing pointer, which keeps the era
			// and position of the first mission.
			pointer.AddMission(mission);
		}
		else
		{
			TimelinePointer pointer = Instantiate(missionPointerPrefab).GetComponent<TimelinePointer>();
			pointer.InitTimelinePointer(era);
			pointer.AddMission(mission);

			RectTransform pointerRT = pointer.GetComponent<RectTransform>(); 
			RectTransform ageSliderRT = ageSlider.GetComponent<RectTransform>(); 
			pointerRT.SetParent(ageSliderRT); 

			pointerRT.localScale = Vector3.one; // важный костыль чтобы значки не меняли размер от родителя
												
			// The offset from the slider's pivot is its width times mission.percent; for example,
			// 800 wide at 0.25 gives x = 200.
			float calcSliderWidth = ageSliderRT.rect.width * mission.percent; // высчитать ширину слайдера опираясь на размер холста
			Debug.Log("TimePointer: " + calcSliderWidth.ToString());
			pointerRT.transform.localPosition = new Vector3(calcSliderWidth, 0, 0); 

			timelinePointers.Add(mission.timeAgo, pointer);
		}
	}

	/// <summary>
	/// Activates the pointer on timeline.
	/// </summary>
	void ActivatePointerOnTimeline(float percent)
	{
		TimelinePointer neareTimelinePointer = null;
		foreach (TimelinePointer pointer in timelinePointers.Values)
		{
			if (pointer.IsMissionNearePercent(percent))
			{
				// If several pointers are near, only the last one found is updated, and that
				// happens after all the others; earlier near pointers are skipped in this call.
				neareTimelinePointer = pointer;
			}
			else
			{
				pointer.SetState(percent);
			}
		}
		if (neareTimelinePointer != null)
			neareTimelinePointer.SetState(percent);
	}



}

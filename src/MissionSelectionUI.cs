/*
 * Puts one marker on the age slider for each mission in Grid.MSC.Missions when the component
 * starts. On each slider change, markers near the handle turn red and show their mission's name
 * and description with the start button. When no marker is near, the description is hidden and the
 * selection cleared. The start button passes the selected mission to Grid.MAIN.StartMission.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MissionSelectionUI : MonoBehaviour
{
    public GameObject MissionPointerPrefab;
    public GameObject AgeSlider;
    public GameObject MissionDescription;
    public GameObject MissionStartButton;
    private Mission _selectedMission;

    /// <summary>
    /// These are the markers that OnSliderUpdate tests against the slider handle.
    /// </summary>
    private List<GameObject> _missionPointers = new List<GameObject>();

	public void Start()
    {
        DisplayMissionsIndicators(Grid.MSC.Missions);
	}

    public void DisplayMissionsIndicators(List<Mission> missions_to_display)
    {
        _missionPointers.Clear();
        foreach(var mission in missions_to_display)
        {
            DisplayMissionInsicator(mission);
        }
    }

    /// <summary>
    /// Places the marker at the slider's left offset plus mission.Time times the slider width. For
    /// example, an offsetMin.x of -400, a width of 800 and a Time of 0.25 give a local x of -200.
    /// </summary>
    void DisplayMissionInsicator(Mission mission)
    {
        Debug.Log("MissionSelectionPointer");
        GameObject mission_pointer = GameObject.Instantiate(MissionPointerPrefab);
        mission_pointer.GetComponent<MissionSelectionPointer>().MissionID = mission.ID;
        RectTransform rt = mission_pointer.GetComponent<RectTransform>();
        RectTransform slider_rt = AgeSlider.GetComponent<RectTransform>();
        rt.SetParent(slider_rt);
        rt.localScale = Vector3.one;
        Debug.Log("pos x: " + slider_rt.localPosition.x + " offset: " + slider_rt.offsetMin.x + " mTime: " + slider_rt.rect.width);
        float inst_x = slider_rt.offsetMin.x + slider_rt.rect.width * mission.Time;
        rt.transform.localPosition = new Vector3(inst_x, 0, 0);
        _missionPointers.Add(mission_pointer);
    }

    /// <summary>
    /// A marker is hit when the handle's world x lies strictly within 5 of it, half of dist. For
    /// example, a marker at 300 matches a handle between 295 and305. The flag records whether any
    /// marker matched, and only then is the description kept visible.
    /// </summary>
    public void OnSliderUpdate(float value)
    {
        bool desplayed_mission = false;
        foreach(var mission_pointer in _missionPointers)
        {
            float mis_x = mission_pointer.transform.position.x;
            float handler_x = AgeSlider.GetComponent<Slider>().handleRect.position.x;
            float dist = 10;
            if (mis_x - dist/2 < handler_x && mis_x + dist/2 > handler_x)
            {
                mission_pointer.GetComponent<Image>().color = Color.red;
                DisplayMission(mission_pointer.GetComponent<MissionSelectionPointer>().MissionID);
                desplayed_mission = true;
            }
            else
            {
                mission_pointer.GetComponent<Image>().color = MissionPointerPrefab.GetComponent<Image>().color;
            }
        }

        if(!desplayed_mission)
        {
            NotDisplayMission();
        }
    }

    /// <summary>
    /// Find returns null when no mission has this ID.
    /// </summary>
    public void DisplayMission(int ID)
    {
        Mission mission = Grid.MSC.Missions.Find(x => x.ID == ID);
        _selectedMission = mission;

        MissionDescription.SetActive(true);
        SelectedMissionDescription SMD = MissionDescription.GetComponent<SelectedMissionDescription>();
        SMD.DescriptionText.text = mission.Description;
        SMD.NameText.text = mission.Name;

        MissionStartButton.SetActive(true);
    }

    public void NotDisplayMission()
    {
        MissionDescription.SetActive(false);
        MissionStartButton.SetActive(false);
        _selectedMission = null;
    }

    /// <summary>
    /// After NotDisplayMission, _selectedMission is null, and that null is what gets passed on.
    /// </summary>
    public void OnMissionStartButtonPress()
    {
        Grid.MAIN.StartMission(_selectedMission);
    }
}

/*
 * Shows the details panel for one mission. Show stores the mission, turns the panel on, fills its
 * name and description, and sets the header sprites when those images are assigned. StartMission
 * passes the stored mission to MissionManager.ShowMission and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedMissionDescription : Singleton<SelectedMissionDescription>
{
    public GameObject missionDescriptionObj;
    public Text NameText;
    public Text DescriptionText;
    public Image HeaderImage;
    public Image HeaderImage2;
    Mission mission;

    public void Show(Mission mission)
    {
        this.mission = mission;
        missionDescriptionObj.SetActive(true);
        SetMissionDescription(mission.Name, mission.Description);
        if(HeaderImage != null)
        {
            HeaderImage.sprite = mission.HeaderImage;
        }
        if(HeaderImage2 != null)
        {
            HeaderImage2.sprite = mission.HeaderImage;
        }
    }

    public void Hide()
    {
        missionDescriptionObj.SetActive(false);
    }

    /// <summary>
    /// Uses the mission from the most recent Show; before any Show it is null.
    /// </summary>
    public void StartMission()
    {
        Singleton<MissionManager>.inst.ShowMission(mission);
        Hide();
    }

    void SetMissionDescription(string nameText, string descriptionText)
    {
        NameText.text = nameText;
        DescriptionText.text = descriptionText;
    }
}

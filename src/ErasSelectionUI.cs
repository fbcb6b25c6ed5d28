/*
 * Puts one marker on the age slider for each era in Grid.MSC.Eras when the component starts. As
 * the slider moves, OnSliderUpdate passes the age to the handler and highlights every marker
 * within 30 units of the handle. For a highlighted marker, DisplayEra swaps the earth model, shows
 * the info and climate panels, and rebuilds one MissionButton per mission of that era.
 * NotDisplayEra hides all of this again. The start button sends SelectedMission to
 * Grid.MAIN.StartMission.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ErasSelectionUI : MonoBehaviour
{
    public GameObject EraPointerPrefab;
    public GameObject AgeSlider;
    public GameObject MissionDescription;
    public GameObject MissionStartButton;
    /// <summary>
    /// This class does not assign SelectedMission, yet OnMissionStartButtonPress starts whatever it
    /// holds.
    /// </summary>
    public Mission SelectedMission;
    public Animator InfoPanel;
    public HandlerController Handler;
    public ClimateMissionPanel ClimatePanel;
    public EarthGameObjectController EarthController;

    public GameObject MissionPrefabButton;
    public Transform PanelOfMissions;

    /// <summary>
    /// These are the markers that OnSliderUpdate tests against the slider handle.
    /// </summary>
    private List<GameObject> _eraPointers = new List<GameObject>();
    Era _selectedEra;
    List<GameObject> _missionButtons = new List<GameObject>();

    public void Start()
    {
        DisplayMissionsIndicators(Grid.MSC.Eras);
    }

    /// <summary>
    /// Clearing the list only forgets earlier markers; it does not destroy them.
    /// </summary>
    public void DisplayMissionsIndicators(List<Era> era_to_display)
    {
        _eraPointers.Clear();
        foreach (var era in era_to_display)
        {
            DisplayEraInsicator(era);
        }
    }

    /// <summary>
    /// era.Time is taken as a fraction of the slider width in the slider's local space. For
    /// example, a Time of 0.5 on a slider 800 wide gives x = 400 from the slider's pivot.
    /// </summary>
    void DisplayEraInsicator(Era era)
    {
        GameObject era_pointer = GameObject.Instantiate(EraPointerPrefab);
        era_pointer.GetComponent<EraSelectionPointer>().EraID = era.ID;
        RectTransform rt = era_pointer.GetComponent<RectTransform>();
        RectTransform slider_rt = AgeSlider.GetComponent<RectTransform>();
        rt.SetParent(slider_rt);
        rt.localScale = Vector3.one;
        float inst_x = slider_rt.rect.width * era.Time;
        float inst_y = slider_rt.position.y;
        rt.transform.localPosition = new Vector3(inst_x, 0, 0);
        _eraPointers.Add(era_pointer);
    }

    /// <summary>
    /// The float value is truncated to an int age, so 12.9 becomes 12. A marker counts as hit when
    /// the handle's world x lies strictly within 30 of the marker's x. For example, a marker at 500
    /// matches a handle anywhere between 470 and 530. Each hit marker turns white and calls
    /// DisplayEra, so that era's buttons are rebuilt on every slider update inside that window.
    /// Markers that are not hit go back to the prefab's colour.
    /// </summary>
    public void OnSliderUpdate(float value)
    {
        Handler.UpdateAge((int)value);
        foreach (var era_pointer in _eraPointers)
        {
            float era_x = era_pointer.transform.position.x;
            float handler_x = AgeSlider.GetComponent<Slider>().handleRect.position.x;
            float dist = 30;
            if (era_x - dist / 1 < handler_x && era_x + dist / 1 > handler_x)
            {
                Handler.Induced(true);
                era_pointer.GetComponent<Image>().color = Color.white;
                DisplayEra(era_pointer.GetComponent<EraSelectionPointer>().EraID);
            }
            else
            {
                era_pointer.GetComponent<Image>().color = EraPointerPrefab.GetComponent<Image>().color;
            }
        }
    }

    /// <summary>
    /// Find returns null when no era has this ID. Buttons are cleared before new ones are built, so
    /// the panel lists only this era's missions.
    /// </summary>
    public void DisplayEra(int ID)
    {
        Era era = Grid.MSC.Eras.Find(x => x.ID == ID);
        _selectedEra = era;
        EarthController.ChangeEarth(_selectedEra.EarthPrefab);
        InfoPanel.SetTrigger("Appear");
        ClimatePanel.SetInformation(_selectedEra.Coordinates, _selectedEra.CodeName);
        ClearButtons();
        foreach (var mis in era.Missions)
        {
            Debug.Log(mis.ID);
            GameObject button = Instantiate(MissionPrefabButton);
            button.transform.SetParent(PanelOfMissions);
            button.transform.localScale = Vector3.one;
            button.transform.localRotation = Quaternion.identity;
            button.GetComponent<MissionButton>().Set(mis);
            _missionButtons.Add(button);
            Debug.Log(_missionButtons.Count);
        }
        Debug.Log(_missionButtons.Count);
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame. Clearing the list at once keeps later calls
    /// from touching buttons that are already scheduled for removal.
    /// </summary>
    void ClearButtons()
    {
        foreach (var button in _missionButtons)
        {
            Destroy(button);
        }
        _missionButtons.Clear();
    }

    /// <summary>
    /// Resets the era view and sets _selectedEra to null, so no era stays selected after hiding.
    /// </summary>
    public void NotDisplayEra()
    {
        InfoPanel.SetTrigger("Hide");
        Handler.Induced(false);
        ClimatePanel.RemoveInformation();
        MissionDescription.SetActive(false);
        MissionStartButton.SetActive(false);
        ClearButtons();
        _selectedEra = null;
    }

    public void OnMissionStartButtonPress()
    {
        Grid.MAIN.StartMission(SelectedMission);
    }
}

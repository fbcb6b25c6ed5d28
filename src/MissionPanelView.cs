/*
 * Rebuilds the mission list on demand. Fill first destroys every button made by the previous Fill,
 * then instantiates one MissionButton per mission as a child of this object. It also toggles an
 * optional hint shown when there are no missions.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MissionPanelView : Singleton<MissionPanelView>
{
    public GameObject missionPrefabButton;
    public GameObject noMissionHint;

    List<MissionButton> buttons = new List<MissionButton>();

    public void Fill(List<Mission> missions)
    {
        Clear();
        foreach (Mission mission in missions) {
            MissionButton m = Instantiate(missionPrefabButton).GetComponent<MissionButton>();
            // Scale and rotation are reset after parenting so each button matches the layout's
            // local space.
            m.transform.SetParent(transform);
            m.transform.localScale = Vector3.one;
            m.transform.localRotation = Quaternion.identity;
            m.Set(mission);
            buttons.Add(m);
        }
    }

    public void Clear()
    {
        foreach (MissionButton mb in buttons) {
            // DestroyImmediate removes the old buttons before the new ones are added in the same
            // frame.
            DestroyImmediate(mb.gameObject);
        }
        buttons.Clear();
    }

    public void HintNoMissionShow(bool show)
    {
        // The hint is optional; with none assigned the call does nothing.
        if (noMissionHint == null)
            return;
        noMissionHint.SetActive(show);
    } 
}

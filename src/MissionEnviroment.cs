/*
 * Holds a mission's scenes and start items and moves the camera between scenes. InitMissionState
 * jumps straight to StartScenID. SwitchScene, by index or by GameObject name, wraps the change in
 * a blackout fade. Start shows the mission start text if a text displayer exists, then creates the
 * detector through MissionLogic.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class MissionEnviroment : MonoBehaviour
{
    public int StartScenID;

    public List<Scene> Scenes = new List<Scene>();
    public List<Item> StartItems = new List<Item>();
    private Scene _currentScen;
    public MissionLogic MissionLogic;

    // Use this for initialization
    public void InitMissionState()
    {
        SetScene(StartScenID);
    }

    void Start()
    {
        Debug.Log(Grid.UI);
        if(Grid.UI.MissionTextDisplayer != null)
        { 
            Grid.UI.MissionTextDisplayer.SetActiv(true);
            Grid.UI.MissionTextDisplayer.ChangeText(MissionLogic.MissionStartText);
        }
        MissionLogic.InitDetector();
    }

    public void SetScene(int id)
    {
        // Indexes Scenes directly. SwitchScene(int) checks the range before reaching this call;
        // InitMissionState does not.
        _currentScen = Scenes[id];
        // Only the camera position changes; its rotation is kept.
        Grid.ENV.SetCameraPosition(_currentScen.CameraPoint.position);
    }

    IEnumerator SetSceneCoroutine(int id)
    {
        yield return StartCoroutine(Grid.UI.Blakout(true));
        SetScene(id);
        StartCoroutine(Grid.UI.Blakout(false));
    }

    public void SwitchScene(int id)
    {
        if (id >= 0 && id < Scenes.Count)
        {
            StartCoroutine(SetSceneCoroutine(id));
        }
    }
    public void SwitchScene(string scene_name)
    {
        // Takes the first Scene whose GameObject name equals scene_name exactly.
        Scene found_scene = Scenes.Find(x => x.gameObject.name == scene_name);
        if(found_scene != null)
        {
            int scene_index = Scenes.IndexOf(found_scene);
            SwitchScene(scene_index);
        }
        else
        {
            Debug.LogWarning("No Scene " + scene_name);
        }
    }
}

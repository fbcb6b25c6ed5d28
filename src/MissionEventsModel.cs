/*
 * Keeps completion flags for named mission events in a list and adds an entry the first time an
 * event is completed. CompleteEvent without a mission name takes the name from MissionManager's
 * current mission, or an empty string when none is set. Start parses a fixed JSON array into
 * MissionEventState records with JsonFx and logs the first one.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class MissionEventsModel : Singleton<MissionEventsModel>
{
    public List<MissionEventState> eventsSate;

    void Start()
    {
        string sampleJson =
       @"[
{
""mission_name"": ""Mission1"",
""event_name"": ""Спасение профессора"",
""completed"": true
}]";

        MissionEventState[] tests = (MissionEventState[])JsonReader.Deserialize(sampleJson, typeof(MissionEventState[]));
        Debug.Log(tests[0]);
    }

    public void SendAllStates()
    {
    }

    public void LoadAllStates()
    {
    }

    public void CompleteEvent(string eventName)
    {
        var missionName = Singleton<MissionManager>.inst.currentMission == null ? string.Empty : Singleton<MissionManager>.inst.currentMission.Name;
        CompleteEvent(eventName, missionName);
    }

    public void CompleteEvent(string eventName, string missionName)
    {
        var evState = eventsSate.Find((p)=>p.event_name == eventName && p.mission_name == missionName);
        if (evState != null)
        {
            evState.completed = true;
        }
        else
        {
            evState = new MissionEventState() { mission_name = missionName, event_name = eventName, completed = true };
            eventsSate.Add(evState);
        }

        Debug.Log(evState);
    }

    public class MissionEventState
    {
        public string mission_name;
        public string event_name;
        public bool completed;

        public override string ToString()
        {
            return string.Format("[MissionEventState: mission_name={0}, event_name={1}, completed={2}]", mission_name, event_name, completed);
        }
    }

}

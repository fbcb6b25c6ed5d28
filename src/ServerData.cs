/*
 * Plain data holders with snake_case field names that group a mission's state, a collection's
 * state and game statistics with a report attempt count, shaped so JsonFx can map them field by
 * field.
 */
using UnityEngine;
using JsonFx.Json;

public class ServerData
{
    public MissionState mission_state;
    public CollectionState collection_state;
    public GameStatistics game_statsics;
    public int mission_report_attempt;
}

public class MissionState
{
    public string mission_name;
    public string[] compeleted_main_quests;
    public string[] completed_additiondl_quests;
    public string mission_quality;
    public int switch_location_amount;
    public int remake_mission_amount = 0;
}

public class CollectionState
{
    public string collection_name;
    public bool activated_collection;
    public CollectionItemData[] items;
}

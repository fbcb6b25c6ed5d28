/*
 * Era and mission data edited in the Unity inspector, with a linear mapping between time and a
 * custom percent on each era's scale. Era.InitEra must run before a mission's percent or messages
 * are used, because it places each mission on the scale from its timeAgo and builds the mission's
 * message lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[System.Serializable]
public class Era
{
    public string Name = "New Mission";
    public int ID;
    public float Time;
    public int TimeAgo;
    [TextArea(3, 8)]
    public string Description = "Description";
    public List<Mission> Missions;
    public GameObject EarthPrefab;
    [TextArea(2, 2)]
    public string Coordinates;
    [TextArea(2, 2)]
    public string CodeName;
    public long timeAgoStart;
    public long timeAgoEnd;
    public long LenghtTime
    {
        get { return timeAgoEnd - timeAgoStart; }
    }

    public float customPercentStart;
    public float customPercentEnd;

    public void InitEra()
    {
        foreach (Mission m in Missions)
            m.InitMission(this);
    }

    public bool CustomPersentBelongToEra(float percent)
    {
        return percent >= customPercentStart && percent <= customPercentEnd;
    }

    /// <summary>
    /// With times 0 to 1000 and percents 10 to 20, percent 15 is 0.5 of the span, which gives time
    /// 500.
    /// </summary>
    public long GetTimeByCustomPercent(float percent)
    {
        float dlttimeAgo = (percent - customPercentStart) / (customPercentEnd - customPercentStart);
        return (long)((timeAgoEnd - timeAgoStart) * dlttimeAgo + timeAgoStart);
    }

    /// <summary>
    /// Inverse of GetTimeByCustomPercent written as a weighted average. d is time already covered
    /// divided by time remaining. With the same figures, time 250 gives d = 1/3, and (10 +
    /// 20/3)/(4/3) = 12.5.
    /// </summary>
    public float GetCustomPercentByTime(long time)
    {
        if (time == timeAgoEnd)
            return customPercentEnd;
        float dlttimeAgo = (float)(time - timeAgoStart) / (float)(timeAgoEnd - time);
        float percent = (customPercentStart + dlttimeAgo * customPercentEnd) / (1 + dlttimeAgo);
        return percent;
    }
}

[System.Serializable]
public class Mission
{
    public string Name = "New Mission";
    public int ID;
    public float Time;
    public long timeAgo;
    public float percent;
    [TextArea(3, 8)]
    public string Description = "Description";
    [TextArea(3, 8)]
    public string startMessage = "Description";
    public int invetorySlotAmount;
    public GameObject additionalItem;
    public Sprite HeaderImage;
    public Sprite FinishImage;
    public KeyedMessage[] MessagesByCode;
    public QuestList quests;

    private Dictionary<string, string> messagesWithKeys = new Dictionary<string, string>();

    public Mission(float time)
    {
        this.Time = time;
    }

    public void InitMission(Era era)
    {
        percent = era.GetCustomPercentByTime(timeAgo);

        // The lookup is rebuilt on each call, and a later MessagesByCode entry with the same Name
        // overwrites an earlier one.
        messagesWithKeys = new Dictionary<string, string>();
        for (int i = 0; i < MessagesByCode.Length; i++)
        {
            messagesWithKeys[MessagesByCode[i].Name] = MessagesByCode[i].Text;
        }
    }

    public string GetMessage(string code)
    {
        // Returns null for an unknown code, whereas GetMessageUnsafe throws KeyNotFoundException
        // for one.
        return messagesWithKeys.ContainsKey(code) ? messagesWithKeys[code] : null;
    }

    public string GetMessageUnsafe(string key)
    {
        return messagesWithKeys[key];
    }
}

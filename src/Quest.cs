/*
 * Tracks a mission's main and additional quests. Completing one sets its flag, makes visible the
 * quests whose previousQuestId points to it, and passes a code and the quest name to Spy.Inform.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;


[System.Serializable]
public class Quest
{
    public int id;
    public string name;
    public bool compleated;
    public bool visible;
    public int previousQuestId;
}

[System.Serializable]
public class QuestList
{
    public List<Quest> mainQuests;
    public List<Quest> additionalQuests;

    public void CompleateQuest(int id)
    {
        // First throws InvalidOperationException when no quest has this id. MissionManager's
        // current mission must be set, because its ID is read below.
        var quest = (from i in mainQuests where i.id == id select i).First();
        quest.compleated = true;
        foreach (var i in mainQuests.Where((i) => i.previousQuestId == id))
        {
            i.visible = true;
        }

        // The code joins the mission and quest ids with B for main quests, so mission 2 and quest
        // 5 give 'M2B5'; additional quests use A and give 'M2A5'.
        string[] action = {"M" + Singleton<MissionManager>.inst.currentMission.ID.ToString() + "B" + quest.id, quest.name};
        Spy.Inform(Spy.Act.TaskCompleted, action);
    }

    public void CompleteAdditionalQuest(int id)
    {
        var quest = (from i in additionalQuests where i.id == id select i).First();
        quest.compleated = true;
        foreach (var i in additionalQuests.Where((i) => i.previousQuestId == id))
        {
            i.visible = true;
        }

        string[] action = { "M" + Singleton<MissionManager>.inst.currentMission.ID.ToString() + "A" + quest.id, quest.name };
        Spy.Inform(Spy.Act.TaskCompleted, action);
    }

    public bool IsMainQuestCompleted(int id)
    {
        return mainQuests.Any((x) =>
        {
            var isCompleate = true;
            return x.id == id && x.compleated == isCompleate;
        });
    }

    public bool IsAllMainQuestCompleted()
    {
        // All returns true on an empty list, so a mission with no main quests counts as finished;
        // IsMainQuestCompleted returns false for an unknown id.
        return mainQuests.All((x) =>
        {
            var isCompleate = true;
            return x.compleated == isCompleate;
        });
    }
}

/*
 * Builds the diary panel for the current mission. It shows the mission name, a journal of text
 * messages, the visible main and extra quests, and the collection groups. Each fill pass first
 * destroys the views it made on the last pass, so Show can be called again and again. Journal
 * messages live in a static list, so any code can add to it through AddMessage while the panel is
 * closed. Show also counts how often the diary is opened per mission and reports that through Spy.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Object = UnityEngine.Object;


public class DairyView : MonoBehaviour
{
    private List<GameObject> jurnalMessagesGO = new List<GameObject>();
    /// <summary>
    /// Static, so messages are shared by all instances and persist while the panel is inactive.
    /// </summary>
    public static List<string> jurnalMessages = new List<string>();
    public Text mainQuestText;
    public RectTransform jurnalContent;
    public GameObject jurnalItemPrefab;
    private List<QuestView> questsGo = new List<QuestView>();
    public GameObject QuestViewPrefab;
    public GameObject mainQuestsGrid;
    public GameObject additionalQuestsGrid;
    public GameObject collectionJurnalGrid;
    public GameObject collectionJurnalPrefab;
    private List<CollectionGroupView> collectionsGo = new List<CollectionGroupView>();
    public static void AddMessage(string text)
    {
        jurnalMessages.Add(text);
    }

    private void FillJurnal()
    {
        ClearJurnal();
        foreach (string message in jurnalMessages)
        {
            AddMessageToJurnal(message);
        }
    }

    private void ClearJurnal()
    {
        foreach (GameObject jurnalMessage in jurnalMessagesGO)
        {
            Destroy(jurnalMessage);
        }
        // Destroy is deferred to the end of the frame, but the list is cleared at once.
        jurnalMessagesGO.Clear();
    }

    private void AddMessageToJurnal(string newMsg)
    {
        var item = Object.Instantiate(jurnalItemPrefab).GetComponent<Text>();
        item.gameObject.SetActive(true);
        // Each entry is padded with a leading newline and ends with an underscore rule as a
        // separator.
        item.text = "\n" + newMsg + "\n______________________________";
        item.rectTransform.SetParent(jurnalContent);
        item.rectTransform.localScale = Vector3.one;
        var le = item.gameObject.GetComponent<LayoutElement>();
        // The prefab must have a LayoutElement. Its preferred height is set to the text's
        // preferred height so the layout gives multi-line entries their full height.
        le.preferredHeight = item.preferredHeight;
        RectTransformExtensions.SetWidth(item.rectTransform, 500f);
        jurnalMessagesGO.Add(item.gameObject);
        // Z is reset to 0 after reparenting.
        item.rectTransform.localPosition = new Vector3(item.rectTransform.localPosition.x, item.rectTransform.localPosition.y, 0f);
    }

    public void FillQuests(QuestList quests)
    {
        ClearQuests();
        FillGridByQuests(mainQuestsGrid, quests.mainQuests);
        FillGridByQuests(additionalQuestsGrid, quests.additionalQuests);
    }
    private void FillGridByQuests(GameObject grid, List<Quest> quests)
    {
        // Quests whose visible flag is false are skipped.
        foreach (Quest quest in quests.Where(p => p.visible))
        {
            var item = Instantiate(QuestViewPrefab).GetComponent<QuestView>();
            item.transform.SetParent(grid.transform);
            item.Fill(quest);
            questsGo.Add(item);
        }
    }
    private void ClearQuests()
    {
        foreach (QuestView questGo in questsGo)
        {
            Destroy(questGo.gameObject);
        }
        questsGo.Clear();
    }

    /// <summary>
    /// Each call first destroys the group views from the previous call.
    /// </summary>
    public void FillCollections(List<CollectionGroup> collectionGroups)
    {
        foreach (CollectionGroupView collectionGo in collectionsGo)
        {
            Destroy(collectionGo.gameObject);
        }
        collectionsGo.Clear();
        foreach (CollectionGroup group in collectionGroups)
        {
            var item = Instantiate(collectionJurnalPrefab).GetComponent<CollectionGroupView>();
            item.transform.SetParent(collectionJurnalGrid.transform);
            item.Fill(group);
            collectionsGo.Add(item);
        }
    }

    public void Show()
    {
        Mission mission = Singleton<MissionManager>.inst.currentMission;
        
        // Opening the diary three times in mission 5 gives counts 1, 2, 3. Moving to another
        // mission resets the count, so the next open gives 1. The starting value -1 makes the
        // first open always reset.
        if (LastViewInMission != mission.ID)
        {
            LastViewInMission = mission.ID;
            ViewCounter = 0;
        }
        ViewCounter++;

        mainQuestText.text = mission.Name;
        FillJurnal();
        FillQuests(mission.quests);
        FillCollections(Singleton<CommonData>.inst.collections);
        gameObject.SetActive(true);
        // Sends the mission ID and the open count as strings.
        Spy.Inform(Spy.Act.LookDiary, new[] { mission.ID.ToString(), ViewCounter.ToString() });
        Efir.Broadcast("PanelOpened", this);
    }


    private static int LastViewInMission = -1;
    private static int ViewCounter = 0;
}

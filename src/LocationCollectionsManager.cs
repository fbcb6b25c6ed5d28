/*
 * Tracks which collection items the player has collected and applies that record to the shared
 * collection data in CommonData. On login two coroutines start. The first waits for a user key,
 * calls GetTpuActions and waits for TpuActions_text, then rebuilds SavedState from action ids that
 * begin with the item-collect act name. The second waits on SavedState_ready, recounts every
 * collection item from SavedState, and restores the selected group by name from PlayerPrefs. On
 * logout or quit the selected group name is written back, and group levels are derived from how
 * many items of each level are full.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using UnityEngine;

public class LocationCollectionsManager : Singleton<LocationCollectionsManager>
{
    /// <summary>
    /// Rebuilt from the server action list at each login. The lookup methods return the first
    /// matching entry.
    /// </summary>
    public List<CollectionItemStateModel> SavedState = new List<CollectionItemStateModel>();

    /// <summary>
    /// Restored by LoadCommonDatacollections, which substitutes an empty group when no saved name
    /// matches, so after loading this is never null.
    /// </summary>
    public CollectionGroup selectedCollectionGroup;
    /// <summary>
    /// False while LoadCollectionStateS is rebuilding SavedState; LoadCommonDatacollections waits
    /// for it to become true before counting items.
    /// </summary>
    private bool SavedState_ready;

    /// <summary>
    /// Scans levels 1 to 99 in order and stops at the first level that has no items; every level
    /// whose items are all full sets the result to that level plus one. Example: level 1 full,
    /// level 2 not, level 3 full, no level 4 gives 2, then 2, then 4, so 4 is returned; an empty
    /// group returns 1.
    /// </summary>
    public int getCollectionGroupLevel(CollectionGroup group)
    {
        int level = 1;

        for (int i = 1; i < 100; i++)
        {
            IEnumerable<CollectionItem> items = group.items.Where((p) => p.level == i);
            // A level with no items ends the scan, so levels after a gap are never looked at.
            if(items==null || items.Count() == 0)
            {
                break;
            }

            // Full means count equals maxCount exactly; a count above maxCount does not qualify.
            if(items.All((p) => p.count == p.maxCount))
            {
                level = i + 1;
            }
        }
        return level;
    }

    /// <summary>
    /// Relies on selectedCollectionGroup, which is only set once LoadCommonDatacollections has run.
    /// </summary>
    public int GetSelectedCollectionLevel()
    {
        return getCollectionGroupLevel(selectedCollectionGroup);
    }

    /// <summary>
    /// Returns the first entry with this id, or null when there is none.
    /// </summary>
    public CollectionItemStateModel GetItemState(int id)
    {
        return SavedState.Find((p) => p.id == id);
    }
    /// <summary>
    /// Same as the id lookup but matches on name; the first match wins.
    /// </summary>
    public CollectionItemStateModel GetItemState(string name)
    {
        return SavedState.Find((p) => p.name == name);
    }

    /// <summary>
    /// Replaces the first entry with the same id by appending the new one. When no entry matches,
    /// List.Remove(null) just returns false, so the state is only added.
    /// </summary>
    public void SetItemState(CollectionItemStateModel state)
    {
        CollectionItemStateModel existing = SavedState.Find((p) => p.id == state.id);
        if(SavedState != null)
        {
            SavedState.Remove(existing);
        }
        SavedState.Add(state);
    }

    /// <summary>
    /// Returns false at the first item below maxCount in any group; returns true when no such item
    /// exists, including when there are no groups.
    /// </summary>
    public bool IsCollectionFull()
    {
        foreach (CollectionGroup group in Singleton<CommonData>.inst.collections)
        {
            foreach (CollectionItem item in group.items)
            {
                if(item.count < item.maxCount)
                {
                    return false;
                }
            }
        }
        return true;
    }

    #region server communication

    /// <summary>
    /// The shape JsonReader fills from the actions text; only items and each aid are read below.
    /// </summary>
    private class RestActionItem
    {
        public string aid;
    }

    private class RestActionGet
    {
        public string body;
        public RestActionItem[] items;
    }

    /// <summary>
    /// The state loader is subscribed before the collections loader, and the collections loader
    /// waits on SavedState_ready in any case.
    /// </summary>
    public void Start()
    {
        Singleton<AuthorizationController>.inst.OnLoggedIn += LoadCollectionStateAsync;
        Singleton<AuthorizationController>.inst.OnLoggedIn += LoadCommonDataCollectionsAsync;
        Singleton<AuthorizationController>.inst.OnLogout += SaveCommonDataCollections;
        Singleton<AuthorizationController>.inst.OnLogout += SaveCollectionState;
    }
    public void OnApplicationQuit()
    {
        SaveCommonDataCollections();
        SaveCollectionState();
    }

    void LoadCollectionStateAsync()
    {
        // Reset before starting the coroutine so the collections coroutine started by the next
        // login handler waits for the fresh state and not the previous session's.
        SavedState_ready = false;
        StartCoroutine(LoadCollectionStateS());
    }

    /// <summary>
    /// Example: with start being ActName followed by ":", an aid of the form ActName:Gem:7 splits
    /// into three parts and adds an entry with name Gem, id 7 and collected true.
    /// </summary>
    private IEnumerator LoadCollectionStateS()
    {
        // wait for authorization complite
        while(Singleton<AuthorizationController>.inst.UserKey.Length == 0)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();

        // load tpu actions
        Singleton<AuthorizationController>.inst.GetTpuActions(0);
        while(Singleton<AuthorizationController>.inst.TpuActions_text == null)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();

        // Cleared even when the download fails, so no state from an earlier login survives.
        SavedState.Clear();
        string actions = Singleton<AuthorizationController>.inst.TpuActions_text;
        if (actions != null && actions != string.Empty)
        {
            Debug.Log("LocationCollectionManager: Collection State\tdownloaded from server");
            RestActionGet parsed = JsonReader.Deserialize<RestActionGet>(actions);
            string report = string.Empty;
            if (parsed.items != null)
            {
                report = "\tAction [" + parsed.items.Length + "]:\r\n";
                string start = Spy.Act.ItemCollect.ActName + ":";
                foreach (var action in parsed.items)
                {
                    report += action.aid;
                    if(action.aid.StartsWith(start))
                    {
                        string[] parts = action.aid.Split(':');
                        // Ids with fewer than three parts are skipped without adding state.
                        if(parts.Length < 3)
                            continue;
                        
                        SavedState.Add(new CollectionItemStateModel() { id = int.Parse(parts[2]), name = parts[1], collected = true });

                        report += " <------ collected";
                    }

                    report += "\r\n";
                }
            }
            else
                Debug.LogWarning("LocationCollectionManager: Can't parse actions from server");

            Debug.Log(report);
        }
        else
            Debug.LogWarning("LocationCollectionManager: Can't download actions from server");

        // Set on every path, so collection loading still goes ahead, with an empty state if the
        // download or parse failed.
        SavedState_ready = true;
    }

    /// <summary>
    /// Only flushes PlayerPrefs; the collected state itself is rebuilt from the server on the next
    /// load.
    /// </summary>
    private void SaveCollectionState()
    {
        PlayerPrefs.Save();
        Debug.Log("LocationCollectionManager: Collection Saved");
    }

    /// <summary>
    /// Copies data by name from source into the matching CommonData items; items with no match in
    /// source keep their values.
    /// </summary>
    void FillCollectionDataBy(CollectionItem[] source)
    {
        foreach (var group in Singleton<CommonData>.inst.collections)
        {
            foreach (var target in group.items)
            {
                CollectionItem sourceItem = source.FirstOrDefault((p) => p.name == target.name);

                if (sourceItem != null)
                {
                    target.FillBy(sourceItem);
                }
            }
        }
    }

    /// <summary>
    /// Every count is zeroed first and then incremented once per state entry, in every group that
    /// holds an item with that name. Example: two entries named Gem give a count of 2 on Gem in
    /// each group that contains it.
    /// </summary>
    private void FillCollectionDataBy(List<CollectionItemStateModel> collected)
    {
        // обнуляем счетчики коллекций
        foreach (var group in Singleton<CommonData>.inst.collections)
        {
            foreach (var target in group.items)
            {
                target.count = 0;
            }
        }

        foreach (var taked in collected)
        {
            foreach (var group in Singleton<CommonData>.inst.collections)
            {
                CollectionItem item = group.items.Find((p) => p.name == taked.name);
                if(item != null)
                {
                    item.count++;
                }
            }
        }
    }

    public void LoadCommonDataCollectionsAsync()
    {
        StartCoroutine(LoadCommonDatacollections());
    }

    /// <summary>
    /// Waits for SavedState_ready and then one more frame before counting.
    /// </summary>
    private IEnumerator LoadCommonDatacollections()
    {
        while(!SavedState_ready)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();

        FillCollectionDataBy(SavedState);

        // The key carries the user key, so each user keeps a separate selection; the value is the
        // JSON string written by SaveCommonDataCollections.
        string groupNameJson = PlayerPrefs.GetString("selectedCollectionGroup" + Singleton<AuthorizationController>.inst.UserKey);

        selectedCollectionGroup = Singleton<CommonData>.inst.collections.Find((x) => x.name == JsonReader.Deserialize<string>(groupNameJson));
        if (selectedCollectionGroup == null)
        {
            // An empty placeholder group, so level queries still work: with no level-1 items, its
            // level comes out as 1.
            this.selectedCollectionGroup = new CollectionGroup();
            selectedCollectionGroup.items = new List<CollectionItem>();
        }

        Debug.Log("LoadCommonDataCollections ");
    }

    public void SaveCommonDataCollections()
    {
        // The name is stored as a JSON-encoded string, matching the Deserialize<string> call used
        // when loading.
        string groupNameJson = JsonWriter.Serialize(selectedCollectionGroup != null ? selectedCollectionGroup.name : string.Empty);

        PlayerPrefs.SetString("selectedCollectionGroup" + Singleton<AuthorizationController>.inst.UserKey, groupNameJson);

        PlayerPrefs.Save();
        Debug.Log("SaveCommonDataCollections ");
    }

    #endregion

}

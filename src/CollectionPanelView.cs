/*
 * Lists every collection group from CommonData in a vertical scroll. Show rebuilds the list from
 * scratch. Hide runs the pending close callback. Group views share one ToggleGroup, so only one
 * group can be on. The group the location manager has marked as selected starts switched on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class CollectionPanelView : Singleton<CollectionPanelView>
{
    public ScrollRect scrollRect;
    public GameObject collectionGroupPrefab;
    public GameObject collectionPanel;
    public System.Action onClose;
    public GameObject BlackOut;
    public List<CollectionGroupView> groups = new List<CollectionGroupView>();

    public void Fill()
    {
        // The ToggleGroup is added to this object the first time and reused after that.
        var groupToggle = transform.GetOrAddComponent<ToggleGroup>();
        foreach (CollectionGroup group in Singleton<CommonData>.inst.collections)
        {
            var groupView = Object.Instantiate(collectionGroupPrefab).GetComponent<CollectionGroupView>();
            groupView.SetParent(scrollRect.content);
            groupView.Fill(group);
            groupView.toggle.group = groupToggle;
            if (Singleton<LocationCollectionsManager>.inst.selectedCollectionGroup == group)
                groupView.toggle.isOn = true;
            groups.Add(groupView);
        }
    }

    private void Clear()
    {
        foreach (var group in groups)
        {
            Destroy(group.gameObject);
        }
        groups.Clear();
    }

    public void Show()
    {
        collectionPanel.SetActive(true);
        // Clearing before filling keeps repeated opens from stacking duplicate group views.
        Clear();
        Fill();
        // Resets the vertical scroll position to the value 1.
        scrollRect.verticalScrollbar.value = 1;
        Efir.Broadcast("PanelOpened", this);
    }

    public void Hide()
    {
        collectionPanel.SetActive(false);
        if (onClose != null)
            onClose();
        // The callback fires at most once; callers must set it again before each Hide.
        onClose = null;
    }
}

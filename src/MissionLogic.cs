/*
 * Serializable mission settings plus detector setup. InitDetector instantiates DetectorPrefab and
 * places it under the mission UI as its first child, at unit scale. It then finds the Detector
 * inside it and hides it.
 */
using UnityEngine;
using System;

[Serializable]
public class MissionLogic
{
    [TextArea(8, 8)]
    public string MissionStartText;
    public GameObject AdditionalSlotItemPrefab;
    public GameObject DetectorPrefab;
    private Detector _detector;

    public Detector Detector
    {
        get
        {
            return _detector;
        }
    }

    public void InitDetector()
    {
        var go =
            MonoBehaviour.Instantiate(DetectorPrefab);
        go.transform.position = Grid.UI.MissionUI.transform.position;
        go.transform.parent = Grid.UI.MissionUI.transform;
        go.transform.localScale = Vector3.one;
        // In a UI hierarchy the first sibling is drawn first, so the other mission UI elements
        // render over it.
        go.transform.SetAsFirstSibling();
        // Searches child objects too; SetState(false) then deactivates the GameObject that holds
        // the Detector.
        _detector = go.GetComponentInChildren<Detector>();
        _detector.SetState(false);
    }
}

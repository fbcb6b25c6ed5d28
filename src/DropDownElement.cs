/*
 * List entry for one Report: clicking it clears and refills the parent MapCaseEars with that
 * report, then closes the list that holds the entry.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class DropDownElement : MonoBehaviour
{
    [HideInInspector]
    public Report CurrentReport;
    public UnityEngine.UI.Text Name;

    public void SetCurrentReport(Report rep)
    {
        CurrentReport = rep;
        Name.text = CurrentReport.Name;
    }

    public void Click()
    {
        GetComponentInParent<MapCaseEars>().ClearAnswers();
        GetComponentInParent<MapCaseEars>().Fill(CurrentReport);
        transform.parent.gameObject.SetActive(false);
    }
}

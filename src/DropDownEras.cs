/*
 * Era entry in the MapCase dropdown: clicking it prepares the Report's questions, clears the old
 * question entries, labels the chosen era, lists its questions and closes the dropdown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

public class DropDownEras : MonoBehaviour
{
    [HideInInspector]
    public List<Question> ErasCashed;
    public Report CurrentReport;

    public UnityEngine.UI.Text Name;
    public void SetCurrentReport(Report rep)
    {
        CurrentReport = rep;
        Name.text = CurrentReport.Name;
    }

    public void Click()
    {
        
        // Init fills QuestionRep only the first time, so repeated clicks reuse the same Question
        // objects.
        CurrentReport.Init();
        // The break limits this to the first question of the report.
        foreach (var q in CurrentReport.QuestionRep)
        { q.ClearAnswers();
            break;
        }
        CurrentReport.ClearQuestion();
        Singleton<MapCase>.inst.ChosingEraText.text = CurrentReport.Name;
        Singleton<MapCase>.inst.QuestionText.text = Singleton<MapCase>.inst.ChooseQuestionText;
        Singleton<MapCase>.inst.FillQuestions(CurrentReport);
        transform.parent.gameObject.SetActive(false);
    }
}

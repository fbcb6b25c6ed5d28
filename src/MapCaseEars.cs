/*
 * Drives an era-report map case. Start adds one drop-down entry per report. Fill(rep) builds four
 * answer variants, two from rep and two from other reports, in random order, and makes rep
 * current. SelectAnswer and DeselectAnswer keep up to two chosen variants and enable the report
 * button only at exactly two. CreateReport either marks the wrong choices or, when all of them
 * belong to the current report, clears the answers, disables the map and hides the first child.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

public class MapCaseEars : Singleton<MapCaseEars>
{
    public RectTransform DropDownMenu;
    public RectTransform AnswersArea;
    public GameObject DropDownElementPrefab;
    public GameObject AnswerVariantPrefab;
    public Text ChosingEraText;
    public Button ReportButton;
    public GameObject MapHighlight;
    public CanvasGroup MapCaseActivator;

    [SerializeField]
    public List<Report> Reports;
    /// <summary>
    /// This is the cap on selections and the exact count that enables the report button.
    /// </summary>
    private int _countOfRightAnswers = 2;
    
    [HideInInspector]
    public List<ChooseAnswer> SelectedAnswers;
    [HideInInspector]
    public Report CurrentReport;

    /// <summary>
    /// Holds answers from all non-current reports and is refilled on each Fill; Fill draws its
    /// wrong variants from it.
    /// </summary>
    private List<Answer> _fullAnswers = new List<Answer>();

    void Start()
    {        
        foreach(var report in Reports)
        {
            GameObject element = Instantiate(DropDownElementPrefab);
            element.transform.parent = DropDownMenu;
            element.transform.localScale = Vector3.one;
            element.GetComponent<DropDownElement>().SetCurrentReport(report);
        }
    }

    /// <summary>
    /// The map counts as enabled while its CanvasGroup blocks raycasts, which is the flag
    /// SetEnableMap toggles.
    /// </summary>
    public bool IsEnabled()
    {
        return MapCaseActivator.blocksRaycasts;
    }

    public void SetEnableMap(bool value)
    {
        if(value == true)
        {
            MapHighlight.SetActive(true);
            MapCaseActivator.blocksRaycasts = true;
        }
        else
        {
            MapHighlight.SetActive(false);
            MapCaseActivator.blocksRaycasts = false;
        }
    }
    
    /// <summary>
    /// Needs at least two answers in rep and two across the other reports; with an empty list,
    /// Random.Range(0, 0) gives 0 and indexing throws. Old variant objects are destroyed before new
    /// ones are created, and only rep's copy loses its drawn entries.
    /// </summary>
    public void Fill(Report rep)
    {
        Debug.Log(rep.Answers.Count);
        _fullAnswers.Clear();
        foreach (var report in Reports)
        {
            if (report != rep)
                _fullAnswers.InsertRange(0, report.Answers);
        }

        for (int i = 0; i < AnswersArea.childCount; i++)
            Destroy(AnswersArea.GetChild(i).gameObject);
       Report current_report = new Report();
        current_report.Answers.InsertRange(0, rep.Answers);
       List<Answer> variants = new List<Answer>();
        Debug.Log(variants.Count);
        for (int i = 0; i < 2; i++)
        {
            int index = UnityEngine.Random.Range(0, current_report.Answers.Count);
            Answer answer = current_report.Answers[index];
            variants.Insert(0, answer);
            current_report.Answers.Remove(answer);
        }
        for (int i = 0; i < 2; i++)
        {
            int index = UnityEngine.Random.Range(0, _fullAnswers.Count);
            Answer answer = _fullAnswers[index];
            variants.Insert(0, answer);
            _fullAnswers.Remove(answer);
        }
        // variants holds exactly four answers here, and each is removed once drawn, so each
        // appears on exactly one new variant object.
        for (int i = 0; i < 4; i++)
        {
            int index = UnityEngine.Random.Range(0, variants.Count);
            Answer answer = variants[index];
            GameObject variant = Instantiate(AnswerVariantPrefab);
            variant.transform.parent = AnswersArea;
            variant.GetComponentInChildren<Text>().text = answer.Name;
            variant.GetComponent<ChooseAnswer>().CurrentAnswer = answer;
            variants.Remove(answer);
        }
        CurrentReport = rep;
        ChosingEraText.text = rep.Name;
    }

    /// <summary>
    /// Refuses a selection once two are held and returns false. For example, adding a second choice
    /// brings the count to 2, enables the button and returns true; a third call then returns false
    /// with nothing changed.
    /// </summary>
    public bool SelectAnswer(ChooseAnswer ans)
    {
        if (SelectedAnswers.Count < _countOfRightAnswers)
        {
            SelectedAnswers.Add(ans);
            if(SelectedAnswers.Count == _countOfRightAnswers)
            {
                ReportButton.interactable = true;
            } else
            {
                ReportButton.interactable = false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns false when ans was not selected. SelectAnswer caps selections at two, so the count
    /// after a removal is below two and the button ends up disabled.
    /// </summary>
    public bool DeselectAnswer(ChooseAnswer ans)
    {
        ChooseAnswer answer = SelectedAnswers.Find(x => x == ans);
        if (answer != null)
        {
            SelectedAnswers.Remove(answer);
            if (SelectedAnswers.Count == _countOfRightAnswers)
            {
                ReportButton.interactable = true;
            }
            else
            {
                ReportButton.interactable = false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// On failure, only the selected answers outside the current report get Incorrect, so right
    /// picks stay unmarked.
    /// </summary>
    public void CreateReport()
    {
        if (!Correct())
        {
            foreach (var a in SelectedAnswers)
            {
                if (CurrentReport.Answers.Contains(a.CurrentAnswer) == false)
                    a.Incorrect();
            }
        } else
        {
            ClearAnswers();
            SetEnableMap(false);
            transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Checks membership only, so an empty selection returns true. The count of two is enforced
    /// through the report button in SelectAnswer and DeselectAnswer.
    /// </summary>
    bool Correct()
    {
        foreach(var a in SelectedAnswers)
        {
            if (CurrentReport.Answers.Contains(a.CurrentAnswer) == false)
                return false;
        }
        
        return true;
    }

    /// <summary>
    /// The two selected answers are copied into locals before Choose is called on each. This means
    /// the loop over SelectedAnswers has finished before any change Choose might make to that list.
    /// After that, the variants are destroyed, CurrentReport becomes null and the selection is
    /// emptied.
    /// </summary>
    public void ClearAnswers()
    {
        if(SelectedAnswers.Count == 2)
        {
            ChooseAnswer current = null;
            ChooseAnswer not_current = null;
            foreach (var a in SelectedAnswers)
            {
                if (current == null)
                    current = a;
                else
                    not_current = a;
            }

            current.Choose();
            not_current.Choose();
        }
        for(int i = 0; i < AnswersArea.childCount; i++)
        {
            Destroy(AnswersArea.GetChild(i).gameObject);
        }
        CurrentReport = null;
        SelectedAnswers.Clear();
    }
}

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
    private int _countOfRightAnswers = 2;
    
    [HideInInspector]
    public List<ChooseAnswer> SelectedAnswers;
    [HideInInspector]
    public Report CurrentReport;

    private List<Answer> _fullAnswers = new List<Answer>();

    void Start()
    {        
        foreach(var a in Reports)
        {
            GameObject temp = Instantiate(DropDownElementPrefab);
            temp.transform.parent = DropDownMenu;
            temp.transform.localScale = Vector3.one;
            temp.GetComponent<DropDownElement>().SetCurrentReport(a);
        }
    }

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
    
    public void Fill(Report rep)
    {
        Debug.Log(rep.Answers.Count);
        _fullAnswers.Clear();
        foreach (var a in Reports)
        {
            if (a != rep)
                _fullAnswers.InsertRange(0, a.Answers);
        }

        for (int i = 0; i < AnswersArea.childCount; i++)
            Destroy(AnswersArea.GetChild(i).gameObject);
       Report current_report = new Report();
        current_report.Answers.InsertRange(0, rep.Answers);
       List<Answer> temporary = new List<Answer>();
        Debug.Log(temporary.Count);
        for (int i = 0; i < 2; i++)
        {
            int day = UnityEngine.Random.Range(0, current_report.Answers.Count);
            Answer temp_ans = current_report.Answers[day];
            temporary.Insert(0, temp_ans);
            current_report.Answers.Remove(temp_ans);
        }
        for (int i = 0; i < 2; i++)
        {
            int day = UnityEngine.Random.Range(0, _fullAnswers.Count);
            Answer temp_ans = _fullAnswers[day];
            temporary.Insert(0, temp_ans);
            _fullAnswers.Remove(temp_ans);
        }
        for (int i = 0; i < 4; i++)
        {
            int rand_day = UnityEngine.Random.Range(0, temporary.Count);
            Answer rand_ans = temporary[rand_day];
            GameObject temp_ans_ins = Instantiate(AnswerVariantPrefab);
            temp_ans_ins.transform.parent = AnswersArea;
            temp_ans_ins.GetComponentInChildren<Text>().text = rand_ans.Name;
            temp_ans_ins.GetComponent<ChooseAnswer>().CurrentAnswer = rand_ans;
            temporary.Remove(rand_ans);
        }
        CurrentReport = rep;
        ChosingEraText.text = rep.Name;
    }

    public bool SelectAnswer(ChooseAnswer ans)
    {
        if (SelectedAnswers.Count < _countOfRightAnswers)
        {
            SelectedAnswers.Add(ans);
            if(SelectedAnswers.Count == 2)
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

    public bool DeselectAnswer(ChooseAnswer ans)
    {
        ChooseAnswer answer = SelectedAnswers.Find(x => x == ans);
        if (answer != null)
        {
            SelectedAnswers.Remove(answer);
            if (SelectedAnswers.Count == 2)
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

    bool Correct()
    {
        foreach(var a in SelectedAnswers)
        {
            if (CurrentReport.Answers.Contains(a.CurrentAnswer) == false)
                return false;
        }
        
        return true;
    }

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

/*
 * Central controller of the map-case quiz UI, reached through Singleton<MapCase>.inst. It lists
 * eras, then the chosen era's questions, and holds the answer variant objects. It counts
 * selections against the current question's limit, so the report button is enabled only when
 * exactly that many answers are picked. CreateReport logs the picked answers, then either marks a
 * wrong answer or resets the panel for the next report.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Assertions;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Xml.Linq;

public class MapCase : Singleton<MapCase>
{
    public RectTransform DropDownMenu;
    public RectTransform DropDownQuestion;
    public RectTransform AnswersArea;
    public RectTransform QuestionAreaDropDown;
    public GameObject DropDownErasPrefab;
    public GameObject DropDownQuestionPrefab;
    public GameObject AnswerVariantPrefab;
    public Text QuestionText;
    public Text ChosingEraText;
    public Toggle QuestionCheckmark;
    public Button ReportButton;
    public GameObject MapHighlight;
    public CanvasGroup  MapCaseActivator;


    /// <summary>
    /// The era whose questions are listed; set to null after a correct report.
    /// </summary>
    [HideInInspector]
    public Report CurrentReport;

    /// <summary>
    /// The dropdown entry of the question on screen; SelectAnswer, DeselectAnswer, CreateReport and
    /// Check all read it, so it must be set before any answer is clicked.
    /// </summary>
    [HideInInspector]
    public DropDownQuestion CurrentQuestion;


    /// <summary>
    /// Answer option objects reused by every question; DropDownQuestion caches by their index.
    /// </summary>
    public List<GameObject> Variants =new List<GameObject>();

    public string ChooseQuestionText = "Выберите вопрос";



    [SerializeField]
    public List<Report> Eras;

    void Start()
    {
        

        foreach (var r in Eras)
        {
            var obj = Instantiate(DropDownErasPrefab);
            obj.transform.SetParent(DropDownMenu,false);
            obj.transform.localScale = Vector3.one;
            obj.GetComponent<DropDownEras>().SetCurrentReport(r);
        }


    }

    /// <summary>
    /// Whether the map case takes input is read from its CanvasGroup's raycast blocking.
    /// </summary>
    public bool IsEnabled()
    {
        return MapCaseActivator.blocksRaycasts;
    }

    public void SetEnableMap(bool value)
    {
        if(value)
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
    /// Each call adds four more variants, so calling it twice leaves eight in Variants.
    /// </summary>
    public List<GameObject> Objects()
    {
        
        for (int i=0;i<4;i++)
        {
            var variant = Instantiate(Singleton<MapCase>.inst.AnswerVariantPrefab);
            variant.transform.parent = (Singleton<MapCase>.inst.AnswersArea);
            variant.transform.localScale=Vector3.one;
            
            ChooseAnswer ans = new ChooseAnswer();
           
            Variants.Add(variant);
        }

        return Variants;
    }

    public void FillQuestions(Report r)
    {
        CurrentReport = r;
        foreach (var a in r.QuestionRep)
        {
            var obj = Instantiate(DropDownQuestionPrefab);
            obj.transform.parent = DropDownQuestion;
            obj.transform.localScale = Vector3.one;
            obj.GetComponent<DropDownQuestion>().CurrentQuestion = a;
            obj.GetComponent<DropDownQuestion>().SetCurrentQuestion(a); 


        }
    }

    public bool SelectAnswer(ChooseAnswer ans)
    {
        Debug.Log("count of selected: "+CurrentQuestion.CurrentQuestion.SelectedAnswers.Count + "allowed:" + CurrentQuestion.CurrentQuestion.CountOfSelectedAnswer);
        // Example with a limit of 2: the first pick makes the count 1 and keeps the button off,
        // and the second makes it 2 and turns it on. A third is refused and returns false, which
        // makes ChooseAnswer drop that selection.
        if (CurrentQuestion.CurrentQuestion.SelectedAnswers.Count < CurrentQuestion.CurrentQuestion.CountOfSelectedAnswer)
        {
            CurrentQuestion.CurrentQuestion.SelectedAnswers.Add(ans);
            if (CurrentQuestion.CurrentQuestion.SelectedAnswers.Count == CurrentQuestion.CurrentQuestion.CountOfSelectedAnswer)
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

    public bool DeselectAnswer(ChooseAnswer ans)
    {
        // Returns false when the option was not counted, e.g. after a refused selection; the
        // button state is then left unchanged.
        var answ = CurrentQuestion.CurrentQuestion.SelectedAnswers.Find(x => x == ans);
        if (answ != null)
        {
            CurrentQuestion.CurrentQuestion.SelectedAnswers.Remove(answ);

            // Removing one leaves the count below the limit when the limit had been respected, so
            // this normally turns the button off.
            if (CurrentQuestion.CurrentQuestion.SelectedAnswers.Count == CurrentQuestion.CurrentQuestion.CountOfSelectedAnswer)
            {
                ReportButton.interactable = true;
            }
            else
            {
                ReportButton.interactable = false;
            }



            return true;
        }
        else
        {
            return false;
        }
    }

    public void CreateReport()
    {
        // Answer names are joined with no separator and passed to Spy.Inform together with the
        // report name.
        var answers = string.Empty;
        foreach (var a in CurrentQuestion.CurrentQuestion.SelectedAnswers)
        {
            answers += a.CurrentAnswer.Name;
        }
        Spy.Inform(Spy.Act.Report, new[] { CurrentReport.Name, answers });

        if (!CurrentQuestion.CurrentQuestion.Correct())
        {
            CurrentQuestion.CurrentQuestion.Incorrect();
        }
        else
        {

            // Everything that reads CurrentQuestion runs before it is set to null below.
            CurrentReport.ClearQuestion();

            CurrentQuestion.CurrentQuestion.ClearAnswers();
            QuestionText.text = ChooseQuestionText;
            QuestionCheckmark.isOn = false;

            CurrentReport = null;
            CurrentQuestion = null;

            SetEnableMap(false);

            // Hides this object's first child while this component stays active.
            transform.GetChild(0).gameObject.SetActive(false);
        }

    }


    public void Check()
    {
       
        // Incorrect is called before the check whatever the result; the checkmark is ticked only
        // when the selection is correct.
        CurrentQuestion.CurrentQuestion.Incorrect();

        if (CurrentQuestion.CurrentQuestion.Correct())
        {
            
            CurrentQuestion.SetTogle(true);
        }
    }

   
}

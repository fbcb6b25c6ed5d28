using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

[System.Serializable]
public class CommonQuestion:Question
{
    public string Era;

    [HideInInspector]
    public List<ChooseAnswer> QuestionCashedc = new List<ChooseAnswer>();

    public override bool Correct()
    {
        foreach (var a in SelectedAnswers)
        {
            if (Singleton<MapCase>.inst.CurrentReport.Answers.Contains(a.CurrentAnswer) == false)
                return false;
        }
        
        if (SelectedAnswers.Count == 0 || SelectedAnswers.Count < CountOfSelectedAnswer)
            return false;

        return true;
    }

    public override void Incorrect()
    {
        foreach (var a in SelectedAnswers)
        {
            if (Singleton<MapCase>.inst.CurrentReport.Answers.Contains(a.CurrentAnswer) == false)
                a.Incorrect();
        }
    }

    public override void Create()
    {
        Report rep = Singleton<MapCase>.inst.CurrentReport;
        foreach (var a in Singleton<MapCase>.inst.Eras)
        {
            if(a != rep)
                _fullAnswers.InsertRange(0, a.Answers);
        }

        Report current_report = new Report();
        current_report.Answers.InsertRange(0, rep.Answers);
        List<Answer> temporary = new List<Answer>();

        for (int i = 0; i < 2; i++)
        {
            int day = UnityEngine.Random.Range(0, current_report.Answers.Count);
            Answer temp_ans = current_report.Answers[day];
            temporary.Insert(0, temp_ans);
            current_report.Answers.Remove(temp_ans);
        }
        Debug.Log(_fullAnswers.Count);
        for (int i = 0; i < 2; i++)
        {
            int day = UnityEngine.Random.Range(0, _fullAnswers.Count);
            Answer temp_ans = _fullAnswers[day];
            temporary.Insert(0, temp_ans);
            _fullAnswers.Remove(temp_ans);
        }

        foreach (var a in Singleton<MapCase>.inst.Variants)
        {
            int rand_day = UnityEngine.Random.Range(0, temporary.Count);
            Answer rand_ans = temporary[rand_day];
            a.GetComponentInChildren<Text>().text = rand_ans.Name;
            a.GetComponent<ChooseAnswer>().CurrentAnswer = rand_ans;
            temporary.Remove(rand_ans);
        }
    }

    public override void Fill()
    {
        _fullAnswers.Clear();
        if (Singleton<MapCase>.inst.Variants.Count == 0)
        {
            ClearAnswers();
            Singleton<MapCase>.inst.Objects();
        }
    }
}

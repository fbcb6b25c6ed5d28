/*
 * Runs a question whose right answers are the answers of the report held in MapCase.CurrentReport.
 * Fill clears the static answer pool and, when MapCase has no variant objects yet, clears old
 * answers and asks MapCase for new objects. Create then fills the pool from the other eras, draws
 * two right answers and two from that pool, and deals them at random onto MapCase's variant
 * objects. Correct and Incorrect compare the selected answers with the current report. Create
 * appends to the shared pool, so Fill is expected to run before it.
 */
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

    /// <summary>
    /// Returns false as soon as any selected answer is not in the current report, and also when
    /// nothing is selected or fewer than CountOfSelectedAnswer are. For example, with
    /// CountOfSelectedAnswer at 2, one right answer alone still gives false.
    /// </summary>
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

    /// <summary>
    /// The pool gathers answers from every era except the current report. The right answers are
    /// copied into a throwaway Report, so removing drawn entries leaves the real report untouched.
    /// </summary>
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
        List<Answer> chosenAnswers = new List<Answer>();

        // Each drawn answer is removed from the copy, so the same entry is not drawn twice.
        // Random.Range with ints excludes its upper bound, so the index is always inside the list.
        for (int i = 0; i < 2; i++)
        {
            int index = UnityEngine.Random.Range(0, current_report.Answers.Count);
            Answer answer = current_report.Answers[index];
            chosenAnswers.Insert(0, answer);
            current_report.Answers.Remove(answer);
        }
        Debug.Log(_fullAnswers.Count);
        for (int i = 0; i < 2; i++)
        {
            int index = UnityEngine.Random.Range(0, _fullAnswers.Count);
            Answer answer = _fullAnswers[index];
            chosenAnswers.Insert(0, answer);
            _fullAnswers.Remove(answer);
        }

        // Each variant takes a random remaining chosen answer, which is then removed, so no answer
        // is dealt to two variants.
        foreach (var a in Singleton<MapCase>.inst.Variants)
        {
            int index = UnityEngine.Random.Range(0, chosenAnswers.Count);
            Answer answer = chosenAnswers[index];
            a.GetComponentInChildren<Text>().text = answer.Name;
            a.GetComponent<ChooseAnswer>().CurrentAnswer = answer;
            chosenAnswers.Remove(answer);
        }
    }

    /// <summary>
    /// Clearing the static pool first keeps answers from earlier calls out of the next Create.
    /// </summary>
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

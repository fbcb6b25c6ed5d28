/*
 * Runs a question with its own answer lists: RightAnswer holds the correct ones and Answers the
 * others. Create merges both lists in random order and deals them in sequence onto MapCase's
 * variant objects. Correct and Incorrect compare the selection with RightAnswer. Fill resets the
 * shared pool and asks MapCase for variant objects when none exist.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class SpecialQuestion:Question
{
    public List<Answer> Answers;
    public List<Answer> RightAnswer;
     
    [HideInInspector]
    public List<ChooseAnswer> QuestionCasheds = new List<ChooseAnswer>();

    /// <summary>
    /// Returns false on any selected answer outside RightAnswer, and also when the selection is
    /// empty or smaller than CountOfSelectedAnswer.
    /// </summary>
    public override bool Correct()
    {
        foreach (var a in SelectedAnswers)
        {
            if (RightAnswer.Contains(a.CurrentAnswer) == false)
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
            if (RightAnswer.Contains(a.CurrentAnswer) == false)
                a.Incorrect();
        }
    }

    /// <summary>
    /// Each answer is inserted at a random position from 0 to Count inclusive, because the integer
    /// Random.Range excludes its upper bound, so the merged list comes out shuffled. The variant at
    /// position k gets shuffledAnswers[k], so the two lists together need at least as many answers
    /// as there are variants.
    /// </summary>
    public override void Create()
    {
        List<Answer> shuffledAnswers = new List<Answer>();

        foreach (var a in Answers)
        {
            shuffledAnswers.Insert(Random.Range(0, shuffledAnswers.Count + 1), a);
        }

        foreach (var a in RightAnswer)
        {
            shuffledAnswers.Insert(Random.Range(0, shuffledAnswers.Count + 1), a);
        }

        foreach (var a in Singleton<MapCase>.inst.Variants)
        {
            var answer = shuffledAnswers[Singleton<MapCase>.inst.Variants.IndexOf(a)];
            a.GetComponentInChildren<Text>().text = answer.Name;
            a.GetComponent<ChooseAnswer>().CurrentAnswer = answer;
        }
    }

    /// <summary>
    /// Clearing the static pool keeps another question's answers from staying in it.
    /// </summary>
    public override void Fill()
    {
        _fullAnswers.Clear();
        Debug.Log("count of variants: " + Singleton<MapCase>.inst.Variants.Count);

        if (Singleton<MapCase>.inst.Variants.Count == 0)
        {
            ClearAnswers();
            Singleton<MapCase>.inst.Objects();
        }
    }
}

/*
 * Base class for map-case questions. Subclasses build the answer variants in Create and Fill,
 * judge the selection in Correct and mark mistakes in Incorrect. The helpers here work on
 * MapCase's variants and answer area. _fullAnswers is static, so every question shares one pool.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public abstract class Question {

    public string QuestionString;
    
    public int CountOfRightAnswer = 2;
    public int CountOfSelectedAnswer = 2;

    [HideInInspector]
    public List<ChooseAnswer> SelectedAnswers;

    [HideInInspector]
    public DropDownQuestion DropDownElement;

    /// <summary>
    /// Static, so every question instance shares this pool; the subclasses clear it in Fill.
    /// </summary>
    public static List<Answer> _fullAnswers = new List<Answer>();

    public virtual bool Correct()
    {
        return false;
    }

    public abstract void Create();
    public abstract void Fill();

    /// <summary>
    /// Runs only when MapCase has variants and a current question, and then unmarks every variant.
    /// </summary>
    public void DeselectAllAnswers()
    {
        if(Singleton<MapCase>.inst.Variants.Count > 0 && Singleton<MapCase>.inst.CurrentQuestion != null)
            foreach (var a in Singleton<MapCase>.inst.Variants)
            {
                a.GetComponent<ChooseAnswer>().Choosen = false;
            }
    }

    /// <summary>
    /// Destroys the objects under MapCase's answer area, empties its Variants list and drops this
    /// question's selections. Destroy waits until the end of the frame, so the children are still
    /// counted during these loops.
    /// </summary>
    public void ClearAnswers()
    {
        for (int i = 0; i < Singleton<MapCase>.inst.AnswersArea.childCount; i++)
        {
            Debug.Log("Destroy " + Singleton<MapCase>.inst.AnswersArea.GetChild(i).gameObject.name);
            Object.Destroy(Singleton<MapCase>.inst.AnswersArea.GetChild(i).gameObject);
        }
        Singleton<MapCase>.inst.Variants.Clear();
        List<GameObject> children = new List<GameObject>();
        var ansArea = Singleton<MapCase>.inst.AnswersArea;
        for (int i = 0; i < ansArea.childCount; i++)
        {
            children.Add(ansArea.GetChild(i).gameObject);
        }
        foreach (var a in children)
        {
            Object.Destroy(a);
        }
        SelectedAnswers.Clear();
        Debug.Log("cleared");
    }

    public abstract void Incorrect();
}

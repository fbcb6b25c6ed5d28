/*
 * One question entry in the MapCase dropdown that also caches, per question, which answer sat in
 * each MapCase.Variants slot and whether it was chosen. Clicking it first saves the state of the
 * question on screen. It then either builds this question fresh and caches it, or restores it from
 * the cache, and finally becomes MapCase.CurrentQuestion. The two cache lists are parallel: one
 * index holds a slot's answer and its chosen flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class DropDownQuestion : MonoBehaviour
{
    public string name;
    [HideInInspector]
    public Question CurrentQuestion;
    
    public Text Name;
    
    public Toggle Checkmark;

    public List<Answer> QuestionCashed;
    public List<bool> QuestionCashedBool;

    public void SetCurrentQuestion(Question q)
    {
        CurrentQuestion = q;
        Name.text = CurrentQuestion.QuestionString;
        name = CurrentQuestion.QuestionString;
    }

    public void Click()
    {
        CurrentQuestion.Fill();

        if (Singleton<MapCase>.inst.CurrentQuestion != null)
        {
            Singleton<MapCase>.inst.CurrentQuestion.AddCashAnswers();
        }

        // An empty cache means this question has not been shown yet, so its answers are created
        // from scratch and then recorded.
        if(QuestionCashed.Count==0)
        { CurrentQuestion.DeselectAllAnswers();
            CurrentQuestion.Create(); 
            AddCashAnswers();
        }
        else
        {
            CreateCashed();
        }
        Singleton<MapCase>.inst.QuestionCheckmark.isOn = Checkmark.isOn;
        Singleton<MapCase>.inst.QuestionText.text = CurrentQuestion.QuestionString;


        // Set last, so the AddCashAnswers call above still reaches the previously shown question.
        Singleton<MapCase>.inst.CurrentQuestion = this;
        transform.parent.gameObject.SetActive(false);
    }


    public void AddCashAnswers()
    {
        // With no variants nothing is recorded and the cache stays empty, so the next click builds
        // the question again.
        if (Singleton<MapCase>.inst.Variants.Count != 0)
        {
            // The first call appends one entry per variant; later calls overwrite by index, so the
            // cache keeps the size of the first recording.
            bool initiation = false;
            if (QuestionCashed.Count == 0)
            {
                initiation=true;
            }

            this.CurrentQuestion.SelectedAnswers.Clear();
            for (int i = 0; i < Singleton<MapCase>.inst.Variants.Count; i++)
            {
                var ans = Singleton<MapCase>.inst.Variants[i].GetComponent<ChooseAnswer>();
                if (initiation)
                {

                        QuestionCashed.Add(ans.CurrentAnswer);
                        QuestionCashedBool.Add(ans.Choosen);
                   


                }
                else
                {
                       
                        QuestionCashed[i] = ans.CurrentAnswer;
                        QuestionCashedBool[i] = ans.Choosen;
                    
                }

            }
        
           
        }
    }

    public void CreateCashed()
    {
       

        CurrentQuestion.SelectedAnswers.Clear();

        // Saves the outgoing question before this one takes over as current.
        Singleton<MapCase>.inst.CurrentQuestion.AddCashAnswers();

        

        // Becoming current first means the deselects and reselects below are counted against this
        // question's SelectedAnswers, which was just emptied.
        Singleton<MapCase>.inst.CurrentQuestion = this;
        for (var i = 0; i < Singleton<MapCase>.inst.Variants.Count; i++)
        {
            
            var ans = Singleton<MapCase>.inst.Variants[i].GetComponent<ChooseAnswer>();

            ans.Choosen = false;
        }

        
        // IndexOf returns the first match, so each answer goes back to its first position in the
        // cache; e.g. cache [A, B, C, D] with flags [false, true, false, false] relabels slot 1 as
        // B and selects it.
        foreach(var a in QuestionCashed)
        {
           
            var answerObj = Singleton<MapCase>.inst.Variants[QuestionCashed.IndexOf(a)];
            
            answerObj.GetComponentInChildren<Text>().text = a.Name;
            var chooseAnser = answerObj.GetComponent<ChooseAnswer>();
            chooseAnser.CurrentAnswer = a;
            chooseAnser.Choosen = QuestionCashedBool[QuestionCashed.IndexOf(a)];
        }
    }

    /// <summary>
    /// Keeps this entry's toggle and the MapCase question checkmark in step.
    /// </summary>
    public void SetTogle(bool value)
    {
        Checkmark.isOn = value;
        Singleton<MapCase>.inst.QuestionCheckmark.isOn = value;
    }

}

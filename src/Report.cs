/*
 * Serializable era report carrying its name, answers and two question lists. Init merges the
 * special and common questions into QuestionRep once. ClearQuestion removes the question entries
 * listed under the MapCase question dropdown area.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

[Serializable]
public class Report
{
    public string Name;

    public List<Answer> Answers = new List<Answer>(4);

    //cash container
    [HideInInspector]
    public List<Question> QuestionRep=new List<Question>();

    public List<Question> ReportCashed;

    public List<SpecialQuestion> SpecialQuestions;
    public List<CommonQuestion> CommonQuestions;

    public Report()
    {
    }

    public void Init()
    {
     
            // Filled only while empty, so special questions come first and repeated Init calls add
            // no duplicates.
            if (QuestionRep.Count == 0)
            {
                foreach (var c in SpecialQuestions)
                {
                    QuestionRep.Add(c);
                }
                foreach (var c in CommonQuestions)
                {
                    QuestionRep.Add(c);
                }

                foreach (var rep in QuestionRep)
                {

                    Debug.Log("cquestion: " + rep.QuestionString + " contains ");
                }
            }
        
            
        
        }

    public void ClearQuestion()
        {
            // Children are collected first and destroyed afterwards, so the loop walks a fixed
            // snapshot of them.
            List<GameObject> children = new List<GameObject>();
            RectTransform content = Singleton<MapCase>.inst.QuestionAreaDropDown;
            for (int i = 0; i < content.childCount; i++)
            {
                children.Add(content.GetChild(i).gameObject);
            }

            foreach (var child in children)
            {
                GameObject.Destroy(child);
            }
        }
}

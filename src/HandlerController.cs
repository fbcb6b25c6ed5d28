/*
 * Forwards a boolean to animators as a trigger named "true" or "false": Induced sends it to every
 * circle animator, and InducedInfo sends it to the info animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class HandlerController : MonoBehaviour
{
    public int Min;
    public int Max = 3000;
    public Text Text;
    public Animator[] CircleAnimators;
    public Animator Info;


    private int _current;


    public void UpdateAge(int value)
    {
      
       
    }


    public void Induced(bool value)
    {
        // With an empty CircleAnimators array, no trigger is sent.
        foreach (var a in CircleAnimators)
        {
            if (value)
            {
                a.SetTrigger("true");
            }
            else
            {
                a.SetTrigger("false");
            }
        }
    }

    public void InducedInfo(bool value)
    {
        if(value)
        {
            Info.SetTrigger("true");
        }
        else
        {
            Info.SetTrigger("false");
        }
    }
}

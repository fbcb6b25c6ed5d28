/*
 * Shows a time label and an optional name on the timeline, skipping any text field that is not
 * assigned. Induced sends a "true" or "false" trigger to every circle animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimelineInfoView : Singleton<TimelineInfoView>
{
    public Text timeText;
    public Text nameText;
    public Animator[] CircleAnimators;

    /// <summary>
    /// Текст времени
    /// </summary>
    public void SetTimeInfo(string time)
    {
        // Each text field is optional, so the view works with only one of them assigned.
        if (timeText != null)
        {
            timeText.text = time;
        }
    }

    /// <summary>
    /// Текст времени и имени
    /// </summary>
    public void SetTimeInfo(string time, string info)
    {
        if (timeText != null)
        {
            timeText.text = time;
        }
        if (nameText != null)
        {
            nameText.text = info;
        }

    }

    public void Induced(bool value)
    {
        // Every animator must define "true" and "false" trigger parameters. An unconsumed trigger
        // stays set until a transition uses it.
        foreach (Animator anim in CircleAnimators)
        {
            if (value)
            {
                anim.SetTrigger("true");
            }
            else
                anim.SetTrigger("false");
        }
    }
}

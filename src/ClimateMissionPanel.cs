/*
 * Shows an info panel by setting its animator's "Shown" bool and filling the coordinates and
 * code-name texts, and hides it by clearing that bool.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class ClimateMissionPanel : Singleton<ClimateMissionPanel>
{
    public Text Coordinates;
    public Text CodeName;
    public Animator[] AnimatorsCircles;
    public Animator infoPanelAnimator;


    public void SetInformation(string coordinates, string codeName)
    {
        infoPanelAnimator.SetBool("Shown", true);
        Coordinates.text = coordinates;
        CodeName.text = codeName;

    }

    /// <summary>
    /// Only animates the panel out; the texts keep their last values.
    /// </summary>
    public void RemoveInformation()
    {
        infoPanelAnimator.SetBool("Shown",false);
    }
}

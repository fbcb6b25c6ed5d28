/*
 * Controls a mission text panel tied to the current mission's TreeMission. Start caches the child
 * Text and hides the panel. The next and previous handlers ask TreeMission.NextMessage for the
 * text to show. ReturnToMission starts TreeMission's ShowText(false) coroutine, sets its Timer to
 * 10 and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextDisplayerController : MonoBehaviour
{
    private Text _text;

    // Use this for initialization
    void Start ()
    {
        // _text is set only here, so ChangeText and the part methods need Start to have run.
        _text = GetComponentInChildren<Text>();
        gameObject.SetActive(false);
    }
	
    public void ChangeText(string text)
    {
        _text.text = text;
    }

    public void NextPart()
    {
        _text.text = Grid.ENV.CurrentMissionEnviroment.GetComponent<TreeMission>().NextMessage(true);
    }

    public void PreviousPart()
    {
        _text.text = Grid.ENV.CurrentMissionEnviroment.GetComponent<TreeMission>().NextMessage(false);
    }

    public void ReturnToMission()
    {
        StartCoroutine(Grid.ENV.CurrentMissionEnviroment.GetComponent<TreeMission>().ShowText(false, string.Empty));
        Grid.ENV.CurrentMissionEnviroment.GetComponent<TreeMission>().Timer = 10.0f;
        gameObject.SetActive(false);
    }
}

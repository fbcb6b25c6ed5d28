/*
 * Shows one mission as a selectable button. Set caches the button's Image and Text, keeps its
 * starting sprite and shows the mission's name. SelectButton and DeSelectButton fire animator
 * triggers and swap between the selected sprite and the saved one. DisplayMission opens the
 * mission in SelectedMissionDescription.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionButton : MonoBehaviour
{
    public Sprite SelectedImage;
    public Mission Mission;
    Text _name;
    Image _img;
    Sprite _deselectedImage;

    /// <summary>
    /// Must run before SetDescription, SelectButton or DeSelectButton, because those use the fields
    /// cached here.
    /// </summary>
    public void Set(Mission mission)
    {
        _img = GetComponent<Image>();
        _deselectedImage = _img.sprite;
        _name = GetComponentInChildren<Text>();
        Mission = mission;
        SetDescription(Mission.Name);
    }

    public void SetDescription(string nameText)
    {
        _name.text = EnnobleName(nameText);
    }

    /// <summary>
    /// Puts a fixed prefix before the name and wraps the name in double quotes.
    /// </summary>
    string EnnobleName(string str)
    {
        string res = str;
        res = "Миссия " + '"' + res + '"';
        Debug.Log(res);
        return res;
    }

    public void SelectButton()
    {
        GetComponent<Animator>().SetTrigger("Selected");
        _img.sprite = SelectedImage;
    }

    public void DeSelectButton()
    {
        GetComponent<Animator>().SetTrigger("NotSelected");
        _img.sprite = _deselectedImage;
    }

    public void DisplayMission()
    {
        Singleton<SelectedMissionDescription>.inst.Show(Mission);
    }
}

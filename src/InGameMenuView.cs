/*
 * Handlers for in-game menu buttons and sliders. They set render quality from a slider, leave to
 * the main menu, open the collections panel, quit the application and fill the about text from
 * message keys.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View for in-game menu.
/// </summary>
public class InGameMenuView : MonoBehaviour
{
    #region public
    public Slider soundSlider;
    public Slider MusicSlider;
    public Slider QualitySlider;
    public Text AboutText;
    #endregion
    #region public
    public void Start()
    {
        if (QualitySlider != null)
        {
            // Slider positions map to quality indices; six quality levels give a range of 0 to 5.
            QualitySlider.maxValue = QualitySettings.names.Length - 1;
            QualitySlider.value = QualitySettings.GetQualityLevel();
        }
    }

    public void SetQualityLevel()
    {
        if (QualitySlider != null)
        {
            // The cast truncates the slider value to an integer quality index.
            MainController.SetRenderQuality((int)QualitySlider.value);
        }
    }

    public void ExitToMenu()
    {
        Singleton<MissionManager>.inst.ExitToMenu();
        gameObject.SetActive(false);
    }

    public void ShowCollections()
    {
        Singleton<CollectionPanelView>.inst.Show();
        // The menu hides itself after opening collections.
        gameObject.SetActive(false);
    }

    public void ExitGame()
    {
        Debug.Log("Exiting program ... ");
        Application.Quit();
    }

    public void About()
    {
        string line_break = "\r\n";
        // Each message key fills its own line; some are followed by a blank line.
        string                                      txt = CommonMessages.Get("GameOwner") + line_break + line_break;
        txt += CommonMessages.Get("GameClass") + line_break;
        txt += CommonMessages.Get("GameName") + line_break;
        txt += CommonMessages.Get("GameTitle") + line_break;
        txt += CommonMessages.Get("GameVersion") + line_break + line_break;
        txt += CommonMessages.Get("GameDeveloper") + line_break + line_break;
        txt += CommonMessages.Get("Sources") + line_break + line_break;
        
        AboutText.text = txt;
    }
    #endregion
}

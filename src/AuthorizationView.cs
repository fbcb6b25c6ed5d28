/*
 * Drives the login screen. The panel collects a login and password and hands them to the
 * authorization controller. It shows or hides the panel and an error overlay, and opens the
 * sign-up page in the browser.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Authorization hub.
/// </summary>
public class AuthorizationView : Singleton<AuthorizationView>
{

    public InputField loginField;
    public InputField passwordField;
    public Toggle rememberParams;
    public Button loginButton;
    public Button registerButton;
    public Image authorizationPanel;
	public Image errorPanel;
    public Text errorText;
    public bool enableAutoAuthorization = true;

    public void Login()
    {
        // Nothing is sent unless both fields have text, so an empty submit does nothing.
        if (!string.IsNullOrEmpty(loginField.text) && !string.IsNullOrEmpty(passwordField.text))
        {
            Singleton<AuthorizationController>.inst.Authorize(loginField.text, passwordField.text, rememberParams.isOn, false);
        }
    }

    void Update()
    {
        // Pressing Space writes 0 to the player-prefs key named by the controller's UserKey.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            PlayerPrefs.SetInt(Singleton<AuthorizationController>.inst.UserKey, 0);
        }
    }

    public void Register()
    {
        Application.OpenURL("https://www.learning-portal.example/auth/signup.html");
    }

	public void ShowError()
	{
		this.errorPanel.gameObject.SetActive (true);
	}

	public void CloseError()
	{
		this.errorPanel.gameObject.SetActive (false);
	}

	public void Show()
    {
        authorizationPanel.gameObject.SetActive(true);
	    errorPanel.gameObject.SetActive(false);

	    // Show expects the event system's firstSelectedGameObject to be set and to carry a
	    // Selectable.
	    EventSystem evtSystem = EventSystem.current;
        Selectable nextSelectable = evtSystem.firstSelectedGameObject.GetComponent<Selectable>();
        var inputField = nextSelectable.GetComponent<InputField>();

        if (inputField != null)
        {
            // A synthetic pointer click activates the input field for typing, so the user can type
            // at once without clicking.
            inputField.OnPointerClick(new PointerEventData(evtSystem));
        }

        evtSystem.SetSelectedGameObject(nextSelectable.gameObject, new BaseEventData(evtSystem));
    }

    public void Hide()
    {
        authorizationPanel.gameObject.SetActive(false);
    }
}

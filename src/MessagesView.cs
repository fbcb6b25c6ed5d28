/*
 * Shows short timed messages in a single panel. Every show cancels any pending hide, sets the
 * text, and schedules HideMessage after showingTime seconds. A message can be passed directly or
 * looked up by code, first in the current mission and then in CommonMessages. When another panel
 * broadcasts "PanelOpened" through Efir, the message is hidden. Every show is reported to Spy.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessagesView : Singleton<MessagesView>
{
    public Text text;
    public GameObject messagePanel;

    public float showingTime = 5f;

    public void Awake()
    {
        Efir.AddListener(OnEfir);
    }

    void OnEnable()
    {
        // Re-points the shared instance to this component whenever it is enabled, so the last
        // enabled view receives the static calls.
        if (MessagesView.instance != this)
        {
            MessagesView.instance = this;
        }
    }

    public bool OnEfir(string message, object o)
    {
        if (message == "PanelOpened")
        {
            HideMessage();
        }
        return true;
    }

    public void ShoMessage(string message, float duration)
    {
        // The duration holds for this message alone; later messages keep the usual showingTime.
        float usual = showingTime;
        showingTime = duration;
        ShoMessage(message);
        showingTime = usual;
    }

    public static void ShowMessage(string message)
    {
        inst.ShoMessage(message);
    }

    public void ShoMessage(string message)
    {
        Spy.Inform(Spy.Act.LookInfo, "unknownKey", Spy.MessagesType.message.ToString(), message);

        // Cancelling first stops the timer of an earlier message from hiding this newer one too
        // soon.
        CancelInvoke("HideMessage");
        messagePanel.SetActive(true);
        text.text = message;
        Invoke("HideMessage", showingTime);
    }

    public static void ShowMessageByCode(string code)
    {
        string message = MissionManager.inst.currentMission.GetMessage(code);

        // When neither the mission nor CommonMessages knows the code, the panel is not updated,
        // but Spy is still informed, with an empty message.
        if (message == null)
            message = CommonMessages.Get(code);

        if (message != null)
        {
            inst.CancelInvoke("HideMessage");
            inst.messagePanel.SetActive(true);
            inst.text.text = message;
           inst.Invoke("HideMessage", inst.showingTime);
        }

        Spy.Inform(Spy.Act.LookInfo, code, Spy.MessagesType.message.ToString(), message ?? string.Empty);
    }

    public static void ShowMessageByCode(string code, float duration)
    {
        float usual = inst.showingTime;
        inst.showingTime = duration;
        ShowMessageByCode(code);
        inst.showingTime = usual;
    }

    public void ShowHelpMessage(string message)
    {
        Spy.Inform(Spy.Act.LookInfo, "unknownKey", Spy.MessagesType.help.ToString(), message);

        CancelInvoke("HideMessage");
        messagePanel.SetActive(true);
        text.text = message;
        Invoke("HideMessage", showingTime);
    }

    public void ShowHelpMessage(string code, string message)
    {
        Spy.Inform(Spy.Act.LookInfo, code ?? string.Empty, Spy.MessagesType.help.ToString(), message);

        CancelInvoke("HideMessage");
        messagePanel.SetActive(true);
        text.text = message;
        Invoke("HideMessage", showingTime);
    }

    public void HideMessage()
    {
        messagePanel.SetActive(false);
    }

    /// <summary>
    /// Strips the &lt;g&gt; tags and converts &lt;t&gt; into Unity rich-text colour tags. For
    /// example, "a &lt;t&gt;b&lt;/t&gt;" becomes "a &lt;color=white&gt;b&lt;/color&gt;".
    /// </summary>
    public static string DoTags(string message)
    {
        message = message.Replace("<g>", string.Empty);
        message = message.Replace("</g>", string.Empty);
        message = message.Replace("<t>", "<color=white>");
        message = message.Replace("</t>", "</color>");
        return message;
    }
}

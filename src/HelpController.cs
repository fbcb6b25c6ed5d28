/*
 * Help for the object it sits on. While help mode is on (Helpview.HelpActivate until
 * HelpDeactivate), a left click on the object shows HelpMessage, or, when that is empty, the
 * CommonMessages text for MessageCode, as a help message in MessagesView.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HelpController : MonoBehaviour, IPointerClickHandler
{
    public string MessageCode;
    public string HelpMessage;

    Helpview helpview;
    bool helpMode;

    void OnEnable()
    {
        helpview = Singleton<Helpview>.inst;
        helpMode = helpview.HelpMode;
        helpview.HelpActivate += HelpOn;
        helpview.HelpDeactivate += HelpOff;
    }

    void OnDisable()
    {
        helpview.HelpActivate -= HelpOn;
        helpview.HelpDeactivate -= HelpOff;
    }

    void HelpOn()
    {
        helpMode = true;
    }

    void HelpOff()
    {
        helpMode = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || !helpMode)
            return;

        if (!string.IsNullOrEmpty(HelpMessage))
            MessagesView.inst.ShowHelpMessage(HelpMessage);
        else
            MessagesView.inst.ShowHelpMessage(MessageCode, CommonMessages.Get(MessageCode));
    }
}

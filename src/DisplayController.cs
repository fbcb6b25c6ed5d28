/*
 * Shows mission texts through TextDisplayView. The text for key is shown once, when the object
 * first becomes active (a location being entered, for example). A left click outside help mode
 * shows the texts for the codes in messagesQueue in turn through the TextDisplayView queue (each
 * one a second after the previous one is closed). With showAndRemoveAtStart the queue is also
 * shown at that first activation, and the component then removes itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DisplayController : MonoBehaviour, IPointerClickHandler
{
    public string key;
    public string[] messagesQueue = new string[0];
    public bool showAndRemoveAtStart;

    void Start()
    {
        if (!string.IsNullOrEmpty(key))
            TextDisplayView.ShowTextByCode(key);

        if (showAndRemoveAtStart)
        {
            ShowQueue();
            Destroy(this);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || Singleton<Helpview>.inst.HelpMode)
            return;

        ShowQueue();
    }

    void ShowQueue()
    {
        if (messagesQueue.Length == 0)
            return;

        // Mission texts take priority over CommonMessages, as in TextDisplayView.ShowTextByCode.
        string[] texts = new string[messagesQueue.Length];
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i] = MissionManager.inst.currentMission.GetMessage(messagesQueue[i]);
            if (texts[i] == null)
                texts[i] = CommonMessages.Get(messagesQueue[i]);
        }
        Singleton<TextDisplayView>.inst.ShowText(texts);
    }
}

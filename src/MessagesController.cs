/*
 * Shows the message stored under key for duration seconds, either when called directly or on a
 * left click, which is ignored in help mode or when enablePointerClik is false.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MessagesController : MonoBehaviour, IPointerClickHandler
{
	public string key;
    public bool enablePointerClik = true;
	public float duration = 5.0f;
	
	public void ShowMessage()
	{
		Debug.Log("ShowMessage " + this.gameObject);
		MessagesView.ShowMessageByCode(key, duration);
	}
	
	public void OnPointerClick(PointerEventData eventData)
	{
		if(eventData.button == PointerEventData.InputButton.Left) 
		{
            if(Singleton<Helpview>.inst.HelpMode) return;
            if (!enablePointerClik) return;
			ShowMessage();
		}
	}
}

/*
 * Shows mission text on a panel whose child objects are hidden and shown together, pages through
 * messages from the TreeMission component of the current mission environment, and hands control
 * back to it on return.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextDisplayController : MonoBehaviour {
	private Text _text;
	public Image BlackoutImage;
	
	private Transform[] _objects;
	
	void Start () 
	{
		_objects = GetComponentsInChildren<Transform>();
		_text = GetComponentInChildren<Text>();
		
		SetActiv(false);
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
		if (Grid.ENV.CurrentMissionEnviroment.GetComponent<TreeMission>() != null)
		{
			StartCoroutine(Grid.ENV.CurrentMissionEnviroment.GetComponent<TreeMission>().ShowText(false,string.Empty));
			Grid.ENV.CurrentMissionEnviroment.GetComponent<TreeMission>().Timer = 10f;
		}
		
		SetActiv(false);
	}
	
	public void SetActiv(bool value)
	{
		GetComponent<Image>().enabled = value;
		foreach (var obj in _objects) {
			// GetComponentsInChildren also returns this object's own transform, so it is skipped
			// here and only the panel's Image stands for the root.
			if (obj != transform) obj.gameObject.SetActive(value);
		}
	}
	
}

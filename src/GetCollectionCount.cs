/*
 * Shows in a sibling Text how many items in each collection are collected, refreshing about every
 * 1.1 seconds. Counts are joined by a space when Horizontal is set, or by a newline otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetCollectionCount : MonoBehaviour {

	public bool Horizontal = true;
	private string _indent;
	private string _vert = "\n";
	private string _hor = " ";
	void Start () 
	{
		if (Horizontal)
			_indent = _hor;
		else
			_indent = _vert;
	}
	private float LastTime;
	// Update is called once per frame
	void Update () 
	{
		if (!gameObject.activeSelf) {
			return;		
		}
		if (Time.time - LastTime < 1.1f) {
			return;
		}
		LastTime = Time.time;
		string text = string.Empty;
		foreach (CollectionGroup group in Singleton<CommonData>.inst.collections)
		{
			int count = 0;
			foreach(CollectionItem item in group.items)
			{
				CollectionItemStateModel stateDat = Singleton<LocationCollectionsManager>.inst.GetItemState(item.name);
				if(stateDat != null && stateDat.collected)
					count++;
			}
			text += count.ToString() +_indent;
		}
		if (text.Length > 0) {
			// Drops the single trailing separator, which is always one character: "3 0 5 " becomes
			// "3 0 5".
			text = text.Substring(0, text.Length - 1);
			
		}
		GetComponent<Text>().text = text;
	}
}

/*
 * Plays a collection sound when the button is clicked. It looks up the current collection name in
 * a map and plays the matching sound through the shared audio controller. Start builds that map
 * once from two inspector arrays that are paired by index.
 */
using UnityEngine;
using UnityEngine.UI;
using JsonFx.Json;
using System.Collections.Generic;
using UnityEngine.EventSystems;

[System.Serializable]
public class SoundsAssotiate
{
	public string[] CollectionsName;
	public string[] SoundsName;
}

public class CollectBtnSound : MonoBehaviour, IPointerClickHandler {

	public string clipName;
	[SerializeField]
	public SoundsAssotiate SoundsAssotiative = new SoundsAssotiate();
	private Dictionary<string, string> _assotiativSounds = new Dictionary<string, string>();
	void Start () {
		_assotiativSounds = new Dictionary<string, string> ();
		// Entries pair by index. A repeated collection name keeps the last sound given for it. If
		// CollectionsName is shorter than SoundsName, the loop throws.
		for (int i = 0; i < SoundsAssotiative.SoundsName.Length; i++) {
			_assotiativSounds[SoundsAssotiative.CollectionsName[i]] = SoundsAssotiative.SoundsName[i];		
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		PlayCollect();
	}

	public void PlayBoth()
	{
		PlayTake ();
		PlayCollect ();
		
	}
	
	
	public void PlayTake()
	{
		
		Singleton<AudioController>.inst.PlaySeparateSound("take_item", 0, 0);
	}
	
	public void PlayCollect()
	{
		string GroupName = Singleton<CommonData>.inst.currentCollectionName;
		// A collection with no mapped sound plays nothing.
		if (_assotiativSounds.ContainsKey (GroupName))
						Singleton<AudioController>.inst.PlaySeparateSound (_assotiativSounds [GroupName], 0, 0);
	}
	
}

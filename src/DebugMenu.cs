/*
 * A debug menu and two log views, built from the DEBUG prefab. Awake hooks HandleLog so every
 * Unity log message is appended to the LOG view. Start fills the Actions table (button title to
 * callback), clones the Line template into Panel once for each entry through FillDEBUG, subscribes
 * to Spy and to the mission end, and then hides the menu. Actions added through AddActions are
 * remembered in _missionActions, and ResetActions removes them again when a mission ends. Most
 * action methods call other singletons and write per-user PlayerPrefs keys that end with
 * AuthorizationController.UserKey.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine.UI;
using System.Linq;
using System;
using System.Text;
using JsonFx.Json;

public class DEBUG : Singleton<DEBUG> 
{
	/// <summary>
	/// Set in Start to child 0 of this object, so the prefab's first child must be the menu.
	/// </summary>
	[HideInInspector]
	public GameObject Menu;
	[HideInInspector]
	public GameObject Panel;
	/// <summary>
	/// Template row with a Button and a child Text; it stays inactive and is only cloned by
	/// FillDEBUG.
	/// </summary>
	public GameObject Line;
	[SerializeField]
	public DebugText LOG = new DebugText();
	[SerializeField]
	public DebugText LOGSPY = new DebugText();
	/// <summary>
	/// Keyed by the button title, or by the delegate's method name when no title is given; each key
	/// must be unique.
	/// </summary>
	[HideInInspector]
	public Dictionary<string, UnityEngine.Events.UnityAction> Actions = new Dictionary<string, UnityEngine.Events.UnityAction>();
	/// <summary>
	/// Clones now in Panel; FillDEBUG destroys and rebuilds all of them on every call.
	/// </summary>
	[HideInInspector]
	public List<GameObject> Lines = new List<GameObject> ();
	/// <summary>
	/// Spy.Listener feeds SpyRecive_I, which converts the act to a string and raises this event;
	/// Start subscribes SetSpyDebug to it.
	/// </summary>
	public event Action<string> SpyReciever;


	public void SpyRecive_I(Spy.Act act)
	{
		if (SpyReciever != null)
			SpyReciever (act.ToString ());
	}

	/// <summary>
	/// Starts true so that the ShowMenu call at the end of Start flips it to false and hides the
	/// menu.
	/// </summary>
	private bool _menuActive = true;
	public bool StartWithNoAudio;
    /// <summary>
    /// Holds every log message since Awake as "Type: text" lines, and the LOG text is replaced with
    /// it on each message.
    /// </summary>
    private string _output;
    private string _stack;
    
    void Awake()
    {
        Application.RegisterLogCallback(HandleLog);
    }
	// Use this for initialization
	void Start () 
	{
		SpyReciever += SetSpyDebug;
		Spy.Listener += SpyRecive_I;
		Menu = transform.GetChild (0).gameObject;
		Panel = Menu.GetComponentInChildren<VerticalLayoutGroup> ().gameObject;
		// Each entry passes false so nothing is built yet; the single FillDEBUG after the last
		// entry creates every row at once.
		AddAction (EnableMap, "Активировать отчёт", false);
		// Without a title the button shows the method name, here ResetIntro.
		AddAction (ResetIntro,false);
		AddAction (ResetCollections, "Сбросить коллекцию (устарело)", false);
		AddAction (SetCollections, false);
        AddAction(() => { Singleton<InventoryController>.inst.AddSlotsToInventory(1); }, "Добавить инструменто-место", false);
        AddAction(ResetFinishCongratulations, false);
        AddAction(PresentFinish, false);
        AddAction(LoadTEST, false);
        AddAction(DisableLoader, false);
        AddAction(DisplaySystemInfo, "Системная информация", false);
		AddAction(GetPlayerRating, "Начисленные очки (с сервера BELVOLIX)", false);
		AddAction(CollectionLevelTestOnOff, "Проверять уровень образцов (вкл/выкл)", false);
		AddAction(SaveSpyLog, "Записать Spy.log", false);
		AddAction (NewWelridexSession, "Новая сессия (всё пропадёт, перезапуск)", false);
		FillDEBUG ();
		// Removes the actions a mission added through AddActions as soon as that mission ends.
		Singleton<MissionManager>.inst.OnMissionEnd += ResetActions;
		// DisableAudioListener toggles, so this switches off a listener that starts enabled.
		if (StartWithNoAudio)
			DisableAudioListener();
		ShowMenu ();
	}

	public void SetSpyDebug(string text)
	{
		// Rebuilds the text only while the view is open; the act string itself is not used.
		if (LOGSPY.OBJECT.activeSelf)
			FillSpyDebug();
		LOGSPY.SCROLL.value = 0;
	}

	private void FillSpyDebug()
	{
		string dbg = string.Empty;
		// Shows the last 20 entries: with 25 stored, i runs from 5 to 24; with 5 stored, i starts
		// at -15, is clamped to 0, and entries 0 to 4 are shown.
		for (int i = Spy.Storage.Count - 20; i < Spy.Storage.Count; i++)
		{
			if (i < 0) i = 0;
			dbg += "\n\n" + Spy.Storage[i];
		}
		LOGSPY.TEXT.text = dbg;
	}

	public void ShowSpy()
	{
		LOGSPY.OBJECT.SetActive(!LOGSPY.OBJECT.activeSelf);
		if (LOGSPY.OBJECT.activeSelf) {
			FillSpyDebug();
		}
		else LOGSPY.TEXT.text = string.Empty;
	}
	
	void FillDEBUG()
	{
		if(Lines != null)
		{
			foreach(GameObject go in Lines)
			{
				Destroy (go);
			}
			Lines.Clear();
		}
		// The template is activated so that its clones are created active; it is deactivated again
		// at the end.
		Line.SetActive (true);
		if(Panel!= null)
		{
			foreach(KeyValuePair<string, UnityEngine.Events.UnityAction> pair in Actions)
			{
				GameObject obj = Instantiate(Line);
				obj.GetComponentInChildren<Text>().text = pair.Key;
				obj.GetComponent<Button>().onClick.AddListener(pair.Value);
				// Each clone is moved under Panel, where the VerticalLayoutGroup stacks the rows.
				obj.transform.SetParent(Panel.transform);
				Lines.Add(obj);
			}
		}
		Line.SetActive (false);
	}
	public void ResetActions()
	{
		foreach (UnityEngine.Events.UnityAction action in _missionActions)
		{
			// Removes by method name, which is the key AddAction(a, bool) used, so an action
			// registered under a title would not be removed.
			Actions.Remove (action.Method.Name);
		}
		FillDEBUG ();
	}
	public void AddAction(UnityEngine.Events.UnityAction a, bool update = true)
	{
		// Dictionary.Add throws ArgumentException on a duplicate key, so the same method cannot be
		// added twice.
		Actions.Add (a.Method.Name, a);
		if(update)
			FillDEBUG ();
	}

	public void AddAction(UnityEngine.Events.UnityAction a, string title, bool update = true)
	{
		Actions.Add (title, a);
		if(update)
			FillDEBUG ();
	}

	private List<UnityEngine.Events.UnityAction> _missionActions = new List<UnityEngine.Events.UnityAction>();
	/// <summary>
	/// Keys come from method names; each action is also recorded for ResetActions, and the rows are
	/// rebuilt once after all of them are added.
	/// </summary>
	public void AddActions(params UnityEngine.Events.UnityAction[] acts)
	{
		foreach(UnityEngine.Events.UnityAction a in acts)
		{
			AddAction(a, false);
			_missionActions.Add(a);
		}
		FillDEBUG ();
	}
	
	public void ShowMenu()
	{
		_menuActive = !_menuActive;
		Menu.SetActive (_menuActive);
	}

	public void ShowHideLog()
	{
		LOG.OBJECT.SetActive (!LOG.OBJECT.activeSelf);
	}

	private void EnableMap()
	{
		// Switches the map to the opposite of its current state.
		Singleton<MapCase>.inst.SetEnableMap (!(Singleton<MapCase>.inst.IsEnabled ()));		
	}

	void HandleLog(string logString, string stackTrace, LogType type)
	{
		_output += type + ": " + logString + "\n";
		_stack += stackTrace;
		LOG.TEXT.text = _output;
		LOG.SCROLL.value = 0;
	}

	private void ResetFinishCongratulations()
	{
		// Writes 0 under "mission_completed" plus the user key, then saves.
		PlayerPrefs.SetInt ("mission_completed"+Singleton<AuthorizationController>.inst.UserKey, 0);
		PlayerPrefs.Save();
	}

	private void PresentFinish()
	{
		Singleton<MissionFinishControler>.inst.Present ();
		ShowMenu();
	}

	private void SetCollections()
	{
        // Marks every saved location state collected and fills every item to maxCount, in memory
        // only, since PlayerPrefs is not written here.
        List<CollectionItemStateModel> states = Singleton<LocationCollectionsManager>.inst.SavedState;
        for (int i = 0; i < states.Count; i++)
        {
            states[i].collected = true;
        }
        foreach (CollectionGroup g in Singleton<CommonData>.inst.collections)
        {
            for (int x = 0; x < g.items.Count; x++)
            {
                g.items[x].count = g.items[x].maxCount;
            }
        }
    }


	private void ResetCollections ()
	{
        // Makes zero-count copies of all items, stores them as JSON under "collection_data" plus
        // the user key, and then refills the live items from those copies by name.
        List<CollectionItem> collection = new List<CollectionItem>();
        foreach (CollectionGroup group in Singleton<CommonData>.inst.collections)
        {
            foreach (CollectionItem item in group.items)
            {
                Debug.Log("start adding collecions "+ item.name);
                collection.Add(new CollectionItem() { name = item.name, count = 0, maxCount = item.maxCount });
            }
        }
        string json = JsonWriter.Serialize(collection.ToArray());
		PlayerPrefs.SetString("collection_data"+Singleton<AuthorizationController>.inst.UserKey, json);
		PlayerPrefs.Save();
		foreach(CollectionGroup group in Singleton<CommonData>.inst.collections)
		{
			foreach(CollectionItem item in group.items)
			{
				CollectionItem c = collection.First( p => p.name == item.name);
				if(c!=null)
					item.FillBy(c);
			}
		}
		// The saved state is replaced by an empty list and stored as an empty JSON array under
		// "saved_state" plus the user key.
		Singleton<LocationCollectionsManager>.inst.SavedState = new List<CollectionItemStateModel>();
		foreach (CollectionItemStateModel s in Singleton<LocationCollectionsManager>.inst.SavedState)
		{
			s.collected = false;
		}
		string savedState = JsonWriter.Serialize(Singleton<LocationCollectionsManager>.inst.SavedState.ToArray());
		PlayerPrefs.SetString("saved_state" + Singleton<AuthorizationController>.inst.UserKey, savedState);
		Singleton<LocationCollectionsManager>.inst.selectedCollectionGroup = new CollectionGroup () {
			items = new List<CollectionItem> ()		
		};
		PlayerPrefs.Save();
	}

	private void ResetIntro ()
	{
		// The key here is the bare user key, with no prefix.
		PlayerPrefs.SetInt (Singleton<AuthorizationController> .inst .UserKey, 0);
		PlayerPrefs.Save();
	}

	private void DisableAudioListener()
	{
		// Toggles the AudioListener on the AudioController's object.
		Singleton<AudioController>.inst.gameObject.GetComponent<AudioListener> ().enabled = !Singleton<AudioController>.inst.gameObject.GetComponent<AudioListener> ().enabled;
	}

	private void SetOAudio()
	{
		AudioController[] controllers = Singleton<AudioController>.inst.gameObject.GetComponentsInChildren<AudioController>();
		foreach(AudioController c in controllers)
		{
			c.SetVolume(0);
		}
	}
	
	void LoadTEST ()
	{
		StartCoroutine(loadtest());
	}

	IEnumerator loadtest()
	{
		// This object identifies the load to Loader; the same instance goes to BeginLoading on
		// each progress report and to EndLoading.
		object loadingJob = new object();
		yield return StartCoroutine(ResourceManager.inst.LoadResource("SHAR", typeof(GameObject), (float pr) => {
			Singleton<Loader>.inst.BeginLoading(loadingJob, pr);
		}));
		Instantiate(ResourceManager.GetResource ("SHAR") as GameObject);
		Debug.Log("resource SHAR loaded from network");
		Singleton<Loader>.inst.EndLoading(loadingJob);
		
		// The fade is started without waiting, while MissionPresent is awaited.
		StartCoroutine(Singleton<FadeController>.inst.Blakout(false));
		yield return StartCoroutine(Singleton<EngineClockController>.inst.MissionPresent());
	}

	private void DisableLoader()
	{
		Singleton<Loader>.inst.LoaderPanel.gameObject.SetActive (false);
	}

	private void DisplaySystemInfo()
	{
		// The log view is toggled first, and the info then reaches it through HandleLog.
		ShowHideLog ();
		UnityEngine.Debug.Log (GetSystemInfoText ());
	}
	
	public static string GetSystemInfoText()
	{
    	StringBuilder sb = new StringBuilder("SystemInfo:\r\n");
    	sb.AppendFormat("Device model: {0}\r\n", SystemInfo.deviceModel);
    	sb.AppendFormat("Graphics memory: {0} MB\r\n", SystemInfo.graphicsMemorySize);
    	sb.AppendFormat("System memory: {0} \r\n", SystemInfo.systemMemorySize);
    
    	sb.AppendLine();
    	sb.AppendFormat("Graphics device vendor: {0}\r\n", SystemInfo.graphicsDeviceVendor);
    	sb.AppendFormat("Graphics device vendor ID: {0}\r\n", SystemInfo.graphicsDeviceVendorID);
    	sb.AppendFormat("Graphics device name: {0}\r\n", SystemInfo.graphicsDeviceName);
    	sb.AppendFormat("Graphics device ID: {0}\r\n", SystemInfo.graphicsDeviceID);
    	sb.AppendFormat("Graphics device version: {0}\r\n", SystemInfo.graphicsDeviceVersion);
    	sb.AppendFormat("Graphics device type: {0}\r\n", SystemInfo.graphicsDeviceType);
    	sb.AppendFormat("Graphics device max texture size: {0}\r\n", SystemInfo.maxTextureSize);
    	return sb.ToString();
	}

	/// <summary>
	/// Static, so it can be passed as a UnityAction without an instance.
	/// </summary>
	public static void GetPlayerRating()
	{
		Singleton<AuthorizationController>.inst.LoadPlayerRating ();
	}

	public static void NewWelridexSession()
	{
		Singleton<AuthorizationController>.inst.NewWelridexSession ();
	}

	public static void CollectionLevelTestOnOff()
	{
		PickUpCollectionItemView.SkipLevelTest = !PickUpCollectionItemView.SkipLevelTest;
		// Prints True when the level check is on, which is the negation of SkipLevelTest.
		MessagesView.ShowMessage ("Проверка уровня: " + !PickUpCollectionItemView.SkipLevelTest);
	}

	public static void SaveSpyLog()
	{
		// Writes the Spy acts through Spy.SaveActs.
		Spy.SaveActs ();
	}
}

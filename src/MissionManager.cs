/*
 * Loads a mission's environment prefab, puts it under missionRoot and switches off the menu and
 * main camera; on exit it reverses this and frees the mission's resources. ShowMissionCoroutine
 * fades out, fetches the prefab through ResourceManager or else from Resources, and resets the
 * quest flags. It then starts the first location and plays MissionPresent before raising
 * OnMissionStart. ExitToMenu raises OnMissionEnd at once, while ExitToMunuCoroutine fades out and
 * tears the mission down. If OnMissionComplete has handlers, it runs them and presents the finish
 * screen; if not, it reports MissionBreak to Spy.
 */
using System;
using System.Collections;
using UnityEngine;

public class MissionManager : Singleton<MissionManager>
{
	public event Action OnMissionStart;
	public event Action OnMissionEnd;
	public event Action OnMissionComplete;

	public GameObject missionRoot;
	public GameObject mainCamera;
	public GameObject menuObject;
	GameObject _missionObject;
	public PickUpCollectionItemView pickUpCollectionItemWindow;

	[HideInInspector]
	public Mission currentMission;
	LocationManager locationManager;


	public void ShowMission(Mission mission)
	{
		// The field is cleared before unloading so it no longer holds the previous mission while
		// unused assets are released.
		currentMission = null;
		Resources.UnloadUnusedAssets();
		currentMission = mission;
		StartCoroutine(ShowMissionCoroutine(mission));
	}

	public void ShowCurrentMission()
	{
		StartCoroutine(ShowMissionCoroutine(currentMission));
	}

	IEnumerator ShowMissionCoroutine(Mission mission)
	{
		// The yield waits for the fade-out to finish before the heavy loading begins.
		yield return StartCoroutine(FadeController.inst.Blakout());

		GameObject mission_enviroment = null;

		Spy.Inform(Spy.Act.MissionStart, mission.Name, mission.timeAgo.ToString ());
		_missionObject = null;
		locationManager = null;
		mission_enviroment = null;
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		// проверяем ресурс и  загружаем полюбому
		yield return StartCoroutine (ResourceManager.inst.LoadResource ("mission" + mission.ID, typeof(GameObject), (pr) => 
			{
				// The load callback passes its progress value to Loader.
				Loader.inst.BeginLoading(mission, pr);
			}));

		// When ResourceManager has nothing, the prefab is loaded from Resources; for example, ID 4
		// gives MissionsEnviromentPrefabs/Mission4/Mission4.
		if (ResourceManager.GetResource ("mission" + mission.ID) == null) {	
			
			string path = "MissionsEnviromentPrefabs/Mission" + mission.ID + "/Mission" + mission.ID;
		Debug.Log ("ShowMissionCoroutine(): path to mission = " + path);
			mission_enviroment = GameObject.Instantiate (Resources.Load<GameObject> (path));

		} else {
			Debug.Log ("ShowMissionCoroutine(): resourseManager get resource FAILED ");
			mission_enviroment = GameObject.Instantiate (ResourceManager.GetResource ("mission" + mission.ID) as GameObject);
			Debug.Log ("ShowMissionCoroutine(): resource of mission" + mission.ID + " loaded from network");
		}
		Loader.inst.EndLoading (mission);	
		for (int q = 0; q < mission.quests.mainQuests.Count; q++) {
			// Only the first main quest starts visible, and every quest is marked not completed,
			// so replaying a mission starts fresh.
			mission.quests.mainQuests [q].visible = q == 0;
			mission.quests.mainQuests [q].compleated = false;
		}
		for (int q = 0; q < mission.quests.additionalQuests.Count; q++) {
			mission.quests.additionalQuests [q].visible = false;
			mission.quests.additionalQuests [q].compleated = false;
		}

		_missionObject = mission_enviroment;
		// Passing false keeps the prefab's local values instead of its world position.
		mission_enviroment.transform.SetParent(missionRoot.transform, false);
		missionRoot.SetActive(true);
		mission_enviroment.transform.localPosition = Vector3.zero;
		mainCamera.SetActive(false);
		menuObject.SetActive(false);

		// The environment root must carry LocationManager and Canvas components; the Canvas is
		// rendered by missionRoot's Camera.
		locationManager = mission_enviroment.GetComponent<LocationManager>();
		locationManager.InitStartLocation();
		mission_enviroment.gameObject.GetComponent<Canvas>().worldCamera = missionRoot.GetComponent<Camera> ();
		// The fade-in is not awaited and runs alongside MissionPresent; OnMissionStart fires only
		// after MissionPresent ends.
		StartCoroutine(FadeController.inst.Blakout(false));
		yield return StartCoroutine (EngineClockController.inst.MissionPresent ());
		if (OnMissionStart != null)
			OnMissionStart();
	}

	public void ExitToMenu()
	{
		StartCoroutine(ExitToMunuCoroutine());
		// Handlers run right away, before the fade-out finishes, while the mission is still
		// loaded.
		if(OnMissionEnd != null)
			OnMissionEnd();
	}

	IEnumerator ExitToMunuCoroutine()
	{
		yield return StartCoroutine(FadeController.inst.Blakout());

		// Removes the copy placed by SetAditionalSlot; only child 0 is destroyed.
		var addSlot = InventoryController.inst.additionalSlot.transform.childCount > 0 ? InventoryController.inst.additionalSlot.transform.GetChild(0).gameObject : null;
		if (addSlot != null)
			Destroy(addSlot);
		missionRoot.SetActive(false);
		mainCamera.SetActive(true);
		menuObject.SetActive(true);
		StartCoroutine(FadeController.inst.Blakout(false));
		Destroy(_missionObject);// фикс утечки памяти  - уничтожает миссию после выхода в меню
		ResourceManager.inst.DisposeResource ("mission"+currentMission.ID);
		DetectorView.inst.HideDetector();
		// Handlers are cleared after firing, so ones added during this mission, such as the
		// capsule's Spy handler, do not carry into the next.
		if (OnMissionComplete != null) {
			OnMissionComplete();
			MissionFinishControler.inst.Present ();
			OnMissionComplete = null;
		} else
			Spy.Inform (Spy.Act.MissionBreak, currentMission.Name, currentMission.timeAgo.ToString ());
		currentMission = null;
		MapCase.inst.SetEnableMap(true);
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
}

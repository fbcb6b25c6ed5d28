/*
 * Drives a net cursor for a fishing mini-game. The object follows the mouse each frame, and a drag
 * turns on the scale controller. When the drag ends, the code asks the scale whether a catch
 * happened. On a catch, each mission object under the pointer whose first activator type is
 * NetFish raises ExitMiniGame and plays a success sound; otherwise a loss sound plays. The exit
 * button is shown from Start until the object is destroyed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FishNet : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IEndDragHandler, IDragHandler {
    private RectTransform rectTransform;

	private void Start ()
	{
		rectTransform = GetComponent<RectTransform>();
        Singleton<ScaleController>.inst.ExitMiniGame.SetActive (true);
	}

	void Update () {
	    Vector3 pos = Input.mousePosition;
		// Converts through the inventory camera and keeps the object's current z depth.
		pos = Singleton<InventoryController>.inst.camera.ScreenToWorldPoint(pos);
		transform.position = new Vector3(pos.x, pos.y, rectTransform.position.z);
	}

	#region IBeginDragHandler implementation
	public void OnBeginDrag (PointerEventData eventData)
	{
		Singleton<ScaleController>.inst.Activate(true);
		Singleton<ScaleController>.inst.OnEnable ();
	}
    #endregion

	#region IEndDragHandler implementation
	public void OnEndDrag (PointerEventData eventData)
	{
		if (Singleton<ScaleController>.inst.Catched()) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// Hits are cast from Camera.main, not the inventory camera, up to 1000 units. Every
			// matching object fires the event and the sound.
			RaycastHit[] hits = Physics.RaycastAll(ray, 1000);
            Debug.Log(hits.Length + " " + hits);
			foreach(RaycastHit h in hits)
			{
				MissionObject o = h.collider.gameObject.GetComponent<MissionObject>();
				// Reading activatorType[0] throws if a hit mission object has an empty array.
				if (o != null && o.activatorType[0] == ItemTypes.NetFish) {
					Singleton<MissionEventsManager>.inst.HandleEvent("ExitMiniGame",o.gameObject);
					Singleton<AudioController>.inst.PlaySeparateSound("fish_get", 0, 0);
				}
            }
		}
		else {
			Singleton<AudioController>.inst.PlaySeparateSound("fish_lose", 0, 0);
		}
		// Runs on both branches, so the scale is turned off after every drag.
		Singleton<ScaleController>.inst.Activate (false);
	}
	#endregion

	#region IDragHandler implementation
	public void OnDrag (PointerEventData eventData)
	{
		Singleton<ScaleController>.inst.gameObject.SetActive (true);
	}
	#endregion
	
	#region IPointerClickHandler implementation
	public void OnPointerClick (PointerEventData eventData)
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] hits = Physics.RaycastAll (ray, 1000);
        Debug.Log(hits.Length + " " + hits);
        foreach (RaycastHit h in hits)
		{
			MissionObject o = h.collider.gameObject.GetComponent<MissionObject>();
			// Objects whose first activator type is zero react to a plain click by raising their
			// own eventName, and each match turns the scale off.
			if (o != null && o.activatorType[0] ==0) {
				Singleton<MissionEventsManager>.inst.HandleEvent(o.eventName, o.gameObject);
                Singleton<ScaleController>.inst.Activate (false);
            }
        }
	}
	#endregion

	private void ScaleOn()
	{
	}

	private void ScaleOff()
	{
	}
	private void OnDestroy()
	{
		Singleton<ScaleController>.inst.ExitMiniGame.SetActive (false);
	}
}

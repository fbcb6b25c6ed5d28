/*
 * Lets the player join wire ends by pressing on one and releasing over another, but only while
 * InsulatingTape is held or in the inventory. Pressing stores the wire in the static current. On
 * mouse-up, each wire's Update calls OnMouseClick, and only the wire under the pointer acts on it.
 * A match needs a different object name and the same completeImage. The end under the pointer then
 * shows the completed sprite or replaceImage, and both ends are destroyed. The static
 * usedWireAmount counts joins, and at 6 the parent MissionObject's event is handled.
 */
using UnityEngine;
using UnityEngine.UI;

public class WireController : MonoBehaviour {

    public Sprite completeImage;
	public static WireController current;
	public GameObject replaceImage;
	public static int usedWireAmount;

	Image rootWireImage;
	bool onActive;


	void Start()
	{
        rootWireImage = GetComponentInParent<Image>();
        // The static counter is reset by each instance's Start, so every wire starting up sets it
        // back to 0.
        usedWireAmount = 0;
	}


	public void OnMouseDown()
	{
		if (!InventoryController.inst.ContainsItem (ItemTypes.InsulatingTape))
        {
            MessagesView.ShowMessageByCode("Cap11_info", 3);
			return;
		}
		current = this;
	}

	void OnMouseOver()
	{
		onActive = true;
	}

	void OnMouseExit()
	{
		onActive = false;
	}

	void OnMouseClick()
	{
		if (!InventoryController.inst.ContainsItem (ItemTypes.InsulatingTape))
			return;
		if (onActive)
		{
			onActive = false;
			// Ends match only when their object names differ and they share the same completeImage
			// sprite.
			if (current != null && current.gameObject.name != gameObject.name && current.completeImage == completeImage)
			{
				if (replaceImage != null)
				{
					// When replaceImage is set it is shown in place of the root image, which is
					// disabled.
					rootWireImage.enabled = false;
					replaceImage.SetActive(true);
				}
				rootWireImage.sprite = completeImage;
				// Destroy takes effect at the end of the frame, so CheckWireAmount can still find
				// this object's MissionObject parent.
				Destroy(current.gameObject);
				usedWireAmount++;
				Debug.Log("Wired ++: " + usedWireAmount);
				CheckWireAmount();
				Destroy(gameObject);
			}
			// current is cleared whether or not the join happened, so the next attempt needs a new
			// press.
			current = null;
		}
	}

	void Update()
	{
		if (Input.GetMouseButtonUp(0))
			OnMouseClick();
	}

    void CheckWireAmount()
    {
        AudioController.inst.PlaySeparateSound("insulating_tape"); // звук при соединении проводов одного цвета
        // Six joins finish the task; at exactly 5, a hint is shown if the WireController returned
        // by FindObjectOfType has a replaceImage.
        if (usedWireAmount >= 6)
        {
            Debug.Log("Wire amount: " + usedWireAmount);
            var missionObject = GetComponentInParent<MissionObject>();
			MissionEventsManager.inst.HandleEvent(missionObject.eventName, missionObject.gameObject);
        }
        else if (usedWireAmount == 5)
        {
            WireController wc = FindObjectOfType<WireController>();
            if (wc != null && wc.replaceImage != null)
                MessagesView.ShowMessageByCode("Cap12_mes");
        }
    }
}

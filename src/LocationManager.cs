/*
 * Shows one Location from the locations list at a time. InitStartLocation shows index 0 straight
 * away and sets up the extra slot, inventory size and start text from the current mission.
 * SwitchLocationByName fades to black, swaps location, fades back in and moves the detector dot to
 * the new name. Every switch hides the previous location, any tooltip and message, and clears the
 * item in use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LocationManager : MonoBehaviour 
{
	public List<Location> locations = new List<Location>();
	private Location currentLocation;
	
	public void InitStartLocation() 
	{
		SwitchLocation(0);

        GameObject aditionalItem = Singleton<MissionManager>.inst.currentMission.additionalItem;
        if (aditionalItem != null)
        {
            Singleton<InventoryController>.inst.SetAditionalSlot(aditionalItem);
        }

		Singleton<InventoryController>.inst.SetupInventory(Singleton<MissionManager>.inst.currentMission.invetorySlotAmount);
		Singleton<TextDisplayView>.inst.ShowText(Singleton<MissionManager>.inst.currentMission.startMessage);
        Singleton<DetectorView>.inst.SetDot("SceneStart");
	}

    /// <summary>
    /// Asking for the location already shown returns early, so no fade is played for a non-change.
    /// </summary>
    public void SwitchLocationByName(string locationName)
    {
        Location location = locations.Find((x) => x.transform.name == locationName);
        if(currentLocation != null)
        { 
            if (currentLocation == location)
            {
                return;
            }
        }
        StartCoroutine(SwitchLocationByNameCoroutine(locations.IndexOf(location)));
        Singleton<DetectorView>.inst.SetDot(locationName);
    }

	private IEnumerator SwitchLocationByNameCoroutine(int locationId) 
	{
		// Waits for the fade-out to finish so the swap happens while the screen is black; the
		// fade-in is started without waiting.
		yield return StartCoroutine(Singleton<FadeController>.inst.Blakout(true));
		SwitchLocation(locationId);
		StartCoroutine(Singleton<FadeController>.inst.Blakout(false));
	}

	private void SwitchLocation(int locationId) 
	{
		// Unity's object truth test is false both for null and for a destroyed location.
		if(currentLocation)	
		{
			currentLocation.Hide();
		}

		currentLocation = locations[locationId];
		currentLocation.Show();

		// The tooltip and message views are hidden only when an instance exists, unlike the
		// inventory controller, which is called without a check.
		if(Singleton<ObjectTooltip>.inst)
		{
			Singleton<ObjectTooltip>.inst.HideTooltip();
		}

		if(Singleton<MessagesView>.inst)
		{
			Singleton<MessagesView>.inst.HideMessage();
		}
		Singleton<InventoryController>.inst.SetCurrentUsedItem(null);
	}
	
	public Location GetCurrentLocation()
	{
		return currentLocation;
	}

}

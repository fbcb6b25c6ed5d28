/*
 * A location of a mission, switched by LocationManager. Show activates its object and reports the
 * entry to Spy under locationName, the location's Russian name (Spy maps it to the scene name);
 * Hide deactivates the object.
 */
using UnityEngine;

public class Location : MonoBehaviour
{
    public string locationName = string.Empty;

    public void Show()
    {
        gameObject.SetActive(true);
        Spy.Inform(Spy.Act.LocationGo, locationName);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

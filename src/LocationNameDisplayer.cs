/*
 * Writes a location name into the Text component on this same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocationNameDisplayer : Singleton<LocationNameDisplayer>
{
    public void ChangeName(string name)
    {
        gameObject.GetComponent<Text>().text = name;   
    }
}

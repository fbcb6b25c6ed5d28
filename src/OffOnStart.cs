using UnityEngine;

/// <summary>
/// Simple script that disable target element on start.
/// </summary>
public class OffOnStart : MonoBehaviour
{
    void Awake()
    {
        if (gameObject.activeSelf)
        {
            Debug.Log("Выключим объект, который должен быть выключен на старте: " + gameObject.name);
	        gameObject.SetActive(false);
        }
	}
}

/*
 * Startup check. SetRenderQualityAuto both applies a quality level and tests video memory. If the
 * check passes, the Main scene loads; if it fails, the Error object is shown.
 */
using UnityEngine;

public class Starter : MonoBehaviour
{
    public GameObject Error;

    // Use this for initialization
    void Start ()
	{
        Debug.Log("Check configuration ...");
        // The quality level is applied even when the check fails.
        if (MainController.SetRenderQualityAuto())
        {
            StartMainScene();
        }
        else
        {
            Error.SetActive(true);
        }
        
	}

    public void StartMainScene()
    {
        Debug.Log("Starting main scene ...");
        Application.LoadLevel("Main");
    }
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}

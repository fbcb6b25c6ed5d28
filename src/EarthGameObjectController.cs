/*
 * Swaps the earth model shown under this object. Children carrying EarthAnimatedTexture are only
 * hidden, and shown again by DestroyAll. Every other child is destroyed. ChangeEarth runs the swap
 * as a coroutine that waits 0.3 s before spawning the new model as a child at the local origin.
 */
using UnityEngine;
using System.Collections;

public class EarthGameObjectController : MonoBehaviour
{
    private GameObject _currentEarth;

    public void ChangeEarth(GameObject newEarth)
    {
        // Cancels a change still in its wait, so only the latest requested earth gets spawned.
        StopAllCoroutines();
        StartCoroutine(ChangeCoroutine(newEarth));
    }

    private IEnumerator ChangeCoroutine(GameObject newEarth)
    {
        // Any exception while clearing is swallowed, and the new earth is still spawned after the
        // wait.
        try
        {
            // Destroy is deferred to the end of the frame, so childCount stays fixed while this
            // loop runs.
            for (int i = 0; i < transform.childCount; i++)
            {
                _currentEarth = gameObject.transform.GetChild(i).gameObject;
              
                if (_currentEarth.GetComponent<EarthAnimatedTexture>() != null)
                {
                    _currentEarth.GetComponent<MeshRenderer>().enabled = false;
                   
                }
                else
                {
                    if (_currentEarth != null)
                    {
                        Destroy(_currentEarth);
                        
                    }
                }
            }
        }
        catch
        {
            
        }
        
        yield return new WaitForSeconds(0.3f);
        var earth = Instantiate(newEarth);
        earth.transform.parent = gameObject.transform;
        earth.transform.localPosition = Vector3.zero;

    }

    /// <summary>
    /// Reverses the hiding: the animated earth is shown again and every other child is removed.
    /// </summary>
    public void DestroyAll()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            _currentEarth = gameObject.transform.GetChild(i).gameObject;
          
            if (_currentEarth.GetComponent<EarthAnimatedTexture>() != null)
            {
                _currentEarth.GetComponent<MeshRenderer>().enabled = true;
            }
            else
            {
                if (_currentEarth != null)
                {
                    Destroy(_currentEarth);
                }
            }
        }
        
    }
}

/*
 * Runs a timing mini-game in which a Division marker sweeps back and forth between Starto and End,
 * speeding up after each return. Activate shows or hides every child Image and toggles raycast
 * blocking. OnEnable resets the marker and restarts its motion. Catched reports whether the marker
 * lies strictly between StartBorder and EndBorder.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScaleController : Singleton<ScaleController>
{
    public RectTransform Division;
    public GameObject Starto;
    public GameObject End;
    public GameObject StartBorder;
    public GameObject EndBorder;
    public GameObject ExitMiniGame;
    private float _direction = 1;

    // Use this for initialization
    void Start ()
    {
        Activate(false);
    }
	
    public void Activate(bool value)
    {
        Image[] images = gameObject.GetComponentsInChildren<Image>();
        foreach(Image image in images)
        {
            image.enabled = value;
        }
        // Needs a CanvasGroup on this object; when hidden, the panel also stops catching clicks.
        gameObject.GetComponent<CanvasGroup>().blocksRaycasts = value;
    }

    public void OnEnable()
    {
        // Stopping coroutines first keeps a second Move loop from running alongside the old one
        // after re-enabling.
        StopAllCoroutines();
        // The marker restarts 3 local units to the right of Starto.
        Division.transform.localPosition = new Vector3(Starto.transform.localPosition.x + 3.0f, Division.transform.localPosition.y, 0);
        StartCoroutine(Move());
    }

    public bool Catched()
    {
        if (Division.transform.localPosition.x < EndBorder.transform.localPosition.x)
        {
            if (Division.transform.localPosition.x > StartBorder.transform.localPosition.x)
            {
                return true;
            }
        }
        return false;
    }

    IEnumerator Move()
    {
        _direction = 1;
        while (true)
        { 
            // The 1-unit margin chooses the direction: a marker within 1 unit of End sweeps left
            // next, otherwise it sweeps right.
            if(Division.transform.localPosition.x < End.transform.localPosition.x - 1)
                yield return StartCoroutine(MoveRight());
            else
                yield return StartCoroutine(MoveLeft());
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator MoveLeft()
    {
        while (Division.transform.localPosition.x > Starto.transform.localPosition.x)
        {
            float dir = -_direction;
            // Each frame moves _direction/20 units; at the starting speed of 1 that is 0.05 units
            // per frame.
            Division.transform.localPosition += new Vector3(dir / 20, 0, 0);
            yield return new WaitForEndOfFrame();
        }
        // Speed grows 10% after each left sweep: 1, 1.1, 1.21 and so on. It stops once it reaches
        // 3, so the last step can land slightly above 3.
        if(_direction < 3)
            _direction *= 1.1f;
    }

    IEnumerator MoveRight()
    {
        while (Division.transform.localPosition.x < End.transform.localPosition.x)
        {
            float dir = Mathf.Abs(_direction);
            Division.transform.localPosition += new Vector3(dir / 20, 0, 0);
            yield return new WaitForEndOfFrame();
        }
    }
}

/*
 * Switches the era selection and mission panels on and off and fades a full-screen black image in
 * or out, starting with a fade from black when the scene begins.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    public ErasSelectionUI EraSelectionUI;
    public MissionUI MissionUI;
    public Image BlackoutImage;
    public RectTransform Promt;
    public TextDisplayController MissionTextDisplayer;
    
    public void Start()
    {
       StartCoroutine(Blakout(false));	
    }

    public void SetMissionSelectionUI(bool state)
    {
        EraSelectionUI.gameObject.SetActive(state);
    }

    public void SetMissionUI(bool state)
    {
        MissionUI.gameObject.SetActive(state);
    }
    
    /// <summary>
    /// True fades to black and false fades from black; alpha changes by 0.7 per second, so each
    /// fade lasts about 1.4 seconds.
    /// </summary>
    public IEnumerator Blakout(bool is_blackout) 
    {
        Debug.Log("Blackout Screen!");
        BlackoutImage.enabled = true;

		float speed = 0.7f;

		if(is_blackout)
        {	
			BlackoutImage.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
			while (BlackoutImage.color.a < 1.0f)
			{
				float alpha = BlackoutImage.color.a;
				alpha+= speed * Time.deltaTime;

        		BlackoutImage.color = new Color(0.0f, 0.0f, 0.0f, alpha);

                yield return new WaitForFixedUpdate();
            }
		}
		else
		{
			BlackoutImage.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
			
			while (BlackoutImage.color.a > 0.0f)
			{
				float alpha = BlackoutImage.color.a;
				alpha-= speed * Time.deltaTime;

				BlackoutImage.color = new Color(0.0f, 0.0f, 0.0f, alpha);

                yield return new WaitForFixedUpdate();
			}
		
			// Only the fade from black turns the image off afterwards, while a fade to black
			// leaves it covering the screen.
			BlackoutImage.enabled = false;
		}
	}
}

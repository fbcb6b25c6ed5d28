/*
 * Ramps the alpha of this object's Image back and forth between LimitLow and LimitHi each frame,
 * with optional random flicker.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeInOut : MonoBehaviour {

    public float FPS = 1f;
    public float LimitHi = 1f;
    public float LimitLow = 0f;
    public bool Randomize = false;
    private int direction = 1;
    public float Current = 1f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        float a = Current;

        // One full sweep takes 1/FPS seconds; with FPS 1 and limits 0 to 1, alpha rises by 1 per
        // second.
        a += direction * (FPS * Time.deltaTime * (LimitHi - LimitLow));
        
        if (a <= LimitLow)
        {
            a = LimitLow;
            direction = 1;
        }
        if (a >= LimitHi)
        {
            a = LimitHi;
            direction = -1;
        }
        Current = a;
        if (Randomize == true)
        {
            // Current keeps the unrandomized value, so the ramp continues under the flicker.
            a = Random.Range(0f, Mathf.Max(0f, a));
        }
        Image img = this.GetComponent<Image>();
        Color c = img.color;
        c.a = a;
        img.color = c;

	}
}

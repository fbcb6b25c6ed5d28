/*
 * Plays the intro logo sequence. It blacks out this object's Image and waits a second. Then it
 * fades each logo in, holds it and fades it out, in array order. Holding any key ends the current
 * logo early. When the sequence ends, the cursor comes back, authorization starts and this object
 * destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class StartLogoShow : MonoBehaviour {
	[System.Serializable]
	public class StartLogoFrame
	{
		public Graphic Logo;
		public float DurationIn;
		public float Duration;
		public float DurationOut;
	}

	public StartLogoFrame[] Logos;
	public bool TestBuild;

	void Awake () {
		StartCoroutine(WhaitStart());
		// Loads and spawns the DEBUG prefab from Resources alongside the intro.
		Instantiate(Resources.Load("DEBUG", typeof(GameObject)));
	}

	IEnumerator WhaitStart()
	{
		this.gameObject.GetComponent<Image> ().color = new Color (0, 0, 0, 1);
		yield return new WaitForSeconds(1f);
		foreach (StartLogoFrame frame in Logos) 
		{
			// All logos start transparent so none shows before its turn.
			this.SetVisibility (frame.Logo, 0);
		}
		Cursor.visible = false;
		StartCoroutine(StartLogo());
	}
	IEnumerator StartLogo () {
		int i = 0;
		while (i < Logos.Length) 
		{
			// Each logo's coroutine finishes before the next one begins.
			yield return StartCoroutine (this.ImageBlackout (Logos [i], 3.5f));
			++i;
		}
		Cursor.visible = true;
		// Authorization starts only after the last logo, and this object is removed.
		Singleton<AuthorizationController>.inst.StartAuthorize();
		Destroy (this.gameObject);
	}

	private float GetVisibility(MonoBehaviour o)
	{		
		Graphic img = o.GetComponent<Graphic>();
		if (img != null) {
			return img.color.a;
		} 
		else 
		{
			// Without a Graphic, alpha is reported as 0.
			Debug.LogError ("StartLogoShow can operate only with Graphic.");
			return 0f;
		}
	}

	private void SetVisibility(MonoBehaviour o, float alpha)
	{
		Image img = o.GetComponent<Image> ();
		if (img != null)
		{
			Color c = img.color;
			c.a = alpha;
			img.color = c;
			// Custom materials also get the color, so shaders that read the material color fade as
			// well.
			if (img.materialForRendering != img.defaultMaterial)
			{
				img.materialForRendering.color = c;
			}
			return;
		}
			
		Graphic g = o.GetComponent<Graphic>();
		if (g != null) {
			Color c = g.color;
			c.a = alpha;
			g.color = c;
		}			
	}

	IEnumerator ImageBlackout(StartLogoFrame frame, float time)
	{
        Graphic img = frame.Logo;
		img.gameObject.SetActive (true);
		float alpha = this.GetVisibility (img);
		float step;
		while (alpha < 1f)
		{
			// Alpha rises by 1/DurationIn per second; a DurationIn of 2 gives a two-second
			// fade-in.
			step = Time.deltaTime / frame.DurationIn;
            if (UnityEngine.Input.anyKey)
            {
                SetVisibility(img, 0f);
                // A held key hides the logo and ends only this frame; the next logo then starts.
                yield break;
            }
			alpha += step;
			SetVisibility (img, alpha);
			yield return true;
		}

        // Waiting loop
        float wait = 0f;
        while (wait < frame.Duration)
        {
            if (UnityEngine.Input.anyKey)
            {
                SetVisibility(img, 0f);
                yield break;
            }
            yield return true;
            // Holds the logo for Duration seconds.
            wait += Time.deltaTime;
        }

        while (alpha > 0f)
		{
            // Fade-out mirrors fade-in using DurationOut.
            step = Time.deltaTime / frame.DurationOut;
            if (UnityEngine.Input.anyKey)
            {
                SetVisibility(img, 0f);
                yield break;
            }
            alpha -= step;
			SetVisibility (img, alpha);
			yield return true;
		}
	}
}

// Stands in for LeanTween (the tweening library): LeanTween.alpha on a RectTransform tweens the alpha
// of the Graphic on its GameObject over time, frame by frame, and setLoopPingPong makes it go back
// and forth until the object is destroyed.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LeanTween
{
	public static LTDescr alpha(RectTransform rectTrans, float to, float time)
	{
		LTDescr d = new LTDescr(rectTrans, to, time);
		EngineHost.StartDetached(d.Run());
		return d;
	}
}

public class LTDescr
{
	readonly RectTransform rectTransform;
	readonly float to;
	readonly float time;
	bool loopPingPong;

	internal LTDescr(RectTransform rectTransform, float to, float time)
	{
		this.rectTransform = rectTransform;
		this.to = to;
		this.time = time;
	}

	public LTDescr setLoopPingPong()
	{
		loopPingPong = true;
		return this;
	}

	internal IEnumerator Run()
	{
		if (!rectTransform) yield break;
		Graphic graphic = rectTransform.GetComponent<Graphic>();
		if (graphic == null) yield break;
		float from = graphic.color.a;
		float passed = 0f;
		bool back = false;
		while (true)
		{
			yield return null;
			if (!rectTransform) yield break;
			passed += Time.deltaTime;
			float k = time > 0f ? passed / time : 1f;
			if (k > 1f) k = 1f;
			Color c = graphic.color;
			c.a = back ? to + (from - to) * k : from + (to - from) * k;
			graphic.color = c;
			if (k >= 1f)
			{
				// the flag is read here: setLoopPingPong comes after alpha() has started the tween
				if (!loopPingPong) yield break;
				back = !back;
				passed = time > 0f ? passed - time : 0f;
			}
		}
	}
}

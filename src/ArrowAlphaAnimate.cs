/*
 * Pulses the opacity of this object's Image and of every child Image toward half alpha and back,
 * each half-cycle taking half a second, looping forever.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrowAlphaAnimate : MonoBehaviour {
    void Start()
    {
        Image[] images = this.GetComponentsInChildren<Image>();
        Image ownImage = this.GetComponent<Image>();
        foreach (Image image in images)
        {
            LeanTween.alpha(image.rectTransform, 0.5f, 0.5f).setLoopPingPong();
        }
        LeanTween.alpha(ownImage.rectTransform, 0.5f, 0.5f).setLoopPingPong();
   }
}

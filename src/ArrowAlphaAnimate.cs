using UnityEngine;
using UnityEngine.UI;

public class ArrowAlphaAnimate : MonoBehaviour {
    void Start()
    {
        Image[] img = this.GetComponentsInChildren<Image>();
        Image img1 = this.GetComponent<Image>();
        foreach (Image i in img)
        {
            LeanTween.alpha(i.rectTransform, 0.5f, 0.5f).setLoopPingPong();
        }
        LeanTween.alpha(img1.rectTransform, 0.5f, 0.5f).setLoopPingPong();
   }
}

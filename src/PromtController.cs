/*
 * Shows a text prompt at a given position for two seconds and then hides it by turning off its
 * Image and Text.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PromtController : MonoBehaviour
{
    Text _tex;
    Image _img;

    void Start()
    {
        _img = GetComponent<Image>();
        _tex = GetComponentInChildren<Text>();
        SetVisible(false);
    }

    /// <summary>
    /// Each call starts its own timer. A timer from an earlier call still hides the prompt when its
    /// own two seconds run out.
    /// </summary>
    public void SetPromt(string promt, Vector3 position)
    {
        GetComponent<RectTransform>().position = position;
        _tex.text = promt;
        SetVisible(true);
        StartCoroutine(WaitShowing());
    }

    IEnumerator WaitShowing()
    {
        yield return new WaitForSeconds(2f);
        SetVisible(false);
    }

    void SetVisible(bool value)
    {
        _tex.enabled = value;
        _img.enabled = value;
    }
   
}

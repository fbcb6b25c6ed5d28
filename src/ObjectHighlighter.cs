/*
 * Tints an Image with a highlight color on hover and enables a list of extra light Images while
 * highlighted. With useCollider set, UI pointer events are ignored and only the collider mouse
 * messages OnMouseEnter and OnMouseExit apply.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class ObjectHighlighter : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    // Для триггера
    private EventTrigger trigger;
    public Color highlightColor = Color.grey;
    public Image image;
    public List<Image> lights = new List<Image>();                  // список подсветки
    public bool useCollider = false;
    private Color baseColor;
    

    void Awake()
    {
        if (image == null)
            image = GetComponent<Image>();

        // The base color is captured once, so later color changes made elsewhere are overwritten
        // on un-highlight.
        if (image != null)
            baseColor = image.color;
        
        Debug.Log("Object Highlight: установлен цвет " + highlightColor.ToString());
        // Color.grey is (0.5, 0.5, 0.5), so the default value is replaced with (0.5, 0.75, 1.0).
        if (highlightColor.r == 0.5f && highlightColor.g == 0.5f && highlightColor.b==0.5f)
        {
            highlightColor.r = 0.5f;
            highlightColor.g = 0.75f;
            highlightColor.b = 1.0f;
            Debug.Log("Object Highlight: меняем цвет на фирменный");
        }
    }

    /// <summary>
    /// Highlight an Image Component.
    /// </summary>
    public void HighlightOn()
    {
        if (image == null)
            image = GetComponent<Image>();

        if (image != null)
            image.color = highlightColor;

        SetLights(true);
    }

    /// <summary>
    /// Un-highlight an Image Component.
    /// </summary>
    public void HighLightOff()
    {
        // This does not look up the Image again; if none was found, only the lights change.
        if (image != null)
            image.color = baseColor;

        SetLights(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(useCollider != true)
            HighlightOn();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (useCollider != true)
            HighLightOff();
    }

    private void SetLights(bool on)
    {
        foreach (Image img in lights)
            img.enabled = on;
    }

    public void OnMouseEnter()
    {
        HighlightOn();
    }

    public void OnMouseExit()
    {
        HighLightOff();
    }
}

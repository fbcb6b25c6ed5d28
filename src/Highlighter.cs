/*
 * Tints a required Image, plus a list of extra Images, with a highlight colour; the extra Images
 * are shown only while highlighted. Start records the original colours, which SetHighlight(false)
 * restores. Setting IsActive to false stops SetHighlight from changing anything until IsActive is
 * set back to true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class Highlighter : MonoBehaviour
{
    public Color HighlightColor = Color.grey;
    private Image _image;
    private Color _originalColor;
    private bool _isHighlighted;
    public List<Image> SpritesToHighlight = new List<Image>();
    /// <summary>
    /// Filled in Start in the same order as SpritesToHighlight, so index i in both lists refers to
    /// the same Image.
    /// </summary>
    private List<Color> _spritesOriginalColors = new List<Color>();
    private bool _isActive = true;

    public bool IsActive
    {
        set
        {
            _isActive = value;
            if (!_isActive)
            {
                SetHighlight(false);
            }
        }
    }

    // Use this for initialization
	void Start ()
	{
	    _image = GetComponent<Image>();
        _originalColor = _image.color;
        for (int i = 0; i < SpritesToHighlight.Count; i++)
	    {
            _spritesOriginalColors.Add(SpritesToHighlight[i].color);
        }
	}
	
    public void SetHighlight(bool state)
    {
        Debug.Log("Set Highlight!");
        // While inactive, calls leave colours, visibility and _isHighlighted as they are.
        if(!_isActive) return;
        if(state) 
        {
            _image.color = HighlightColor;
            for (int i = 0; i < SpritesToHighlight.Count; i++)
            {
                SpritesToHighlight[i].color = HighlightColor;
                SpritesToHighlight[i].gameObject.SetActive(true);
            }
        }
        else 
        {
            _image.color = _originalColor;
            for (int i = 0; i < SpritesToHighlight.Count; i++)
            {
                // Relies on Start having run; an Image added to SpritesToHighlight after Start has
                // no saved colour at its index.
                SpritesToHighlight[i].color = _spritesOriginalColors[i];
                SpritesToHighlight[i].gameObject.SetActive(false);
            }
        }
        _isHighlighted = state;
    }
}

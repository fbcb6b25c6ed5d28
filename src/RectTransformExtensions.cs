using UnityEngine;

/// <summary>
/// Width and height of a RectTransform: read from rect and set through
/// SetSizeWithCurrentAnchors, so a set size is the one read back whatever the anchors.
/// </summary>
public static class RectTransformExtensions
{
    public static void SetWidth(this RectTransform rectTransform, float width)
    {
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
    }

    public static void SetHeight(this RectTransform rectTransform, float height)
    {
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
    }

    public static float GetWidth(this RectTransform rectTransform)
    {
        return rectTransform.rect.width;
    }

    public static float GetHeight(this RectTransform rectTransform)
    {
        return rectTransform.rect.height;
    }
}

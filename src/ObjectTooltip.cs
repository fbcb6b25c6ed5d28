/*
 * Shows one tooltip at a viewport point. The point is converted through the canvas camera, raised
 * by half of the image's scaled height, and clamped horizontally to a third of the canvas pixel
 * width on either side of centre. Showing and hiding switch the Image and Text components on and
 * off rather than the GameObject, so the object stays active and its timers keep running.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectTooltip : Singleton<ObjectTooltip>
{
    public Text text;
    public Image image;
    public Canvas canvas;
    
    RectTransform rectTransform;

    float offset;

    private void Awake()
    {
        ObjectTooltip.instance = this;
    }

    void OnEnable()
    {
        if (ObjectTooltip.instance != this)
        {
            ObjectTooltip.instance = this;
        }
    }

    void Start()
    {
        // Computed once. For example, an image 100 units high at scale 0.5 gives an offset of 25,
        // and later size changes are not picked up.
        offset = RectTransformExtensions.GetHeight(image.rectTransform) * image.rectTransform.localScale.y / 2;
        rectTransform = GetComponent<RectTransform>();
    }

    public void ShowTooltip(string text, Vector3 position, float timer)
    {
        // An earlier timer is cancelled so it cannot hide this tooltip before its own timer runs
        // out.
        CancelInvoke("HideTooltip");
        ShowTooltip(text, position);
        Invoke("HideTooltip", timer);
    }

    /// <summary>
    /// Отобразить тултип с данным текстом и позицией
    /// </summary>
    /// <param name="text">Текст для отображения</param>
    /// <param name="position">Позиция (диапазон значений [0; 1] как во viewport'е)</param>
    public void ShowTooltip(string text, Vector3 position)
    {
        CancelInvoke("HideTooltip");

        // x and y are viewport fractions in [0, 1], and z is taken as distance from the camera.
        // canvas.worldCamera must be assigned.
        Vector3 viewPort = canvas.worldCamera.ViewportToWorldPoint(position);

        this.transform.position = new Vector3(viewPort.x, viewPort.y, viewPort.z);

        Vector3 localPosition = this.transform.localPosition;
        localPosition.y += offset;
        // For example, a canvas 1200 pixels wide limits the local x position to between -400 and
        // 400.
        float safeWidth = canvas.pixelRect.width / 3;

        if (localPosition.x < -safeWidth)
        {
            localPosition.x = -safeWidth;
        }
        if (localPosition.x > safeWidth)
        {
            localPosition.x = safeWidth;
        }
        this.transform.localPosition = localPosition;

        this.text.text = text;
        // This is the Image on the tooltip's own GameObject, which is not necessarily the image
        // field used for the offset.
        Image image = GetComponent<Image>();
        if (image != null)
        {
            image.enabled = true;
        }
        // GetComponentInChildren searches this GameObject first, so only the first Text found is
        // enabled.
        Text t = GetComponentInChildren<Text>();
        if (t != null)
        {
            t.enabled = true;
        }
    }

    public void HideTooltip()
    {
        Image image = GetComponent<Image>();
        if (image != null)
        {
            image.enabled = false;
        }
        Text text = GetComponentInChildren<Text>();
        if (text != null)
        {
            text.enabled = false;
        }
    }

}

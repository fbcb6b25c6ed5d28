/*
 * Shows and hides a detector overlay and moves its dot onto one of several named marker positions.
 * The first time the overlay is shown, it sends a ShowMessage message to this object's components.
 */
using UnityEngine;
using System.Linq;

public class DetectorView : Singleton<DetectorView> {

    public GameObject detectorObject;
    public RectTransform[] dotsPosition;
    public RectTransform dotPosition;
    [SerializeField]
    private int showsCount = 0;

    public void ShowDetector()
    {
        detectorObject.SetActive(true);
        showsCount++;
        // Later shows skip the message; the serialized counter is never reset here.
        if (showsCount == 1)
        {
            SendMessage("ShowMessage");
        }
    }

    public void HideDetector()
    {
        detectorObject.SetActive(false);
    }

    public void SwitchDetectorActive()
    {
        if (detectorObject.activeSelf)
            HideDetector();
        else
            ShowDetector();
    }

    public void SetDot(string location)
    {
       // Markers are matched by object name. If no marker matches, the dot stays where it was.
       Transform t =   dotsPosition.FirstOrDefault(x => x.name == location);
               if (t != null)
               {
                   dotPosition.localPosition = t.localPosition;
               }
    }
}

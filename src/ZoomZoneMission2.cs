/*
 * Zoom zone that opens or closes only while its linked ObjectWithPromt is selectable; otherwise it
 * shows that object's prompt and leaves its own visibility unchanged.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class ZoomZoneMission2 : ZoomZone 
{
    public ObjectWithPromt ObjectPromt;

    public void Activate(bool state)
    {
        // Without a linked object the call does nothing; the GameObject is toggled directly, so
        // IsActive is not updated.
        if (ObjectPromt != null)
        {
            if (ObjectPromt.Selectable)
            {
               
                if (state)
                {
                    this.gameObject.SetActive(true);
                    
                }
                else
                {
                    this.gameObject.SetActive(false);
                }
            }
            else
            {
                Debug.Log("show promt");
                ObjectPromt.ShowPromt();
            }
        }
    }
}

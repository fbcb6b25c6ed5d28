/*
 * Grows this object's scale by 0.1 per second on every axis while it is active. It pauses while
 * its Graphic is fully transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleGrow : MonoBehaviour 
{
    // Use this for initialization
    void Start()
    {
    }

    void Update()
    {
        if (this.gameObject.activeInHierarchy)
        {
            Graphic gr = this.GetComponent<Graphic>();
            if (gr != null)
            {
                if (gr.color.a == 0)
                {
                    return;
                }
            }
            float scaleSpeed = 0.1f;
            float delta = scaleSpeed * Time.deltaTime;
            // Starting from scale 1, after 5 seconds of growth the scale is 1.5.
            this.transform.localScale = new Vector3(transform.localScale.x + delta, transform.localScale.y + delta, transform.localScale.z + delta);
        }
    }
}

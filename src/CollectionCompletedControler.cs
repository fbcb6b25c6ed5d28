/*
 * Announces that every collection is full, in the manner of MissionFinishControler: the first
 * child is shown with the CollectionCompleted text for five seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CollectionCompletedControler : MonoBehaviour
{
    public Text Congratulation;

    public void Present()
    {
        StartCoroutine(PresentCorutine());
    }

    IEnumerator PresentCorutine()
    {
        Show(true);
        Congratulation.text = CommonMessages.Get("CollectionCompleted");
        yield return new WaitForSeconds(5);
        Show(false);
    }

    void Show(bool value)
    {
        transform.GetChild(0).gameObject.SetActive(value);
    }
}

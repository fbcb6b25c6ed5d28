/*
 * Shows the completion panel for five seconds with an award text chosen by a per-user counter kept
 * in PlayerPrefs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MissionFinishControler : Singleton<MissionFinishControler>
{       
    public Text Congratulation;
    public Animator Emblem;
         
    public void Present()
    {
        StartCoroutine(PresentCorutine());
    }

    public IEnumerator PresentCorutine()
    {
        string basekey = "MissionCompletedAward";
         int count = CommonMessages.Count(basekey);
        Show(true);
        Emblem.Play("FinishImg");
        int id = PlayerPrefs.GetInt("mission_completed" + AuthorizationController.inst.UserKey);
        // The index is clamped to the last text, and the counter stops growing there. Example:
        // count 3 and stored id 5 give index 2, and the stored value becomes min(6, 2) = 2.
        Congratulation.text = CommonMessages.Get(basekey,Mathf.Min(id,count-1));
        int next = Mathf.Min(id + 1, count-1);
        PlayerPrefs.SetInt("mission_completed" + AuthorizationController.inst.UserKey, next);
        PlayerPrefs.Save();
        yield return new WaitForSeconds(5);
        Show(false);
    }

    void Show(bool value)
    {
         transform.GetChild(0).gameObject.SetActive(value);
    }
}

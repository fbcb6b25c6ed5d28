/*
 * Plays a named clip through AudioController on enable when playOnAwake is set, on pointer click,
 * or when OnMouseClick is called, and stops it on disable or destroy. PlaySeparately takes
 * priority over loop when choosing how to play. Stop uses StopLoopSound for either of those and
 * StopSound otherwise.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SoundController : MonoBehaviour, IPointerClickHandler
{

    public string clipName;
    public float duration;
    public float repeatRate;
    public bool loop;
    public bool playOnAwake;
    public bool PlaySeparately;

    public void OnEnable()
    {
        if (playOnAwake)
            Play();
    }

    public void Play()
    {


        if (PlaySeparately)
            AudioController.inst.PlaySeparateSound(clipName, repeatRate, duration);
        else if (!loop)
            AudioController.inst.PlaySound(clipName, duration);
        else
            AudioController.inst.PlayLoopSound(clipName, duration);
    }

    public void Stop()
    {
        // Unity's bool check treats a destroyed AudioController as false, so stopping during
        // teardown does nothing instead of calling into it.
        if (!AudioController.inst)
            return;
        if (PlaySeparately || loop)
            AudioController.inst.StopLoopSound(clipName);
        else
            AudioController.inst.StopSound();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Play();
    }

    /// <summary>
    /// OnMouseClick is not one of Unity's built-in messages, so it runs only when something calls
    /// it.
    /// </summary>
    public void OnMouseClick()
    {
        Play();
    }

    void OnDisable()
    {
        Stop();
    }

    void OnDestroy()
    {

        Stop();
    }
}

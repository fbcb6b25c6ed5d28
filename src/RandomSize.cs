/*
 * While enabled, the rect's height rises at 5 units per second until it has moved 30 units, then
 * falls at 4 units per second for another 30. This repeats, so each cycle takes about 6 s up and
 * 7.5 s down, with little net change apart from the last frame's overshoot.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Serialization;

[RequireComponent(typeof(RectTransform))]
public class RandomSize : MonoBehaviour
{
    private RectTransform _rect;
    private Coroutine _sizeChangeCoroutine;

    /// <summary>
    /// The coroutine handle is kept so OnDisable can stop it; otherwise disabling and re-enabling
    /// the component would run two loops at once.
    /// </summary>
    private void OnEnable()
    {
        _rect = GetComponent<RectTransform>();
        _sizeChangeCoroutine = StartCoroutine(SizeChangeCoroutine());
    }

    private void OnDisable()
    {
        if (_sizeChangeCoroutine != null)
            StopCoroutine(_sizeChangeCoroutine);
    }

    private IEnumerator SizeChangeCoroutine()
    {
        while (true)
        {
            float shift = 5f;
            float distance = 30f;
            // distance counts down by the absolute change, so it measures travel whichever way the
            // height moves.
            while (distance > 0)
            {
                _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, _rect.sizeDelta.y + shift * Time.deltaTime);
                distance -= Mathf.Abs(shift * Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }

            shift = -4f;
            distance = 30f;
            while (distance > 0)
            {
                _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, _rect.sizeDelta.y + shift * Time.deltaTime);
                distance -= Mathf.Abs(shift * Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
        }
    }
}

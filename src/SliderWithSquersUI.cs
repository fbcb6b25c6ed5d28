/*
 * While enabled, moves a level at random between 2 and 8, starting from around 5, every 0.5 to 3
 * seconds. It shows the bars whose index is at or below that level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class SliderWithSquersUI : MonoBehaviour
{
    private Coroutine _barsChangeCoroutine;
    public List<GameObject> Bars = new List<GameObject>();

    private void OnEnable()
    {
        _barsChangeCoroutine = StartCoroutine(BarsChangeCoroutine());
    }

    private void OnDisable()
    {
        if (_barsChangeCoroutine != null)
            StopCoroutine(_barsChangeCoroutine);
    }

    private IEnumerator BarsChangeCoroutine()
    {
        int selected_bar_id = 5;
        while (true)
        {
            // The integer Random.Range excludes its upper bound, so each step moves by -1, 0 or
            // +1; from 5 it picks 4, 5 or 6. The result is then clamped to 2–8.
            selected_bar_id = UnityEngine.Random.Range(selected_bar_id - 1, selected_bar_id + 2);
            if (selected_bar_id < 2)
                selected_bar_id = 2;
            else if (selected_bar_id > 8)
                selected_bar_id = 8;

            SetBars(selected_bar_id);

            float next_bars_switch_time = UnityEngine.Random.Range(0.5f, 3f);
            yield return new WaitForSeconds(next_bars_switch_time);
        }
    }

    /// <summary>
    /// Bars with index at or below height are shown. For example, a height of 3 shows bars 0 to 3,
    /// four in all, and hides the rest.
    /// </summary>
    private void SetBars(int height)
    {
        for (int i = 0; i < Bars.Count; i++)
        {
            if (i <= height)
                Bars[i].SetActive(true);
            else
                Bars[i].SetActive(false);
        }
    }
}

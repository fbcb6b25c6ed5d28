/*
 * Tracks any number of loading jobs at once, keyed by an arbitrary object. The loader panel stays
 * visible while at least one job is pending, and the slider shows the mean progress of all pending
 * jobs. A caller starts or updates a job with BeginLoading and must call EndLoading with the same
 * key to release it. Reporting a progress of 1 or more ends the job instead of storing it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Loader : Singleton<Loader>
{
    public Image LoaderPanel;
    public Slider progressSlider;
    public GameObject ErrorPanel;

    /// <summary>
    /// Keys use the object's own equality, so calling BeginLoading again with the same key
    /// overwrites that job's progress rather than adding a second job.
    /// </summary>
    private Dictionary<object, float> loadingsAndProgresses = new Dictionary<object, float>();

    public void BeginLoading(object obj)
    {
        BeginLoading(obj, 0f);
        // Only the single-argument overload hides the error panel, so reporting progress through
        // the two-argument overload leaves a shown error visible.
        ErrorPanel.SetActive(false);
    }
    public void BeginLoading(object obj, float progress)
    {
        // Finished jobs are routed to EndLoading so that a value of 1 is never stored in the
        // dictionary and averaged with running jobs.
        if (progress >= 1f)
        {
            EndLoading(obj);
            return;
        }
        loadingsAndProgresses[obj] = progress;
        LoaderPanel.gameObject.SetActive(true);
        CalculateProgress();
    }
    public void EndLoading(object obj)
    {
        // Removing a key that was never added does nothing. The slider is not recalculated here;
        // it keeps its last value until the next BeginLoading.
        loadingsAndProgresses.Remove(obj);
        if (loadingsAndProgresses.Count == 0)
        {
            LoaderPanel.gameObject.SetActive(false);
            Debug.Log("LoaderProgressPanel : end");
        }
        else
        {
            Debug.Log("LoaderProgressPanel : " + loadingsAndProgresses.Count);
        }
    }

    public void DisableLoader()
    {
        LoaderPanel.gameObject.SetActive(false);
    }

    public void DisplayErrorPanel()
    {
        ErrorPanel.SetActive(true);
    }

    private void CalculateProgress()
    {
        float prog = 0f;
        foreach (var loadingsAndProgress in loadingsAndProgresses)
        {
            prog += loadingsAndProgress.Value;
        }
        // A sum of zero means every pending job is at 0, so the slider is hidden instead of
        // showing an empty bar.
        if (prog == 0f)
        {
            progressSlider.gameObject.SetActive(false);
        }
        else
        {
            progressSlider.gameObject.SetActive(true);
            // Count is at least one here because this runs right after an insert. For example,
            // jobs at 0.2 and 0.6 sum to 0.8, and 0.8 / 2 gives a slider value of 0.4.
            progressSlider.value = prog / loadingsAndProgresses.Count;
        }
    }
}

/*
 * Boots the game and manages render quality. Start fills the Grid registry, loads player saves,
 * picks a quality level from video memory and reports system info. The static SetRenderQuality
 * applies a level, notifies registered listeners and unloads unused assets. StartMission runs a
 * coroutine that fades to black, builds the mission environment, swaps the selection UI for the
 * mission UI and fades back in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainController : MonoBehaviour
{
    public delegate void OnQualityChangedCall(int quality);
    [HideInInspector]
    public static List<OnQualityChangedCall> QualityChangedListeners = new List<OnQualityChangedCall>();

    private void Awake()
    {
        // Recreates the static list on each Awake, dropping any listeners registered before it.
        QualityChangedListeners = new List<OnQualityChangedCall>();
    }

    private void Start()
    {
        // Grid.Init must come first because the next line reads Grid.PLC.
        Grid.Init();
        Grid.PLC.LoadPlayerSaves();
        if (!SetRenderQualityAuto())
        {
            Debug.LogError("Not enouth video memory");
        }
        Spy.Inform(Spy.Act.SystemStart, DEBUG.GetSystemInfoText());
    }

    public static void SetRenderQuality(int q)
    {
        Debug.Log("Set render quality=" + q + ". Current=" + QualitySettings.GetQualityLevel());
        QualitySettings.SetQualityLevel(q, true);
        foreach (OnQualityChangedCall call in QualityChangedListeners)
        {
            call(q);
        }
        Resources.UnloadUnusedAssets();
    }

    public static void RegisterQualityChangedListener(OnQualityChangedCall call)
    {
        // There is no duplicate check, so registering a call twice makes it run twice per quality
        // change.
        QualityChangedListeners.Add(call);
    }

    public static void UnRegisterQualityChangedListener(OnQualityChangedCall call)
    {
        if (QualityChangedListeners.Contains(call))
            QualityChangedListeners.Remove(call);
    }

    public static bool SetRenderQualityAuto()
    {
        bool success = true;

        int memory = SystemInfo.graphicsMemorySize;
        int levelCount = QualitySettings.names.Length;
        // Memory is in MB. Below 256 gives level 0, below 512 gives level 1, otherwise the highest
        // level. For 384 MB the level is 1; if only one quality level is defined, Mathf.Min clamps
        // it to 0.
        int level = levelCount - 1;

        // Below 128 MB the level is still set to 0, but the method reports failure.
        if (memory < 128)
        {
            success = false;
        }

        if (memory < 256)
        {
            level = 0;
        }
        else if (memory < 512)
        {
            level = 1;
        }

        SetRenderQuality(Mathf.Min(level, levelCount - 1));
        return success;
    }

    public void StartMission(Mission mission)
    {
        StartCoroutine(StartMissionCoroutine(mission));
    }
    IEnumerator StartMissionCoroutine(Mission mission)
    {
        // Waits for the fade-out to finish, so the environment switch happens behind the blackout.
        // The fade-in is started without waiting.
        yield return StartCoroutine(Grid.UI.Blakout(true));
        Grid.ENV.CreateAndSwitchEnviroment(mission);
        Grid.UI.SetMissionSelectionUI(false);
        Grid.UI.SetMissionUI(true);
        StartCoroutine(Grid.UI.Blakout(false));
    }
}

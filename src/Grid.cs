/*
 * A static registry of the scene's main controllers. Init finds each one with FindObjectOfType, so
 * it must run before other code reads these fields. Any controller absent from the scene stays
 * null. Reset clears all six references.
 */
using UnityEngine;

public static class Grid
{
    public static PlayerController PLC;
    public static MissionSelectionController MSC;
    public static EnviromentController ENV;
    public static UIController UI;
    public static MainController MAIN;
    public static TextDisplayController TD;
    public static void Init()
    {
        Debug.Log("Grid Init");
        PLC = Object.FindObjectOfType<PlayerController>();
        MSC = Object.FindObjectOfType<MissionSelectionController>();
        ENV = Object.FindObjectOfType<EnviromentController>();
        UI = Object.FindObjectOfType<UIController>();
        MAIN = Object.FindObjectOfType<MainController>();
        TD = Object.FindObjectOfType<TextDisplayController>();
    }
    public static void Reset()
    {
        PLC = null;
        MSC = null;
        ENV = null;
        UI = null;
        MAIN = null;
        TD = null;
    }
}

/*
 * Unqualified Debug calls in global-namespace code resolve to this class. Log and WriteLine
 * discard their input, while errors, warnings and exceptions still reach Unity's console.
 */
using UnityEngine;
using System.Diagnostics;

public class Debug
{
	public static void Log(object text)
	{
	}
	public static void LogError(object text)
	{
		UnityEngine.Debug.LogError (text);
	}
	public static void LogWarning(object message)
	{
		UnityEngine.Debug.LogWarning (message);
	}
	public static void LogException(System.Exception exception)
	{
		UnityEngine.Debug.LogException (exception);
	}
	[Conditional("DEBUG")]
	public static void WriteLine (string message)
	{
    }
}

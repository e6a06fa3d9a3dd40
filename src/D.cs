/*
 * Logging wrappers that forward to Unity's console. The Conditional attributes remove every call
 * unless DEVELOPMENT_BUILD or UNITY_EDITOR is defined.
 */
using UnityEngine;
using System.Diagnostics;

public class D
{
    [Conditional("DEVELOPMENT_BUILD"),Conditional("UNITY_EDITOR")]
    public static void Log(object log)
    {
        UnityEngine.Debug.Log(log);
    }

    [Conditional("DEVELOPMENT_BUILD"),Conditional("UNITY_EDITOR")]
    public static void LogError(object log)
    {
        UnityEngine.Debug.LogError(log);
    }
}

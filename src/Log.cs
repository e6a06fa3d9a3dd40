/*
 * Debug logging helpers whose calls, arguments included, are left out of the calling code unless
 * DEVELOPMENT_BUILD or UNITY_EDITOR is defined. This means release builds neither print these
 * messages nor evaluate the arguments. Each pair of methods maps to the matching UnityEngine.Debug
 * method, either plain or Format.
 */
using UnityEngine;
using System.Diagnostics;

public static class Log
{
	[Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
	public static void Debug( object message ) { UnityEngine.Debug.Log( message ); }
	[Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
	public static void Debug( string format, params object[] args ) { UnityEngine.Debug.LogFormat( format, args); }

	[Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
	public static void Warn( object message ) { UnityEngine.Debug.LogWarning( message ); }
	[Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
	public static void Warn( string format, params object[] args ) { UnityEngine.Debug.LogWarningFormat( format, args); }

	[Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
	public static void Error( object message ) { UnityEngine.Debug.LogError( message ); }
	[Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
	public static void Error( string format, params object[] args ) { UnityEngine.Debug.LogErrorFormat( format, args); }
}

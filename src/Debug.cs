/*
 * Wraps UnityEngine.Debug with matching log, warning, error and exception overloads, but forwards
 * a call only when the current environment's "debug.log" parameter equals "on" and drops the
 * message otherwise. isDebugBuild passes through unconditionally.
 */
using System;
using Ruzzle;

public class Debug
{
	public static bool isDebugBuild
	{
		get { return UnityEngine.Debug.isDebugBuild; }
	}

	public static void Log (object message) 
	{
		if (IsDevelopment())
			UnityEngine.Debug.Log(message);
	}

	public static void Log (object message, UnityEngine.Object context) 
	{
		if (IsDevelopment())
			UnityEngine.Debug.Log(message, context);
	}

	public static void LogWarning (object message) 
	{
		if (IsDevelopment())
			UnityEngine.Debug.LogWarning(message);
	}

	public static void LogWarning (object message, UnityEngine.Object context) 
	{
		if (IsDevelopment())
			UnityEngine.Debug.LogWarning(message, context);
	}

	public static void LogError (object message) 
	{
		if (IsDevelopment())
			UnityEngine.Debug.LogError(message);
	}

	public static void LogError (object message, UnityEngine.Object context) 
	{
		if (IsDevelopment())
			UnityEngine.Debug.LogError(message, context);
	}

	public static void LogException (Exception exception) 
	{
		if (IsDevelopment())
			UnityEngine.Debug.LogException(exception);
	}

	public static void LogException (Exception exception, UnityEngine.Object context) 
	{
		if (IsDevelopment())
			UnityEngine.Debug.LogException(exception, context);
	}

	/// <summary>
	/// The parameter list is searched on every log call; a missing parameter or environment asset
	/// yields null, which counts as off.
	/// </summary>
	static bool IsDevelopment()
	{
		return Ruzzle.Environment.GetParameterValue("debug.log") == "on";
	}
}

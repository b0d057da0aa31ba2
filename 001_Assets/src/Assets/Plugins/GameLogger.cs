/*
 * Forwards messages to Unity's Debug.Log, with or without a context object, only while enableLogs
 * is true.
 */
using UnityEngine;

public static class GameLogger 
{
	public static bool enableLogs = false;

	public static void WriteLog(object message) 
	{
		if (enableLogs) 
		{
			Debug.Log (message);
		}
	}

	public static void WriteLog(object message, UnityEngine.Object context) 
	{
		if (enableLogs) 
		{
			Debug.Log (message, context);
		}
	}
}

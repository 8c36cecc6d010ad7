using UnityEngine;

/// <summary>
/// Debug output by key and optional category, written to the log.
/// </summary>
public static class DebugPanel
{
	public static void Log(string key, object value)
	{
		Debug.Log(key + ": " + value);
	}

	public static void Log(string key, string category, object value)
	{
		Debug.Log("[" + category + "] " + key + ": " + value);
	}
}

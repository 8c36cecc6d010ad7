using UnityEngine;

/// <summary>
/// Debug output by key and optional category, written to the log after Prefix.
/// </summary>
public static class DebugPanel
{
	public const string Prefix = "DebugPanel ";

	public static void Log(string key, object value)
	{
		Debug.Log(Prefix + key + ": " + value);
	}

	public static void Log(string key, string category, object value)
	{
		Debug.Log(Prefix + "[" + category + "] " + key + ": " + value);
	}
}

// Stand-in for the Google Analytics plugin (GoogleAnalyticsV4): nothing is sent or recorded.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public static GoogleAnalyticsV4 instance;

	void Awake()
	{
		instance = this;
	}

	public void LogScreen(string title)
	{
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
	}
}

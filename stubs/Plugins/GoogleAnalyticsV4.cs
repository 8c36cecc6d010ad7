// Stand-in for the Google Analytics plugin (GoogleAnalyticsV4): nothing is sent; each screen and
// event it is told is recorded in Hits.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public static GoogleAnalyticsV4 instance;

	/// <summary>What the game reported, in order: "screen: NAME" or "event: CATEGORY/ACTION/LABEL/VALUE".</summary>
	public List<string> Hits = new List<string>();

	void Awake()
	{
		instance = this;
	}

	public void LogScreen(string title)
	{
		Hits.Add("screen: " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Hits.Add("event: " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value);
	}
}

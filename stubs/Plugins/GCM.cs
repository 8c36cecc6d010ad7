// Stand-in for the Google Cloud Messaging plugin (GCM): registering gives at once a registration id
// made from the sender id ("gcm-" + the first sender id) and calls the registered callback with it.
using System;
using UnityEngine;

public static class GCM
{
	static string registrationId;
	static Action<string> registeredCallback;

	static GCM()
	{
		Engine.Resetting += delegate
		{
			registrationId = null;
			registeredCallback = null;
		};
	}

	public static void Initialize()
	{
	}

	public static void Register(string[] senderIds)
	{
		if (senderIds == null || senderIds.Length == 0) return;
		registrationId = "gcm-" + senderIds[0];
		if (registeredCallback != null) registeredCallback(registrationId);
	}

	/// <summary>Called back on each registration; at once when one has already happened.</summary>
	public static void SetRegisteredCallback(Action<string> callback)
	{
		registeredCallback = callback;
		if (callback != null && registrationId != null) callback(registrationId);
	}

	public static string GetRegistrationId()
	{
		return registrationId;
	}
}

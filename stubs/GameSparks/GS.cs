// Stand-in for the GameSparks SDK's entry point (GS) and its GameSparksUnity component, which
// "connects" once started: a frame later, and once the stand-in server is available, it raises
// GS.GameSparksAvailable(true).
using System;
using System.Collections;
using GameSparks.Core;
using UnityEngine;

namespace GameSparks.Core
{
	public static class GS
	{
		/// <summary>Set when the stand-in server answers a device authentication.</summary>
		public static bool Authenticated;

		public static Action<bool> GameSparksAvailable;
		public static Action<string> GameSparksAuthenticated;
	}
}

public class GameSparksUnity : MonoBehaviour
{
	IEnumerator Start()
	{
		do yield return null;
		while (!GSServer.Available);
		if (GS.GameSparksAvailable != null) GS.GameSparksAvailable(true);
	}
}

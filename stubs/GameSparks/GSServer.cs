// Stand-in for the GameSparks backend, in process. Each request is answered on a later frame (at
// Engine.FrameStarted of the second frame after Send, so that objects made with the request have
// started, as over a network; never inside Send) from a reply table keyed by the request's Key: the
// event key of a LogEventRequest, the short code of a LeaderboardDataRequest, else the class name
// ("ListChallengeRequest.<STATE>" before "ListChallengeRequest"). A reply is the answer's whole
// JSON body; the defaults come from GameSparks/server.json beside Stubs.dll. It keeps what
// EVT_UPDATE_PLAYER_INFO writes (per player and PATH) and answers QUERY_PLAYER_INFO from it, serves
// GameSparks/questions_<language>.xml for EVT_IMPORT_QUESTIONS_XML, authenticates on
// DeviceAuthenticationRequest and pushes messages. It does not rebuild the game's cloud code.
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.MiniJSON;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using UnityEngine;

namespace GameSparks.Core
{
	public static class GSServer
	{
		/// <summary>Every request received since the last reset, in order.</summary>
		public static readonly List<GSRequest> Requests = new List<GSRequest>();

		/// <summary>While false, every answer is the error {"error":"timeout"}.</summary>
		public static bool Available = true;

		static readonly string folder = Path.Combine(AppContext.BaseDirectory, "GameSparks");
		static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
		static readonly Dictionary<string, string> replies = new Dictionary<string, string>();
		static readonly Dictionary<string, Dictionary<string, object>> store = new Dictionary<string, Dictionary<string, object>>();
		static List<Action> queue = new List<Action>();
		static List<Action> due = new List<Action>();
		static string playerId;
		static bool knownPlayer;

		static GSServer()
		{
			foreach (KeyValuePair<string, object> reply in (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(Path.Combine(folder, "server.json"))))
				defaults[reply.Key] = Json.Serialize(reply.Value);
			Engine.FrameStarted += AnswerDue;
			Engine.Resetting += Reset;
			Reset();
		}

		/// <summary>Answers the key with this JSON body from now on (until Reset).</summary>
		public static void SetReply(string key, string json)
		{
			replies[key] = json;
		}

		/// <summary>Delivers a message ({"@class": ..., ...}) to the client on a later frame.</summary>
		public static void Push(string json)
		{
			queue.Add(() => GSMessage.Dispatch(new GSData(Parse(json))));
		}

		/// <summary>What EVT_UPDATE_PLAYER_INFO last wrote for the player under the PATH, else null.</summary>
		public static GSData Stored(string playerId, string path)
		{
			Dictionary<string, object> doc;
			if (playerId == null || !store.TryGetValue(playerId, out doc) || !doc.ContainsKey(path)) return null;
			return new GSData((IDictionary<string, object>)Copy(doc[path]));
		}

		public static void Reset()
		{
			Requests.Clear();
			replies.Clear();
			store.Clear();
			queue.Clear();
			due.Clear();
			knownPlayer = false;
			playerId = Parse(defaults["DeviceAuthenticationRequest"])["userId"] as string;
			Available = true;
			GS.Authenticated = false;
		}

		internal static void Receive(GSRequest request, Action<GSData> answer)
		{
			// Kept as sent: later changes to the caller's lists or data don't reach the server.
			foreach (KeyValuePair<string, object> field in Parse(request.Data.JSON)) request.Data.BaseData[field.Key] = field.Value;
			Requests.Add(request);
			queue.Add(() => answer(new GSData(Answer(request))));
		}

		static void AnswerDue()
		{
			List<Action> now = due;
			due = queue;
			queue = new List<Action>();
			foreach (Action action in now)
			{
				try { action(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		static Dictionary<string, object> Answer(GSRequest request)
		{
			if (!Available) return Parse("{\"error\":{\"error\":\"timeout\"}}");
			GSData data = request.Data;
			string key = request.Key;
			string stateKey = key + "." + data.GetString("state");
			if (request is ListChallengeRequest && (replies.ContainsKey(stateKey) || defaults.ContainsKey(stateKey))) key = stateKey;
			string json;
			if (replies.TryGetValue(key, out json)) return Authenticate(request, Parse(json));
			if (key == "EVT_UPDATE_PLAYER_INFO")
			{
				if (!store.ContainsKey(playerId)) store[playerId] = new Dictionary<string, object>();
				store[playerId][data.GetString("PATH")] = Copy(data.BaseData["VAL"]);
				return new Dictionary<string, object>();
			}
			if (key == "QUERY_PLAYER_INFO")
			{
				// Like a query of the player's document for one field: [] when the player has none,
				// else [{PATH: value}] or [{}] when that PATH was never written.
				List<object> found = new List<object>();
				Dictionary<string, object> doc;
				string path = data.GetString("PATH");
				if (data.GetString("player_id") != null && store.TryGetValue(data.GetString("player_id"), out doc))
				{
					Dictionary<string, object> item = new Dictionary<string, object>();
					if (doc.ContainsKey(path)) item[path] = Copy(doc[path]);
					found.Add(item);
				}
				return ScriptData("data", found);
			}
			if (key == "EVT_IMPORT_QUESTIONS_XML")
			{
				string file = Path.Combine(folder, "questions_" + data.GetString("language") + ".xml");
				return ScriptData("xml", File.ReadAllText(File.Exists(file) ? file : Path.Combine(folder, "questions_EN.xml")));
			}
			return Authenticate(request, Parse(defaults.TryGetValue(key, out json) ? json : "{}"));
		}

		static Dictionary<string, object> Authenticate(GSRequest request, Dictionary<string, object> body)
		{
			if (!(request is DeviceAuthenticationRequest) || body.ContainsKey("error")) return body;
			if (!body.ContainsKey("newPlayer")) body["newPlayer"] = !knownPlayer;
			knownPlayer = true;
			playerId = body["userId"] as string;
			GS.Authenticated = true;
			if (GS.GameSparksAuthenticated != null) GS.GameSparksAuthenticated(playerId);
			return body;
		}

		static Dictionary<string, object> ScriptData(string key, object value)
		{
			return new Dictionary<string, object> { { "scriptData", new Dictionary<string, object> { { key, value } } } };
		}

		static Dictionary<string, object> Parse(string json)
		{
			return (Dictionary<string, object>)Json.Deserialize(json);
		}

		static object Copy(object value)
		{
			return Json.Deserialize(Json.Serialize(value));
		}
	}
}

// Stand-in for the GameSparks SDK's messages: GSMessage.handlers by "@class" (and the generated
// ".ScriptMessage_" + extCode classes, which add themselves on first use), the script message and
// the challenge messages the game listens to, each with its static Listener.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
	public abstract class GSMessage : GSTypedResponse
	{
		public static Dictionary<string, Func<GSData, GSMessage>> handlers = new Dictionary<string, Func<GSData, GSMessage>>
		{
			{ ".ScriptMessage", data => new ScriptMessage(data) },
			{ ".ChallengeStartedMessage", data => new ChallengeStartedMessage(data) },
			{ ".ChallengeDeclinedMessage", data => new ChallengeDeclinedMessage(data) },
			{ ".ChallengeWithdrawnMessage", data => new ChallengeWithdrawnMessage(data) },
		};

		protected GSMessage(GSData data)
		{
			this.data = data;
		}

		public abstract void NotifyListeners();

		/// <summary>Makes the message its "@class" names and notifies its listeners.</summary>
		internal static void Dispatch(GSData data)
		{
			string type = data.GetString("@class");
			Func<GSData, GSMessage> create;
			if (type == ".ScriptMessage" && handlers.TryGetValue(".ScriptMessage_" + data.GetString("extCode"), out create) || handlers.TryGetValue(type ?? "", out create))
				create(data).NotifyListeners();
		}
	}

	public class ScriptMessage : GSMessage
	{
		public static Action<ScriptMessage> Listener;

		public ScriptMessage(GSData data) : base(data)
		{
		}

		public string ExtCode { get { return data.GetString("extCode"); } }
		public GSData Data { get { return data.GetGSData("data"); } }

		public override void NotifyListeners()
		{
			if (Listener != null) Listener(this);
		}
	}

	public class ChallengeStartedMessage : GSMessage
	{
		public static Action<ChallengeStartedMessage> Listener;

		public ChallengeStartedMessage(GSData data) : base(data)
		{
		}

		public _Challenge Challenge { get { return new _Challenge(data.GetGSData("challenge").BaseData); } }

		public override void NotifyListeners()
		{
			if (Listener != null) Listener(this);
		}

		public class _Challenge : GSData
		{
			public _Challenge(IDictionary<string, object> data) : base(data) { }

			public string ChallengeId { get { return GetString("challengeId"); } }
			public string JSONString { get { return JSON; } }
			public GSData ScriptData { get { return GetGSData("scriptData"); } }
			public _PlayerDetail Challenger { get { return new _PlayerDetail(GetGSData("challenger").BaseData); } }
			public IEnumerable<_PlayerDetail> Challenged { get { return GetGSDataList("challenged").Select(d => new _PlayerDetail(d.BaseData)); } }

			public class _PlayerDetail : GSData
			{
				public _PlayerDetail(IDictionary<string, object> data) : base(data) { }

				public string Id { get { return GetString("id"); } }
				public string Name { get { return GetString("name"); } }
				public GSData ExternalIds { get { return GetGSData("externalIds"); } }
			}
		}
	}

	public class ChallengeDeclinedMessage : GSMessage
	{
		public static Action<ChallengeDeclinedMessage> Listener;

		public ChallengeDeclinedMessage(GSData data) : base(data)
		{
		}

		public string Message { get { return data.GetString("message"); } }

		public override void NotifyListeners()
		{
			if (Listener != null) Listener(this);
		}
	}

	public class ChallengeWithdrawnMessage : GSMessage
	{
		public static Action<ChallengeWithdrawnMessage> Listener;

		public ChallengeWithdrawnMessage(GSData data) : base(data)
		{
		}

		public string Message { get { return data.GetString("message"); } }

		public override void NotifyListeners()
		{
			if (Listener != null) Listener(this);
		}
	}
}

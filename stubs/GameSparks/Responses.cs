// Stand-in for the GameSparks SDK's responses: typed reads over the answer's JSON body, which the
// stand-in server gives ("error" marks a failed answer, "scriptData" is the cloud code's data).
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Messages;
using GameSparks.Core;

namespace GameSparks.Core
{
	public class GSTypedResponse
	{
		internal GSData data;

		public string JSONString { get { return data.JSON; } }
		public bool HasErrors { get { return data.ContainsKey("error"); } }
		public GSData Errors { get { return data.GetGSData("error"); } }
		public GSData ScriptData { get { return data.GetGSData("scriptData"); } }
	}
}

namespace GameSparks.Api.Responses
{
	public class LogEventResponse : GSTypedResponse
	{
	}

	public class AuthenticationResponse : GSTypedResponse
	{
		public bool? NewPlayer { get { return data.GetBoolean("newPlayer"); } }
	}

	public class AccountDetailsResponse : GSTypedResponse
	{
		public string DisplayName { get { return data.GetString("displayName"); } }
		public string UserId { get { return data.GetString("userId"); } }
		public GSData ExternalIds { get { return data.GetGSData("externalIds"); } }
	}

	public class LeaderboardDataResponse : GSTypedResponse
	{
		public IEnumerable<_LeaderboardData> Data { get { return data.GetGSDataList("data").Select(d => new _LeaderboardData(d.BaseData)); } }

		public class _LeaderboardData : GSData
		{
			public _LeaderboardData(IDictionary<string, object> data) : base(data) { }

			public string UserId { get { return GetString("userId"); } }
			public string UserName { get { return GetString("userName"); } }
			public long? Rank { get { return GetLong("rank"); } }
			public GSData ExternalIds { get { return GetGSData("externalIds"); } }
			public long? GetNumberValue(string name) { return GetLong(name); }
		}
	}

	public class ListGameFriendsResponse : GSTypedResponse
	{
		public IEnumerable<_Player> Friends { get { return data.GetGSDataList("friends").Select(d => new _Player(d.BaseData)); } }

		public class _Player : GSData
		{
			public _Player(IDictionary<string, object> data) : base(data) { }

			public string Id { get { return GetString("id"); } }
			public string DisplayName { get { return GetString("displayName"); } }
			public GSData ExternalIds { get { return GetGSData("externalIds"); } }
			public bool? Online { get { return GetBoolean("online"); } }
		}
	}

	public class FindMatchResponse : GSTypedResponse
	{
		public string MatchId { get { return data.GetString("matchId"); } }
		public string PlayerId { get { return data.GetString("playerId"); } }
		public IEnumerable<_Player> Opponents { get { return data.GetGSDataList("opponents").Select(d => new _Player(d.BaseData)); } }

		public class _Player : GSData
		{
			public _Player(IDictionary<string, object> data) : base(data) { }

			public string Id { get { return GetString("id"); } }
			public GSData ExternalIds { get { return GetGSData("externalIds"); } }
			public GSData ScriptData { get { return GetGSData("scriptData"); } }
		}
	}

	public class ListChallengeResponse : GSTypedResponse
	{
		public IEnumerable<ChallengeStartedMessage._Challenge> ChallengeInstances { get { return data.GetGSDataList("challengeInstances").Select(d => new ChallengeStartedMessage._Challenge(d.BaseData)); } }
	}
}

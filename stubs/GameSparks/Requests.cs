// Stand-in for the GameSparks SDK's requests: each keeps the fields it was given in Data, and Send
// hands it to the stand-in server (GSServer), whose answer reaches the callback on a later frame.
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Core
{
	public class GSRequest
	{
		/// <summary>Every field set on the request, by its name in the request's JSON.</summary>
		public readonly GSRequestData Data = new GSRequestData();

		/// <summary>The request's key in the stand-in server's reply table: the class name.</summary>
		public virtual string Key { get { return GetType().Name; } }
	}

	public class GSTypedRequest<TRequest, TResponse> : GSRequest
		where TRequest : GSTypedRequest<TRequest, TResponse>
		where TResponse : GSTypedResponse, new()
	{
		protected TRequest With(string key, object value)
		{
			Data.BaseData[key] = value is GSData ? ((GSData)value).BaseData : value;
			return (TRequest)this;
		}

		public void Send(Action<TResponse> callback)
		{
			GSServer.Receive(this, delegate(GSData body)
			{
				TResponse response = new TResponse();
				response.data = body;
				if (callback != null) callback(response);
			});
		}
	}
}

namespace GameSparks.Api.Requests
{
	public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
	{
		public override string Key { get { return Data.GetString("eventKey"); } }

		public LogEventRequest SetEventKey(string eventKey) { return With("eventKey", eventKey); }
		public LogEventRequest SetEventAttribute(string key, string value) { return With(key, value); }
		public LogEventRequest SetEventAttribute(string key, long value) { return With(key, value); }
		public LogEventRequest SetEventAttribute(string key, GSData value) { return With(key, value); }
	}

	public class LeaderboardDataRequest : GSTypedRequest<LeaderboardDataRequest, LeaderboardDataResponse>
	{
		public override string Key { get { return Data.GetString("leaderboardShortCode"); } }

		public LeaderboardDataRequest SetLeaderboardShortCode(string shortCode) { return With("leaderboardShortCode", shortCode); }
		public LeaderboardDataRequest SetEntryCount(long entryCount) { return With("entryCount", entryCount); }
	}

	public class LeaderboardsEntriesRequest : GSTypedRequest<LeaderboardsEntriesRequest, GSTypedResponse>
	{
		public LeaderboardsEntriesRequest SetPlayer(string player) { return With("player", player); }
		public LeaderboardsEntriesRequest SetLeaderboards(List<string> leaderboards) { return With("leaderboards", leaderboards); }
	}

	public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
	{
	}

	public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
	{
		public FacebookConnectRequest SetAccessToken(string accessToken) { return With("accessToken", accessToken); }
		public FacebookConnectRequest SetDoNotLinkToCurrentPlayer(bool doNotLink) { return With("doNotLinkToCurrentPlayer", doNotLink); }
	}

	public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
	{
	}

	public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, GSTypedResponse>
	{
		public ChangeUserDetailsRequest SetDisplayName(string displayName) { return With("displayName", displayName); }
	}

	public class PushRegistrationRequest : GSTypedRequest<PushRegistrationRequest, GSTypedResponse>
	{
		public PushRegistrationRequest SetPushId(string pushId) { return With("pushId", pushId); }
	}

	public class ListGameFriendsRequest : GSTypedRequest<ListGameFriendsRequest, ListGameFriendsResponse>
	{
	}

	public class FindMatchRequest : GSTypedRequest<FindMatchRequest, FindMatchResponse>
	{
		public FindMatchRequest SetMatchShortCode(string matchShortCode) { return With("matchShortCode", matchShortCode); }
		public FindMatchRequest SetScriptData(GSRequestData scriptData) { return With("scriptData", scriptData); }
		public FindMatchRequest SetSkill(long skill) { return With("skill", skill); }
	}

	public class ListChallengeRequest : GSTypedRequest<ListChallengeRequest, ListChallengeResponse>
	{
		public ListChallengeRequest SetShortCode(string shortCode) { return With("shortCode", shortCode); }
		public ListChallengeRequest SetState(string state) { return With("state", state); }
		public ListChallengeRequest SetEntryCount(long entryCount) { return With("entryCount", entryCount); }
	}

	public class CreateChallengeRequest : GSTypedRequest<CreateChallengeRequest, GSTypedResponse>
	{
		public CreateChallengeRequest SetChallengeShortCode(string shortCode) { return With("challengeShortCode", shortCode); }
		public CreateChallengeRequest SetUsersToChallenge(List<string> userIds) { return With("usersToChallenge", userIds); }
		public CreateChallengeRequest SetEndTime(DateTime endTime) { return With("endTime", endTime); }
		public CreateChallengeRequest SetExpiryTime(DateTime expiryTime) { return With("expiryTime", expiryTime); }
		public CreateChallengeRequest SetScriptData(GSRequestData scriptData) { return With("scriptData", scriptData); }
	}

	public class AcceptChallengeRequest : GSTypedRequest<AcceptChallengeRequest, GSTypedResponse>
	{
		public AcceptChallengeRequest SetChallengeInstanceId(string challengeInstanceId) { return With("challengeInstanceId", challengeInstanceId); }
		public AcceptChallengeRequest SetScriptData(GSRequestData scriptData) { return With("scriptData", scriptData); }
	}

	public class DeclineChallengeRequest : GSTypedRequest<DeclineChallengeRequest, GSTypedResponse>
	{
		public DeclineChallengeRequest SetChallengeInstanceId(string challengeInstanceId) { return With("challengeInstanceId", challengeInstanceId); }
		public DeclineChallengeRequest SetMessage(string message) { return With("message", message); }
	}

	public class WithdrawChallengeRequest : GSTypedRequest<WithdrawChallengeRequest, GSTypedResponse>
	{
		public WithdrawChallengeRequest SetChallengeInstanceId(string challengeInstanceId) { return With("challengeInstanceId", challengeInstanceId); }
		public WithdrawChallengeRequest SetMessage(string message) { return With("message", message); }
	}
}

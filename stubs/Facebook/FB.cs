// Stand-in for the Facebook SDK (Facebook.Unity): sign-in, app requests and feed shares. There is
// no Facebook here: a log-in is granted a stand-in token, unless a test has set FB.TestToken to
// null (the log-in is cancelled); requests and shares report success.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
	}

	class Result : ILoginResult, IAppRequestResult, IShareResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }

		internal AccessToken(string tokenString) { TokenString = tokenString; }
	}

	public static class FB
	{
		const string StandInToken = "stand-in-token";

		/// <summary>Test hook: the token a log-in receives, the stand-in's own unless a test sets
		/// another, or null to cancel the log-in; restored by Engine.Reset.</summary>
		public static string TestToken = StandInToken;

		static bool initialized;
		static bool loggedIn;

		static FB()
		{
			Engine.Resetting += delegate
			{
				TestToken = StandInToken;
				initialized = false;
				loggedIn = false;
				AccessToken.CurrentAccessToken = null;
			};
		}

		public static bool IsInitialized { get { return initialized; } }

		public static bool IsLoggedIn { get { return loggedIn && AccessToken.CurrentAccessToken != null; } }

		public static void Init(Action onInitComplete)
		{
			initialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Result result = new Result();
			if (!initialized)
			{
				result.Error = "FB.Init() has not been called";
			}
			else if (string.IsNullOrEmpty(TestToken))
			{
				result.Cancelled = true;
				result.RawResult = "{\"cancelled\":true}";
			}
			else
			{
				loggedIn = true;
				AccessToken.CurrentAccessToken = new AccessToken(TestToken);
				result.RawResult = "{\"access_token\":\"" + TestToken + "\"}";
			}
			if (callback != null) callback(result);
		}

		public static void LogOut()
		{
			loggedIn = false;
			AccessToken.CurrentAccessToken = null;
		}

		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			if (callback != null) callback(new Result { RawResult = "{\"request\":\"1\",\"to\":[]}" });
		}

		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
		{
			if (callback != null) callback(new Result { RawResult = "{\"id\":\"1\",\"posted\":true}" });
		}
	}

	public static class Utilities
	{
		/// <summary>Whole seconds from 1970-01-01 (UTC) to the given time.</summary>
		public static long TotalSeconds(DateTime dateTime)
		{
			DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			return (long)(dateTime.ToUniversalTime() - epoch).TotalSeconds;
		}
	}
}

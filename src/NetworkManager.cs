/*
 * Relays a two-player match over GameSparks. Each Send method, or public action, posts a
 * LogEventRequest addressed to the matched player's id. The other side's ScriptMessages come back
 * through one listener that switches on ExtCode and either raises the matching C# event or drives
 * Wheel and QuestionPanel directly. Start must run before any message is handled, since it reads
 * the opponent id, installs the listener and starts the ping loop. The ping loop and the MSG_ALIVE
 * case share m_pingReplied and the miss counter to decide when the opponent is gone.
 * fireOfflineEvent then uses m_lostNetwork to tell a local network failure from an absent
 * opponent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

public class NetworkManager : MonoBehaviour
{
	[HideInInspector]
	public Wheel Wheel;
	/// <summary>
	/// otherplayer_guessedLetter runs the returned IEnumerator as a coroutine. With several
	/// subscribers, Invoke returns only the last one's enumerator, so only that handler's body
	/// actually runs.
	/// </summary>
	public delegate IEnumerator NetworkPlayerGuessedLetterHandler(string letter);
	public event NetworkPlayerGuessedLetterHandler OnNetworkPlayerGuessedLetter;

	public delegate void NetworkPlayerGuessedAnswerLetterHandler(string letter);
	public event NetworkPlayerGuessedAnswerLetterHandler OnNetworkPlayerGuessedAnswerLetter;

	public delegate  void NetworkPlayerStartedGuessingHandler ();
	public event NetworkPlayerStartedGuessingHandler OnNetworkPlayerStartedGuessing;

	public delegate void NetworkPlayerTimeoutHandler();
	public event NetworkPlayerTimeoutHandler OnNetworkPlayerTimeout;

	public delegate void NetworkPlayerTerminateGameHandler(string terminatedUserId);
	public event NetworkPlayerTerminateGameHandler OnNetworkPlayerTerminateGame;

	public delegate void NetworkPlayerExitTimeoutHandler();
	public event NetworkPlayerExitTimeoutHandler OnNetworkPlayerExitTimeout;

	public delegate void NetworkPlayerOfflineHandler();
	public event NetworkPlayerOfflineHandler OnNetworkPlayerOffline;

	public delegate void NetworkLostHandler();
	public event NetworkLostHandler OnNetworkLost;

	public delegate void NetworkPlayerChatMessageHandler (string messageText);
	public event NetworkPlayerChatMessageHandler OnChatMessageReceived;

	/// <summary>
	/// Same as the guessed-letter handler: the result is started as a coroutine, and with several
	/// subscribers only the last one's enumerator runs.
	/// </summary>
	public delegate IEnumerator NetworkPlayerUsedVowelHandler (string vowel);
	public event NetworkPlayerUsedVowelHandler OnNetworkPlayerUsedVowel;

	public delegate void NetworkPlayerRequestFriendshipHandler (string invitationMessage);
	public event NetworkPlayerRequestFriendshipHandler OnNetworkPlayerRequestFriendhip;

	public delegate void NetworkPlayerRequestFriendshipAcceptedHandler ();
	public event NetworkPlayerRequestFriendshipAcceptedHandler OnNetworkPlayerRequestFriendhipAccepted;

	public delegate void NetworkPlayerGetExtraJokerHandler ();
	public event NetworkPlayerGetExtraJokerHandler OnNetworkPlayerGetExtraJoker;

	public delegate void NetworkPlayerUseTripleScoreHandler ();
	public event NetworkPlayerUseTripleScoreHandler OnNetworkPlayerUsedTriplescore;

	public delegate void NetworkPlayerUseLuckGuessHandler ();
	public event NetworkPlayerUseLuckGuessHandler OnNetworkPlayerUsedLuckyGuess;

	/// <summary>
	/// Set only when our own EVT_ALIVE request fails with error "timeout", and nothing in this
	/// class clears it. fireOfflineEvent reads it to choose between OnNetworkLost and
	/// OnNetworkPlayerOffline.
	/// </summary>
	private bool m_lostNetwork = false;
	/// <summary>
	/// Turns false once MaxPingErrorCount pings in a row go unanswered; nothing here sets it back
	/// to true.
	/// </summary>
	public bool IsAlive => m_isAlive;
	private bool m_isAlive = true;
	/// <summary>
	/// pingLoop clears this before each ping and an incoming MSG_ALIVE sets it; it starts true.
	/// </summary>
	private bool m_pingReplied = true;
	/// <summary>
	/// Stays empty until Start runs, so any event sent before then carries an empty target id.
	/// </summary>
	private string otherPlayerId = string.Empty;
	public  QuestionPanel QuestionPanel;

	/// <summary>
	/// Counts consecutive ping cycles with no MSG_ALIVE; MSG_ALIVE resets it to zero.
	/// </summary>
	private int _consequentPingErrorCount;
	private static readonly object _locker = new object();
	/// <summary>
	/// AddFriend and GetFriendsRequest share this list, and each successful query replaces it, so
	/// whichever response arrives last wins.
	/// </summary>
	private static ArrayList friendList;

	/// <summary>
	/// With the 4-second wait in pingLoop, four missed replies in a row mean about 16 seconds of
	/// silence before the offline check starts.
	/// </summary>
	private const int MaxPingErrorCount = 4;

	//GameSparks Messages
	private const string MSG_GUESS_LETTER = "MSG_GUESS_LETTER";
	/// <summary>
	/// These codes are compared exactly against message.ExtCode in the switch below, so they must
	/// match what the server sends.
	/// </summary>
	private const string MSG_ROLL_WHEEL = "MSG_ROLL_WHEEL";
	private const string MSG_GUESS_ANSWER_LETTER = "MSG_GUESS_ANSWER_LETTER";
	private const string MSG_GUESS_MODE = "MSG_GUESS_MODE";
	private const string MSG_RANDOM_QUESTION_GENERATED = "MSG_RANDOM_QUESTION_GENERATED";
	private const string MSG_PLAYER_TIMEOUT = "MSG_PLAYER_TIMEOUT";
	private const string MSG_TERMINATE_GAME = "MSG_TERMINATE_GAME";
	private const string MSG_EXIT_TIMEOUT = "MSG_EXIT_TIMEOUT";
	private const string MSG_ALIVE = "MSG_ALIVE";
	private const string MSG_WHEEL_STOPPED = "MSG_WHEEL_STOPPED";
	private const string MSG_CHAT = "MSG_CHAT";
	private const string MSG_USE_VOWEL = "MSG_USE_VOWEL";
	private const string MSG_REQUEST_FRIENDSHIP = "MSG_REQUEST_FRIENDSHIP";
	private const string MSG_ACCEPT_FRIENDSHIP = "MSG_ACCEPT_FRIENDSHIP";
	private const string MSG_GET_EXTRA_JOKER = "MSG_GET_EXTRA_JOKER";
	private const string MSG_USE_TRIPLE_SCORE = "MSG_USE_TRIPLE_SCORE";
	private const string MSG_USE_LUCKY_GUESS = "MSG_USE_LUCKY_GUESS";


	void Start()
	{
		// If the key is missing, PlayerPrefs.GetString returns an empty string and outgoing events
		// carry no target.
		otherPlayerId = PlayerPrefs.GetString(PrefKeys.MATCHED_PLAYER_ID);

		// The listener is assigned, not added, so this replaces whatever listener was installed
		// before, and every script message for this client reaches the switch below.
		ScriptMessage.Listener = (message) =>
		{
			onGameSparksMessageReceived_NetworkManager(message);
		};
		// Pinging starts at once and continues until four replies in a row are missed.
		StartCoroutine(pingLoop());
	}

	private void onGameSparksMessageReceived_NetworkManager(ScriptMessage message)
	{
		DebugPanel.Log("Received Message", "NetworkPlayer", message.ExtCode + ":" + Time.time);

		// Codes not listed here fall through and are ignored silently.
		switch (message.ExtCode)
		{
			case MSG_ROLL_WHEEL:
				otherplayer_rollWheel(message.Data);
				break;
			case MSG_GUESS_LETTER:
				otherplayer_guessedLetter(message.Data);
				break;
			case MSG_GUESS_ANSWER_LETTER:
				otherplayer_guessedAnswerLetter(message.Data);
				break;
			case MSG_GUESS_MODE:
				if (OnNetworkPlayerStartedGuessing != null)
				{
					OnNetworkPlayerStartedGuessing.Invoke();
				}
				break;
			case MSG_RANDOM_QUESTION_GENERATED:
				// The question goes straight to QuestionPanel rather than through an event, so
				// QuestionPanel must be assigned.
				string question = message.Data.GetString("question");
				QuestionPanel.RandomCloudQuestionGenerated(question);
				break;
			case MSG_PLAYER_TIMEOUT:
				if (OnNetworkPlayerTimeout != null)
				{
					OnNetworkPlayerTimeout.Invoke();
				}
				break;
			case MSG_TERMINATE_GAME:
				otherplayer_terminateGame(message.Data);
				break;
			case MSG_EXIT_TIMEOUT:
				if (OnNetworkPlayerExitTimeout != null)
				{
					OnNetworkPlayerExitTimeout.Invoke();
				}
				break;
			// Any MSG_ALIVE counts as the reply to the current ping, even a late one from an
			// earlier cycle, and it clears the miss streak.
			case MSG_ALIVE:
				DebugPanel.Log("Ping Reply", "Ping", Time.time);
				m_pingReplied = true;
				_consequentPingErrorCount = 0;
				break;
			case MSG_WHEEL_STOPPED:
				otherplayer_wheelStopped(message.Data);
				break;
			case MSG_USE_VOWEL:
				otherplayer_usedVowel(message.Data);
				break;
			case MSG_CHAT:
				if (OnChatMessageReceived != null)
				{
					string chatMessage = message.Data.GetString("messageText");
					OnChatMessageReceived.Invoke(chatMessage);
				}
				break;
			case MSG_REQUEST_FRIENDSHIP:
				if (OnNetworkPlayerRequestFriendhip != null)
				{
					var invitationMessage = message.Data.GetString("messageText");
					OnNetworkPlayerRequestFriendhip.Invoke(invitationMessage);
				}
				break;
			case MSG_ACCEPT_FRIENDSHIP:
				if (OnNetworkPlayerRequestFriendhipAccepted != null)
				{
					OnNetworkPlayerRequestFriendhipAccepted.Invoke();
				}
				break;
			case MSG_GET_EXTRA_JOKER:
				if (OnNetworkPlayerGetExtraJoker != null)
				{
					OnNetworkPlayerGetExtraJoker.Invoke();
				}
				break;
			case MSG_USE_TRIPLE_SCORE:
				if (OnNetworkPlayerUsedTriplescore != null)
				{
					OnNetworkPlayerUsedTriplescore.Invoke();
				}
				break;
			case MSG_USE_LUCKY_GUESS:
				if (OnNetworkPlayerUsedLuckyGuess != null)
				{
					OnNetworkPlayerUsedLuckyGuess.Invoke();
				}
				break;



		}
	}

	/// <summary>
	/// Reads the opponent's swipe as four floats under the same keys SendWheelRollEvent writes. A
	/// missing key leaves the nullable empty, and .Value then throws InvalidOperationException.
	/// </summary>
	void otherplayer_rollWheel(GSData msgData)
	{
		float? forceVec_x = msgData.GetFloat("forceVec_x");
		float? forceVec_y = msgData.GetFloat("forceVec_y");
		float? forcePos_x = msgData.GetFloat("forcePos_x");
		float? forcePos_y = msgData.GetFloat("forcePos_y");

		Vector2 forceVec = new Vector2(forceVec_x.Value, forceVec_y.Value);
		Vector2 forcePos = new Vector2(forcePos_x.Value, forcePos_y.Value);

		Wheel.RollWheel(forceVec, forcePos, true);
	}

	/// <summary>
	/// The rotation string reaches Wheel unparsed, in whatever form the sending side's WheelStopped
	/// call carried.
	/// </summary>
	void otherplayer_wheelStopped(GSData msgData)
	{
		string wheelRotation = msgData.GetString("wheelRotation");
		Wheel.setRotationExplicite(wheelRotation);
	}


	/// <summary>
	/// Unlike the switch cases, this handler and the answer-letter, terminate and vowel handlers
	/// invoke their event without a null check, so each needs a subscriber.
	/// </summary>
	void otherplayer_guessedLetter(GSData msgData)
	{
		string guessedLetter = msgData.GetString("guessedLetter");
		StartCoroutine(OnNetworkPlayerGuessedLetter.Invoke(guessedLetter));

	}

	void otherplayer_guessedAnswerLetter(GSData msgData)
	{
		string guessedAnswerLetter = msgData.GetString("guessedAnswerLetter");
		OnNetworkPlayerGuessedAnswerLetter.Invoke(guessedAnswerLetter);
	}

	void otherplayer_terminateGame(GSData msgData)
	{
		string terminatedUserID = msgData.GetString("terminatedUserId");

		OnNetworkPlayerTerminateGame.Invoke(terminatedUserID);
	}

	void otherplayer_usedVowel(GSData msgData)
	{
		string usedVowel = msgData.GetString("vowel");
		StartCoroutine(OnNetworkPlayerUsedVowel.Invoke(usedVowel));

	}


	/// <summary>
	/// The target id travels inside the payload here rather than through a setter. The receiving
	/// side reads the same four force keys in otherplayer_rollWheel.
	/// </summary>
	public void SendWheelRollEvent(Vector2 forceVec, Vector2 forcePos)
	{
		Dictionary<string, object> swipeData = new Dictionary<string, object>
		{
			{"forceVec_x", forceVec.x},
			{"forceVec_y", forceVec.y},
			{"forcePos_x", forcePos.x},
			{"forcePos_y", forcePos.y},
			{"toPlayerId", otherPlayerId}
		};

		GSData gsSwipeData = new GSData(swipeData);

		// The callback only logs: a failed send is not retried and the caller is not told.
		new LogEventRequest_EVT_ROLL_WHEEL()
			.Set_swipeData(gsSwipeData)
			.Send((response) =>
			{
				if (response.HasErrors)
				{
					DebugPanel.Log("NetworkPlayer", "Roll Wheel Event Error:" + response.Errors.JSON);
				}
				else
				{
					DebugPanel.Log("NetworkPlayer", "Roll Wheel sent to other player");
				}

			});
	}

	/// <summary>
	/// Follows the same fire-and-forget pattern as the other Send methods: errors are logged and
	/// dropped.
	/// </summary>
	public void SendGuessedLetterEvent(string guessedLetter)
	{
		new LogEventRequest_EVT_GUESS_LETTER()
			.Set_otherPlayerId(otherPlayerId)
			.Set_guessedLetter(guessedLetter)
			.Send((response) =>
		{
			if (response.HasErrors)
			{
				Debug.Log("Error Sending Guess Letter Event:" + response.Errors);
			}
		});
	}

	public void SendStartGuessingEvent()
	{
		new LogEventRequest_EVT_START_GUESSING()
			.Set_otherPlayerId(otherPlayerId)
			.Send((response) =>
		{
			if (response.HasErrors)
			{
				Debug.Log("Game Sparks Error: Could not send Guess Start");
			}
		});
	}

	public void SendGuessAnswerLetterEvent(string guessedAnswerLetter)
	{
		new LogEventRequest_EVT_GUESS_ANSWER_LETTER()
			.Set_otherPlayerId(otherPlayerId)
			.Set_guessedAnswerLetter(guessedAnswerLetter)
			.Send((response) =>
		{
			if (response.HasErrors)
			{
				Debug.Log("Error Sending Guess Letter Event:" + response.Errors);
			}
		});
	}


	public void SendTimeoutEvent()
	{
		new LogEventRequest_EVT_PLAYER_TIMEOUT()
			.Set_otherPlayerId(otherPlayerId)
			.Send((response) =>
		{
			if (response.HasErrors)
			{
				DebugPanel.Log("Player Timeout Event Error", "Gamesparks", response.Errors.JSON);
			}
		});
	}

	/// <summary>
	/// Addressed to otherPlayerId like the other events; a failure is only logged.
	/// </summary>
	public void TerminateGame()
	{
		new LogEventRequest_EVT_TERMINATE_GAME()
			.Set_otherPlayerId(otherPlayerId)
			.Send((response) =>
		{
			if (response.HasErrors)
			{
				DebugPanel.Log("Terminate Game Event Error", "Gamesparks", response.Errors.JSON);
			}
		});
	}

	public void ForceExitPlayer()
	{
		new LogEventRequest_EVT_EXIT_GAME_TIMEOUT()
			.Set_otherPlayerId(otherPlayerId)
			.Send((response) =>
		{
			if (response.HasErrors)
			{
				DebugPanel.Log("Exit Game Timeout Event Error", "Gamesparks", response.Errors.JSON);
			}
		});
	}

	public void WheelStopped(string wheelRotation)
	{
		new LogEventRequest_EVT_WHEEL_STOPPED()
			.Set_otherPlayerId(otherPlayerId)
			.Set_wheelRotation(wheelRotation)
			.Send((response) =>
		{
			if (response.HasErrors)
			{
				DebugPanel.Log("Wheel stopped error", "Gamesparks", response.Errors.JSON);
			}
		});
	}

	public void SendUseVowel(string vowel)
	{
		new LogEventRequest_EVT_USE_VOWEL()
			.Set_otherPlayerId(otherPlayerId)
			.Set_vowel(vowel)
			.Send((response) =>
		{
			if (response.HasErrors)
			{
				DebugPanel.Log("Use Vowel error", "Gamesparks", response.Errors.JSON);
			}
		});
	}

	/// <summary>
	/// Only a failure whose error field is exactly "timeout" marks the local network as lost. Other
	/// errors are just logged, and the cycle still counts as a missed reply because no MSG_ALIVE
	/// arrives.
	/// </summary>
	private void ping()
	{
		new LogEventRequest_EVT_ALIVE()
			.Set_otherPlayerId(otherPlayerId)
			.Send((response) =>
		{
			if (response.HasErrors)
			{
				DebugPanel.Log("Alive Event Error", "Gamesparks", response.Errors.JSON);
				if (response.Errors.GetString("error") == "timeout")
				{
					m_lostNetwork = true;
				}
			}
		});
	}

	/// <summary>
	/// Each cycle clears m_pingReplied, sends a ping and waits 4 seconds. Example: replies stop
	/// after cycle 1 and cycles 2 to 5 all miss, so the count reaches 4 at about 16 seconds.
	/// m_isAlive then becomes false, the offline check starts, and the loop ends, so no further
	/// pings are sent.
	/// </summary>
	private IEnumerator pingLoop()
	{
		while (true)
		{
			m_pingReplied = false;
			ping();
			DebugPanel.Log("Send Ping", "Ping", "Sending ping at:" + Time.time);
			yield return new WaitForSeconds(4.0f);
			if (!m_pingReplied)
			{
				_consequentPingErrorCount++;
				// The == test is enough because the loop breaks on reaching the limit, so the
				// count never passes it.
				if (_consequentPingErrorCount == MaxPingErrorCount)
				{
					m_isAlive = false;
					StartCoroutine(fireOfflineEvent());
					break;

				}
			}
		}
	}

	private IEnumerator fireOfflineEvent()
	{
		// The 3-second wait gives a still-pending ping callback time to set m_lostNetwork before
		// the choice below is made.
		yield return new WaitForSeconds(3.0f);
		// A local "timeout" error means our own connection failed; otherwise the opponent is taken
		// to be offline.
		if (m_lostNetwork)
		{

			if (OnNetworkLost != null)
			{
				OnNetworkLost.Invoke();
			}
		}
		else
		{
			if (OnNetworkPlayerOffline != null)
			{
				OnNetworkPlayerOffline.Invoke();
			}
		}

	}

	public void SendChatMessage(string messageText)
	{
		new LogEventRequest_EVT_CHAT()
			.Set_otherPlayerId(otherPlayerId)
			.Set_messageText(messageText)
			.Send((response) =>
		{

			if (response.HasErrors)
			{
				DebugPanel.Log("Chat Message Error", "Gamesparks", response.Errors.JSON);
			}
		});
	}


	public void SendFriendshipRequest(string invitationMessage)
	{
		new LogEventRequest_EVT_REQUEST_FRIENDSHIP()
			.Set_otherPlayerId(otherPlayerId)
			.Set_messageText(invitationMessage)
			.Send((response) =>
		{
			if (response.HasErrors)
			{
				Debug.Log("Request Friendship Error:" + response.Errors.JSON);
			}
		});
	}

	/// <summary>
	/// The query and update run asynchronously and replace friendList only later, inside the
	/// callback, so nothing is returned.
	/// </summary>
	public static void AddFriend(string playerId)
	{
		// Reads the current user's FRIENDS record, adds playerId if it is absent, writes the whole
		// list back, then sends the acceptance. Example: stored [a, b] plus c writes [a, b, c];
		// stored [a, b] plus b writes nothing, yet the acceptance is still sent.
		new LogEventRequest_QUERY_PLAYER_INFO()
			.Set_player_id(GameSparksLoginManager.userId)
			.Set_PATH("FRIENDS")
			.Send(response =>
		{
			if (response.HasErrors)
			{
				Debug.Log("Error Querrying Friends List:" + response.Errors.JSON);
			}
			else
			{
				var scriptData = response.ScriptData;
				// Only the first entry of the returned data list is used.
				var data = scriptData.GetGSDataList("data").ToArray()[0];
				var friends = data.GetGSData("FRIENDS");

				if (friends != null)
				{
					// If the FRIENDS record has no playerIds list, an empty one is started.
					var playerIdsArray = data.GetGSData("FRIENDS").GetStringList("playerIds");

					if (playerIdsArray == null)
					{
						friendList = new ArrayList();
					}
					else
					{
						friendList = new ArrayList(playerIdsArray);
					}

					if (!friendList.Contains(playerId))
					{


						friendList.Add(playerId);

						var updateMap = new Dictionary<string, object>
						{
							{"playerIds", friendList}
						};

						var updateMessageData = new GSData(updateMap);

						// The write sends the full list, not just the new id, under the same
						// FRIENDS path that was queried.
						new LogEventRequest_EVT_UPDATE_PLAYER_INFO()
							.Set_PATH("FRIENDS")
							.Set_VAL(updateMessageData)
							.Send(response2 =>
						{
							if (response2.HasErrors)
							{
								Debug.Log("Error Update Player Info:" + response2.Errors.JSON);
							}
						});
					}
				}
				else
				{
					// With no FRIENDS record yet, the new list holds only playerId.
					friendList = new ArrayList();
					friendList.Add(playerId);

					var updateMap = new Dictionary<string, object>
					{
						{"playerIds", friendList}
					};

					var updateMessageData = new GSData(updateMap);

					new LogEventRequest_EVT_UPDATE_PLAYER_INFO()
						.Set_PATH("FRIENDS")
						.Set_VAL(updateMessageData)
						.Send(response2 =>
					{
						if (response2.HasErrors)
						{
							Debug.Log("Error Update Player Info:" + response2.Errors.JSON);
						}
					});
				}

				// The acceptance is sent in both branches, and whether or not playerId was already
				// a friend, but only if the query succeeded.
				new LogEventRequest_EVT_ACCEPT_FRIENDSHIP()
					.Set_otherPlayerId(playerId)
					.Send(response2 =>
				{
					if (response2.HasErrors)
					{
						Debug.Log("Error Accept Friendship Request:" + response2.Errors.JSON);
					}

				});
			}

		});
	}

	/// <summary>
	/// The list arrives in onFriendsReceived once the query is answered.
	/// </summary>
	public static void GetFriendsRequest(Action<ArrayList> onFriendsReceived)
	{

		// On error only a log line is written and onFriendsReceived is never called.
		new LogEventRequest_QUERY_PLAYER_INFO()
			.Set_player_id(GameSparksLoginManager.userId)
			.Set_PATH("FRIENDS")
			.Send(response =>
		{
			if (response.HasErrors)
			{
				Debug.Log("Error Querrying Friends List:" + response.Errors.JSON);
			}
			else
			{
				var scriptData = response.ScriptData;
				var data = scriptData.GetGSDataList("data").ToArray()[0];
				// This also refreshes the static friendList before handing it to the callback.
				friendList = new ArrayList(data.GetGSData("FRIENDS").GetStringList("playerIds"));
				onFriendsReceived(friendList);
			}
		});
	}

	public void SendGetExtraJoker()
	{
		new LogEventRequest_EVT_GET_EXTRA_JOKER()
			.Set_otherPlayerId(otherPlayerId)
			.Send((response) =>
		{
			if (response.HasErrors)
			{
				DebugPanel.Log("Get Extra Joker Error", "Gamesparks", response.Errors.JSON);
			}
		});

	}

	public void SendUsedTripleScore()
	{
		new LogEventRequest_EVT_USE_TRIPLE_SCORE()
			.Set_otherPlayerId(otherPlayerId)
			.Send((response) =>
		{
			if (response.HasErrors)
			{
				DebugPanel.Log("Use Triple Score Error", "Gamesparks", response.Errors.JSON);
			}
		});
	}

	/// <summary>
	/// Like SendGetExtraJoker and SendUsedTripleScore, this carries only the target id, and errors
	/// go to DebugPanel only.
	/// </summary>
	public void SendLuckyGuess()
	{
		new LogEventRequest_EVT_USE_LUCKY_GUESS()
			.Set_otherPlayerId(otherPlayerId)
			.Send((response) =>
		{
			if (response.HasErrors)
			{
				DebugPanel.Log("Use Lucky Guess Error", "Gamesparks", response.Errors.JSON);
			}
		});
	}
}

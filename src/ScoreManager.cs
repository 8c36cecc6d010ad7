/*
 * Holds per-match scores, XP and quit flags for two players in one shared instance, and pushes the
 * signed-in player's XP to a leaderboard. UpdateLeaderboard first fetches the player's stats from
 * GameSparks. Then, inside that callback, it posts the xp value through the event that matches the
 * current SettingsManager language.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;
using UnityEngine;
using System;

public sealed class ScoreManager
{
	/// <summary>
	/// Created once when the type initializes, so every caller of Instance shares these fields and
	/// a new match has to call Reset.
	/// </summary>
	private static readonly ScoreManager instance = new ScoreManager();
	
	public int Player1Score;
	public int Player2Score;
	public int Player1XP;
	public int Player2XP;
	public bool Player1TerminatedGame;
	public bool Player2TerminatedGame;
	
	private ScoreManager() 
	{
		Reset();
	}
	
	public static ScoreManager Instance {
		get {
			return instance;
		}
	}
	
	/// <summary>
	/// Zeroes both players' score and XP and clears both termination flags. The constructor runs it
	/// so a fresh instance starts from the same state.
	/// </summary>
	public void Reset()
	{
		Player1Score = 0;
		Player2Score = 0;
		Player1XP = 0;
		Player2XP = 0;
		Player1TerminatedGame = false;
		Player2TerminatedGame = false;
	}
	
	public void UpdateLeaderboard()
	{
		// Two chained asynchronous requests: the XP post is sent only after the stats response
		// arrives, and failures are logged, not retried.
		new LogEventRequest_GET_PLAYER_STATS().Send((response) => {
			if (response.HasErrors)
			{
                Debug.LogException(new System.Exception("Game Sparks Error: Error Requesting User Stats"));
			}
			else
			{
				GSData statsData = response.ScriptData.GetGSData("stats");
				int xp = (int) statsData.GetInt("xp");
				int point = (int) statsData.GetInt("point");
				// The language is read when the stats response comes back, not when the method was
				// called. A language outside these four cases posts nothing.
				if(SettingsManager.Instance.Language == SettingsManager.LanguageType.TR)
				{
					new LogEventRequest_EVT_POST_XP_TR().Set_xp_TR(xp).Send((response2)=>{
						if(response2.HasErrors)
						{
							Debug.Log("Send Post Xp Error:" + response2.Errors.JSON);	
						}
					});
				}
				else if(SettingsManager.Instance.Language == SettingsManager.LanguageType.EN)
				{
					new LogEventRequest_EVT_POST_XP_EN().Set_xp_EN(xp).Send((response2)=>{
						if(response2.HasErrors)
						{
							Debug.Log("Send Post Xp Error:" + response2.Errors.JSON);	
						}
					});
				}
				else if(SettingsManager.Instance.Language == SettingsManager.LanguageType.DE)
				{
					new LogEventRequest_EVT_POST_XP_DE().Set_xp_DE(xp).Send((response2)=>{
						if(response2.HasErrors)
						{
							Debug.Log("Send Post Xp Error:" + response2.Errors.JSON);	
						}
					});
				}
				else if(SettingsManager.Instance.Language == SettingsManager.LanguageType.FR)
				{
					new LogEventRequest_EVT_POST_XP_FR().Set_xp_FR(xp).Send((response2)=>{
						if(response2.HasErrors)
						{
							Debug.Log("Send Post Xp Error:" + response2.Errors.JSON);	
						}
					});
				}
			}
		});
	}
}

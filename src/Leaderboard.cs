/*
 * Shows the XP leaderboard for the current language. GetLeaderboard destroys the earlier rows and
 * requests up to 50 entries from that language's board. updateLeaderboard turns each entry into a
 * LeaderboardEntry row under the grid, choosing a Facebook picture or an in-game avatar, and a
 * rank sprite from the score. A row's vault button opens the shop prefab for that player. Start
 * also logs the screen and applies the sound settings.
 */
using UnityEngine;
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class Leaderboard : MonoBehaviour
{


	public GoogleAnalyticsV4 googleAnalytics;

	public UISprite Logo;
	public UISprite BarSprite;

	public GameObject LeaderboarEntryPrefab;

	public UIGrid LeaderboardGrid;

	public UIPlaySound BtnBackSoundFx;

	
	
	// Shopping Prefab 
	public GameObject ShopingAssetsPrefab;
	

	/// <summary>
	/// Holds the rows created by the last load; GetLeaderboard destroys them before each new
	/// request.
	/// </summary>
	List<GameObject> m_entries = new List<GameObject>();

	// Use this for initialization
	void Start () {

		googleAnalytics.LogScreen ("Leaderboard");

		LeaderboardGrid.Reposition();

		GetLeaderboard ();
		toggleSound ();
	}




	public void GetLeaderboard()
	{
		
		for(int i = 0; i< m_entries.Count;i++)
		{
			Destroy(m_entries[i]);
		}
		
		m_entries.Clear();
		
		// Each language has its own leaderboard request type, and any other language sends
		// nothing.
		if(SettingsManager.Instance.Language == SettingsManager.LanguageType.TR){
			new LeaderboardDataRequest_XP_Leaderboard_TR().SetEntryCount(50).Send(
				(response)=>{
					
					updateLeaderboard(response);
					
				});
		}else if(SettingsManager.Instance.Language == SettingsManager.LanguageType.EN){
			new LeaderboardDataRequest_XP_Leaderboard_EN().SetEntryCount(50).Send(
				(response)=>{
					
					updateLeaderboard(response);
					
				});
		}else if(SettingsManager.Instance.Language == SettingsManager.LanguageType.DE){
			new LeaderboardDataRequest_XP_Leaderboard_DE().SetEntryCount(50).Send(
				(response)=>{
					
					updateLeaderboard(response);
					
				});
			
		}else if(SettingsManager.Instance.Language == SettingsManager.LanguageType.FR){
			new LeaderboardDataRequest_XP_Leaderboard_FR().SetEntryCount(50).Send(
				(response)=>{
					
					updateLeaderboard(response);
					
				});
			
		}
		
	}
	
	
	private void updateLeaderboard(GameSparks.Api.Responses.LeaderboardDataResponse response){
		
		// Any exception while building rows, such as missing script data, is only logged, and rows
		// already added stay.
		try{
			
			// avatarInfos is read by the entry's position in the response.
			List<GSData> avatars = response.ScriptData.GetGSDataList("avatarInfos");
			
			int index = 0;
			
			foreach (GameSparks.Api.Responses.LeaderboardDataResponse._LeaderboardData entry in response.Data)
			{
				
				GameObject entryObject = NGUITools.AddChild (LeaderboardGrid.gameObject, LeaderboarEntryPrefab);
				LeaderboardEntry entryComponent = entryObject.GetComponent<LeaderboardEntry>();
				
				entryComponent.playerId = entry.UserId;
				entryComponent.displayName = entry.UserName;
				
				
				
				entryComponent.rank = entry.Rank.ToString();
				
				// The score field follows the language, for example xp_EN for English.
				long? score = 0;
				
				if(SettingsManager.Instance.Language == SettingsManager.LanguageType.TR){
					score = entry.GetNumberValue("xp_TR");
				}else if(SettingsManager.Instance.Language == SettingsManager.LanguageType.EN){
					score = entry.GetNumberValue("xp_EN");
				}else if(SettingsManager.Instance.Language == SettingsManager.LanguageType.DE){
					score = entry.GetNumberValue("xp_DE");
				}else if(SettingsManager.Instance.Language == SettingsManager.LanguageType.FR){
					score = entry.GetNumberValue("xp_FR");
				}
				
				
				
				
				// Entries with an FB external id show a Facebook picture; all others take
				// avatarName from avatarInfos at this entry's index.
				string facebookId = entry.ExternalIds.GetString("FB");
				
				entryComponent.score = score.ToString();
				
				
				if(facebookId != null){
					
					entryComponent.IsWheelOnlineFriend = false;
					entryComponent.facebookId = facebookId;
					
				}else{
					
					entryComponent.IsWheelOnlineFriend = true;
					
					GSData avatarInfo = avatars[index];
					entryComponent.avatarName = avatarInfo.GetString("avatarName");
				}
				
				// GameSparksLoginManager picks the rank sprite from the numeric score.
				entryComponent.RankSprite.spriteName = GameSparksLoginManager.Instance.getRankSpriteName(score.Value);
				
				
				entryComponent.OnDisplayeVault += new LeaderboardEntry.DisplayVaultHandler(leaderboardEntry_displayValut);
				
				m_entries.Add(entryObject);
				
				
				index++;
				
				// Repositioning after each row lays the grid out as rows are added.
				LeaderboardGrid.Reposition();
			}
			
		}
		catch(System.Exception exp)
		{
			DebugPanel.Log("Leaderboard", "No leaderboard data found" + exp.Message);
			
		}
	}

	/// <summary>
	/// Opens the shop under UI Root and loads the assets of the clicked row's player.
	/// </summary>
	private void leaderboardEntry_displayValut(LeaderboardEntry sender){
		
		GameObject shopPrefab = NGUITools.AddChild (GameObject.Find ("UI Root"), ShopingAssetsPrefab);
		
		
		ShopingAssets shop = shopPrefab.GetComponent<ShopingAssets> ();
		
		shop.GetShopAssets (sender.playerId);
		
		
	}

	public void BtnBackToMenu()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene ("MainMenuRound");
	}

	/// <summary>
	/// Background music plays only when sound is on, and the back button's click sound follows the
	/// effects setting.
	/// </summary>
	void toggleSound()
	{
		AudioSource backgroundAudio = GetComponent<AudioSource>();
		
		if(SettingsManager.Instance.IsSoundOn)
		{
			backgroundAudio.enabled = true;
			backgroundAudio.Play();
		}else{
			backgroundAudio.enabled = false;
		}
		
		
		if(SettingsManager.Instance.IsFxOn){
			BtnBackSoundFx.enabled = true;
		}else{
			BtnBackSoundFx.enabled = false;
		}
	}
}

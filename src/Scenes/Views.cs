using UnityEngine;

/// <summary>
/// The scenes the game loads by name and the prefabs its scripts hold, registered with the engine
/// and with View's field filler. Each scene and prefab is built in its own file.
/// </summary>
public static partial class Views
{
	public static void Register()
	{
		Engine.Scenes["Intro"] = BuildIntro;
		Engine.Scenes["MainMenuRound"] = BuildMainMenuRound;
		Engine.Scenes["GameScene"] = BuildGameScene;
		Engine.Scenes["GameOver"] = BuildGameOver;
		Engine.Scenes["GameOverOffline"] = BuildGameOverOffline;
		Engine.Scenes["FacebookChallange"] = BuildFacebookChallange;
		Engine.Scenes["Leaderboard"] = BuildLeaderboard;
		Engine.Scenes["Shop"] = BuildShop;
		Engine.Scenes["Store"] = BuildStore;
		Engine.Scenes["Achievements"] = BuildAchievements;

		View.Prefabs["MessageBoxPrefab"] = MessageBoxPrefab;
		View.Prefabs["MessageboxPrefab"] = MessageBoxPrefab;
		View.Prefabs["EditProfilePrefab"] = EditProfilePrefab;
		View.Prefabs["HelpPrefab"] = HelpPrefab;
		View.Prefabs["LanguageSelectorPrefab"] = LanguageSelectorPrefab;
		View.Prefabs["TransferMatchCreditsPrefab"] = TransferMatchCreditsPrefab;
		View.Prefabs["InvitationPopupPrefab"] = InvitationPopupPrefab;
		View.Prefabs["ShopingAssetsPrefab"] = ShopingAssetsPrefab;
		View.Prefabs["ShopEntryPrefab"] = ShopEntryPrefab;
		View.Prefabs["StoreEntryPrefab"] = StoreEntryPrefab;
		View.Prefabs["FriendEntryPrefab"] = FriendEntryPrefab;
		View.Prefabs["LeaderboarEntryPrefab"] = LeaderboarEntryPrefab;
	}
}

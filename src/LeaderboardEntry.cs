/*
 * Displays one leaderboard row. Its creator sets the fields before Start, which copies them to the
 * labels and shows either the avatar sprite or a downloaded Facebook profile picture.
 * BtnDisplayVault raises OnDisplayeVault with this row.
 */
using UnityEngine;
using System.Collections;


public class LeaderboardEntry : MonoBehaviour {


	public delegate void DisplayVaultHandler(LeaderboardEntry sender);


	public event DisplayVaultHandler OnDisplayeVault;

	[HideInInspector]
	public string rank;
	
	[HideInInspector]
	public string displayName;
	
	[HideInInspector]
	public string score;

	[HideInInspector]
	public string facebookId;

	[HideInInspector]
	public string playerId;

	
	public UILabel DisplayNameLabel;
	public UILabel ScoreLabel;
	public UILabel RankLabel;

	public UITexture ProfilePicture;
	
	public UISprite RankSprite;
	public UISprite AvatarSprite;

	
	
	/// <summary>
	/// True shows AvatarSprite using avatarName; false downloads the picture for facebookId.
	/// </summary>
	public bool IsWheelOnlineFriend;
	
	public string avatarName;
	// Use this for initialization
	void Start () {
		updateInfo();
	}
	
	private void updateInfo(){
		
		DisplayNameLabel.text = displayName;
		ScoreLabel.text = score;
		RankLabel.text = rank;
		
		if(IsWheelOnlineFriend){
			
			Debug.Log("Leaderboard Avatar" + avatarName);
			
			AvatarSprite.gameObject.SetActive(true);
			ProfilePicture.gameObject.SetActive(false);
			
			// An empty avatar name falls back to the no_picture sprite.
			if(avatarName == string.Empty){
				avatarName = "no_picture";
			}
			
			AvatarSprite.spriteName = avatarName;
			
		}else{
			
			ProfilePicture.gameObject.SetActive(true);
			AvatarSprite.gameObject.SetActive(false);
			StartCoroutine(getFacebookProfilePicture());
		}	
	}


	IEnumerator getFacebookProfilePicture(){
		
		// Requests a 168x168 picture from the Facebook Graph API; LoadImageIntoTexture then
		// resizes the 70x78 texture to the downloaded image's own size.
		WWW www = new WWW("http://graph.facebook.com/" + facebookId + "/picture?width=168&height=168");
		
		yield return www;
		
		if(facebookId != null)
		{
			Texture2D profilePictureTexture = new Texture2D(70,78);
			www.LoadImageIntoTexture(profilePictureTexture);
			
			ProfilePicture.mainTexture = profilePictureTexture;
		}
		
	}

	public void BtnDisplayVault(){
	
		if (OnDisplayeVault != null) {
			OnDisplayeVault(this);
		}

	}
}

/*
 * Holds one player's match state and mirrors each change onto its widgets. Most setters store the
 * value and update a label or sprite at once, so the widget fields must be assigned before any
 * property is set. Score accumulates instead of replacing. FacebookId swaps the avatar for the
 * profile picture and downloads it in a coroutine. The network sprite is driven by two write-only
 * properties.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// One player's seat on the game screen: name, score, jokers, avatar or Facebook picture, rank,
/// level, turn and network state, each shown on its own label or sprite.
/// </summary>
public class Player : MonoBehaviour {

	public UILabel NameLabel;
	public UILabel ScoreLabel;
	public UILabel JokerLabel;
	public UISprite AvatarSprite;
	public UITexture ProfilePicture;
	public UISprite RankSprite;
	public UISprite LevelStar;
	public UILabel LevelLabel;
	public UISprite ActiveSprite;
	public UISprite NetworkStatusSprite;

	[HideInInspector]
	public string UserId;
	[HideInInspector]
	public int ConsequtiveTimeoutCount;
	[HideInInspector]
	public int NmbrGuessError;

	private string m_name;
	private int m_score;
	private int m_joker;
	private string m_facebookId;
	private string m_avatarName;
	private string m_rankSpriteName;
	private bool m_isActive;

	public string Name {
		get {
			return m_name;
		}
		set {
			m_name = value;
			NameLabel.text = m_name;
		}
	}

	/// <summary>
	/// Setting adds the value to the total; reading gives the total.
	/// </summary>
	public int Score {
		get {
			return m_score;
		}
		set {
			// Adds instead of assigning: with a total of 250, setting 500 makes it 750. Setting 0
			// only refreshes the label, and a negative value subtracts.
			m_score += value;
			ScoreLabel.text = m_score.ToString();
		}
	}

	public int Joker {
		get {
			return m_joker;
		}
		set {
			m_joker = value;
			JokerLabel.text = m_joker.ToString();
		}
	}

	public string FacebookId {
		get {
			return m_facebookId;
		}
		set {
			m_facebookId = value;
			// The avatar sprite is hidden before the download starts, so the seat shows an empty
			// picture until the coroutine finishes.
			AvatarSprite.gameObject.SetActive(false);
			ProfilePicture.gameObject.SetActive(true);
			StartCoroutine(getFacebookProfilePicture());
		}
	}

	public string AvatarName {
		get {
			return m_avatarName;
		}
	}

	public void SetAvatar(string avatarName) {
		m_avatarName = avatarName;
		AvatarSprite.spriteName = avatarName;
	}

	public string RankSpriteName {
		get {
			return m_rankSpriteName;
		}
		set {
			m_rankSpriteName = value;
			RankSprite.spriteName = value;
		}
	}

	public bool IsActive {
		get {
			return m_isActive;
		}
		set {
			m_isActive = value;
			ActiveSprite.gameObject.SetActive(value);
		}
	}

	public bool EnableNetworkStatus {
		set {
			NetworkStatusSprite.gameObject.SetActive(value);
		}
	}

	public bool ToggleNetworkStatus {
		set {
			NetworkStatusSprite.spriteName = value ? "status_online" : "status_offline";
		}
	}

	IEnumerator getFacebookProfilePicture() {
		// Requests a 210 by 210 picture for the id from the Graph API, and the coroutine waits for
		// the download before touching the texture.
		WWW www = new WWW("http://graph.facebook.com/" + m_facebookId + "/picture?width=210&height=210");
		yield return www;

		// LoadImageIntoTexture replaces the texture's size and contents with the downloaded image,
		// so the 80 by 80 size is not kept.
		Texture2D texture = new Texture2D(80, 80);
		www.LoadImageIntoTexture(texture);
		ProfilePicture.mainTexture = texture;
	}
}

using UnityEngine;

/// <summary>
/// Lets the player type a name and pick an avatar; closing tells the listener what was chosen and
/// destroys the editor.
/// </summary>
public class ProfileEditor : MonoBehaviour {

	public delegate void OnProfileEditorClosed(bool noAvatar, string avatarName, string playerName);
	public event OnProfileEditorClosed OnProfileEditorClosedHandler;

	public UIInput NameInput;
	public UISprite AvatarSprite;

	private string m_currentAvatar = string.Empty;

	public string PlayerName {
		get {
			return NameInput.value;
		}
		set {
			NameInput.value = value;
		}
	}

	public string CurrentAvatar {
		get {
			return m_currentAvatar;
		}
		set {
			m_currentAvatar = value;
			AvatarSprite.spriteName = value;
		}
	}

	/// <summary>
	/// Bound to each avatar button; the button's name is the avatar's sprite name.
	/// </summary>
	public void BtnSelectAvatar() {
		CurrentAvatar = UIButton.current.name;
	}

	public void BtnClose() {
		if (OnProfileEditorClosedHandler != null) {
			OnProfileEditorClosedHandler(string.IsNullOrEmpty(m_currentAvatar), m_currentAvatar, PlayerName);
		}
		Destroy(gameObject);
	}
}

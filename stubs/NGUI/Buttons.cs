// Stand-in for NGUI's buttons (UIButtonColor, UIButton) and UIPlaySound. A click is the "OnClick"
// message that NGUI's input sends to the touched object; the host and the tests send it with
// GameObject.SendMessage("OnClick").
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	protected State mState = State.Normal;

	public void SetState(State state, bool instant)
	{
		mState = state;
	}
}

public class UIButton : UIButtonColor
{
	/// <summary>The button whose onClick is running, else null.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	bool mEnabled = true;
	string mNormalSprite;

	/// <summary>False when the component is disabled or when the game has switched it off.</summary>
	public bool isEnabled
	{
		get { return enabled && mEnabled; }
		set
		{
			mEnabled = value;
			SetState(value ? State.Normal : State.Disabled, true);
		}
	}

	/// <summary>The sprite shown at rest; it is also set on the UISprite of the same object.</summary>
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	public string hoverSprite;

	/// <summary>The NGUI click message: runs onClick with UIButton.current set to this button.</summary>
	protected void OnClick()
	{
		if (!isEnabled || !gameObject.activeInHierarchy) return;
		UIButton previous = current;
		current = this;
		try
		{
			EventDelegate.Execute(onClick);
		}
		finally
		{
			current = previous;
		}
	}
}

/// <summary>Plays a click sound in NGUI; the game only switches it on and off.</summary>
public class UIPlaySound : MonoBehaviour
{
}

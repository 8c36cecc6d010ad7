// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UI2DSprite, UITexture): they hold the
// state the game sets (text, sprite name, fill, colour, alpha, texture) and draw nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget
{
	string mText = "";

	/// <summary>As in NGUI, null is kept as an empty text.</summary>
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

public class UISprite : UIWidget
{
	string mSpriteName = "";

	/// <summary>As in NGUI, null is kept as an empty name.</summary>
	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}

	public float fillAmount = 1f;
}

public class UI2DSprite : UIWidget
{
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

// Stand-in for NGUI's UIInput: a text field that a click opens on the device keyboard
// (UnityEngine.TouchScreenKeyboard); its value follows the keyboard until the keyboard is done.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public string value = "";

	TouchScreenKeyboard mKeyboard;

	void OnClick()
	{
		if (!isActiveAndEnabled) return;
		mKeyboard = TouchScreenKeyboard.Open(value, TouchScreenKeyboardType.Default);
	}

	void Update()
	{
		if (mKeyboard == null) return;
		value = mKeyboard.text;
		if (mKeyboard.done)
		{
			mKeyboard = null;
		}
	}
}

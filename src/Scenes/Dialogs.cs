/*
 * Builds the dialog prefabs in code. Each dialog is a root carrying its script, with child buttons
 * whose clicks call named methods on that script. The message box sits under an extra wrapper
 * root, while the help, profile editor, language selector and credit transfer dialogs are their
 * own roots. Each builder returns the root it made.
 */
using UnityEngine;

/// <summary>
/// The dialog prefabs: the message box and the menu's pop-ups.
/// </summary>
public static partial class Views
{
	/// <summary>A wrapper holding the dialog on its child named MessageBox.</summary>
	static GameObject MessageBoxPrefab()
	{
		// Returning the wrapper means code that instantiates this prefab reaches the MessageBox
		// script through the child, not the root.
		GameObject root = View.Node("MessageBoxRoot", null);
		MessageBox box = View.Node<MessageBox>("MessageBox", root.transform);
		box.PositiveButton = View.Button("PositiveButton", box.transform, box, "dialogDone");
		View.Label("Label", box.PositiveButton.transform, "");
		box.CancelButton = View.Button("CancelButton", box.transform, box, "dialogClose");
		View.Label("Label", box.CancelButton.transform, "");
		// CloseButton is stored as a Transform, not a UIButton. It starts hidden while the
		// positive and cancel buttons show.
		box.CloseButton = View.Button("CloseButton", box.transform, box, "ButtonCloseDialog").transform;
		box.CloseButton.gameObject.SetActive(false);
		View.Wire(box, "TimerLabel");
		return root;
	}

	static GameObject HelpPrefab()
	{
		Help help = View.Node<Help>("Help", null);
		View.Label("Text", help.transform, "Spin the wheel, guess a consonant, buy vowels with a joker and solve the phrase before your opponent.");
		View.Button("BtnClose", help.transform, help, "BtnClose");
		return help.gameObject;
	}

	static GameObject EditProfilePrefab()
	{
		ProfileEditor editor = View.Wire(View.Node<ProfileEditor>("ProfileEditor", null));
		// The avatars are named 1 to 12, as the bot's are.
		for (int i = 1; i <= 12; i++)
		{
			// Each button is named by its number, and BtnSelectAvatar copies UIButton.current.name
			// into the sprite name, so button 5 selects sprite 5.
			View.Button(i.ToString(), editor.transform, editor, "BtnSelectAvatar");
		}
		View.Button("BtnClose", editor.transform, editor, "BtnClose");
		return editor.gameObject;
	}

	static GameObject LanguageSelectorPrefab()
	{
		LanguageSelector selector = View.Node<LanguageSelector>("LanguageSelector", null);
		Transform buttons = View.Node("Buttons", selector.transform).transform;
		foreach (string code in new string[] { "TR", "EN", "DE", "FR" })
		{
			// Name, sprite and tag all derive from the code, so for DE they are Language_DE,
			// DE_off and LANG_DE. All four buttons call the same BtnLanguageSelected.
			UIButton button = View.Button("Language_" + code, buttons, selector, "BtnLanguageSelected");
			button.normalSprite = code + "_off";
			// Unity tags must already exist in the project's tag list, so LANG_TR, LANG_EN,
			// LANG_DE and LANG_FR need to be defined there.
			button.tag = "LANG_" + code;
		}
		return selector.gameObject;
	}

	static GameObject TransferMatchCreditsPrefab()
	{
		TransferMatchCredits transfer = View.Wire(View.Node<TransferMatchCredits>("TransferMatchCredits", null));
		View.Button("BtnTransfer", transfer.transform, transfer, "BtnTransfer");
		View.Button("BtnClose", transfer.transform, transfer, "BtnClose");
		return transfer.gameObject;
	}
}

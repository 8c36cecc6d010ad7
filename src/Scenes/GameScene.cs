/*
 * Builds the match screen in code. GamePlay sits under the UI root, but the wheel and pin are
 * attached to the UI root itself rather than under GamePlay. The two keyboards take consonants
 * from QuestionManager and vowels from literal lists. Two Player seats and a QuestionPanel with
 * its own AudioSource follow, plus buttons whose clicks call named GamePlay methods. WheelSegments
 * alone drives the wheel's layout, so changing the array changes segment count, spacing and
 * collider size together.
 */
using UnityEngine;

/// <summary>
/// The match screen: the wheel with its segments and pin, the answer panel, both players, the
/// letter keyboards, the timers and the power-ups.
/// </summary>
public static partial class Views
{
	// The wheel's segments clockwise from the top: a number of points or an ActionType slot.
	static readonly string[] WheelSegments = {
		"500", "PAS", "250", "750", "300", "IFLAS", "400", "1000", "200", "JOKER", "350", "600",
		"150", "PAS", "450", "800", "250", "IFLAS", "550", "900", "300", "JOKER", "650", "700"
	};
	/// <summary>
	/// The distance of each segment centre from the wheel centre. It also sizes the segment
	/// colliders and places the pin.
	/// </summary>
	const float WheelRadius = 180f;

	static void BuildGameScene()
	{
		Transform ui = View.UIRoot();
		GamePlay game = View.Node<GamePlay>("GamePlay", ui);
		Transform t = game.transform;
		game.Wheel = wheel(ui);
		// Consonants come from QuestionManager's lists, so editing those lists changes the keys.
		// Vowels are listed here: eight for Turkish, including dotted İ, and five for English.
		game.Keyboard_TR = keyboard("Keyboard_TR", t, QuestionManager.Instance.Consonants_TR.ToArray(), new string[] { "A", "E", "I", "İ", "O", "Ö", "U", "Ü" });
		game.Keyboard_EN = keyboard("Keyboard_EN", t, QuestionManager.Instance.Consonants_EN.ToArray(), new string[] { "A", "E", "I", "O", "U" });
		game.Player1 = View.Script<Player>("Player1", t, "LevelStar", "ProfilePicture", "NetworkStatusSprite", "ActiveSprite");
		game.Player2 = View.Script<Player>("Player2", t, "LevelStar", "ProfilePicture", "NetworkStatusSprite", "ActiveSprite");
		// Player.IsActive only toggles this sprite's object, so the turn sprite named here is what
		// both seats show when active.
		game.Player1.ActiveSprite.spriteName = "turn";
		game.Player2.ActiveSprite.spriteName = "turn";
		game.QuestionPanel = View.Script<QuestionPanel>("QuestionPanel", t);
		game.QuestionPanel.gameObject.AddComponent<AudioSource>();
		game.GuessButton = View.Button("GuessButton", t, game, "BtnSolve");
		game.UseVowelButton = View.Button("UseVowelButton", t, game, "BtnUseVowel");
		game.ToggleSound = View.Button("ToggleSound", t, game, "BtnToggleMusic");
		game.ToggleFx = View.Button("ToggleFx", t, game, "BtnToggleFx");
		game.EditPlayer2Button = View.Button("EditPlayer2Button", t, game, "BtnEditPlayer2Profile");
		game.ChatMessageButton = View.Button("ChatMessageButton", t, game, "BtnSendMessage").transform;
		game.RequestFriend = View.Button("RequestFriend", t, game, "BtnRequestFriendship").transform;
		// Built with no target, so its only click handler is the ToggleButton's OnClicked added
		// below.
		UIButton mute = View.Button("MuteChatButton", t, null, null);
		game.ToggleChatMute = mute.gameObject.AddComponent<ToggleButton>();
		game.ToggleChatMute.OnSpriteName = "btn_chat_on";
		game.ToggleChatMute.OffSpriteName = "btn_chat_off";
		mute.onClick.Add(new EventDelegate(game.ToggleChatMute, "OnClicked"));
		game.MuteChatButton = mute.transform;
		game.BtnGetJoker = View.Button("BtnGetJoker", t, game, "BtnGetJokerAction");
		game.PowerUpsContainer = View.Node("PowerUpsContainer", t).transform;
		game.BtnUseRespin = View.Button("BtnUseRespin", game.PowerUpsContainer, game, "BtnUseRespinAction");
		game.BtnUseLuckyGuess = View.Button("BtnUseLuckyGuess", game.PowerUpsContainer, game, "BtnUseLuckyGuessAction");
		game.BtnUseTripleScore = View.Button("BtnUseTripleScore", game.PowerUpsContainer, game, "BtnUseTripleScoreAction");
		View.Button("BtnBackToMenu", t, game, "BtnBackToMenu");
		// These four are created above so GamePlay keeps references, then hidden by name.
		// Transform.Find with a plain name searches direct children of t, which they are.
		foreach (string name in new string[] { "EditPlayer2Button", "ChatMessageButton", "RequestFriend", "MuteChatButton" })
		{
			t.Find(name).gameObject.SetActive(false);
		}
		// Wire runs last, after every child above exists.
		View.Wire(game, "MatchCreditsInfinity", "ChatMutedIndicatorSprite", "TurnIndicatorOn");
	}

	/// <summary>The wheel turns on its body; each segment is a circle on layer 9 named by its value.</summary>
	static Wheel wheel(Transform ui)
	{
		GameObject go = View.Node("Wheel", ui);
		// The body is kinematic, so physics forces do not move it. The angular drag of 1.5 only
		// takes effect if the body is later made dynamic.
		Rigidbody2D body = go.AddComponent<Rigidbody2D>();
		body.angularDrag = 1.5f;
		body.isKinematic = true;
		go.AddComponent<TouchScript.Gestures.PanGesture>();
		go.AddComponent<SwipeController>();
		Wheel wheel = go.AddComponent<Wheel>();
		// With 24 segments each step is 15 degrees. Segment 0 sits straight up (sin 0 = 0, cos 0 =
		// 1), and the rest run clockwise, since x grows with the sine.
		float step = 360f / WheelSegments.Length;
		for (int i = 0; i < WheelSegments.Length; i++)
		{
			GameObject segment = View.Node(WheelSegments[i], go.transform);
			segment.layer = 9;
			float angle = i * step * Mathf.Deg2Rad;
			segment.transform.localPosition = new Vector3(WheelRadius * Mathf.Sin(angle), WheelRadius * Mathf.Cos(angle), 0f);
			// The radius is half the chord between neighbouring centres, 180 × sin 7.5°, about
			// 23.5, so adjacent circles just touch.
			segment.AddComponent<CircleCollider2D>().radius = WheelRadius * Mathf.Sin(step / 2f * Mathf.Deg2Rad);
		}
		GameObject pin = View.Node("Pin", ui);
		// The pin is parented to the UI root, not the wheel, so it stays put above the top segment
		// while the wheel turns. Its Rigidbody2D is dynamic by default, unlike the wheel's.
		pin.transform.localPosition = new Vector3(0f, WheelRadius + 50f, 0f);
		pin.AddComponent<Rigidbody2D>();
		pin.AddComponent<AudioSource>();
		wheel.Pin = pin.AddComponent<Pin>();
		// Wheel and pin reference each other, and both links are set only here.
		wheel.Pin.Wheel = wheel;
		return wheel;
	}

	/// <summary>A keyboard of KBLetter keys labelled with their letters, the vowels under Container.</summary>
	static Transform keyboard(string name, Transform parent, string[] letters, string[] vowels)
	{
		Keyboard keyboard = View.Node<Keyboard>(name, parent);
		// Both keyboards start hidden. Consonant keys go straight under Letters, while vowels sit
		// one level deeper under Vowels/Container, and only Vowels is stored on the keyboard.
		keyboard.gameObject.SetActive(false);
		keyboard.LettersContainer = keys("Letters", keyboard.transform, letters);
		keyboard.VowelsContainer = View.Node("Vowels", keyboard.transform).transform;
		keys("Container", keyboard.VowelsContainer, vowels);
		return keyboard.transform;
	}

	static Transform keys(string name, Transform parent, string[] letters)
	{
		Transform container = View.Node(name, parent).transform;
		foreach (string letter in letters)
		{
			// Each key is named KBLetter_ plus its letter, for example KBLetter_Ğ, and shows the
			// same letter on its child Label. It has no click target of its own.
			UIButton key = View.Button("KBLetter_" + letter, container, null, null);
			key.normalSprite = "";
			key.gameObject.AddComponent<UIPlaySound>();
			View.Label("Label", key.transform, letter);
		}
		return container;
	}
}

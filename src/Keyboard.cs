/*
 * Drives the on-screen letter keyboard. Start collects every KBLetter child of the letter and
 * vowel containers and wires each click to one handler, which raises OnKeyPressed with the button
 * label's text. Letters listed in EnteredLetters are dimmed. Each FixedUpdate chooses which
 * containers are visible from EnableVowels and DisplayVowelMode, so callers only set those
 * properties. Enabling the object re-dims entered letters, fades the keyboard in and reapplies the
 * effects-sound setting.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Keyboard : MonoBehaviour {

	public enum DisplayVowelEnum
	{
		/// <summary>
		/// NotAssigned is the backing field's default value.
		/// </summary>
		NotAssigned = 0,
		Guess = 1,
		UseVowel = 2
	}

	public delegate void KeyPressedHandler(string charecter);

	public DisplayVowelEnum DisplayVowelMode
	{
		get
		{
			// The getter logs the mode on every read.
			DebugPanel.Log("KB Guess Mode", m_displayVowelMode);
			return m_displayVowelMode;
		}
		set
		{
			m_displayVowelMode = value;
		}
	}

	

	private DisplayVowelEnum m_displayVowelMode;

	public event KeyPressedHandler OnKeyPressed;

	public Transform LettersContainer;
	public Transform VowelsContainer;

	/// <summary>
	/// These lists stay null until Start fills them; OnEnable runs before Start on the first
	/// activation, which is why the loops below test for null.
	/// </summary>
	private List<Transform> keys;
	private List<Transform> vowelKeys;

	private List<string> m_enteredLetters = new List<string>();


	/// <summary>
	/// Write-only; a new list takes effect the next time the keyboard starts or is enabled.
	/// </summary>
	public List<string> EnteredLetters
	{
		set{
			m_enteredLetters = value;
		}
		
	}

	private bool m_enableVowels;

	public bool EnableVowels
	{
		get
		{
			return m_enableVowels;
		}
		set
		{
			m_enableVowels = value;
		}

	}

	private TweenPosition m_postionTween;
	private TweenAlpha m_alphaTween;
	private TweenAlpha m_alphaTweenVowels;

	// Use this for initialization
	void Start () {


		VowelsContainer.gameObject.SetActive(false);


		keys = new List<Transform>();
		vowelKeys = new List<Transform> ();

		// Only children whose names start with KBLetter count as keys, and each needs a UIButton
		// and a child named Label.
		foreach (Transform k in LettersContainer) {
			
			if(k.name.StartsWith("KBLetter")){
		
				Transform letterBoard = k.transform;
				keys.Add(letterBoard);
				
				UIButton button = k.gameObject.GetComponent<UIButton>();
				// NGUI resolves the handler by its method name, button_keyPressed.
				button.onClick.Add(new EventDelegate(this,"button_keyPressed"));
			}
		}

		// Vowel keys sit one level deeper, under a child named Container.
		Transform vowelContainer = VowelsContainer.Find("Container");

		foreach(Transform c in vowelContainer){
			if(c.name.StartsWith("KBLetter")){
				
				Transform letterBoard = c;
				vowelKeys.Add(letterBoard);
				
				
				UIButton button = c.gameObject.GetComponent<UIButton>();
				button.onClick.Add(new EventDelegate(this,"button_keyPressed"));
			}
		}

		ToggleSoundPlay (SettingsManager.Instance.IsFxOn);

		updateEnteredLetters ();
	}





	// Update is called once per frame
	void FixedUpdate () {

		DebugPanel.Log("Keyboard Display Vowel Mode", m_displayVowelMode);

		// With vowels enabled, the letter keys stay visible only in Guess mode; with vowels off,
		// only the letters show.
		if(m_enableVowels){
			VowelsContainer.gameObject.SetActive(true);
			if(m_displayVowelMode != DisplayVowelEnum.Guess){
				LettersContainer.gameObject.SetActive(false);
			}else{
				LettersContainer.gameObject.SetActive(true);
			}
		}else{
			VowelsContainer.gameObject.SetActive(false);

			LettersContainer.gameObject.SetActive(true);

	
		}
	}
	
	
	private void button_keyPressed(){
	
		// UIButton.current is the button whose click is being dispatched, and its label text is
		// the letter sent to subscribers.
		UIButton button = UIButton.current;
		UILabel label = button.transform.Find("Label").GetComponent<UILabel>();
		
		string letter = label.text;
		
		if (OnKeyPressed != null) {
			OnKeyPressed (letter);
		}
		
	}

	public void OnEnable(){


		updateEnteredLetters ();
		animateAlphaTween ();
		ToggleSoundPlay (SettingsManager.Instance.IsFxOn);
	
	}

	private void updateEnteredLetters(){
		// Check if any letter is already entered
		if(keys!=null)
		{
			foreach(Transform t in keys)
			{
				UILabel label = t.Find("Label").gameObject.GetComponent<UILabel>();
				string letter = label.text;
				
				// Matches are compared by exact label text and dimmed to 15% alpha; other keys
				// keep whatever alpha they already have.
				if(m_enteredLetters.Contains(letter))
				{
					label.alpha = 0.15f;
				}
			}
		}
	}

	/// <summary>
	/// Each key needs a UIPlaySound; before Start, this method does nothing.
	/// </summary>
	public void ToggleSoundPlay(bool toggle){
		if (keys != null) {
		
			foreach(Transform t in keys)
			{
				t.gameObject.GetComponent<UIPlaySound>().enabled = toggle;
			}
		}

		if(vowelKeys!=null){
			foreach(Transform t in vowelKeys)
			{
				t.gameObject.GetComponent<UIPlaySound>().enabled = toggle;
			}
		}
		
	}


	/// <summary>
	/// Adds a new 0.4-second fade on each enable, and onAlphaCompleted removes it.
	/// </summary>
	private void animateAlphaTween(){
	
		m_alphaTween = this.gameObject.AddComponent<TweenAlpha> ();
		
		m_alphaTween.method = UITweener.Method.EaseOut;
		m_alphaTween.style = UITweener.Style.Once;
		
		m_alphaTween.from = 0;
		m_alphaTween.to = 1;
		m_alphaTween.duration = 0.4f;
		
		m_alphaTween.SetOnFinished (new EventDelegate.Callback(onAlphaCompleted));
		m_alphaTween.PlayForward ();

	}
	
	IEnumerator animateAlphaTweenVowels(){
		
		yield return new WaitForSeconds (1f);
		
		m_alphaTweenVowels = VowelsContainer.gameObject.AddComponent<TweenAlpha> ();
		
		m_alphaTweenVowels.method = UITweener.Method.EaseOut;
		m_alphaTweenVowels.style = UITweener.Style.Once;
		
		m_alphaTweenVowels.from = 0;
		m_alphaTweenVowels.to = 1;
		m_alphaTweenVowels.duration = 2f;
		
		m_alphaTweenVowels.SetOnFinished (new EventDelegate.Callback(onVowelsAlphaCompleted));
		m_alphaTweenVowels.PlayForward ();
		

	}
	
	private void onAlphaCompleted(){
		
		Destroy (m_alphaTween);

	}

	private void onVowelsAlphaCompleted(){

		
		Destroy (m_alphaTween);
	}



	/// <summary>
	/// Slides the keyboard from y -400 to y -150 in 0.2 seconds, then removes the tween.
	/// </summary>
	private void animatePosition(){
	
		m_postionTween = this.gameObject.AddComponent<TweenPosition> ();
		
		m_postionTween.method = UITweener.Method.Linear;
		m_postionTween.style = UITweener.Style.Once;

		
		m_postionTween.from = new Vector3 (0, -400, 0);
		m_postionTween.to = new Vector3 (0, -150, 0);
		m_postionTween.duration = 0.2f;

		m_postionTween.SetOnFinished (new EventDelegate.Callback(onPositionCompleted));
		m_postionTween.PlayForward ();
	}

	private void onPositionCompleted(){
		
		Destroy (m_postionTween);
	}
	

}

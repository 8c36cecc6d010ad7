/*
 * Shows a text message on a panel: DisplayMessage sets the label text and activates the object,
 * and each activation fades the label in over two seconds with a tween that removes itself when
 * done.
 */
using UnityEngine;
using System.Collections;

public class InfoPanel : MonoBehaviour {

	public UILabel MessageLabel;

	private TweenAlpha m_alphaTween;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnEnable() {
		animateLabelAlpha ();
	}

	public void DisplayMessage(string message) {
		MessageLabel.text = message;
		gameObject.SetActive(true);
	}


	private void animateLabelAlpha() {
		m_alphaTween = MessageLabel.gameObject.AddComponent<TweenAlpha> ();
		m_alphaTween.method = UITweener.Method.EaseOut;
		m_alphaTween.style = UITweener.Style.Once;
		m_alphaTween.from = 0;
		m_alphaTween.to = 1;
		m_alphaTween.duration = 2f;
		// Removing the tween when it finishes keeps the label from collecting tween components
		// across activations.
		m_alphaTween.SetOnFinished (new EventDelegate.Callback (onAlphaCompleted));
		m_alphaTween.PlayForward ();
	}

	private void onAlphaCompleted() {
		DestroyObject (m_alphaTween);
	}

	IEnumerator hidePanel(){

		yield return new WaitForSeconds (3);

		gameObject.SetActive (false);

	}

}

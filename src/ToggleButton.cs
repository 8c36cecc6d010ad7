/*
 * Keeps an on/off state for an NGUI button, swapping its normal sprite and raising
 * OnToggleStateChanged on each click or Toggle call; Awake only sets the starting state from
 * DefaultOn.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class ToggleButton : MonoBehaviour {

	public bool DefaultOn = true;
	public string OnSpriteName;
	public string OffSpriteName;

	public delegate void OnToggleStateChangedHandler(bool isOn);
	public event OnToggleStateChangedHandler OnToggleStateChanged;

	private bool isOn = true;
	
	private UIButton toggleButton;

	void Awake () {
		toggleButton = gameObject.GetComponent<UIButton>();
		isOn = DefaultOn;
	}

	public void OnClicked() {
		isOn = !isOn;
		updateState();
	}

	public void Toggle(bool isOn) {
		this.isOn = isOn;
		updateState();
	}

	private void updateState() {
		if (isOn) {
			toggleButton.normalSprite = OnSpriteName;
		}
		else {
			toggleButton.normalSprite = OffSpriteName;
		}

		if (OnToggleStateChanged != null) {
			OnToggleStateChanged(isOn);
		}
	}
}

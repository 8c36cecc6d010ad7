/*
 * Shows and changes the game language. Start sets the current language's button to the normal
 * sprite named after its code. BtnLanguageSelected maps the clicked button's tag to a language,
 * saves it, switches NGUI Localization and raises OnLanguageSelected.
 */
using UnityEngine;

public class LanguageSelector : MonoBehaviour {
	
	
	public delegate void OnLanguageSelectedHandler(SettingsManager.LanguageType lang);
	

	/// <summary>
	/// This is a plain delegate field, not an event, so assigning it replaces any earlier listener.
	/// </summary>
	public OnLanguageSelectedHandler OnLanguageSelected;
	
	
	// Use this for initialization
	void Start () {

		UIButton button = null;
	
	
			// Paths are relative to this object, for example Buttons/Language_EN, and each one
			// must exist.
			switch (SettingsManager.Instance.Language) {
			case SettingsManager.LanguageType.TR:
			
			button = base.transform.Find("Buttons/Language_TR").gameObject.GetComponent<UIButton>();
			button.normalSprite = "TR";
			break;
			case SettingsManager.LanguageType.EN:

			button = base.transform.Find("Buttons/Language_EN").gameObject.GetComponent<UIButton>();
			button.normalSprite = "EN";
			break;
			case SettingsManager.LanguageType.DE:


			button = base.transform.Find("Buttons/Language_DE").gameObject.GetComponent<UIButton>();
			button.normalSprite = "DE";
			break;
			case SettingsManager.LanguageType.FR:


			button = base.transform.Find("Buttons/Language_FR").gameObject.GetComponent<UIButton>();
			button.normalSprite = "FR";
			break;
		}
	
	
	}
	
	
	
	
	
	public void BtnLanguageSelected(){
		
		DebugPanel.Log ("Selected Language", UIButton.current.tag);
		
		UIButton button = UIButton.current;
		
		// Only the tags LANG_TR, LANG_EN, LANG_DE and LANG_FR have an effect.
		switch (button.tag) {
			case "LANG_TR":
			SettingsManager.Instance.Language = SettingsManager.LanguageType.TR;
			
			updateLanguage(button);
			break;
			case "LANG_EN":
			SettingsManager.Instance.Language = SettingsManager.LanguageType.EN;
			
			updateLanguage(button);
			break;
			case "LANG_DE":
			SettingsManager.Instance.Language = SettingsManager.LanguageType.DE;
			
			updateLanguage(button);
			break;
			case "LANG_FR":
			SettingsManager.Instance.Language = SettingsManager.LanguageType.FR;
			
			updateLanguage(button);
			break;
		}
		
	}
	
	private void updateLanguage(UIButton button){
		
		
		
		// Settings are saved before Localization switches to the new LanguageCode, and listeners
		// are called only after both steps.
		SettingsManager.Instance.saveSettings ();
		
		Localization.language = SettingsManager.Instance.LanguageCode;
		
		SettingsManager.LanguageType language = SettingsManager.Instance.Language;
		
		if (OnLanguageSelected != null) {
			OnLanguageSelected (language);
		}
		
	}
}

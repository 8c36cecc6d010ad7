/*
 * Keeps the app's user settings in one shared instance backed by Unity PlayerPrefs and downloads
 * the question set for the chosen language. The constructor loads stored values once, and the
 * property setters only change memory, so saveSettings must be called to persist them.
 * importQuestions sends the current LanguageCode to a GameSparks event, stores the returned XML
 * under a language-specific key and reports the outcome through OnImportQuestions.
 */
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Core;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;

public sealed class SettingsManager
{
	/// <summary>
	/// Receives true after the question XML has been stored, and false when the request returned
	/// errors.
	/// </summary>
	public delegate void ImportQuestionsHandler(bool status);
	public event ImportQuestionsHandler OnImportQuestions = null;

	private static readonly SettingsManager instance = new SettingsManager();
	
	/// <summary>
	/// Values start at 1, and loadSettings treats a stored 0 as no saved language.
	/// </summary>
	public enum LanguageType
	{
		TR = 1,
		EN = 2,
		DE = 3,
		FR = 4,
	}
	
	public enum AILevelMode
	{
		Easy = 0,
		Fair = 1,
		Hard = 2,
	}
	
	public enum TurnDurationType
	{
		Fast = 0,
		Middle = 1,
		Slow = 2,
	}
	
	private LanguageType m_language;
	private AILevelMode m_aiLevel;
	private TurnDurationType m_turnDuration;
	private bool m_isAudioOn;
	/// <summary>
	/// These initializers are overwritten by loadSettings during construction, where missing keys
	/// give music off and effects on.
	/// </summary>
	private bool m_isSoundOn = true;
	private bool m_isFxOn = true;
	
	public bool IsAutoMatchAvailable;
	
	/// <summary>
	/// An explicit static constructor keeps C# from marking the type beforefieldinit, so the
	/// instance, and its PlayerPrefs read, is created on first use of the type.
	/// </summary>
	static SettingsManager() {}
	
	private SettingsManager() 
	{
		loadSettings();
	}
	
	public static SettingsManager Instance {
		get {
			return instance;
		}
	}
	
	public void loadSettings()
	{
		// LANGUAGE
		m_language = (LanguageType) PlayerPrefs.GetInt(PrefKeys.SETTINGS_LANGUAGE);
		// Example: a first run on a German system finds no stored value, reads 0 and picks DE. Any
		// system language other than Turkish, German or French falls back to EN.
		if((int)m_language == 0) // first time
		{
			if(Application.systemLanguage == SystemLanguage.Turkish)
			{
				m_language = LanguageType.TR;
			}
			else if(Application.systemLanguage == SystemLanguage.German)
			{
				m_language = LanguageType.DE;
			}
			else if(Application.systemLanguage == SystemLanguage.French)
			{
				m_language = LanguageType.FR;
			}
			else
			{
				m_language = LanguageType.EN;
			}
		}
		
		// Missing keys read as 0, which gives Easy and Fast.
		m_aiLevel = (AILevelMode) PlayerPrefs.GetInt(PrefKeys.SETTINGS_AI_LEVEL);
		m_turnDuration = (TurnDurationType) PlayerPrefs.GetInt(PrefKeys.SETTINGS_TURN_DURATION);
		// Only a stored 1 turns audio on. A missing key reads as 0, so audio starts off.
		m_isAudioOn = PlayerPrefs.GetInt(PrefKeys.SETTINGS_SOUNDFX) == 1 ? true: false;
		m_isSoundOn = PlayerPrefs.GetInt(PrefKeys.TOGGLE_MUSIC,0) == 0? false : true;
        m_isFxOn = PlayerPrefs.GetInt(PrefKeys.TOGGLE_GAME_FX,1) == 0? false : true;
	}
	
	public void saveSettings()
	{
		PlayerPrefs.SetInt(PrefKeys.SETTINGS_LANGUAGE, (int) m_language);
		PlayerPrefs.SetInt(PrefKeys.SETTINGS_AI_LEVEL, (int) m_aiLevel);
		PlayerPrefs.SetInt(PrefKeys.SETTINGS_TURN_DURATION, (int) m_turnDuration);
		PlayerPrefs.SetInt(PrefKeys.SETTINGS_SOUNDFX, m_isAudioOn ? 1 : 0);
		PlayerPrefs.SetInt(PrefKeys.TOGGLE_MUSIC,m_isSoundOn == true? 1 : 0);
        PlayerPrefs.SetInt(PrefKeys.TOGGLE_GAME_FX,m_isFxOn == true? 1 : 0);
		// Writes the changed values to disk now instead of waiting for the application to quit.
		PlayerPrefs.Save();
	}
	
	public void importQuestions()
	{
		string language = Instance.LanguageCode;
		
		new LogEventRequest_EVT_IMPORT_QUESTIONS_XML().Set_language(language).Send((response) => {
			if (response.HasErrors)
			{
				// The event is null when no handler has subscribed, and the check avoids invoking
				// it then.
				if(OnImportQuestions != null)
				{
					OnImportQuestions(false);
				}
			}
			else
			{
				GSData statsData = response.ScriptData;
                string questionsXML = statsData.GetString("xml");
				// For DE the key is PrefKeys.QUESTIONS followed by _DE, so each language keeps its
				// own cached copy and importing one does not overwrite another.
				PlayerPrefs.SetString(PrefKeys.QUESTIONS + "_" + language, questionsXML);
				
				if(OnImportQuestions != null)
				{
					OnImportQuestions(true);
				}
			}
		});
		
	}
	
	public LanguageType Language
	{
		get
		{
			return m_language;
		}
		set 
		{
			m_language = value;
		}
	}
	
	public AILevelMode AILevel
	{
		get
		{
			return m_aiLevel;
		}
		set
		{
			m_aiLevel = value;
		}
	}
	
	public TurnDurationType TurnDuration
	{
		get
		{
			return m_turnDuration;
		}
		set 
		{
			m_turnDuration = value;
		}
	}
	
	public bool IsAudioOn
	{
		get
		{
			return m_isAudioOn;
		}
		set 
		{
			m_isAudioOn = value;
		}
	}
	
	public string LanguageCode
	{
		get 
		{
			switch(m_language)
			{
				case LanguageType.EN:
					return "EN";
				case LanguageType.TR:
					return "TR";
		          case SettingsManager.LanguageType.DE:
		              return "DE";
		          case SettingsManager.LanguageType.FR:
		              return "FR";
				default:
					// Any value outside the four enum members, such as a cast from an unexpected
					// stored integer, maps to EN.
					return "EN";
			}
		}
	}
	
	public bool IsSoundOn
	{
		get
		{
			return m_isSoundOn;
		}
		set
		{
			m_isSoundOn = value;	
		}
	}
	
	public bool IsFxOn
	{
		get {
			return m_isFxOn;
		}
		set 
		{
			m_isFxOn = value;
		}
	}
}

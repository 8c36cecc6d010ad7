using System.Collections;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using UnityEngine;

/// <summary>
/// Shows the answer of the current question with its letters hidden, reveals the letters players
/// find, and checks a solve letter by letter.
/// </summary>
public class QuestionPanel : MonoBehaviour
{
	public delegate void GuessCorrectHandler();
	public event GuessCorrectHandler OnGuessCorrect;
	public event GuessCorrectHandler OnGuessedWrong;

	public UILabel AnswerLabel;

	private string m_answer = string.Empty;
	private bool[] m_revealed = new bool[0];
	// Letters revealed by the solve under way; a wrong solve letter hides them again.
	private List<int> m_answerIndexes = new List<int>();
	private int m_answerIndex = -1;

	/// <summary>
	/// The distinct letters of the answer that are still hidden.
	/// </summary>
	public List<string> HiddenLetters
	{
		get
		{
			List<string> letters = new List<string>();
			for (int i = 0; i < m_answer.Length; i++)
			{
				string letter = m_answer[i].ToString();
				if (!m_revealed[i] && !letters.Contains(letter))
				{
					letters.Add(letter);
				}
			}
			return letters;
		}
	}

	void Start()
	{
		toggleSound();
		if ((GameMode)PlayerPrefs.GetInt(PrefKeys.GAME_MODE) == GameMode.FacebookFriends)
		{
			setQuestion(PlayerPrefs.GetString(PrefKeys.CHALLANGE_BEGIN_QUESTION));
		}
		else
		{
			GenerateRandomQuestion();
		}
	}

	public void GenerateRandomQuestion()
	{
		List<DALQuestion> questions = QuestionManager.Instance.Questions;
		if (questions.Count == 0)
		{
			Debug.Log("No questions in category " + QuestionManager.Instance.CategoryName);
			setQuestion(string.Empty);
			return;
		}
		setQuestion(questions[Random.Range(0, questions.Count)].Text);
	}

	/// <summary>
	/// Asks the backend for a question both players get; it arrives as MSG_RANDOM_QUESTION_GENERATED
	/// through RandomCloudQuestionGenerated.
	/// </summary>
	public void GenerateCloudRandomQuestion(string language, string categoryName, string userId1, string userId2)
	{
		new LogEventRequest_EVT_GENERATE_RANDOM_QUESTION()
			.Set_language(language)
			.Set_categoryName(categoryName)
			.Set_userId1(userId1)
			.Set_userId2(userId2)
			.Send((response) =>
			{
				if (response.HasErrors)
				{
					DebugPanel.Log("Generate question error", "Gamesparks", response.Errors.JSON);
				}
			});
	}

	public void RandomCloudQuestionGenerated(string question)
	{
		setQuestion(question);
	}

	/// <summary>
	/// Reveals every hidden place of the letter and returns how many it revealed.
	/// </summary>
	public int CheckLetter(string letter)
	{
		int found = 0;
		for (int i = 0; i < m_answer.Length; i++)
		{
			if (!m_revealed[i] && m_answer[i].ToString() == letter)
			{
				m_revealed[i] = true;
				found++;
			}
		}
		if (found > 0)
		{
			playSound();
			updateView();
		}
		return found;
	}

	public int CheckVowel(string vowel)
	{
		return CheckLetter(vowel);
	}

	/// <summary>
	/// A letter of the answer that is still hidden, or empty when all are shown.
	/// </summary>
	public string GetLuckyLetter()
	{
		List<string> hidden = HiddenLetters;
		if (hidden.Count == 0)
		{
			return string.Empty;
		}
		return hidden[Random.Range(0, hidden.Count)];
	}

	/// <summary>
	/// Moves the solve to the next hidden place of the answer.
	/// </summary>
	public void WaitForAnswerLetter()
	{
		m_answerIndex = System.Array.IndexOf(m_revealed, false);
	}

	/// <summary>
	/// Checks a solve letter against the waiting place: a right one is revealed, and the last one
	/// raises OnGuessCorrect; a wrong one hides the solve again and raises OnGuessedWrong.
	/// </summary>
	public bool CheckAnswerLetter(string letter)
	{
		if (m_answerIndex < 0)
		{
			return false;
		}
		if (m_answer[m_answerIndex].ToString() == letter)
		{
			m_revealed[m_answerIndex] = true;
			m_answerIndexes.Add(m_answerIndex);
			m_answerIndex = -1;
			playSound();
			updateView();
			if (System.Array.IndexOf(m_revealed, false) < 0)
			{
				m_answerIndexes.Clear();
				if (OnGuessCorrect != null)
				{
					OnGuessCorrect();
				}
			}
			return true;
		}
		ResetCurrentAnswerState();
		if (OnGuessedWrong != null)
		{
			OnGuessedWrong();
		}
		return false;
	}

	public void ResetCurrentAnswerState()
	{
		foreach (int index in m_answerIndexes)
		{
			m_revealed[index] = false;
		}
		m_answerIndexes.Clear();
		m_answerIndex = -1;
		updateView();
	}

	public IEnumerator DisplayCorrectAnswer()
	{
		for (int i = 0; i < m_answer.Length; i++)
		{
			if (!m_revealed[i])
			{
				m_revealed[i] = true;
				updateView();
				yield return new WaitForSeconds(0.1f);
			}
		}
		m_answerIndexes.Clear();
		if (OnGuessCorrect != null)
		{
			OnGuessCorrect();
		}
	}

	public void toggleSound()
	{
		GetComponent<AudioSource>().enabled = SettingsManager.Instance.IsFxOn;
	}

	private void setQuestion(string question)
	{
		m_answer = question == null ? string.Empty : question.Trim();
		m_revealed = new bool[m_answer.Length];
		for (int i = 0; i < m_answer.Length; i++)
		{
			m_revealed[i] = m_answer[i] == ' ';
		}
		m_answerIndexes.Clear();
		m_answerIndex = -1;
		updateView();
	}

	private void playSound()
	{
		AudioSource sound = GetComponent<AudioSource>();
		if (sound.enabled)
		{
			sound.Play();
		}
	}

	private void updateView()
	{
		char[] shown = new char[m_answer.Length];
		for (int i = 0; i < m_answer.Length; i++)
		{
			shown[i] = m_revealed[i] ? m_answer[i] : '_';
		}
		AnswerLabel.text = string.Join(" ", shown);
	}
}

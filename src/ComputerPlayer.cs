using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The computer opponent, added at run time: it spins the wheel and picks consonants, and solves
/// once the answer is nearly revealed. SettingsManager.AILevel sets how often it knows a letter of
/// the answer.
/// </summary>
public class ComputerPlayer : MonoBehaviour
{
	public delegate IEnumerator ComputerGuessedLetterHandler(string letter);
	public event ComputerGuessedLetterHandler OnComputerGuessedLetter;

	public delegate void ComputerGuessedAnswerHandler();
	public event ComputerGuessedAnswerHandler OnComputerGuessedAnswer;

	public QuestionPanel questionPanel;

	// The chance, by AI level, that a pick is a letter of the answer.
	private static readonly float[] KnowsLetterChance = { 0.4f, 0.6f, 0.8f };

	public IEnumerator RollWheel(Wheel wheel)
	{
		yield return new WaitForSeconds(1f);
		wheel.RollWheel(new Vector2(Random.Range(0.08f, 0.16f), 0f), new Vector2(0f, 150f), false);
	}

	public void GuessLetter(ref List<string> enteredLetters)
	{
		List<string> consonants = SettingsManager.Instance.Language == SettingsManager.LanguageType.TR ? QuestionManager.Instance.Consonants_TR : QuestionManager.Instance.Consonants_EN;
		List<string> hidden = questionPanel.HiddenLetters;
		List<string> left = consonants.Except(enteredLetters).ToList();
		List<string> known = left.Intersect(hidden).ToList();
		if (hidden.Count <= 2 || known.Count == 0)
		{
			if (OnComputerGuessedAnswer != null)
			{
				OnComputerGuessedAnswer();
			}
			return;
		}
		List<string> pickFrom = Random.value < KnowsLetterChance[(int)SettingsManager.Instance.AILevel] ? known : left;
		string letter = pickFrom[Random.Range(0, pickFrom.Count)];
		if (OnComputerGuessedLetter != null)
		{
			StartCoroutine(OnComputerGuessedLetter(letter));
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain singleton over the stored question sets: the local categories of the current language,
/// the categories fetched from the backend for network games, and the selected category.
/// </summary>
public sealed class QuestionManager
{
	public delegate void CloudCategoriesResetHandler();
	public event CloudCategoriesResetHandler OnCloudCategoriesReset;

	private static readonly QuestionManager instance = new QuestionManager();

	public readonly List<string> Consonants_TR = new List<string> {
		"B", "C", "Ç", "D", "F", "G", "Ğ", "H", "J", "K", "L", "M", "N", "P", "R", "S", "Ş", "T", "V", "Y", "Z"
	};

	public readonly List<string> Consonants_EN = new List<string> {
		"B", "C", "D", "F", "G", "H", "J", "K", "L", "M", "N", "P", "Q", "R", "S", "T", "V", "W", "X", "Y", "Z"
	};

	private DALQuestions m_questions;
	private List<string> m_categories = new List<string>();
	private List<string> m_cloudCategories = new List<string>();
	private bool m_isCloudCategoriesInitialized;
	private int m_selectedCategoryIndex;

	static QuestionManager() {}

	private QuestionManager()
	{
		ResetLocalCategories();
	}

	public static QuestionManager Instance {
		get {
			return instance;
		}
	}

	public List<string> Categories {
		get {
			return m_categories;
		}
	}

	public List<string> CloudCategories {
		get {
			return m_cloudCategories;
		}
	}

	public bool IsCloudCategoriesInitialized {
		get {
			return m_isCloudCategoriesInitialized;
		}
	}

	public int SelectedCategoryIndex {
		get {
			return m_selectedCategoryIndex;
		}
		set {
			m_selectedCategoryIndex = value;
		}
	}

	public string CategoryName {
		get {
			if (m_selectedCategoryIndex < 0 || m_selectedCategoryIndex >= m_categories.Count)
				return string.Empty;
			return m_categories[m_selectedCategoryIndex];
		}
	}

	/// <summary>
	/// The questions of the selected category; empty when nothing is stored for the language.
	/// </summary>
	public List<DALQuestion> Questions {
		get {
			if (m_selectedCategoryIndex < 0 || m_selectedCategoryIndex >= m_questions.Categories.Count)
				return new List<DALQuestion>();
			return m_questions.Categories[m_selectedCategoryIndex].Questions;
		}
	}

	public void ResetLocalCategories()
	{
		m_questions = DALQuestions.Load();
		m_categories = categoryNames(m_questions);
	}

	public int GetNmbrCategories()
	{
		return m_categories.Count;
	}

	public int GetRandomCategoryIndex()
	{
		return Random.Range(0, m_categories.Count);
	}

	/// <summary>
	/// Fetches the current language's question set from the backend, stores it like the local one,
	/// and raises OnCloudCategoriesReset with its category names. Callers subscribe just before
	/// asking, and the handlers are for this answer only.
	/// </summary>
	public void ResetCloudCategories()
	{
		SettingsManager.Instance.OnImportQuestions += settingsManager_OnImportQuestions;
		SettingsManager.Instance.importQuestions();
	}

	void settingsManager_OnImportQuestions(bool status)
	{
		SettingsManager.Instance.OnImportQuestions -= settingsManager_OnImportQuestions;
		CloudCategoriesResetHandler handlers = OnCloudCategoriesReset;
		OnCloudCategoriesReset = null;
		if (!status)
		{
			Debug.Log("Cloud categories could not be loaded");
			return;
		}

		ResetLocalCategories();
		m_cloudCategories = new List<string>(m_categories);
		m_isCloudCategoriesInitialized = true;

		if (handlers != null)
		{
			handlers();
		}
	}

	public string GetRandomCloudCategoryName()
	{
		if (m_cloudCategories.Count == 0)
			return string.Empty;
		return m_cloudCategories[Random.Range(0, m_cloudCategories.Count)];
	}

	private List<string> categoryNames(DALQuestions questions)
	{
		List<string> names = new List<string>();
		foreach (DALCategory category in questions.Categories)
		{
			names.Add(category.Name);
		}
		return names;
	}
}

/*
 * Restores the question set for the current language from XML saved in PlayerPrefs, and falls back
 * to an empty set when nothing is stored.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

[XmlRootAttribute(ElementName = "questions")]
public class DALQuestions
{
	[XmlArray("categories"), XmlArrayItem("category")]
	public List<DALCategory> Categories = new List<DALCategory>();

	public static DALQuestions Load()
	{
		// The key joins the questions key and the language code with an underscore, so each
		// language keeps its own stored XML.
		string data = PlayerPrefs.GetString(PrefKeys.QUESTIONS + "_" + SettingsManager.Instance.LanguageCode);

		if (data.Length > 0)
		{
			var serializer = new System.Xml.Serialization.XmlSerializer(typeof(DALQuestions));

			using (TextReader reader = new StringReader(data))
			{
				return serializer.Deserialize(reader) as DALQuestions;
			}
		}

		Debug.Log("Xml file could not loaded");
		return new DALQuestions();
	}
}

public class DALQuestion
{
	[XmlAttribute("text")]
	public string Text;
}

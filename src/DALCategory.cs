using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// One "category" element of the questions XML: its name attribute and its "question" items.
/// </summary>
public class DALCategory
{
	[XmlAttribute("name")]
	public string Name;

	[XmlElement("question")]
	public List<DALQuestion> Questions = new List<DALQuestion>();
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Chat box of a network game: shows the lines, oldest first.
/// </summary>
public class ChatTextList : MonoBehaviour {

	public UILabel TextLabel;

	private List<string> m_lines = new List<string>();

	public void Add(string text) {
		m_lines.Add(text);
		TextLabel.text = string.Join("\n", m_lines.ToArray());
	}
}

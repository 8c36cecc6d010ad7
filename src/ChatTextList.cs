using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Chat box of a network game: shows the latest lines, oldest first.
/// </summary>
public class ChatTextList : MonoBehaviour {

	public UILabel TextLabel;
	public int MaxLines = 5;

	private List<string> m_lines = new List<string>();

	public void Add(string text) {
		m_lines.Add(text);
		if (m_lines.Count > MaxLines) {
			m_lines.RemoveAt(0);
		}
		TextLabel.text = string.Join("\n", m_lines.ToArray());
	}
}

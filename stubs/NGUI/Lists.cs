// Stand-in for NGUI's containers (UIGrid, UIScrollView) and UIPopupList. Nothing is laid out or
// drawn; the popup list keeps its items and raises onChange when its value is set.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	/// <summary>Lays out the children in NGUI; here the children keep their order and places.</summary>
	public void Reposition()
	{
	}
}

public class UIScrollView : MonoBehaviour
{
	/// <summary>Scrolls back to the start in NGUI; nothing scrolls here.</summary>
	public void ResetPosition()
	{
	}
}

public class UIPopupList : MonoBehaviour
{
	/// <summary>The list whose onChange is running, else null.</summary>
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mValue;

	/// <summary>The chosen item; setting it (as a pick by the player does) raises onChange.</summary>
	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value;
			UIPopupList previous = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = previous;
			}
		}
	}
}

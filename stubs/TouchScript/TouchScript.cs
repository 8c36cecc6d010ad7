// Stand-in for TouchScript (input): TouchManager.Instance and PanGesture. There is no touch screen
// here; the host and the tests drag with PanGesture.Pan(from, to).
using System;
using UnityEngine;

namespace TouchScript
{
	public class TouchManager
	{
		static readonly TouchManager instance = new TouchManager();

		TouchManager() { }

		public static TouchManager Instance { get { return instance; } }
	}
}

namespace TouchScript.Gestures
{
	public class PanGesture : MonoBehaviour
	{
		/// <summary>How many steps a Pan moves in; Panned is raised at each point between the ends.</summary>
		const int Steps = 5;

		public event EventHandler<EventArgs> PanStarted;
		public event EventHandler<EventArgs> Panned;
		public event EventHandler<EventArgs> PanCompleted;

		public Vector2 ScreenPosition { get; private set; }
		public Vector2 PreviousScreenPosition { get; private set; }

		/// <summary>Input hook: a drag in a straight line from one screen point to another. Only a
		/// gesture that is enabled on an active object sees it.</summary>
		public void Pan(Vector2 from, Vector2 to)
		{
			if (!isActiveAndEnabled) return;
			ScreenPosition = from;
			PreviousScreenPosition = from;
			if (PanStarted != null) PanStarted(this, EventArgs.Empty);
			for (int i = 1; i < Steps; i++)
			{
				if (!isActiveAndEnabled) return;
				PreviousScreenPosition = ScreenPosition;
				ScreenPosition = from + (to - from) * ((float)i / Steps);
				if (Panned != null) Panned(this, EventArgs.Empty);
			}
			PreviousScreenPosition = ScreenPosition;
			ScreenPosition = to;
			if (PanCompleted != null) PanCompleted(this, EventArgs.Empty);
		}
	}
}

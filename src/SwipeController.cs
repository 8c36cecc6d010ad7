/*
 * Turns a TouchScript pan gesture on the same object into swipe events. The start of a pan, each
 * movement and its completion are forwarded with screen positions, while the path length and
 * elapsed time are tracked. The pan handlers are attached in OnEnable and detached in OnDisable
 * only when a TouchManager exists, and IsActive switches the gesture itself on or off.
 */
using UnityEngine;
using TouchScript.Gestures;

using TouchScript;

public class SwipeController : MonoBehaviour {
	public  enum SwipeDirectionType {
		Left,
		Right
	}

	private SwipeDirectionType m_swipeDirection;

	private PanGesture m_pan;

	/// <summary>
	/// Holds the start time while a pan runs, and the elapsed seconds once it completes.
	/// </summary>
	private float m_touchDuration;
	/// <summary>
	/// Sum of the per-movement distances in pixels. It is not cleared when a pan starts, only by
	/// ResetSwipe.
	/// </summary>
	private float m_touchLength;

	public float ValidDuration = 0.5f;

	public delegate void SwipeStartedHandler(Vector2 startPos);
	public event SwipeStartedHandler OnSwipeStarted;

	public delegate void SwipingHandler(Vector2 screenPos, Vector2 previousScreenPos);
	public event SwipingHandler OnSwiping;

	public delegate void SwipingCompletedHandler(Vector2 screenPos, Vector2 previousScreenPos);
	public event SwipingCompletedHandler OnSwipeCompleted;

	public delegate void SwipeNotValidHandler();
	public event SwipeNotValidHandler OnSwipeNotValid;

	public SwipeDirectionType SwipeDirection {
		get {
			return m_swipeDirection;
		}
		set {
			m_swipeDirection = value;
		}
	}

	public float TouchDuration {
		get {
			return m_touchDuration;
		}
	}

	public float TouchLength {
		get {
			return m_touchLength;
		}
	}

	private bool m_isActive;
	public bool IsActive {
		get {
			return m_isActive;
		}
		set {
			m_isActive = value;
			// Needs m_pan, which is set only in OnEnable, and only when a TouchManager exists.
			m_pan.enabled = m_isActive;
		}
	}

	public void ResetSwipe() {
		m_touchLength = 0;
		m_touchDuration = 0;
	}

	void Start () {
	
	}

	void Update () {
	}

	private void enablePan() {
		m_pan.PanStarted += pan_PanStarted;
		m_pan.Panned     += pan_Panned;
		m_pan.PanCompleted+= pan_PanCompleted;
	}

	private void disablePan() {
		m_pan.PanStarted -= pan_PanStarted;
		m_pan.Panned -= pan_Panned;
		m_pan.PanCompleted -= pan_PanCompleted;
	}

	void OnEnable() {
		if (TouchManager.Instance != null) {
			m_pan = GetComponent<PanGesture>();
			enablePan();
		}
	}

	void OnDisable() {
		if (TouchManager.Instance != null) {
			disablePan();
		}
	}

	private void pan_PanStarted(object sender, System.EventArgs e) {
		DebugPanel.Log(this.transform.name, "Pan Started");
		m_touchDuration = Time.realtimeSinceStartup;
		
		if (OnSwipeStarted != null) {
			OnSwipeStarted(m_pan.ScreenPosition);
		}
	}

	private void pan_Panned(object sender, System.EventArgs e) {
		DebugPanel.Log(this.transform.name, "Pan Panning");
		// Adds the length of each step; for example, moves of (3,4) and then (6,8) add 5 and 10,
		// for 15.
		m_touchLength += (m_pan.ScreenPosition - m_pan.PreviousScreenPosition).magnitude;

		if (OnSwiping != null) {
			OnSwiping(m_pan.ScreenPosition, m_pan.PreviousScreenPosition);
		}
	}

	private void pan_PanCompleted(object sender, System.EventArgs e) {
		DebugPanel.Log(this.transform.name, "Pan Completed");

		// For example, a pan that started at 12.0 and ended at 12.8 gives 0.8 seconds.
		m_touchDuration = Time.realtimeSinceStartup - m_touchDuration;
		DebugPanel.Log("Duration", "SWIPE CONTROLLER", m_touchDuration);
		if (m_touchDuration < ValidDuration) {
			m_touchDuration = 0.5f;
		}

		if (m_touchDuration < ValidDuration) {
			// swipe is not valid - too fast
			if (OnSwipeNotValid != null) {
				OnSwipeNotValid();
			}
		}
		else if (OnSwipeCompleted != null) { // valid swipe
			OnSwipeCompleted(m_pan.ScreenPosition, m_pan.PreviousScreenPosition);
		}
	}


}

using UnityEngine;

/// <summary>
/// Counts down in game time, so it stops while Time.timeScale is 0, and raises
/// OnCountDownExceeded once when the time is up.
/// </summary>
public class CountdownTimer : MonoBehaviour {

	public delegate void CountdownExceeded(CountdownTimer timer);
	public event CountdownExceeded OnCountDownExceeded;

	public float CountdownFromSeconds = 13f;

	private float m_elapsed;
	private bool m_isRunning;
	private bool m_isExceeded;

	public bool IsRuning {
		get {
			return m_isRunning;
		}
	}

	public float TotalElapsed {
		get {
			return m_elapsed;
		}
	}

	public float RemainingSeconds {
		get {
			return Mathf.Max(0f, CountdownFromSeconds - m_elapsed);
		}
	}

	/// <summary>
	/// Whole seconds left, rounded up.
	/// </summary>
	public string RemainingTime {
		get {
			return Mathf.Ceil(RemainingSeconds).ToString();
		}
	}

	public void StartCountdown(int seconds) {
		CountdownFromSeconds = seconds;
		StartCountdown();
	}

	public void StartCountdown() {
		m_elapsed = 0f;
		m_isExceeded = false;
		m_isRunning = true;
	}

	public void Pause() {
		m_isRunning = false;
	}

	/// <summary>
	/// A countdown that has run out stays stopped until it is started again.
	/// </summary>
	public void Resume() {
		m_isRunning = !m_isExceeded;
	}

	void Update () {
		if (!m_isRunning) {
			return;
		}

		m_elapsed += Time.deltaTime;
		if (m_elapsed >= CountdownFromSeconds) {
			m_elapsed = CountdownFromSeconds;
			m_isRunning = false;
			m_isExceeded = true;
			if (OnCountDownExceeded != null) {
				OnCountDownExceeded(this);
			}
		}
	}
}

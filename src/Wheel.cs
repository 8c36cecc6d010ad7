using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The spinning wheel: a swipe on its SwipeController pushes the body, and when it stops the Pin
/// names the segment under it, either a number of points or one of the ActionType slots.
/// </summary>
public class Wheel : MonoBehaviour
{
	public delegate void WheelStartSpining(Wheel sender);
	public event WheelStartSpining OnWheelStartSpining;

	public delegate void WheelStoppedSpining(Wheel sender, string wheelRotation, bool isNetworkSpin);
	public event WheelStoppedSpining OnWheelStoppedSpining;

	public delegate void WheelSpinSpeedError(Wheel sender);
	public event WheelSpinSpeedError OnWheelSpinSpeedError;

	public delegate void WheelPanCompleted(Wheel sender);
	public event WheelPanCompleted OnWheelPanCompleted;

	public delegate void WheelReceivedExpliciteRotation(Wheel sender);
	public event WheelReceivedExpliciteRotation OnWheelReceivedExpliciteRotation;

	public Pin Pin;
	public bool AllowSpin = true;
	// A swipe shorter than this, in screen points, is too slow to turn the wheel.
	public float MinSwipeLength = 100f;
	// Scales the last swipe step into the impulse pushed at the swipe's end point.
	public float ForceFactor = 0.0015f;

	[HideInInspector]
	public Vector2 ForceVec;
	[HideInInspector]
	public Vector2 ForcePos;

	private Rigidbody2D m_rigidBody;
	private SwipeController m_swipeController;
	private bool m_isTurning;
	private bool m_isNetworkSpin;
	private bool m_isAction;
	private ActionType m_actionType;
	private int m_pointValue;

	public bool WheeTurning
	{
		get
		{
			return m_isTurning;
		}
	}

	public ActionType ActionType
	{
		get
		{
			return m_actionType;
		}
	}

	public int PointValue
	{
		get
		{
			return m_pointValue;
		}
	}

	public bool IsAction()
	{
		return m_isAction;
	}

	void Awake()
	{
		m_rigidBody = GetComponent<Rigidbody2D>();
		m_swipeController = GetComponent<SwipeController>();
	}

	void Start()
	{
		m_swipeController.OnSwipeCompleted += swipeController_OnSwipeCompleted;
	}

	void FixedUpdate()
	{
		if (m_isTurning && m_rigidBody.angularVelocity == 0f)
		{
			m_isTurning = false;
			m_rigidBody.isKinematic = true;
			readPoint();
			if (OnWheelStoppedSpining != null)
			{
				OnWheelStoppedSpining(this, transform.eulerAngles.z.ToString(CultureInfo.InvariantCulture), m_isNetworkSpin);
			}
		}
	}

	private void swipeController_OnSwipeCompleted(Vector2 screenPos, Vector2 previousScreenPos)
	{
		float touchLength = m_swipeController.TouchLength;
		m_swipeController.ResetSwipe();
		if (!AllowSpin || m_isTurning)
		{
			return;
		}
		if (touchLength < MinSwipeLength)
		{
			if (OnWheelSpinSpeedError != null)
			{
				OnWheelSpinSpeedError(this);
			}
			return;
		}
		ForceVec = (screenPos - previousScreenPos) * ForceFactor;
		ForcePos = screenPos;
		if (OnWheelPanCompleted != null)
		{
			OnWheelPanCompleted(this);
		}
		RollWheel(ForceVec, ForcePos, false);
	}

	public void RollWheel(Vector2 forceVec, Vector2 forcePos, bool isNetworkSpin)
	{
		ForceVec = forceVec;
		ForcePos = forcePos;
		m_isNetworkSpin = isNetworkSpin;
		m_rigidBody.isKinematic = false;
		m_rigidBody.AddForceAtPosition(forceVec, forcePos, ForceMode2D.Impulse);
		m_isTurning = true;
		if (OnWheelStartSpining != null)
		{
			OnWheelStartSpining(this);
		}
	}

	/// <summary>
	/// Turns the wheel to the rotation the other player's wheel stopped at and reads that point.
	/// </summary>
	public void setRotationExplicite(string rotation)
	{
		m_rigidBody.angularVelocity = 0f;
		transform.rotation = Quaternion.Euler(0f, 0f, float.Parse(rotation, CultureInfo.InvariantCulture));
		readPoint();
		if (OnWheelReceivedExpliciteRotation != null)
		{
			OnWheelReceivedExpliciteRotation(this);
		}
	}

	private void readPoint()
	{
		string point = Pin.GetPoint();
		m_isAction = !int.TryParse(point, out m_pointValue);
		if (m_isAction)
		{
			m_actionType = (ActionType)Enum.Parse(typeof(ActionType), point);
		}
	}
}

/*
 * Drives one wheel pin. The pin stays frozen while the wheel rests, is freed when a spin starts,
 * and is reset when the spin stops. It plays its sound on leaving a PinCollider during a spin, and
 * casts a ray to report the segment it points at. Start subscribes to Wheel events, so Wheel must
 * be assigned before Start runs.
 */
using UnityEngine;

public class Pin : MonoBehaviour
{
	public Wheel Wheel;

	private HingeJoint2D hingeJoint2D;
	private AudioSource audioSource;
	private Collider2D currentColliding;
	private Rigidbody2D rigidBody2D;
	public Vector3 rayOffset;

	void Start()
	{
		audioSource = GetComponent<AudioSource>();
		rigidBody2D = GetComponent<Rigidbody2D>();
		// The pin stays fixed in place until the wheel reports a spin start.
		rigidBody2D.constraints = RigidbodyConstraints2D.FreezePosition;

		Wheel.OnWheelStartSpining += HandleOnWheelStartSpining;
		Wheel.OnWheelStoppedSpining += HandleOnWheelStoppedSpining;

		toggleSound();
	}

	public string GetPoint()
	{
		string result = "0";

		// 1 << 9 selects physics layer 9 only, so other colliders under the pin are ignored.
		int layerMask = 1 << 9;
		Debug.DrawRay(transform.position, -transform.up, Color.red);
		RaycastHit2D hit = Physics2D.Raycast(transform.position, -transform.up, Mathf.Infinity, layerMask);
		// On a miss the result stays "0"; on a hit the collider's name is returned.
		if (hit)
		{
			DebugPanel.Log("Pin point", "Pin", hit.collider.name);
			result = hit.collider.name;
		}
		else
		{
			DebugPanel.Log("Pin point", "Pin", "No Hit");
		}

		return result;
	}

	void HandleOnWheelStoppedSpining(Wheel sender, string wheelRotation, bool isNetworkSpin)
	{
		// Returns the pin to zero rotation and freezes it until the next spin.
		rigidBody2D.isKinematic = true;
		Vector3 rotation = Vector3.zero;
		transform.rotation = Quaternion.Euler(rotation);
		rigidBody2D.constraints = RigidbodyConstraints2D.FreezePosition;
	}

	void HandleOnWheelStartSpining(Wheel sender)
	{
		rigidBody2D.isKinematic = false;
		rigidBody2D.constraints = RigidbodyConstraints2D.None;
	}

	void OnCollisionExit2D(Collision2D coll)
	{

		// Sound plays only for a collider other than the last one left, and a clip already playing
		// is never restarted.
		if (coll.gameObject.tag == "PinCollider" && Wheel.WheeTurning)
		{
			if (currentColliding == null || coll.collider != currentColliding)
			{
				if (!audioSource.isPlaying)
				{
					audioSource.Play();
				}
			}


			currentColliding = coll.collider;
		}
	}

	public void toggleSound()
	{
		AudioSource sound = GetComponent<AudioSource>();
		if (SettingsManager.Instance.IsFxOn)
		{
			sound.enabled = true;
			sound.Play();
		}
		else
		{
			sound.enabled = false;
		}
	}

}

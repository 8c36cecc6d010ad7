using UnityEngine;

/// <summary>
/// Debug helper that draws and logs the layer 9 raycast every physics step.
/// </summary>
public class PinTest : MonoBehaviour {

	public Vector3 offset ;

	// Use this for initialization
	void Start () {
		
	}
	
	void FixedUpdate () {

		int layerMask = 1 << 9;
		Debug.DrawRay(transform.position, -transform.up, Color.yellow);
		// Uses the world position, as Pin does.
		RaycastHit2D hit = Physics2D.Raycast(transform.position, -transform.up, Mathf.Infinity, layerMask) ;
		if (hit) {
			DebugPanel.Log ("Pin point", "Pin", hit.collider.name);
		} else {
			DebugPanel.Log ("Pin point", "No Hit", "No Hit");
		}
	}
}

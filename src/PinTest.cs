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
		Debug.DrawRay(transform.localPosition, -transform.up, Color.yellow);
		// Uses localPosition where Pin uses world position. The two agree only when the object has
		// no parent offset.
		RaycastHit2D hit = Physics2D.Raycast((Vector2)transform.localPosition, -transform.up, Mathf.Infinity, layerMask) ;
		if (hit) {
			DebugPanel.Log ("Pin point", "Pin", hit.collider.name);
		} else {
			DebugPanel.Log ("Pin point", "No Hit", "No Hit");
		}
	}
}

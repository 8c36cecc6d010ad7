/*
 * On each physics step while IsApplied is set, pushes the body with a fixed force at a fixed world
 * point.
 */
using UnityEngine;

public class Force : MonoBehaviour {
	public bool IsApplied = false;
	Rigidbody2D rigidBody; 

	// Use this for initialization
	void Start () 
	{		
		rigidBody = GetComponent<Rigidbody2D>();
	}
	
	void FixedUpdate () 
	{
		if (IsApplied)
		   rigidBody.AddForceAtPosition (new Vector2 (5, 7), new Vector2 (5, 15));	 
	}
}

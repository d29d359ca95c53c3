/*
 * Turns the object to face its horizontal movement. It rotates 180° around Y when moving left and
 * uses no rotation when moving right. Zero horizontal velocity keeps the current facing.
 */
using UnityEngine;

public class FaceDir : MonoBehaviour {
	
	private float fOldVelX;
	private Rigidbody2D Rigidbody;
	private Quaternion qRight = Quaternion.Euler(0f, 0f, 0f);
	private Quaternion qLeft = Quaternion.Euler(0f, 180f, 0f);
	
	// Use this for initialization
	void Awake () {
		Rigidbody = GetComponent<Rigidbody2D>();
	}
	
	void LateUpdate() {
		if (Rigidbody.velocity.x > 0 && transform.rotation != qRight) {
				transform.rotation = qRight;
		} else if (Rigidbody.velocity.x < 0 && transform.rotation != qLeft) {
				transform.rotation = qLeft;
		}
	}
}

/*
 * Attack behaviour for a HateBot2 carrying a spinning saw: the Rotator spins faster with each hit
 * taken, and the bot is held at its start height unless it is descending or sits in an enabled
 * fan's area. A stun that lifts the bot 128 above its start switches it to a forced descent with
 * the collider off. At zero HP the update stops early, and if the bot was hit the Rotator is
 * destroyed.
 */
using UnityEngine;
using System.Collections;

public class HB_Buzzsaw : HB_DefaultAttack {
	public GameObject Rotator;
	private Transform transRotator;
	private Vector3 axis = Vector3.forward;
	private bool isRunning = true;
	public float RotateDegreesPerSecond = 270;
	public float ExtraRotationPerHit = 90;
	private int iOldLayer;
	private Fan2[] Fans;
	private Buzzsaw2 Buzzsaw;
	private bool bControllingAltitude;

	void Start() {
		Rotator.SetActive(true);
		transRotator = Rotator.transform;
		iOldLayer = gameObject.layer;
		gameObject.layer = 2;
		Fans = LevelLoader.Instance.LevelContainer.GetComponentsInChildren<Fan2>();

		Buzzsaw = transform.GetComponentInChildren<Buzzsaw2>();

		// auto size collider
		Parent.BoxCollider.size = new Vector2(160, 180);
		Parent.BoxCollider.offset = Vector2.zero;
	}

	void Update() {
		if(Parent.HP <= 0 && Rotator) {
			if(Parent.HitsTaken > 0) {
				Destroy(Rotator);
			}
		}

		if(Parent.HP <= 0) {
			return;
		}

		if(Parent.IsDescending == false && gameObject.layer != iOldLayer)
			gameObject.layer = iOldLayer;

		if(Parent.IsDescending == false && Parent.stunnedTimer > 500) {
			Parent.Collider.enabled = true;
			Parent.stunnedTimer = 0;
		}

		if(Parent.stunnedTimer > 0 && Parent.IsDescending == false) {
			if(transform.position.y > Parent.vecStart.y + 128) {
				Parent.Collider.enabled = false;
				// 600 is above the 500 threshold, so the check below pushes the bot down at
				// SpeedDescend each frame.
				Parent.stunnedTimer = 600;
				Parent.IsDescending = true;
			}
		}

		if(Parent.stunnedTimer > 500) {
			Parent.Rigidbody.velocity = Vector2.up * -Parent.SpeedDescend;
		}

		// For example, after two hits: 270 + 2×90 = 450 degrees per second.
		transRotator.Rotate(axis, (RotateDegreesPerSecond + (ExtraRotationPerHit * Parent.HitsTaken)) * Time.deltaTime);

		if(Parent.HP <= 0 && isRunning) {
			isRunning = false;
			transRotator.GetChild(0).GetComponent<Collider2D>().enabled = false;
		}

		if(transform.position.y != Parent.vecStart.y && Parent.IsDescending == false && IsBeingLofted() == false) StartCoroutine(ControlAltitude());
	}

	private IEnumerator ControlAltitude() {
		// The flag keeps Update from stacking copies of this coroutine. The bot moves at 128 units
		// per second until it has covered the starting gap; from y 300 toward 200 it stops once y
		// ≤ 200, then snaps exactly to 200.
		if(bControllingAltitude) yield break;
		bControllingAltitude = true;

		float ystamp = transform.position.y;

		if(transform.position.y > Parent.vecStart.y) {
			Parent.Rigidbody.velocity = new Vector2(Parent.Rigidbody.velocity.x, -8 * 16.0f);
		}
		else {
			Parent.Rigidbody.velocity = new Vector2(Parent.Rigidbody.velocity.x, 8 * 16.0f);
		}

		while(Mathf.Abs(ystamp - transform.position.y) < Mathf.Abs(ystamp - Parent.vecStart.y)) {
			yield return null;
		}

		transform.position = new Vector3(transform.position.x, Parent.vecStart.y, transform.position.z);
		Parent.Rigidbody.velocity = new Vector2(Parent.Rigidbody.velocity.x, 0);
		bControllingAltitude = false;
	}

	void OnDisable() {
		this.Buzzsaw.enabled = false;
		this.Buzzsaw.GetComponent<Collider2D>().enabled = false;
	}

	private bool IsBeingLofted() {
		foreach(Fan2 f in Fans) {
			if(f.Enabled) {
				Bounds b1 = f.GetComponent<Collider2D>().bounds;
				Bounds b2 = Parent.Collider.bounds;
				// Z is flattened so that only overlap in x and y counts.
				b1.center = new Vector3(b1.center.x, b1.center.y, 0);
				b2.center = new Vector3(b2.center.x, b2.center.y, 0);

				if(b1.Intersects(b2))
					return true;
			}
		}

		return false;
	}
}

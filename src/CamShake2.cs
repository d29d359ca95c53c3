/*
 * Shakes the attached camera around its starting position with a random offset that shrinks
 * linearly to zero over Duration seconds. Shake adds Jitter to the current amplitude, caps it at
 * MaxJitter (both scaled by CamMobile.SizeMultiplier), and restarts the countdown. Update then
 * decays the offset and snaps back to the rest position when the timer runs out. Start must run
 * first, because it sets the static Instance and records that rest position.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CamShake2 : MonoBehaviour {
	public float Jitter = 2;
	public float MaxJitter = 16;
	public float Duration = 1.5f;
	internal float CurrentJitter;
	internal Vector3 vecRef, CurrentOffset;
	/// <summary>
	/// Offset divided by screen width and height, per axis.
	/// </summary>
	internal Vector3 CurrentPixelOffset { get { return new Vector3(CurrentOffset.x / Screen.width, CurrentOffset.y / Screen.height, 0); } }
	public static CamShake2 Instance;
	internal Transform transform;
	internal float timer;
	
	// Use this for initialization
	void Start () {
		Instance = this;
		transform = base.transform;
		vecRef = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		// With no level loaded, the timer is cut to a tiny positive value, so the decay step below
		// ends the shake and restores the position in this same frame.
		if (LevelLoader.LevelCurrent == null && CamShake2.Instance.timer > 0) {
			CamShake2.Instance.timer = (0.0001f);
		}
		if (LevelLoader.LevelCurrent != null && PauseIngame.Instance && PauseIngame.Instance.IsPaused) {
			return;
		}
		if (CamShake2.Instance.timer > 0) {
			timer -= Time.deltaTime;
			// Example: CurrentJitter 4, Duration 1.5, timer 0.75 gives 4 × 0.75 / 1.5 = 2, times a
			// random value in [-0.5, 0.5], so each axis moves between -1 and 1.
			CurrentOffset = new Vector3(CurrentJitter * (timer) / Duration * UnityEngine.Random.Range(-0.5f, 0.5f), CurrentJitter * (timer) / Duration * UnityEngine.Random.Range(-0.5f, 0.5f), 0);
			transform.position = vecRef + CurrentOffset;
			
			if (timer <= 0) {
				timer = 0;
				CurrentJitter = 0;
				transform.position = vecRef;
			}
		}
	}
	
	public static void Shake() {
		Instance.CurrentJitter += Instance.Jitter * CamMobile.SizeMultiplier;
		
		if (Instance.CurrentJitter > Instance.MaxJitter * CamMobile.SizeMultiplier) {
			Instance.CurrentJitter = Instance.MaxJitter * CamMobile.SizeMultiplier;
		}
		
		// Each call restarts the full Duration instead of extending what is left.
		Instance.timer = Instance.Duration;
	}
}

using UnityEngine;

/// <summary>
/// Scales the object once in Awake by the screen size multiplier, so scaling after Awake has no
/// effect.
/// </summary>
public class InstantScale : MonoBehaviour {
	
	// Use this for initialization
	void Awake () {
		transform.localScale *= CamMobile.SizeMultiplier;
	}
	
	// Use this for initialization
	void Start () {
		
	}
}

using UnityEngine;

/// <summary>
/// Keeps the collider center from the previous physics step in LastPosition.
/// </summary>
public class TrackPos : MonoBehaviour
{
	public PhysObject2				Parent;
	public Vector3					LastPosition;
	
	private Vector3					tempPosition;
	
	// Use this for initialization
	void Start ()
	{
		Parent			= GetComponent<PhysObject2>();
	}
	
	// Update is called once per frame
	void FixedUpdate ()
	{
		// LastPosition lags one FixedUpdate behind and starts at zero until two steps have run.
		LastPosition	= tempPosition;
		tempPosition	= Parent.Collider.bounds.center;
	}
}

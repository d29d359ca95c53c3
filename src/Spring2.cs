using UnityEngine;

/// <summary>
/// Spring that bounces objects touching its top and absorbs downward pushes.
/// </summary>
public class Spring2 : PhysObject2
{
	Animator Animator;
	TopCollide TopCollider;

	PhysObject2 poCheckCollider;

	void Start ()
	{
		Animator = GetComponent<Animator>();
		TopCollider = GetComponentInChildren<TopCollide>();
	}

	public override LevelObject GenerateType()
	{
		return new Spring();
	}
	
	void Update ()
	{
		poCheckCollider = TopCollider.GrabObject();
		// Skips objects whose vertical direction already differs from when they hit, so one
		// contact bounces only once.
		if(poCheckCollider && !HasAlreadyBounced(poCheckCollider))
		{
			Vector3 v = poCheckCollider.Rigidbody.velocity;
			
			//If moving downwards, bounce.
			if(poCheckCollider.Rigidbody.velocity.y < 0f)
				v = Vector3.Reflect(v, Vector3.up) * 1.05f;
			
			//If being squished from above, bounce. Transfer the excess momentum to the object and kick it upwards.
			if(Rigidbody.velocity.y > 10f)
			{
				// Half of the spring's own upward speed goes to the object and the spring is left
				// with half its speed, pointed downward.
				v.y += Rigidbody.velocity.y * 0.5f;
				Rigidbody.velocity = new Vector2(0f, (Vector3.Reflect(Rigidbody.velocity, Vector3.down) * 0.5f).y);
			}
			
			poCheckCollider.Rigidbody.velocity = v;
			
			Animator.StopPlayback();
			Animator.Play("bounce");
			
			AudioSource.Play();
		}
	}

	/// <summary>
	/// Mathf.Sign returns 1 for zero, so a resting object counts as moving up.
	/// </summary>
	public bool HasAlreadyBounced(PhysObject2 po)
	{
		//If the colliding object and this object are not traveling in the same y direction, then the collider must have bounced off it.
		if(Mathf.Sign(po.Rigidbody.velocity.y) != Mathf.Sign(TopCollider.LastColliderVelocity.y))
			return true;

		return false;
	}
}

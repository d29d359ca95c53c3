/*
 * Runs as a trigger under a PhysObject2 and remembers the last physics object that enters it, or,
 * with AboveOnly, only one that arrives from above. GrabObject hands that object over once and
 * clears it. Simulate runs the same test on given bounds.
 */
using UnityEngine;

public class TopCollide : MonoBehaviour
{
	public bool AboveOnly 				= false;
	public bool FoundCollidingObject	= false;

	private PhysObject2 				CollidedObject;

	public BoxCollider2D			Collider;
	public PhysObject2				Parent;
	
	public Vector2 					LastColliderVelocity;	

	// Use this for initialization
	void Awake ()
	{
		if (!Collider) {
			Collider = GetComponent<BoxCollider2D> ();
		}
		Parent = GetComponentInParent<PhysObject2>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnTriggerEnter2D (Collider2D collider)
	{
		if (collider.GetComponent<Rigidbody2D> ()) {
			PhysObject2 o = collider.gameObject.GetComponent<PhysObject2> ();
			
			if (o && !AboveOnly) {
				CollidedObject = o;
				FoundCollidingObject = true;
			} else if (o && AboveOnly) {
				
				// Both centres are pushed back by two frames of vertical velocity, so a falling
				// object counts as higher. Example: an object centred at 10 with velocity -60 and
				// a delta of 0.02 moves to 12.4. With half-height 1 its bottom is 11.4, which
				// clears a static trigger centred at 10 with half-height 1 (top at 11).
				float topOfObj 	= o.Collider.bounds.center.y - o.Rigidbody.velocity.y * Time.deltaTime * 2.0f;
				
				float topOfMe 	= 0.0f;
				if(Parent && Parent.Rigidbody)
				{
					topOfMe = Parent.Collider.bounds.center.y - Parent.Rigidbody.velocity.y * Time.deltaTime * 2.0f;
				}
				else
				{
					topOfMe = Collider.bounds.center.y;
				}
				
				if (topOfObj - o.Collider.bounds.extents.y >= topOfMe + Collider.bounds.extents.y) {
					CollidedObject = o;
					FoundCollidingObject = true;
					LastColliderVelocity = o.Rigidbody.velocity;
				}
			}
		}
	}
	
	public PhysObject2 GrabObject ()
	{
		if (!CollidedObject) {
			return null;
		}
		
		PhysObject2 o = CollidedObject;
		CollidedObject = null;
		FoundCollidingObject = false;
		
		return o;
	}
	
	public bool Simulate(Bounds obj1, Vector3 obj1velocity)
	{
		// Without AboveOnly, overlapping the parent's collider is enough. Otherwise, or when there
		// is no overlap, the above-test below decides.
		if(!AboveOnly && obj1.Intersects(Parent.Collider.bounds))
		{
			return true;
		}
		
		float topOfObj 	= obj1.center.y - obj1velocity.y * Time.deltaTime * 2.0f;
				
		float topOfMe 	= 0.0f;
		if(Parent && Parent.Rigidbody)
		{
			topOfMe = Parent.Collider.bounds.center.y - Parent.Rigidbody.velocity.y * Time.deltaTime * 2.0f;
		}
		else
		{
			topOfMe = Collider.bounds.center.y;
		}
		
		if (topOfObj - obj1.extents.y >= topOfMe + Collider.bounds.extents.y) {					
			return true;
		}
		
		return false;
	}
}

/*
 * Turns critters around at a sign's edges. Start box-casts down from each BoxCollider2D on the
 * first child. Each one with no hit within 32 units is copied as a trigger on this object and
 * stored as the left or right edge. The child is then destroyed and this object's own collider
 * disabled. The trigger callbacks turn back a grounded critter that overlaps an edge from inside
 * while heading outward.
 */
using UnityEngine;

public class StopSign2 : LevelObject2
{
	public float ColliderWidth = 12f, Offset = 4f;
	Collider2D Collider, colliderLeft, colliderRight;


	bool bRightSideBlock;

	void Start ()
	{
		BoxCollider2D myCollider = GetComponent<BoxCollider2D>();

		BoxCollider2D[] childColliders = transform.GetChild(0).GetComponents<BoxCollider2D>();

		for(int i = 0; i < childColliders.Length; i++)
		{
			// The cast box is a square with side equal to the collider width minus 2, so a 16-wide
			// collider casts a 14×14 box.
			RaycastHit2D hit = Physics2D.BoxCast(childColliders[i].bounds.center, Vector2.one * (childColliders[i].bounds.size.x - 2f), 0f, -Vector2.up, 32f, 65536);
			if(!hit.collider)
			{
				BoxCollider2D collider = gameObject.AddComponent<BoxCollider2D>();
				collider.size = childColliders[i].size;
				collider.offset = childColliders[i].offset;
				collider.isTrigger = true;

				// A collider centered exactly on this object's center is stored as the left edge.
				if(collider.bounds.center.x > myCollider.bounds.center.x)
					colliderRight = collider;
				else
					colliderLeft = collider;
			}
		}

		Destroy(transform.GetChild(0).gameObject);
		myCollider.enabled = false;
	}

	public override LevelObject GenerateType()
	{
		return new StopSign();
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		// Looks for the critter on the collider's own object, then its children, then its parents.
		Critter2 crit = collider.gameObject.GetComponent<Critter2>();
		if(!crit)
			crit = collider.gameObject.GetComponentInChildren<Critter2>();
		if(!crit)
			crit = collider.gameObject.GetComponentInParent<Critter2>();

		if(crit && crit.IsGrounded)
		{
			//This is for critters that are not moving straight towards/away from the sign, something wrong in their control script possibly. this code will also help wander critters hit the right collider
			if(Mathf.Abs(crit.Rigidbody.velocity.x) <= crit.Speed + 1f)
			{
				//Right colliding
				if(colliderRight)
				{
					// Reached only when |vx| is at most Speed + 1, for example 4 when Speed is 3.
					// The critter turns if it is left of the right trigger's center and moving
					// right.
					if(crit.Collider.bounds.Intersects(colliderRight.bounds))
					{
						if(crit.Collider.bounds.center.x < colliderRight.bounds.center.x)
						{
							if(crit.Rigidbody.velocity.x > 0f)
							{
								crit.TurnAround();
								return;
							}
						}
					}
				}
				//Left colliding
				if(colliderLeft)
				{
					if(crit.Collider.bounds.Intersects(colliderLeft.bounds))
					{
						if(crit.Collider.bounds.center.x > colliderLeft.bounds.center.x)
						{
							if(crit.Rigidbody.velocity.x < 0f)
							{
								crit.TurnAround();
								return;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Repeats the check every step, so a critter that lands or slows while overlapping still
	/// turns.
	/// </summary>
	void OnTriggerStay2D(Collider2D collider)
	{
		OnTriggerEnter2D(collider);
	}
}

/*
 * Acts as a trigger-based ground sensor under a PhysObject2 and drives that object's IsGrounded
 * and GroundTime. Overlapping colliders are collected in CollidingWith. IsGrounded is set only
 * after contacts have lasted ConfirmGroundingTime seconds, and it is cleared on the first step the
 * list is empty. RegisterFlick blinds the sensor for the same span so a launch does not count as
 * ground at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhysGround : MonoBehaviour
{
	internal BoxCollider2D Collider;
	private PhysObject2 Parent;

	public GameObject[] Colliding;
	public bool TrackColliders = true;

	public float ConfirmGroundingTime = 0.15f;
	/// <summary>
	/// Adds up fixed-step time while contacts exist but the parent is not yet grounded, and goes
	/// back to zero whenever the list empties.
	/// </summary>
	private float confirmTimer;

	List<Collider2D> CollidingWith = new List<Collider2D>();

	string strDropTop = "DropTop";

	/// <summary>
	/// Requires a PhysObject2 on this object or a parent, and registers itself there as
	/// GroundDetector.
	/// </summary>
	void Awake ()
	{
		Collider = GetComponent<BoxCollider2D>();
		Parent = GetComponentInParent<PhysObject2>();
		Parent.GroundDetector = this;
	}

	void FixedUpdate ()
	{
		if(Parent.gameObject.layer == 14 && gameObject.layer != 14)
			gameObject.layer = 14;

		if(Parent.IsGrounded)
			Parent.GroundTime += Time.deltaTime;
		else
			Parent.GroundTime = 0f;

		if(Parent.IsGrounded && CollidingWith.Count > 0)
		{
			// Runs backwards because both RemoveAt and OnTriggerExit2D shrink the list, and a
			// forward index would skip entries.
			for(int i = CollidingWith.Count - 1; i >= 0; i--)
			{
				if(CollidingWith[i] == null)
				{
					CollidingWith.RemoveAt(i);
					UpdateCollidingWidth();
				}
				else if(!CollidingWith[i].enabled || !CollidingWith[i].gameObject.activeInHierarchy)
					OnTriggerExit2D(CollidingWith[i]); //We're assuming this play just got disabled or destroyed. No one else should be calling OnTriggerExit.
			}
		}

		//Solves the pinball-rebound effect that OnCollisionEnter2D/Exit2D created when piled up bodies were dumped
		#region Ground Confirmation
		//Alternate 'Confirm' method using CollidingWith.Count (colliders go on their own layer so they only hit valid colliders)
		if(CollidingWith.Count > 0 && !Parent.IsGrounded)
		{
			// With the default 0.15 and a 0.02 fixed step, the timer reads 0.14 after 7 steps and
			// 0.16 after 8, so grounding is confirmed on the 8th step.
			confirmTimer += Time.fixedDeltaTime;

			if(confirmTimer >= ConfirmGroundingTime) 
				Parent.IsGrounded = true;
		}
		else if(CollidingWith.Count == 0 && Parent.IsGrounded)
		{
			Parent.IsGrounded = false;
			confirmTimer = 0f;
		}
		else if(CollidingWith.Count == 0)
			confirmTimer = 0f;
		#endregion
	}

	/// <summary>
	/// Clears the contacts and turns the trigger off. The coroutine turns it back on after
	/// ConfirmGroundingTime. If the object is inactive, no coroutine starts and the collider stays
	/// off.
	/// </summary>
	public void RegisterFlick()
	{
		Collider.enabled = false;
		CollidingWith.Clear();
		UpdateCollidingWidth();

		if(gameObject.activeInHierarchy)
			StartCoroutine( registerFlick() );
	}
	System.Collections.IEnumerator registerFlick()
	{
		yield return new WaitForSeconds(ConfirmGroundingTime);
		Collider.enabled = true;
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		// Ignores colliders named DropTop, and any contact while the parent rises faster than 64
		// units per second.
		if(collider.gameObject.name == strDropTop || Parent.Rigidbody.velocity.y > 64f)
			return;

		if(Parent.FreezeWhenGrounded)
		{
			if(Parent.Rigidbody.velocity.y < 0f)
				Parent.Rigidbody.velocity = Vector2.zero;
		}

		// OnTriggerStay2D routes here every step, so Contains keeps each collider listed once.
		if(!CollidingWith.Contains(collider))
			CollidingWith.Add(collider);
		UpdateCollidingWidth();
	}

	void OnTriggerStay2D(Collider2D collider)
	{
		OnTriggerEnter2D(collider);
	}

	void OnTriggerExit2D(Collider2D collider)
	{
		// While the sensor is off, RegisterFlick has already emptied the list, so exits are
		// ignored.
		if(!Collider.enabled)
			return;

		if(collider == null || collider.gameObject == null)
			return;

		if(collider.gameObject.name == strDropTop)
			return;

		CollidingWith.Remove(collider);
		UpdateCollidingWidth();
	}

	public void UpdateCollidingWidth()
	{
		if(!TrackColliders)
			return;

		// Sized to the list count, but null colliders are skipped, so the trailing slots stay
		// null.
		Colliding = new GameObject[CollidingWith.Count];
		int i = 0;
		foreach(Collider2D c in CollidingWith)
		{
			if(c)
				Colliding[i++] = c.gameObject;
		}
	}
}

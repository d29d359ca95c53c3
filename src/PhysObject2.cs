/*
 * Serves as the base for draggable, flickable physics level objects. Awake caches components and
 * builds a child "Ground Detection" object, which carries a trigger strip below the collider, a
 * PhysGround and a kinematic Rigidbody2D. It also adds a PhysObjSelect if grabbable, a TrackPos,
 * and a HandicapZone on mobile. Only one object is dragged at a time, and
 * Target2.Instance.DragObject holds it. Flick launches the dragged object using FlickVector and
 * FlickPower from Target2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PhysObject2 : LevelObject2
{
	public bool IsGrabbable = true, IsGrounded, FreezeWhenGrounded;
	public float GroundTime;

	internal new Rigidbody2D Rigidbody;
	internal Collider2D Collider;
	internal BoxCollider2D BoxCollider;
	internal CircleCollider2D CircleCollider;
	/// <summary>
	/// Hides Component.transform, and Awake fills it from base.transform.
	/// </summary>
	internal new Transform transform;
	
	public PhysGround GroundDetector;

	public TrackPos PosTracker;

	public static Rigidbody2D DummySquare, DummyCircle;


	void Awake ()
	{
		Rigidbody = GetComponent<Rigidbody2D>();

		transform = base.transform;

		Collider = GetComponent<Collider2D>();
		BoxCollider = GetComponent<BoxCollider2D>();
		CircleCollider = GetComponent<CircleCollider2D>();


		GameObject ground = new GameObject("Ground Detection");
		ground.layer = 19;
		// The parent is set before PhysGround is added, because PhysGround's Awake looks up this
		// object with GetComponentInParent.
		ground.transform.parent = transform;
		ground.transform.position = Collider.bounds.center;
		BoxCollider2D ground2 = ground.AddComponent<BoxCollider2D>();
		ground2.isTrigger = true;
		ground2.size = new Vector2(Collider.bounds.size.x - 4f, 4f);
		// For 32×32 bounds, the strip is 28×4 with offset y = -16 - 2 = -18 from the center. It
		// sits just under the bottom edge, inset 2 units per side.
		ground2.offset = new Vector2(0f, -Collider.bounds.extents.y - ground2.size.y * 0.5f);
		ground.AddComponent<PhysGround>();

		Rigidbody2D rigidbody2 = ground.AddComponent<Rigidbody2D>();
		rigidbody2.isKinematic = true;


		if(IsGrabbable)
		{
			// Adds a PhysObjSelect only when none exists on this object or its children.
			if(!GetComponentInChildren<PhysObjSelect>())
				gameObject.AddComponent<PhysObjSelect>();
		}

		PosTracker = gameObject.AddComponent<TrackPos>();

		CreateHandicapZone();
		ScaleMaterial();
	}

	public void CreateHandicapZone()
	{
		if(!XNAGame.IsMobile)
			return;

		if(!IsGrabbable)
			return;

		if(!GetComponentInChildren<HandicapZone>())
			HandicapZone.Create(transform);
	}

	public void ScaleMaterial()
	{
	}


	#region Grabbing
	/// <summary>
	/// Ends any previous drag object's selection first, then records po2. The parameterless
	/// overload runs on this instance, not on po2.
	/// </summary>
	public void SelectionStart(PhysObject2 po2)
	{
		if(Target2.Instance.DragObject)
			Target2.Instance.DragObject.SelectionEnd();

		Target2.Instance.DragObject = po2;

		SelectionStart();
	}

	public virtual void SelectionStart()
	{
		Rigidbody.velocity = Vector2.zero;
		Input2.fDragHeight = transform.position.y;
	}


	public virtual void SelectionEnd()
	{
		// Clears the drag slot only if this object still holds it, so a late call cannot drop
		// another object's drag.
		if(Target2.Instance.DragObject == this)
			Target2.Instance.DragObject = null;
	}

	public void LateSelectionEnd()
	{
	}
	IEnumerator lateSelectionEnd()
	{
		yield return null;
		Rigidbody.velocity = Vector2.zero;
		Rigidbody.gravityScale = 1f;
		yield return new WaitForEndOfFrame();
		Rigidbody.gravityScale = 1.001f;
		yield return new WaitForSeconds(0.25f);
		Rigidbody.gravityScale = 1f;
	}




	#endregion


	#region Flicking
	public virtual void Flick()
	{
		// With zero power, the popup is dismissed and nothing is launched.
		if(Target2.Instance.FlickPower == 0f)
		{
			Target2.Instance.PopDown();
			return;
		}

		SoundManager.PlayExisting(Target2.Instance.AudioSource, 1f);

		Target2.Instance.Emitter.gameObject.transform.position = Target2.Instance.DragObject.transform.position;
		Target2.Instance.Emitter.gameObject.transform.rotation = Quaternion.LookRotation(Target2.Instance.FlickVector, -Vector3.forward);
		Target2.Instance.EmitterArc.Emit();

		// The sensor is cleared and disabled first. The body is then lifted by 1.1 times the
		// sensor height (4 becomes 4.4 units) and given an impulse of FlickVector × 1100 ×
		// FlickPower, which is 550 × FlickVector at power 0.5.
		GroundDetector.RegisterFlick();
		Rigidbody.MovePosition(transform.position + Vector3.up * GroundDetector.Collider.bounds.size.y * 1.1f);
		Rigidbody.AddForce(Target2.Instance.FlickVector * 1100f * Target2.Instance.FlickPower, ForceMode2D.Impulse);
		
		Target2.Instance.PopDown();
	}


	public virtual void FlickCancel()
	{
	}
	#endregion


	void OnCollisionEnter2D(Collision2D collision)
	{
		if(FreezeWhenGrounded)
		{
			// Only objects with FreezeWhenGrounded stop, and only on impacts with negative
			// relative y and a contact normal equal to Vector2.up.
			if(collision.relativeVelocity.y >= 0)
				return;

			foreach(ContactPoint2D c2 in collision.contacts)
			{
				if(c2.normal == Vector2.up)
				{
					Rigidbody.velocity = Vector2.zero;
					return;
				}
			}
		}
	}



	public float Average(List<float> list)
	{
		float avr = 0f;
		foreach(float f in list)
			avr += f;
		avr /= list.Count;
		return avr;
	}

	/// <summary>
	/// Needs at least one element. For {3, 7, 5} it returns 7 - 3 = 4.
	/// </summary>
	public float Range(List<float> list)
	{
		float min, max;
		min = max = list[0];

		foreach(float f in list)
		{
			if(f < min) min = f;
			else if(f > max) max = f;
		}

		return (max - min);
	}
}

/*
 * Moves one sprite particle by hand each frame: gravity is added to its velocity, the velocity
 * moves it, it spins, and any attached emitter is dragged along. It is destroyed once it falls
 * below y -256. Its trigger reacts to colliders on layer 16 while it is at or below BounceBelow.
 * It compares the two boxes to decide whether it landed on top, and if so reflects its velocity
 * scaled by Bounce, optionally leaving a decal and playing its sound, up to MaxBounces times.
 */
using UnityEngine;

public class ParticleWorld : MonoBehaviour
{
	/// <summary>
	/// Captured from Physics2D.gravity when the component is created, so later changes to project
	/// gravity do not reach existing particles.
	/// </summary>
	Vector3 vecGrav = new Vector3(Physics2D.gravity.x, Physics2D.gravity.y, 0.0f);

	public Vector3 Velocity = Vector3.zero;

	public float RotationPerSecond = 0.0f;

	public float GravityScale = 0.0f;

	public float Bounce = 0.0f;

	Vector3 vecSpin = -Vector3.forward;

	public int MaxBounces = 0;

	public int MinBounces = 0;

	private int bounces = 0;

	public AudioSource AudioSource = null;

	internal BoxCollider2D Collider = null;

	public float MinVelocityForBounce = 0.0f;

	public float BounceBelow = 0.0f;

	internal SpriteRenderer Renderer = null;

	public bool CreateDecals = false;

	public DecalType DecalType;

	public Vector2 DecalScales = Vector2.zero;

	public Transform EmitterAssigned = null;

	/// <summary>
	/// Hides Component.transform with the value cached in Awake.
	/// </summary>
	internal new Transform transform;

	void Awake()
	{
		transform = base.transform;
	}

	void Update()
	{
		Velocity += vecGrav * GravityScale * Time.deltaTime;
		this.transform.position += Velocity * Time.deltaTime;

		this.transform.Rotate(vecSpin, RotationPerSecond * Time.deltaTime, Space.World);
		if(EmitterAssigned)
		{
			EmitterAssigned.position = transform.position;
		}

		if (transform.position.y < -256.0f)
		{
			Destroy(this.gameObject);
		}
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		if (!this.enabled) return;
		if (this.transform.position.y > BounceBelow) return;
		if (collider.gameObject.layer != 16) return;

		float thisHW = this.Collider.bounds.extents.x;
		float thisHH = this.Collider.bounds.extents.y;
		float thatHW = collider.bounds.extents.x;
		float thatHH = collider.bounds.extents.y;

		Vector2 thisPos = new Vector2();
		Vector2 thatPos = Vector2.zero;

		thisPos.x = this.Collider.bounds.center.x;
		thisPos.y = this.Collider.bounds.center.y;
		thatPos.x = collider.bounds.center.x;
		thatPos.y = collider.bounds.center.y;

		float deltaX = thisPos.x - thatPos.x;
		float deltaY = thisPos.y - thatPos.y;

		float halfWidths = thisHW + thatHW;
		float halfHeights = thisHH + thatHH;

		Vector3 vecOverlap;
		vecOverlap = new Vector3();
		// Signed penetration per axis: deltaX 0.2 with halfWidths 1.0 gives 0.8, and deltaY 0.5
		// with halfHeights 0.6 gives 0.1.
		vecOverlap.x = deltaX > 0.0f ? halfWidths - deltaX : -halfWidths - deltaX;
		vecOverlap.y = deltaY > 0.0f ? halfHeights - deltaY : -halfHeights - deltaY;

		// A smaller vertical than horizontal penetration means contact on a top or bottom face;
		// with the values above, 0.8 > 0.1 and 0.1 > 0, so it counts as a landing.
		if (Mathf.Abs(vecOverlap.x) > Mathf.Abs(vecOverlap.y) &&
			vecOverlap.y > 0 && // make sure the particle hit the ground from above
		    this.Velocity.sqrMagnitude >= this.MinVelocityForBounce * this.MinVelocityForBounce &&
		    bounces < MaxBounces)
		{
			// Reflecting about up flips only y: (2, -5) with Bounce 0.5 becomes (1, 2.5).
			this.Velocity = Vector3.Reflect(this.Velocity, Vector3.up) * Bounce;

			if (this.CreateDecals)
			{
				DecalManager2.AddDecal(this.DecalType, this.transform.position);
			}

			if (this.AudioSource)
			{
				this.AudioSource.Play();	
			}

			bounces++;
		}
	}

}

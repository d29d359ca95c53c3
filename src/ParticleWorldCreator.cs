/*
 * Builds a batch of ParticleWorld sprites in Start, or when Init is called, each with a random
 * sprite, scale, spin, bounce and optional sound and emitter. It keeps them disabled and hidden
 * until Fire shows them and sets them moving. Particles either hang under this object or, with
 * WorldSimulate, are handed to LevelLoader and snapped to this object's position on Fire. Update
 * destroys this object once every particle has been destroyed, and LateUpdate can detach it from
 * its parent on its first frame.
 */
using UnityEngine;

public class ParticleWorldCreator : MonoBehaviour
{
	public int NumberOfParticles = 1;

	public bool AutoUnparent = false;
	private bool bUnparented = false;

	public Sprite[] Sprites = null;

	public Color Color = Color.white;

	public Vector2 ScaleRange = Vector2.one;

	public float ColliderScale = 0.25f;

	public Vector2 InitialSpreadRange = Vector2.zero;

	public Vector2 SpinRange = Vector2.zero;

	public Vector2 SpeedRange = Vector2.zero;

	public float EmissionArc = 360.0f;

	public bool RandomDirFromArc = false;

	public float GravityScale = 1.0f;

	public Vector2 BounceRange = Vector2.one * 0.5f;

	public bool CreateDecals = false;

	public DecalType DecalType;

	public Vector2 DecalScaleRange = Vector2.one;

	public int MaxBounces = 99;

	public int MinBounces = 1;

	public float MinVelocityForBounce = 0.0f;

	public float BounceBelow = 9000f;

	public AudioClip[] Sounds = null;

	public float SoundVolume = 1.0f;

	public Vector2 SoundPitchRange = Vector2.one;

	public ParticleSystem EmitterTemplate = null;

	public bool WorldSimulate = false;

	internal Transform ParentTransform = null;

	internal new Transform transform;

	/// <summary>
	/// Slots read as false once Unity destroys the particle, which Update relies on.
	/// </summary>
	private ParticleWorld[] Children = null;

	private bool anyChildAlive = false;

	/// <summary>
	/// Runs Start's setup directly, building a new set of particles and a new Children array each
	/// time it is called.
	/// </summary>
	public void Init()
	{
		this.Start();
	}

	void Start()
	{
		transform = base.transform;

		// Clamped so the arc cannot exceed a full turn or go negative.
		this.EmissionArc = Mathf.Clamp(this.EmissionArc, 0.0f, 360.0f);

		Children = new ParticleWorld[this.NumberOfParticles];

		// A full circle spreads N particles over N gaps so the last does not land on the first (4
		// particles: 90° apart). A partial arc uses N-1 gaps so the outer particles sit on both
		// edges (90° with 4 particles: 30° apart, at -45, -15, 15 and 45 degrees). One particle
		// gets no step.
		float arcPerParticle = (this.EmissionArc == 360.0f) ? 360.0f / this.NumberOfParticles : this.EmissionArc / (this.NumberOfParticles - 1);
		if (this.NumberOfParticles == 1) arcPerParticle = 0.0f;

		// First direction is this object's up turned back by half the arc, so the fan is centred
		// on up.
		Vector3 dir = Quaternion.Euler(0f, 0f, -this.EmissionArc * 0.5f) * transform.up;
		Quaternion rot = Quaternion.Euler(0, 0, arcPerParticle);

		for (int i = 0; i < this.NumberOfParticles; i++)
		{
			GameObject childObj = new GameObject("World Particle");

			if (transform.parent) ParentTransform = transform.parent;

			// Particles spawn at the parent collider's centre when there is one, otherwise at this
			// object.
			Collider2D parentCollider = transform.parent ? transform.parent.GetComponent<Collider2D>() : null;

			if (parentCollider)
			{
				childObj.transform.position = parentCollider.bounds.center;
			}
			else
			{
				childObj.transform.position = transform.position;
			}

			if (!this.WorldSimulate)
			{
				childObj.transform.parent = transform;
			}
			else
			{
				LevelLoader.Grab(childObj);
			}

			// A random facing then gives a random offset along it within InitialSpreadRange.
			childObj.transform.rotation = Quaternion.Euler(0, 0, Random.value * 360f);
			childObj.transform.position += childObj.transform.up * Random.Range(this.InitialSpreadRange.x, this.InitialSpreadRange.y);
			childObj.transform.localScale = Vector3.Lerp(Vector3.one * this.ScaleRange.x, Vector3.one * this.ScaleRange.y, Random.value);
			// Particles sit on layer 17, while ParticleWorld bounces only off layer 16.
			childObj.layer = 17;
			
			SpriteRenderer sRenderer = childObj.AddComponent<SpriteRenderer>();
			sRenderer.color = this.Color;
			sRenderer.sprite = this.Sprites[Random.Range(0, this.Sprites.Length)];
			sRenderer.sortingLayerName = "ParticlesFront";
			
			BoxCollider2D collider = childObj.AddComponent<BoxCollider2D>();
			collider.size = Vector2.one * this.ColliderScale;
			collider.isTrigger = true;
			
			// A kinematic body without gravity lets the trigger report contacts while
			// ParticleWorld moves the object itself.
			Rigidbody2D rb = childObj.AddComponent<Rigidbody2D>();
			rb.gravityScale = 0.0f;
			rb.isKinematic = true;
			
			ParticleWorld particle = childObj.AddComponent<ParticleWorld>();
			particle.RotationPerSecond = Mathf.Lerp(this.SpinRange.x, this.SpinRange.y, Random.value);
			particle.Collider = collider;
			particle.GravityScale = this.GravityScale;
			particle.MaxBounces = this.MaxBounces;
			particle.MinBounces = this.MinBounces;
			particle.Bounce = Mathf.Lerp(this.BounceRange.x, this.BounceRange.y, Random.value);
			particle.MinVelocityForBounce = this.MinVelocityForBounce;
			particle.BounceBelow = this.BounceBelow;
			particle.CreateDecals = this.CreateDecals;
			particle.DecalType = this.DecalType;
			particle.DecalScales = this.DecalScaleRange;
			particle.Renderer = sRenderer;

			if (this.EmitterTemplate)
			{	
				// The first particle takes the template itself, and only its start size is scaled
				// by this object's x scale; later particles get fresh copies. Every emitter is
				// then parented to its particle.
				if (i == 0)
				{
					particle.EmitterAssigned = this.EmitterTemplate.transform;
				}
				else
				{
					particle.EmitterAssigned = Instantiate(this.EmitterTemplate.gameObject).transform;
				}

				ParticleSystem em = particle.EmitterAssigned.GetComponent<ParticleSystem>();
				if (i == 0) em.startSize = em.startSize * this.transform.localScale.x;

				particle.EmitterAssigned.parent = childObj.transform;
			}

			// Without RandomDirFromArc, each particle gets the current fan direction with a random
			// speed, and the direction then steps by one arc slice; with it, no velocity is set
			// here.
			if (!this.RandomDirFromArc)
			{
				particle.Velocity = dir * Mathf.Lerp(this.SpeedRange.x, this.SpeedRange.y, Random.value);
				dir = rot * dir;
			}

			if (this.Sounds != null && this.Sounds.Length > 0)
			{
				AudioSource audioSource = childObj.AddComponent<AudioSource>();
				audioSource.clip = this.Sounds[Random.Range(0, this.Sounds.Length)];
				// Final volume is this creator's volume times the global volume from SoundManager.
				audioSource.volume = this.SoundVolume * SoundManager.Instance.SoundVolume;
				audioSource.pitch = Mathf.Lerp(this.SoundPitchRange.x, this.SoundPitchRange.y, Random.value);
				audioSource.playOnAwake = false;
				audioSource.loop = false;

				particle.AudioSource = audioSource;
			}

			Children[i] = particle;
			// Hidden and inactive until Fire.
			Children[i].enabled = false;
			Children[i].Renderer.enabled = false;
		}
	}

	void Update()
	{
		// Rechecked from scratch each frame; the first surviving particle ends the search.
		anyChildAlive = false;
		for (int i = 0; i < this.NumberOfParticles; i++)
		{
			if (this.Children[i])
			{
				anyChildAlive = true;
				break;
			}
		}

		if (!anyChildAlive) Destroy(this.gameObject);
	}

	public void Unparent()
	{
		this.transform.parent = null;
		LevelLoader.Grab(this.gameObject);
	}

	public void UpdateBounceThreshold(float y)
	{
		// Needs Children already built by Start or Init.
		for (int i = 0; i < this.Children.Length; i++)
		{
			this.Children[i].BounceBelow = y;
		}
	}

	public void Fire()
	{
		for (int i = 0; i < this.Children.Length; i++)
		{
			if (this.Children[i])
			{
				if (this.WorldSimulate)
				{
					this.Children[i].transform.position = transform.position;
				}

				if (this.EmitterTemplate)
				{
					this.Children[i].EmitterAssigned.GetComponent<ParticleSystem>().Play();
				}

				// Enabling the component starts its movement from the velocity set at creation.
				this.Children[i].Renderer.enabled = this.Children[i].enabled = true;
			}
		}
	}

	void LateUpdate()
	{
		if (this.AutoUnparent && !this.bUnparented)
		{
			this.Unparent();
			this.bUnparented = true;
		}
	}
}

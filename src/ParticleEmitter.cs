using System.Collections.Generic;
using Extensions;
using UnityEngine;
using Object = UnityEngine.Object;
using System;

/// <summary>
/// A component contained within an ICoreEntity that emits Particle objects, which can be fire, blood, rain, etc.
/// </summary>
public class ParticleEmitter
{
	public string aName = string.Empty;
	/// <summary>
	/// The list of all active particles this emitter has generated.
	/// </summary>
	public List<Particle> ParticleList = new List<Particle>();

	/// <summary>
	/// The total number of active particles this emitter has generated.
	/// </summary>
	public int TotalParticles = 0;
	private LevelObject oldParent;
	private Particle oldParentParticle;
	public float ePrepTime = 0;

	#region PEmitter properties

	private Vector2 depthCalc = Vector2.zero;

	/// <summary>
	/// The world position of the emitter.
	/// </summary>
	public Vector2 ePosition = new Vector2();

	private Vector2 edirection = new Vector2();

	/// <summary>
	/// The width of the degree angle the emitter will spawn particles in.
	/// </summary>
	public int eEmissionConeDegrees = 0;

	/// <summary>
	/// The particles emit in a perfectly even pattern, rather than being random.
	/// </summary>
	public bool eEqualConeEmissionStep = false;

	public float coneEmissionStep = 0;
	public int coneEmissionOffset = 1;

	/// <summary>
	/// Allow the emitter to continue to emit until it is destroyed? Must be used with care.
	/// </summary>
	public bool eEmitting = true;

	/// <summary>
	/// The direction the emitter is facing, in degrees.
	/// </summary>
	public float eRotation = 0;

	/// <summary>
	/// Used with eInheritRotationFromParent. Changing the eRotation property will cause the
	/// emitter to match its parent's rotation, overpowering the eRotation value set in the editor.
	/// This property can be used to offset the parent's rotation by X amount.
	/// </summary>
	public float eRotationOffset = 0;

	/// <summary>
	/// If the emitter has a Parent defined, setting this to true will assign the emitter's rotation
	/// to the parent's rotation property.
	/// </summary>
	public bool eInheritRotationFromParent = false;

	/// <summary>
	/// The emitter's parent. If this variable is assigned, the emitter will share its position with
	/// the parent. Acceptable parents are: PhysObject. If ParentParticle is also set, the Parent will take precedence.
	/// </summary>
	public PhysObject Parent;

	/// <summary>
	/// The emitter's parent. If this variable is assigned, the emitter will share its position with
	/// the parent. Acceptable parents are: Particle.
	/// </summary>
	public Particle ParentParticle;

	public Vector2 eParentOffset = Vector2.zero;

	/// <summary>
	/// This velocity is added to the emitter's position each tick, MULTIPLIED BY DeltaTime.
	/// </summary>
	public Vector2 eVelocity = new Vector2();

	/// <summary>
	/// This gravity is added to the emitter's velocity each tick, MULTIPLIED BY DeltaTime.
	/// </summary>
	public float eGravity = 0;

	/// <summary>
	/// Ignore MaxEmissions and EmitterLifespan, running the Emitter indefinitely.
	/// </summary>
	public bool eNoLimit = false;

	/// <summary>
	/// How quickly the emitter will rotate it's Rotation value.
	/// </summary>
	public float eDirectionRotationSpeedSeconds = 0;

	#endregion // PEmitter

	#region PParticle properties

	/// <summary>
	/// Determines how the emitter spawns its particles.
	/// </summary>
	public ParticleSpawnType pSpawnType = ParticleSpawnType.Point;

	/// <summary>
	/// Horizontal radius. Spawns within a radius around the emitter's nucleus.
	/// </summary>
	public int pSpawnRectX = 0;

	/// <summary>
	/// Vertical radius. Spawns within a radius around the emitter's nucleus.
	/// </summary>
	public int pSpawnRectY = 0;

	/// <summary>
	/// Set the particle's rotation to the direction of its velocity.
	/// </summary>
	public bool pInheritRotationFromDirection = false;
	public float pRotationOffset = 0;
	public float pDrawSorting = CTIngame.sortParticleFX;
	public float pVelocity = 0;
	public float pGravity = 0;
	public Vector2 pOrigin = new Vector2();

	/// <summary>
	/// Rotates the particle in a direction... individually.
	/// </summary>
	public float pRotationSpeedSeconds = 0;
	public bool pRandomizeInitRotation = false;
	
	public ScaleStyle pScaleInitStyle = ScaleStyle.Linear;
	public ScaleStyle pScaleLastStyle = ScaleStyle.Linear;

	/// <summary>
	/// Determines how long the beginning of the particle's life will gradually transition from the
	/// pScaleInitial to pScale over. 0 = no initial scaling.
	/// </summary>
	public float pScaleInitTime = 0;

	/// <summary>
	/// Determines how long the end of the particle's life will gradually transition from pScale to
	/// pScaleLast. 0 = no last scaling.
	/// </summary>
	public float pScaleLastTime = 0;
	public float pScaleInitial = 1f;
	public float pScale = 1f;
	public float pScaleLast = 1f;

	/// <summary>
	/// Random length the particle's individual scale will add-to/subtract-from the base Scale.
	/// </summary>
	public int pScaleVariance = 0;

	/// <summary>
	/// Custom bounding rectangle as a multiplier of texture size.
	/// </summary>
	public Rect pCustomBoundingRect = new Rect();
	public float pBoundingRectScale = 1f;

	/// <summary>
	/// How much velocity will be inverted when bouncing.
	/// </summary>
	public float pBounceAmount = 0;
	public bool pLimitBounces = false;
	public int pMaxBouncesX = 0;
	public int pMaxBouncesY = 0;
	public bool pIsSolid = false;
	public bool pKillOnContact = false;

	public int pSolidChance = 25;

	/// <summary>
	/// Can particles be blocked by anything at all?
	/// </summary>
	public int pCollisionChance = 100;

	public Color pColor = Color.white;
	public float pTransparency = 1f;

	/// <summary>
	/// Determines how much the particle's alpha will vary from pTransparency. 0 to 100.
	/// </summary>
	public int pTransparencyVariance = 0;
	public float pLifespanSeconds = 2f;

	/// <summary>
	/// Determines how long the start of a particle's life will gradually transition or fade in.
	/// </summary>
	public float pFadeInTimeSeconds;
	
	/// <summary>
	/// Determines how long the end of a particle's life will gradually transition or fade OUT.
	/// </summary>
	public float pFadeOutTimeSeconds;

	public FadeStyle pFadeInStyle = FadeStyle.Linear;
	public FadeStyle pFadeOutStyle = FadeStyle.Linear;

	#endregion // PParticle

	#region PImpact

	/// <summary>
	/// Determines the special behavior of the particle after collision/emitter lifespan ends.
	/// </summary>
	public ParticleImpactType pImpactType = ParticleImpactType.None;

	#endregion // PImpact

	#region CTMain.Audio

	/// <summary>
	/// Special cases for CTMain.Audio.
	/// </summary>
	public AudioClip pBounceSound;
	public float BounceSoundPitchOffset;

	#endregion // CTMain.Audio

	#region Misc

	/// <summary>
	/// Allow the particle to exist and not be culled, even if it's beyond the level's
	/// OutOfBounds.
	/// </summary>
	public bool pIgnoreOutOfBounds = false;

	/// <summary>
	/// Reference the parent Level for special implementations like Blood Splatter and Bounding Rect calculations.
	/// </summary>
	public Level Level;

	#endregion // Misc

	#region XMLOnly

	public Texture2D Texture;
	
	private float emissionTimer = 0;

	/// <summary>
	/// Multiple emissions. 0.5 = emit particles every 2 seconds.
	/// </summary>
	public float EmissionsPerSecond = 1f;

	/// <summary>
	/// Particles to spawn per emission.
	/// </summary>
	public int ParticlesPerEmission = 4;

	/// <summary>
	/// Max number of emissions.
	/// </summary>
	public int MaxEmissions = 4;

	/// <summary>
	/// How long until the emitter kills itself.
	/// </summary>
	public float EmitterLifespanSeconds = 5f;
	private float emitterLifespan = 0;
	private int totalEmissions = 0;

	#endregion // XMLOnly

	/// <summary>
	/// Used to do some cleanup in the Update loop, as well as remove this emitter from the list
	/// being updated within ParticleEmitterManager.
	/// </summary>
	public bool ScheduleRemoval = false;

	public ParticleEmitter()
	{
		
	}

	public ParticleEmitter(Level lvl)
	{
		
	}

	private bool DoneDigging = true;

	public Vector2 eDirection
	{
		get
		{
			edirection.x = Mathf.Cos(MathHelper.ToRadians(eRotation));
			edirection.y = Mathf.Sin(MathHelper.ToRadians(eRotation));
			if(Mathf.Abs(edirection.x) < 0.001f)
				edirection.x = 0;
			if(Mathf.Abs(edirection.y) < 0.001f)
				edirection.y = 0;
			return edirection;
		}
	}

	/// <summary>
	/// The timer running how long an emitter will last. 
	/// </summary>
	public float EmitterLifespan
	{
		get { return emitterLifespan; }
	}

	/// <summary>
	/// The total number of emissions this emitter has executed.
	/// </summary>
	public int TotalEmissions
	{
		get { return totalEmissions; }
	}

	/// <summary>
	/// Prep for pooling.
	/// </summary>
	public void Reset()
	{
		aName = string.Empty;
		temp = 0;
		i = 0;
		f = 0;
		c = 0;
		t = 0;
		tempObj = null;
		halfWidthA = 0f;
		halfHeightA = 0;
		halfWidthB = 0;
		halfHeightB = 0;
		distanceX = 0;
		distanceY = 0;
		minDistanceX = 0;
		minDistanceY = 0;
		x = 0;
		TotalParticles = 0;
		ParticleList.Clear();
		depthCalc.x = 0;
		depthCalc.y = 0;
		oldParent = null;
		oldParentParticle = null;
		ePosition.x = 0;
		ePosition.y = 0;
		edirection.x = 0;
		edirection.y = 0;
		eEmissionConeDegrees = 0;
		eEqualConeEmissionStep = false;
		coneEmissionStep = 0;
		coneEmissionOffset = 1;
		eRotation = 0;
		eRotationOffset = 0;
		eInheritRotationFromParent = false;
		Parent = null;
		ParentParticle = null;
		eParentOffset.x = 0;
		eParentOffset.y = 0;
		eVelocity.x = 0;
		eVelocity.y = 0;
		eGravity = 0;
		eEmitting = true;
		eNoLimit = false;
		eDirectionRotationSpeedSeconds = 0;
		pSpawnType = ParticleSpawnType.Point;
		pSpawnRectX = 0;
		pSpawnRectY = 0;
		pInheritRotationFromDirection = false;
		pRotationOffset = 0;
		pDrawSorting = CTIngame.sortParticleFX;
		pVelocity = 0;
		pGravity = 0;
		pOrigin.x = 0;
		pOrigin.y = 0;
		pRotationSpeedSeconds = 0;
		pRandomizeInitRotation = false;
		pScaleInitStyle = ScaleStyle.Linear;
		pScaleLastStyle = ScaleStyle.Linear;
		pScaleInitTime = 0;
		pScaleLastTime = 0;
		pScaleInitial = 1f;
		pScale = 1f;
		pScaleLast = 1f;
		pScaleVariance = 0;
		pCustomBoundingRect = new Rect();
		pBoundingRectScale = 1f;
		pBounceAmount = 0;
		pLimitBounces = false;
		pMaxBouncesX = 0;
		pMaxBouncesY = 0;
		pIsSolid = false;
		pSolidChance = 100;
		pCollisionChance = 100;
		pKillOnContact = false;
		pColor = CTHUD.cWhite;
		pTransparency = 1;
		pTransparencyVariance = 0;
		pLifespanSeconds = 2;
		pFadeInTimeSeconds = 0;
		pFadeOutTimeSeconds = 0;
		pFadeInStyle = FadeStyle.Linear;
		pFadeOutStyle = FadeStyle.Linear;
		pImpactType = ParticleImpactType.None;
		pBounceSound = null;
		BounceSoundPitchOffset = 0;
		pIgnoreOutOfBounds = false;
		Level = null;
		Texture = CTIngame.texHeat;
		emissionTimer = 0;
		EmissionsPerSecond = 1f;
		ParticlesPerEmission = 4;
		MaxEmissions = 4;
		EmitterLifespanSeconds = 5f;
		emitterLifespan = 0;
		totalEmissions = 0;
		ScheduleRemoval = false;
		particle = null;
		newParticle = null;
	}

	/// <summary>
	/// Clean-up and emit particles.
	/// </summary>
	public void Update()
	{
		if (CTMain.GameState != GameState.Ingame && CTMain.GameState != GameState.Preview)
			return;

		if (Parent != null)
		{
			ePosition.x = Parent.Position.x + eParentOffset.x;
			ePosition.y = Parent.Position.y + eParentOffset.y;
		}
		else if (ParentParticle != null && !ParentParticle.AvailableForUse)
		{
			ePosition.x = ParentParticle.Position.x + eParentOffset.x;
			ePosition.y = ParentParticle.Position.y + eParentOffset.y;
		}
		else
		{
			ePosition += eVelocity * Time.deltaTime * CTMain.GT;
			eVelocity.y += eGravity * Time.deltaTime * CTMain.GT;
		}

		if (eDirectionRotationSpeedSeconds != 0)
			eRotation += eDirectionRotationSpeedSeconds * Time.deltaTime * CTMain.GT;

		if (eInheritRotationFromParent)
		{
			if (Parent != null)
				eRotation = Parent.Rotation + eRotationOffset;
			else if(ParentParticle != null)
				eRotation = ParentParticle.Rotation + eRotationOffset;
		}

		if (Parent != null && oldParent == null)
			oldParent = Parent;
		if(ParentParticle != null && oldParentParticle == null)
			oldParentParticle = ParentParticle;

		emitterLifespan += Time.deltaTime * CTMain.GT;

		if (EmitterLifespan >= EmitterLifespanSeconds && !eNoLimit)
			ScheduleRemoval = true;
		if (TotalEmissions >= MaxEmissions && !eNoLimit)
			ScheduleRemoval = true;

		if ((Parent == null && oldParent != null) || (Parent != null && Parent.ScheduleRemoval))
		{
			eEmitting = false;
			ScheduleRemoval = true;
		}

		if((ParentParticle == null && oldParentParticle != null) || (ParentParticle != null && ParentParticle.ScheduleRemoval) || (ParentParticle != null && ParentParticle.AvailableForUse))
		{
			eEmitting = false;
			ScheduleRemoval = true;
		}

		// Particles are emitted only on a frame where emissionTimer is exactly 0. That happens on
		// the first frame and on the frame after the timer wraps, so at most one burst fires per
		// 1/EmissionsPerSecond seconds.
		if (!ScheduleRemoval && eEmitting && emissionTimer == 0)
		{
			coneEmissionStep = 0;
			for (temp = 0; temp < ParticlesPerEmission; temp++)
			{
				newParticle = CTMain.ParticleManager.NewParticle(this);
				TotalParticles++;

				if (eEmissionConeDegrees != 0)
				{
					if (!eEqualConeEmissionStep || ParticlesPerEmission < 2)
					{
						// Random.Range with int arguments excludes the upper bound, so the angle
						// lands in [-cone/2, cone/2) around eRotation. Integer division drops the
						// half degree on odd cones: a cone of 45 gives offsets -22 to 22.
						f = UnityEngine.Random.Range(0, eEmissionConeDegrees) - eEmissionConeDegrees / 2 +
								 eRotation;

						// When ParentParticle is set, eRotation is read as radians, since parent
						// particles keep Rotation in radians. The eRotation added above is taken
						// back out and replaced by its degree value.
						if (ParentParticle != null)
							f = f - eRotation + MathHelper.ToDegrees(eRotation);

						// A Target parent takes the same radians-to-degrees swap, plus a further
						// -90 degree turn.
						if (Parent != null && Parent.Type == typeof(Target))
							f = f - eRotation + MathHelper.ToDegrees(eRotation) - 90;

						newParticle.Velocity.x =
							 Mathf.Cos(MathHelper.ToRadians(f));
						newParticle.Velocity.y =
							 Mathf.Sin(MathHelper.ToRadians(f));
						newParticle.Velocity = Helper.NormVec2(newParticle.Velocity) * pVelocity;
					}
					else
					{
						// In equal-step mode the first particle sits at the left edge of the cone
						// and each later one moves by coneEmissionStep. For example, 90 degrees
						// with 4 particles and coneEmissionOffset 1 gives angles -45, -15, 15 and
						// 45 around eRotation.
						float tempA = (eRotation) - eEmissionConeDegrees/2f;

						tempA += coneEmissionStep;

						newParticle.Velocity.x =
							 Mathf.Cos(MathHelper.ToRadians(tempA));
						newParticle.Velocity.y =
							 Mathf.Sin(MathHelper.ToRadians(tempA));
						newParticle.Velocity = Helper.NormVec2(newParticle.Velocity) * pVelocity;

						// The divisor is ParticlesPerEmission - coneEmissionOffset. With the
						// default offset of 1 the last particle lands exactly on the far edge. If
						// ParticlesPerEmission equals coneEmissionOffset, the divisor is zero and
						// the float step becomes infinite.
						coneEmissionStep += eEmissionConeDegrees /
						                        (ParticlesPerEmission - coneEmissionOffset);
					}
				}
				else
					newParticle.Velocity = eDirection*pVelocity;

				if (pRandomizeInitRotation)
					newParticle.Rotation = MathHelper.ToRadians(UnityEngine.Random.Range(0, 360));
				else
					newParticle.Rotation = 0;
				ParticleList.Add(newParticle);
				// totalEmissions counts particles, not bursts, so the MaxEmissions limit is
				// compared against the number of particles spawned.
				totalEmissions++;
			}
		}
		emissionTimer += Time.deltaTime*CTMain.GT;
		// If EmissionsPerSecond is 0, 1/0 is infinity as a float, so the timer never wraps and
		// only the first burst is emitted.
		if (emissionTimer >= 1/EmissionsPerSecond)
			emissionTimer = 0;
		// This loop is bounded by TotalParticles, not ParticleList.Count. Both are changed
		// together at every add and remove.
		for (i = 0; i < TotalParticles; i++)
		{
			particle = ParticleList[i];

			particle.LifeInSeconds += Time.deltaTime*CTMain.GT;
			particle.Color = pColor;

			if (pScaleInitTime > 0 && particle.LifeInSeconds <= pScaleInitTime)
			{
				if(pScaleInitStyle == ScaleStyle.Linear)
					particle.Scale = CTMain.FindPointBetweenValues(pScaleInitial, pScale, Mathf.Clamp(particle.LifeInSeconds/pScaleInitTime,0,1));
				else if (pScaleInitStyle == ScaleStyle.HardToSoft)
					particle.Scale = CTMain.FindPointBetweenValues(pScaleInitial, pScale, Mathf.Clamp(Mathf.Sin(MathHelper.ToRadians(particle.LifeInSeconds/pScaleInitTime*90)),0,1));
				else if(pScaleInitStyle == ScaleStyle.SoftToHard)
					particle.Scale = CTMain.FindPointBetweenValues(pScaleInitial, pScale, Mathf.Clamp(Mathf.Sin(1 - Mathf.Sin(MathHelper.ToRadians(90) + MathHelper.ToRadians(particle.LifeInSeconds / pScaleInitTime * 90))), 0, 1));
			}

			// The end scale window starts pScaleLastTime seconds before pLifespanSeconds. The
			// divisor pLifespanSeconds - (pLifespanSeconds - pScaleLastTime) reduces to
			// pScaleLastTime.
			if (pScaleLastTime > 0 && pLifespanSeconds - particle.LifeInSeconds <= pScaleLastTime)
			{
				if(pScaleLastStyle==ScaleStyle.Linear)
					particle.Scale = CTMain.FindPointBetweenValues(pScale, pScaleLast, 1f - Mathf.Clamp((pLifespanSeconds - particle.LifeInSeconds) / (pLifespanSeconds - (pLifespanSeconds - pScaleLastTime)), 0, 1));
				else if (pScaleLastStyle == ScaleStyle.HardToSoft)  
					particle.Scale = CTMain.FindPointBetweenValues(pScale, pScaleLast, Mathf.Sin(MathHelper.ToRadians(90) + MathHelper.ToRadians((pLifespanSeconds - (particle.LifeInSeconds)) / (pLifespanSeconds - (pLifespanSeconds - pScaleLastTime))*90)));
				else if(pScaleLastStyle==ScaleStyle.SoftToHard)
					particle.Scale = CTMain.FindPointBetweenValues(pScale, pScaleLast, 1 - Mathf.Sin(MathHelper.ToRadians((pLifespanSeconds - particle.LifeInSeconds) / (pLifespanSeconds - (pLifespanSeconds - pScaleLastTime)) * 90)));
			}

			if (pFadeInTimeSeconds > 0 && particle.LifeInSeconds <= pFadeInTimeSeconds)
			{
				if(pFadeInStyle == FadeStyle.Linear)
					particle.Alpha = Mathf.Clamp(particle.LifeInSeconds/pFadeInTimeSeconds, 0, 1);
				else if(pFadeInStyle == FadeStyle.HardToSoft)
					particle.Alpha = Mathf.Sin(MathHelper.ToRadians(particle.LifeInSeconds / pFadeInTimeSeconds * 90));
				else if(pFadeInStyle == FadeStyle.SoftToHard)
					particle.Alpha = 1 - Mathf.Sin(MathHelper.ToRadians(90) + MathHelper.ToRadians(particle.LifeInSeconds / pFadeInTimeSeconds * 90));
			}
            	
			// The fade-out window covers the last pFadeOutTimeSeconds of life. With a lifespan of
			// 2 and a fade of 0.5, a linear fade gives alpha 1 at 1.5 s and 0 at 2 s.
			if (pFadeOutTimeSeconds > 0 && particle.LifeInSeconds >= pLifespanSeconds - pFadeOutTimeSeconds)
			{
				if(pFadeOutStyle == FadeStyle.Linear)
					particle.Alpha = (pLifespanSeconds - particle.LifeInSeconds) / (pLifespanSeconds - (pLifespanSeconds - pFadeOutTimeSeconds));
				else if(pFadeOutStyle == FadeStyle.HardToSoft)
					particle.Alpha = 1 - Mathf.Sin(MathHelper.ToRadians(90) + MathHelper.ToRadians((pLifespanSeconds - particle.LifeInSeconds) / (pLifespanSeconds - (pLifespanSeconds - pFadeOutTimeSeconds))*90));
				else if(pFadeOutStyle == FadeStyle.SoftToHard)
					particle.Alpha = Mathf.Sin(MathHelper.ToRadians((pLifespanSeconds - particle.LifeInSeconds) / (pLifespanSeconds - (pLifespanSeconds - pFadeOutTimeSeconds))*90));
			}
			
			// Expired particles are only flagged here. They keep being processed for the rest of
			// this frame and are pooled in the removal pass below.
			if (particle.LifeInSeconds >= pLifespanSeconds)
				particle.ScheduleRemoval = true;
			particle.Position += particle.Velocity * Time.deltaTime * CTMain.GT;

			// The bounding rect is recentred on the moved position before collisions are checked,
			// because HandleCollision and the out-of-bounds test both use the rect.
			particle.BoundingRect.x = (int)particle.Position.x - particle.BoundingRect.width / 2;
			particle.BoundingRect.y = (int)particle.Position.y - particle.BoundingRect.height / 2;

			if (particle.FireAttachment != null)
			{
				particle.FireAttachment.Position.x = particle.Position.x;
				particle.FireAttachment.Position.y = particle.Position.y;
				particle.FireAttachment.BoundingRect.x = particle.BoundingRect.x;
				particle.FireAttachment.BoundingRect.y = particle.BoundingRect.y;
			}

			particle.Velocity.y += pGravity*Time.deltaTime*CTMain.GT;

			if (pInheritRotationFromDirection)
			{
				particle.VelocityNormalized = Helper.NormVec2(particle.Velocity);
				particle.Rotation = Mathf.Atan2(particle.VelocityNormalized.y, particle.VelocityNormalized.x);
			}
			else
				particle.Rotation += MathHelper.ToRadians(pRotationSpeedSeconds * Time.deltaTime);

			// The offset is added every frame, so a nonzero pRotationOffset adds to the rotation
			// each frame rather than being applied once.
			particle.Rotation += MathHelper.ToRadians(pRotationOffset);
			if (pImpactType == ParticleImpactType.Fire)
			{
				// Each particle lights every unlit oil decal within 16 units. A decal gets a Fire
				// only while its Fire is null, so a decal is never lit twice.
				for (temp = DecalManager.TotalDecals - 1; temp >= 0; temp--)
				{
					if (DecalManager.Decals[temp].DecalType == DecalType.Oil && DecalManager.Decals[temp].Fire == null && Vector2.Distance(DecalManager.Decals[temp].Position, particle.Position) <= 16)
					{
						// Particles with the texFirePart01 texture ignite oil only while they are
						// within 128 units of their emitter.
						if (Texture != CTIngame.texFirePart01 || (Texture == CTIngame.texFirePart01 && Vector2.Distance(particle.Position, particle.ParentEmitter.ePosition) <= 128))
						{
							Fire fire = new Fire(this.Level, DecalManager.Decals[temp].Position);
							DecalManager.Decals[temp].Fire = fire;
							fire.decal = DecalManager.Decals[temp];
							particle.ScheduleRemoval = true;
						}
					}
				}
			}
			if (particle.IsSolid)
				HandleCollision(particle);
		}

		if (TotalParticles > 0)
		{
			// Removal walks backward so that RemoveAt does not shift the particles still to be
			// visited.
			for (temp = TotalParticles - 1; temp >= 0; temp--)
			{
				// A particle is also dropped once its rect stops intersecting the level's
				// out-of-bounds rect, unless pIgnoreOutOfBounds is set. Level must be assigned
				// before this point.
				if (ParticleList[temp].ScheduleRemoval || (!ParticleList[temp].BoundingRect.Intersects(Level.rectOutOfBounds) && !pIgnoreOutOfBounds))
				{
					if (Critter.IsBloodGusherTexture(ParticleList[temp].Texture))
						AudioManager.BloodGushersActive--;
					if (pImpactType == ParticleImpactType.Fireball)
						ParticleList[temp].FireAttachment.ScheduleRemoval = true;
					// Pooling order: mark the particle available, adjust both counters, enqueue it
					// for reuse, then detach it from this emitter.
					ParticleList[temp].AvailableForUse = true;
					ParticleManager.TotalParticlesActive--;
					TotalParticles--;
					CTMain.ParticleManager.GlobalParticleList.Enqueue(ParticleList[temp]);
					ParticleList.RemoveAt(temp);
				}
			}
		}
	}

	/// <summary>
	/// This computes the overlap depth of two rectangles from their centres. The sign points away
	/// from tempObj. For example, with centres 10 apart on x and half-widths of 8 each, the depth
	/// is 16 - 10 = 6, so the particle is pushed 6 units along that axis.
	/// </summary>
	public void CalculateDepth(Particle particle, LevelObject tempObj, out Vector2 vec)
	{
		halfWidthA = particle.BoundingRect.width*0.5f;
		halfHeightA = particle.BoundingRect.height*0.5f;
		halfWidthB = tempObj.BoundingRect.width*0.5f;
		halfHeightB = tempObj.BoundingRect.height*0.5f;

		particle.centerA.x = particle.BoundingRect.x + halfWidthA;
		particle.centerA.y = particle.BoundingRect.y + halfHeightA;
		particle.centerB.x = tempObj.BoundingRect.x + halfWidthB;
		particle.centerB.y = tempObj.BoundingRect.y + halfHeightB;

		distanceX = particle.centerA.x - particle.centerB.x;
		distanceY = particle.centerA.y - particle.centerB.y;
		minDistanceX = halfWidthA + halfWidthB;
		minDistanceY = halfHeightA + halfHeightB;

		depthCalc.x = distanceX > 0
							  ? minDistanceX - distanceX
							  : -minDistanceX - distanceX;
		depthCalc.y = distanceY > 0
							  ? minDistanceY - distanceY
							  : -minDistanceY - distanceY;
		vec = depthCalc;
	}
	
	private void HandleBounce(Particle particle, float bounce, LevelObject tempObj)
	{
		// The velocity is reflected about the last bounce normal first. It is then damped only on
		// the axis of that normal further down.
		particle.Velocity = particle.Velocity.Reflect(particle.Velocity, particle.LastBounceNormal);

		if (pImpactType == ParticleImpactType.None)
		{
			if (Texture == CTIngame.texBloodPart02)
			{
				// Random.Range(0, 3) returns 0, 1 or 2, and each value picks one spatter variant.
				x = UnityEngine.Random.Range(0, 3);
				if (x == 0)
				{
					DecalManager.AddDecal(particle.Position, CTIngame.texBloodSpatter02, DecalType.Blood);
					// Each decal is set up through the last slot, which assumes AddDecal appends
					// the new decal at index TotalDecals - 1.
					DecalManager.Decals[DecalManager.TotalDecals - 1].Rotation = particle.Rotation;
					DecalManager.Decals[DecalManager.TotalDecals - 1].Origin = new Vector2(8, 16);
					DecalManager.Decals[DecalManager.TotalDecals - 1].Scale = UnityEngine.Random.Range(40, 76)/100f;
				}
				else if (x == 1)
				{
					DecalManager.AddDecal(particle.Position, CTIngame.texBloodSpatter03, DecalType.Blood);
					DecalManager.Decals[DecalManager.TotalDecals - 1].Rotation = MathHelper.ToRadians(UnityEngine.Random.Range(0, 360));
					DecalManager.Decals[DecalManager.TotalDecals - 1].Origin = new Vector2(16, 16);
					DecalManager.Decals[DecalManager.TotalDecals - 1].Scale = UnityEngine.Random.Range(75, 101) / 100f;
				}
				else if (x == 2)
				{
					DecalManager.AddDecal(particle.Position, CTIngame.texBloodSpatter04, DecalType.Blood);
					DecalManager.Decals[DecalManager.TotalDecals - 1].Rotation = MathHelper.ToRadians(UnityEngine.Random.Range(0, 360));
					DecalManager.Decals[DecalManager.TotalDecals - 1].Origin = new Vector2(16, 16);
					DecalManager.Decals[DecalManager.TotalDecals - 1].Scale = UnityEngine.Random.Range(75, 101) / 100f;
				}
			}
			else if (Critter.IsGibTexture(Texture))
			{
				DecalManager.AddDecal(particle.Position, CTIngame.texBloodSpatter01, DecalType.Blood);
				DecalManager.Decals[DecalManager.TotalDecals - 1].Scale = UnityEngine.Random.Range(33, 75) / 100f;
			}
			else
				DecalManager.AddDecal(particle.Position, CTIngame.texBloodSpatter01, DecalType.Blood);
		}
		if (pImpactType == ParticleImpactType.Oil)
		{
			DecalManager.AddDecal(particle.Position, CTIngame.texOilSpatter01, DecalType.Oil);
		}
		if (pImpactType == ParticleImpactType.Water)
		{
			CTMain.ParticleManager.peRainSplash.ePosition.x = particle.Position.x;
			CTMain.ParticleManager.peRainSplash.ePosition.y = particle.Position.y;
			CTMain.ParticleManager.peRainSplash.CreateSingleParticle();
		}
		if (particle.LastBounceNormal.x != 0)
		{
			particle.Velocity.x *= bounce;
			particle.NumBouncesX++;
		}

		if (particle.LastBounceNormal.y != 0)
		{
			particle.Velocity.y *= bounce;
			particle.NumBouncesY++;
		}

		if (pBounceSound != null)
			CTMain.Audio.PlaySound(BounceSoundPitchOffset, pBounceSound);

		if (pKillOnContact)
			particle.ScheduleRemoval = true;
	}

	private Particle particle;
	private Particle newParticle;
	private int temp;
	private int i;
	private float f;
	private float halfWidthA;
	private float halfHeightA;
	private float halfWidthB;
	private float halfHeightB;
	private float distanceX;
	private float distanceY;
	private float minDistanceX;
	private float minDistanceY;
	private int x;
	private int c;
	private int t;
	private LevelObject tempObj;
	private Quad testQuad;

	/// <summary>
	/// The quadtree is walked from the root into the first child that fully contains the particle's
	/// rect. Only the solid objects of a bottom-level quad are tested. If no child contains the
	/// rect, DoneDigging stays true and no collision happens.
	/// </summary>
	private void HandleCollision(Particle particle)
	{
		testQuad = CTIngame.Quadtree.QuadRoot;
		do
		{
			DoneDigging = true;
			for (int i = 0; i < 4; i++)
			{
				if (testQuad.QuadChildren[i].BoundingRect.Contains2(particle.BoundingRect))
				{
					if (testQuad.QuadChildren[i].IsBottomQuad == false)
					{
						testQuad = testQuad.QuadChildren[i];
						DoneDigging = false;
						break;
					}
					for(t = 0; t < testQuad.QuadChildren[i].ListOfSolidObjects.Count; t++)
					{
						if (testQuad.QuadChildren[i].ListOfSolidObjects[t] != null && !testQuad.QuadChildren[i].ListOfSolidObjects[t].ScheduleRemoval)
						{
							if(CTMain.CTIngame.msgResetLevel.Visible)
								return;
							tempObj = testQuad.QuadChildren[i].ListOfSolidObjects[t];
							if (particle.BoundingRect.Intersects(tempObj.BoundingRect))
							{
								if (particle.ColliderList != null)
								{
									// An object already in ColliderList is ignored for good.
									// Because this returns, the rest of the quad is not checked
									// for this particle on this frame.
									foreach (var obj in particle.ColliderList)
									{
										if (tempObj == obj)
											return;
									}
									// Random.Range(0, 101) gives 0 to 100. With pCollisionChance
									// 100 a particle always collides, and with 0 it collides only
									// on a roll of 0. Objects it passes through are remembered in
									// ColliderList.
									c = UnityEngine.Random.Range(0, 101);
									if (c > pCollisionChance)
									{
										particle.ColliderList.Add(tempObj);
										return;
									}
								}
								CalculateDepth(particle, tempObj, out particle.CollisionDepth);
								if (tempObj.IsSolidObject && tempObj.CollisionRules == CollisionRules.Solid)
								{
									// The particle is resolved along the shallower axis, and that
									// axis alone is used as the bounce normal.
									if (Mathf.Abs(particle.CollisionDepth.x) < Mathf.Abs(particle.CollisionDepth.y))
									{
										if (!pLimitBounces || particle.NumBouncesX < pMaxBouncesX)
										{
											particle.CollisionDepth.y = 0;
											particle.Position += particle.CollisionDepth;
											particle.LastBounceNormal.x = 1 * Mathf.Sign(particle.CollisionDepth.x);
											particle.LastBounceNormal.y = 0;
											HandleBounce(particle, pBounceAmount, tempObj);
										}
									}
									else
									{
										if (!pLimitBounces || particle.NumBouncesY < pMaxBouncesY)
										{
											particle.CollisionDepth.x = 0;
											particle.Position += particle.CollisionDepth;
											particle.LastBounceNormal.x = 0;
											particle.LastBounceNormal.y = 1 * Mathf.Sign(particle.CollisionDepth.y);

											// When bounces are limited, a vertical contact whose
											// normal is exactly +1 on y is pushed out without
											// bouncing.
											if (!pLimitBounces || (particle.NumBouncesY < pMaxBouncesY && pLimitBounces && particle.LastBounceNormal.y != 1f))
												HandleBounce(particle, pBounceAmount, tempObj);
										}
									}
								}
							}
						}
					}
					DoneDigging = true;
					break;
				}
			}
		} while (!DoneDigging);
	}

	/// <summary>
	/// This emits one burst immediately, ignoring the emission timer, lifespan and ScheduleRemoval.
	/// Other emitters use it to spawn rain splashes. It shares the cone rules of Update, except for
	/// the Target parent adjustment.
	/// </summary>
	public void CreateSingleParticle()
	{
		coneEmissionStep = 0;
		for (int temp = 0; temp < ParticlesPerEmission; temp++)
		{
			newParticle = CTMain.ParticleManager.NewParticle(this);
			TotalParticles++;
			if (eEmissionConeDegrees != 0)
			{
				if (!eEqualConeEmissionStep || ParticlesPerEmission < 2)
				{
					float f = UnityEngine.Random.Range(0, eEmissionConeDegrees) - eEmissionConeDegrees / 2 +
								 eRotation;

					if (ParentParticle != null)
						f = f - eRotation + MathHelper.ToDegrees(eRotation);

					newParticle.Velocity.x = Mathf.Cos(MathHelper.ToRadians(f));
					newParticle.Velocity.y = Mathf.Sin(MathHelper.ToRadians(f));
					newParticle.Velocity = Helper.NormVec2(newParticle.Velocity) * pVelocity;
				}
				else
				{
					float tempA = eRotation - eEmissionConeDegrees / 2f;

					tempA += coneEmissionStep;

					newParticle.Velocity.x = Mathf.Cos(MathHelper.ToRadians(tempA));
					newParticle.Velocity.y = Mathf.Sin(MathHelper.ToRadians(tempA));
					newParticle.Velocity = Helper.NormVec2(newParticle.Velocity) * pVelocity;

					coneEmissionStep += eEmissionConeDegrees /
												(ParticlesPerEmission - coneEmissionOffset);
				}
			}
			else
				newParticle.Velocity = eDirection * pVelocity;

			if (pRandomizeInitRotation)
				newParticle.Rotation = MathHelper.ToRadians(UnityEngine.Random.Range(0, 360));
			else
				newParticle.Rotation = 0;
			ParticleList.Add(newParticle);
			totalEmissions++;
		}
	}
}

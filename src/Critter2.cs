/*
 * Runs a walking critter: each physics step it keeps the critter moving at Speed along its facing
 * while grounded, holds it still while it is dragged and for a pause afterward, and nudges it
 * onward when it hangs in the air without its height changing. LateUpdate picks the airborne or
 * walking animation. Kill is the single way to die: it marks the critter dead, frees it from
 * dragging, tallies the death, sends "critterDied" and hands off to one effect routine per
 * DeathType, most of which hand the body to CritterDeath.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

public class Critter2 : PhysObject2
{
    public static event DeathEventHandler DeathHandler;
    public delegate void DeathEventHandler(Critter critter, DeathType deathType);

    public bool Dead;
    /// <summary>
    /// TimeFaded starts at -1.
    /// </summary>
    public float TimeFaded = -1f;
    public float TimeBeginFading = 4f;

    [XmlIgnore]
    public static Critter CritterLastFlicked;

    [XmlIgnore]
    private bool wasBeingDragged;
    [XmlIgnore]
    private float blinkTimer;

    [XmlIgnore]
    public bool IsOiled;
    [XmlIgnore]
    public ParticleEmitter OilEmitter;
    [XmlIgnore]
    public bool IsOnFire;
    private Animator Animator;
    [XmlIgnore]
    public Fire Fire;
    [XmlIgnore]
    private float OnFireTimer;
    [XmlIgnore]
    public bool NavigatingSpikes;
    [XmlIgnore]
    public int Player_MP;

    [XmlIgnore]
    private Critter DecoyCritter;
    [XmlIgnore]
    private Critter DecoyParent;
    [XmlIgnore]
    public float DecoyCheckTimer;
    [XmlIgnore]
    private bool BreakDecoyChecks;

    [XmlIgnore]
    public AudioSource Vocalization;
    [XmlIgnore]
    public VocalsType VocalizationType;

    [XmlIgnore]
    public static Texture2D[] texCritterHalfL = new Texture2D[3];
    [XmlIgnore]
    public static Texture2D[] texCritterHalfR = new Texture2D[3];
    [XmlIgnore]
    public static Texture2D[] texCritterGib = new Texture2D[3];
    [XmlIgnore]
    public bool IsSkidding;

    /// <summary>
    /// Seconds left during which the critter stands still; set to 3 while dragged and counted down
    /// after release.
    /// </summary>
    private float PauseTimer = 0;

    public GameObject ChoppedTemplate;
    public Vector2 CurVelocity;
    internal CritterDeath CritterDeath;

    private List<int> yCoordList = new List<int>();

    [XmlIgnore]
    public float CountdownToDeath = -5.0f;
    public float Speed = 64f;
    private Vector3 vecWalk = Vector3.right;
    /// <summary>
    /// Speed lost per second when moving faster than Speed while grounded.
    /// </summary>
    public float SkipDeceleration = 512f;

    /// <summary>
    /// Holds y positions, not velocities, recorded each airborne physics step.
    /// </summary>
    private List<float> YvelocityList = new List<float>();
    /// <summary>
    /// Length in seconds of the window used to decide that an airborne critter is stuck.
    /// </summary>
    private float fYStuckMoveAgainTime = 0.67f;
    /// <summary>
    /// Impact speed needed for an impact vocal; VocalImpactDelay is the minimum gap between two of
    /// them.
    /// </summary>
    public float VocalImpactThreshold = 192f;
    public float VocalImpactDelay = 0.25f;

    #region Deaths

    public AudioSource AudioSourceDeath;

    public PhysicsMaterial2D FullBounceMaterial, NoBounceMaterial;

    public ParticleSystem DeathSmokeFX;
    public ParticleSystem DeathShockFlashes, DeathShockSmoke, DeathShockSparks;
    public ParticleSystem OilEmission;
    public ParticleSystem SpikeBlood;
    public ParticleSystem BuzzsawBlood;

    public ParticleSystem CapturedFX;
    public ParticlesArc CaughtFire;

    public ParticleWorldCreator EyeballCreator, ExplodedBitsCreator;

    public CritDeadChopped[] ChoppedScripts;
    public Transform ChoppedTransform;
    public CritDeadFire CritDeadFire;
    private float fLastImpactVoc = 0;
    private FaceDir FaceDir;

    #endregion

    /// <summary>
    /// Message sent to InputOutput listeners on every death.
    /// </summary>
    private string strMsg = "critterDied";

    public float fGroundedTimer = 0f;

    private Vector2 boxsize;

    void Start()
    {
        IsExplosive = true;

        Animator = GetComponent<Animator>();
        this.CritterDeath = GetComponent<CritterDeath>();

        float r = Mathf.Round(Rotation);
        if (r == 90f || r == 270f)
        {
            vecWalk.x *= -1f;
        }

        // Starts with one hit point; Update turns HP at or below zero into a burn death.
        HP = 1f;

        LevelLoader.Grab(BuzzsawBlood.gameObject);
        LevelLoader.Grab(ChoppedTransform.gameObject);

        AudioSourceDeath.volume = VoiceManager.Instance.VoiceVolume;
        // Walking direction follows the transform's right axis, which RotateInEditor mirrors for
        // 90 and 270 degree placements.
        vecWalk = transform.right;

        this.FaceDir = GetComponent<FaceDir>();
        // Facing control stays off until the critter has been grounded for over .25 s (see
        // FixedUpdate).
        this.FaceDir.enabled = false;
    }

    public override void RotateInEditor()
    {
        if (Rotation == 90f || Rotation == 270f)
        {
            transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        }
        else
        {
            transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        }
    }

    public override void ToggleInEditor()
    {
    }

    public override void SelectionStart()
    {
        // Picking a critter up cancels its walking speed but keeps its fall speed.
        Rigidbody.velocity = new Vector2(0f, Rigidbody.velocity.y);
        Animator.Play("upset");
        base.SelectionStart();
    }

    public override void SelectionEnd()
    {
        VoiceManager.Play(VocalsType.Ungrabbed, AudioSource, true, false, 1f);
        base.SelectionEnd();
    }

    public override void Flick()
    {
        // With zero flick power it is passed to the base flick with the pause timer, grounded flag
        // and audio left as they are.
        if (Target2.Instance.FlickPower == 0)
        {
            base.Flick();
            return;
        }

        PauseTimer = 0;
        IsGrounded = false;
        // A flicked critter becomes Prediction's DoomedCritter; it is marked airborne so walking
        // control stops at once.
        Prediction.Instance.DoomedCritter = this;
        AudioSource.Stop();
        base.Flick();
    }

    void FixedUpdate()
    {
        if (Dead)
        {
            return;
        }

        if (!this.FaceDir.enabled && IsGrounded && GroundTime > .25f)
        {
            this.FaceDir.enabled = true;
        }

        if (Target2.Instance.DragObject == this)
        {
            // While dragged the critter stands still and the pause is held at 3 s, so it waits 3 s
            // after being dropped before walking.
            PauseTimer = 3f;
            Rigidbody.velocity = new Vector2(0f, Rigidbody.velocity.y);
            vecWalk = transform.right;
            return;
        }

        if (PauseTimer > 0)
        {
            PauseTimer -= Time.deltaTime;
            Rigidbody.velocity = new Vector2(0f, Rigidbody.velocity.y);

            // Clamped to exactly 0 because LateUpdate only starts walk animations when PauseTimer
            // == 0.
            if (PauseTimer < 0)
            {
                PauseTimer = 0;
            }
            return;
        }

        CurVelocity = Rigidbody.velocity;

        if (!IsGrounded)
        {
            // Heights are recorded only while airborne; landing clears the record.
            YvelocityList.Add(transform.position.y);
        }
        else
        {
            YvelocityList.Clear();
        }

        // Caps the record at the window size; with a 0.02 s step, 1/0.02*0.67 = 33.5, so a 34th
        // entry drops the oldest and 33 remain.
        if (YvelocityList.Count > 1f / Time.deltaTime * fYStuckMoveAgainTime)
        {
            YvelocityList.RemoveAt(0);
        }

        vecWalk = transform.right;

        if (IsGrounded && GroundTime > .25f)
        {
            // Each of the four grounded blocks waits for .25 s of ground time; this one reverses
            // motion that runs against the facing.
            if (Mathf.Sign(Rigidbody.velocity.x) != Mathf.Sign(vecWalk.x))
            {
                Rigidbody.velocity = vecWalk * Speed;
            }
        }

        if (IsGrounded && GroundTime > .25f)
        {
            if (Mathf.Sign(Rigidbody.velocity.x) == Mathf.Sign(vecWalk.x))
            {
                // Brings a critter moving the right way but slower than Speed up to full walking
                // speed.
                if (Mathf.Abs(Rigidbody.velocity.x) < Speed)
                {
                    Rigidbody.velocity = vecWalk * Speed;
                }
            }
        }

        if (IsGrounded && GroundTime > .25f)
        {
            // Restarts a critter that has come to a stop.
            if (Mathf.Approximately(Rigidbody.velocity.x, 0f))
            {
                Rigidbody.velocity = vecWalk * Speed;
            }
        }

        if (IsGrounded && GroundTime > .25f)
        {
            if (Mathf.Abs(Rigidbody.velocity.x) > Speed)
            {
                // Slows faster-than-walking motion gradually instead of snapping it; at a 0.02 s
                // step that is 512*0.02 = 10.24 per step.
                Rigidbody.velocity = new Vector2(Rigidbody.velocity.x - SkipDeceleration * Time.deltaTime * Mathf.Sign(vecWalk.x), Rigidbody.velocity.y);
            }
        }

        // Not grounded, yet the y position hasn't changed for a while: the critter is stuck, so keep it walking.
        if (!IsGrounded && YvelocityList.Count >= (int)(1f / Time.deltaTime * fYStuckMoveAgainTime) && Mathf.Abs(Range(YvelocityList)) < 2.0f)
        {
            // With a 0.02 s step this needs 33 recorded heights spanning less than 2 units by
            // Range.
            Rigidbody.velocity = new Vector2(vecWalk.x * Speed, Rigidbody.velocity.y);
        }
    }

    internal void TurnAround()
    {
        // Flips the walk direction and, if grounded, applies the new speed at once.
        vecWalk.x *= -1f;

        if (IsGrounded)
        {
            Rigidbody.velocity = vecWalk * Speed;
        }
    }

    void Update()
    {
        if (ChoppedTransform)
        {
            // Keeps the chopped remains positioned on the critter until they are used.
            ChoppedTransform.position = transform.position;
        }

        // A critter already on fire is skipped, so the burn death isn't started again.
        if (HP <= 0 && !IsOnFire)
        {
            Kill(DeathType.Burned);
        }
    }

    void LateUpdate()
    {
        if (Dead)
        {
            return;
        }

        if (!IsGrounded)
        {
            // Only restarts "airborne" when it isn't already playing, so the clip doesn't reset
            // each frame.
            if (!Animator.GetCurrentAnimatorStateInfo(0).IsName("airborne"))
            {
                Animator.Play("airborne");
            }
        }

        // Walking clips start only on the ground, when not dragged and not paused; one of three is
        // picked at random from a random point so critters are out of step.
        if (IsGrounded && !PlayingWalkingAnim && this != Target2.Instance.DragObject && PauseTimer == 0)
        {
            int r = Random.Range(0, 3);
            if (r == 0)
            {
                Animator.Play("walking01", 0, Random.value);
            }
            else if (r == 1)
            {
                Animator.Play("walking02", 0, Random.value);
            }
            else
            {
                Animator.Play("walking03", 0, Random.value);
            }
        }
    }

    bool PlayingWalkingAnim
    {
        get
        {
            if (Animator.GetCurrentAnimatorStateInfo(0).IsName("walking01"))
            {
                return true;
            }
            if (Animator.GetCurrentAnimatorStateInfo(0).IsName("walking02"))
            {
                return true;
            }
            if (Animator.GetCurrentAnimatorStateInfo(0).IsName("walking03"))
            {
                return true;
            }

            return false;
        }
    }

    private void TallyDeath()
    {
        LevelLoader.LevelCurrent.Rules.KillCritter();
    }

    public override void HandleExplosion()
    {
        if (!Dead)
        {
            Kill(DeathType.Exploded);
        }
    }

    public void DisableMisc()
    {
        if (OilEmission.isPlaying)
        {
            OilEmission.Stop();
        }
    }

    public void Kill(DeathType type)
    {
        // Guards against a second death; every later call returns here.
        if (Dead)
        {
            return;
        }

        Dead = true;
        // A critter being dragged is released so the drag tool stops pointing at a dead object.
        if (Target2.Instance!=null&&Target2.Instance.DragObject!=null&&Target2.Instance.DragObject == this)
        {
            Target2.Instance.IsFlicking = false;
            Target2.Instance.DragObject = null;
        }
        IsGrabbable = false;
        TallyDeath();
        InputOutput.SendMessage(strMsg, this, type);

        // Disabling the component stops FixedUpdate, Update and LateUpdate, and Buzzsaw2 checks it
        // too, though coroutines and collision callbacks still run.
        enabled = false;
        AudioSource.Stop();
        AudioSourceDeath.Stop();
        DisableMisc();

        // DeathType values with no branch get only the shared steps above.
        if (type == DeathType.Spiked)
        {
            KillFromSpikes();
        }
        else if (type == DeathType.Chopped)
        {
            KillFromBuzzsaw();
        }
        else if (type == DeathType.Fell)
        {
            KillFromFalling();
        }
        else if (type == DeathType.Burned)
        {
            KillFromFire();
        }
        else if (type == DeathType.Exploded)
        {
            KillFromExplosion();
        }
        else if (type == DeathType.Zapped)
        {
            KillFromZapped();
        }
    }

    // Killed Each Way: Begin Logic

    void KillFromZapped()
    {
        Renderer.color = Color.white;
        gameObject.layer = 17;
        Rigidbody.isKinematic = true;
        Animator.Play("shocked");
        // The body's collider material is kept and its lingering time is doubled.
        this.CritterDeath.Activate(2.5f, "skull", Collider.sharedMaterial);
        this.CritterDeath.WatchShocked();
        this.CritterDeath.BodyLingerTime *= 2f;

        SoundManager.PlayOnce("critDeathShock", 1f);
        DeathShockFlashes.Play();
        DeathShockSmoke.Play();
        DeathShockSparks.Play();
        StartCoroutine(TurnOffZapParticles());
    }

    IEnumerator TurnOffZapParticles()
    {
        // Waits until CritterDeath moves past stage 0 before stopping the shock effects.
        while (this.CritterDeath.stage == 0)
        {
            yield return null;
        }
        DeathShockFlashes.enableEmission = false;
        DeathShockSmoke.enableEmission = false;
        DeathShockSparks.enableEmission = false;
    }

    void KillFromExplosion()
    {
        Rigidbody.velocity = Vector2.zero;

        DeathSmokeFX.Play();
        this.CritterDeath.BodyLingerTime *= 2f;
        // Doubles the lingering time and goes straight to the "exploded" state with no delay.
        this.CritterDeath.Activate(0f, "exploded", NoBounceMaterial);
        StartCoroutine(launchExplodedBits());
    }

    IEnumerator launchExplodedBits()
    {
        yield return new WaitForSeconds(1.5f);

        ExplodedBitsCreator.UpdateBounceThreshold(transform.position.y);
        // After 1.5 s the bits are launched from 96 above the top of the screen at the critter's
        // x.
        ExplodedBitsCreator.transform.position = new Vector3(transform.position.x, CamMobile.Height + 96f, transform.position.z);

        ExplodedBitsCreator.Fire();
    }

    #region OnFire

    void KillFromFire()
    {
        // Setting IsOnFire first stops Update from calling Kill again for HP.
        IsOnFire = true;
        Renderer.color = Color.white;
        Animator.Play("aflame");
        this.CritDeadFire.enabled = true;
        ScaleMaterial();

        // Lifted 8 units and, if grounded, given a hop forward.
        transform.position += Vector3.up * 8f;

        if (IsGrounded)
        {
            Rigidbody.velocity = new Vector2(Speed * Mathf.Sign(vecWalk.x), this.CritDeadFire.BounceUpVelocity);
        }

        CaughtFire.Emit();
        SoundManager.PlayOnce("fireIgnite", 1f);
        VoiceManager.Play(VocalsType.OnFire, AudioSource, true, false, 1f);

        // Flames are spawned at the bottom of the collider and parented so they move with the
        // body.
        GameObject FireRef = Instantiate(LevelPrefabs.Instance.FireCritter, transform.position + Vector3.down * Collider.bounds.extents.y, Quaternion.identity) as GameObject;
        FireRef.transform.parent = transform;

        this.CritterDeath.Activate(5f, "aflameDead", NoBounceMaterial);
        this.CritterDeath.WatchFire(FireRef);
    }

    #endregion

    void KillFromFalling()
    {
        // Plays the vocal without the critter's own AudioSource, since the object is destroyed on
        // the next line.
        VoiceManager.Play(VocalsType.AboutToDie, null, false, true, 1f);

        Destroy(gameObject);
    }

    void KillFromSpikes()
    {
        Collider.sharedMaterial = NoBounceMaterial;

        Rigidbody.velocity = new Vector2(0f, Rigidbody.velocity.y);
        SpikeBlood.Play();
        SoundManager.PlayOnce("splat1", 1f);
        // The body loses bounce and is frozen once it lands.
        FreezeWhenGrounded = true;

        DecalManager2.AddDecal(DecalType.BloodLarge, transform.position - Vector3.up * 16);
        DecalManager2.AddDecal(DecalType.BloodLarge, transform.position - Vector3.up * 64);

        // About one spiked death in four loses an eye, which is launched as a separate object.
        if (Random.value <= .25f)
        {
            this.CritterDeath.Activate(0f, "deadNoEye", NoBounceMaterial);
            EyeballCreator.Fire();
        }
        else
        {
            this.CritterDeath.Activate(0f, "dead", NoBounceMaterial);
        }

        gameObject.AddComponent<PhysFreezeGround>();
    }

    void KillFromBuzzsaw()
    {
        // Blood plays at the collider centre before the object is destroyed, together with the two
        // chopped halves.
        BuzzsawBlood.transform.position = Collider.bounds.center;
        BuzzsawBlood.Play();

        ChoppedScripts[0].Run();
        ChoppedScripts[1].Run();

        Destroy(gameObject);
    }


    void OnCollisionEnter2D(Collision2D collision)
    {
        // Impact vocals are rate-limited and skipped while dragged or dead.
        if (Time.time >= (fLastImpactVoc + VocalImpactDelay) && Target2.Instance.DragObject != this)
        {
            // Compares squared values to avoid a square root: 192 * 192 = 36864.
            if (collision.relativeVelocity.sqrMagnitude > (VocalImpactThreshold * VocalImpactThreshold) && !Dead)
            {
                VoiceManager.Play(VocalsType.Impact, AudioSource, true, false, 1f);
                fLastImpactVoc = Time.time;
            }
        }
    }

    public override LevelObject GenerateType()
    {
        // The editor type carries only the Permanent flag.
        return new Critter() { Permanent = Permanent };
    }
}

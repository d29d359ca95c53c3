/*
 * Controls a boss robot. It drops in from above the screen to its placed position, then moves
 * sideways and takes hits from explosions. Start picks the attack component matching Type, takes
 * the voice clip and animation suffix from it, and enables it. Update turns hits into HP, ends the
 * descent and counts down stuns, after which the bot moves faster the more damaged it is. The
 * third hit kills it: most types drift with low gravity and die on their next collision, while the
 * rampaging type spins to the screen centre and explodes.
 */
using UnityEngine;
using System.Collections;

public class HateBot2 : PhysObject2 {

    public BossBotType Type;

    public bool Rebound90Degrees;
    public float stunnedTimer;
    public int HitsTaken;

    public GameObject EmitterSmall;
    public GameObject EmitterLarge;
    ParticleSystem[] Emitters = new ParticleSystem[2];

    /// <summary>
    /// Position placed in the level; the descent stops when the bot comes back down to this height.
    /// </summary>
    internal Vector3 vecStart;

    // Entry
    public float SpeedDescend = 128f;
    public bool IsDescending = true;

    // Descend
    public float SpeedLateral = 128f;
    public float SpeedDamageAdd = 96f;
    public float StunnedTime = 2f;

    public Animator Animator;

    // Attacks
    HB_DefaultAttack Attack;

    public Sprite HateLogo;
    public SpriteRenderer HateLogoRenderer;

    public AudioSource SFXPhrase;
    public AudioSource SFXHit;
    public AudioSource SFXDying;

    internal Vector2 curVelocity;
    /// <summary>
    /// Raised by one on each collision from -1; values 0 to 3 index the rampaging attack's bounce
    /// directions.
    /// </summary>
    public int bounces = -1;

    void Start() {
        Emitters[0] = EmitterSmall.GetComponent<ParticleSystem>();
        Emitters[1] = EmitterLarge.GetComponent<ParticleSystem>();
        IsGrabbable = false;

        vecStart = transform.position;
        transform.position = new Vector3(transform.position.x, CamMobile.Height + (Collider.bounds.size.y * 0.5f), 1f);

        Renderer.enabled = true;
        Rigidbody.velocity = Vector2.up * -SpeedDescend;

        Attack = null;
        if (Type == BossBotType.Timebombs) {
            Attack = GetComponent<HB_Timebomb>();
        } else if (Type == BossBotType.Buzzsaw) {
            Attack = GetComponent<HB_Buzzsaw>();
        } else if (Type == BossBotType.Drill) {
            Attack = GetComponent<HB_Drill>();
        } else if (Type == BossBotType.Zapper) {
            Attack = GetComponent<HB_Zapper>();
        } else if (Type == BossBotType.Rampaging) {
            Attack = GetComponent<HB_Rampaging>();
        } else if (Type == BossBotType.Flamethrower) {
            Attack = GetComponent<HB_Flamethrower>();
        }

        // Each handled Type needs its attack component on this object, because Attack is used
        // without a null check from here on.
        SFXPhrase.clip = Attack.AudioPhrase;
        if (Type == BossBotType.Rampaging) {
            SFXPhrase.loop = false;
        }
        SFXPhrase.PlayDelayed(1.5f);
        SFXDying.volume = SFXHit.volume = SFXPhrase.volume = VoiceManager.Instance.VoiceVolume;

        Animator.Play("descend" + Attack.AnimSuffix);

        HateLogoRenderer.sortingOrder = Renderer.sortingOrder + 10;

        Attack.enabled = true;
        Attack.Prep();
    }

    public override LevelObject GenerateType() {
        return new BossBot() {
            BossType = Type
        };
    }

    void Update() {
        HateLogoRenderer.enabled = Renderer.enabled;
        // HP is rebuilt from hits each frame: 0, 1, 2 and 3 hits give 1, 0.66, 0.32 and -0.02.
        HP = 1f - (0.34f * HitsTaken);
        Renderer.color = Color.white;

        // Once the critter is gone or dead, or a rampaging bot is out of HP, every script on the
        // bot and its children is disabled; a rampaging bot keeps this one running.
        if (Attack.Critter == null || Attack.Critter.Dead || 
            (Type == BossBotType.Rampaging && HP <= 0f)) {
            MonoBehaviour[] CompL = GetComponentsInChildren<MonoBehaviour>();
            foreach (MonoBehaviour each in CompL) {
                if (Type != BossBotType.Rampaging ||
                    (Type == BossBotType.Rampaging && each != this)) {
                    each.enabled = false;
                }
            }
            return;
        }
        // Keeps the last nonzero velocity, so a stop during a stun still leaves a direction to
        // resume in.
        if (Rigidbody.velocity.sqrMagnitude > 0f) {
            curVelocity = Rigidbody.velocity;
        }
        if (IsDescending) {
            if (transform.position.y <= vecStart.y) {
                transform.position = new Vector3(transform.position.x, vecStart.y);
                Rigidbody.velocity = Vector2.right * SpeedLateral;
                Animator.Play("idle" + Attack.AnimSuffix);

                IsDescending = false;
            }
        } else {
            if (stunnedTimer > 0f) {
                stunnedTimer -= Time.deltaTime;
                if (stunnedTimer <= 0f) {
                    Animator.Play("idle" + Attack.AnimSuffix);
					Rigidbody.velocity =
						Vector3.Normalize(curVelocity) * (SpeedLateral + (SpeedDamageAdd * (1f - HP)));
                    if (SFXPhrase.isPlaying == false) {
                        SFXPhrase.Play();
                    }
                }
            }
        }
    }

    public override void HandleExplosion() {
        // Hits during a stun are ignored, including the 99-second stun set on death.
        if (stunnedTimer > 0f) {
            return;
        }

        HP -= 0.34f;
        HitsTaken++;

        Animator.Play("stunned" + Attack.AnimSuffix);
        if (HP > 0f) {
            if (Type != BossBotType.Rampaging && !IsDescending) {
                Rigidbody.velocity = Vector2.zero;
            }
            stunnedTimer = StunnedTime;

            if (HitsTaken == 1) {
                Emitters[0].Play();
            } else if (HitsTaken == 2) {
                Emitters[0].Stop();
                Emitters[1].Play();
            }

            SFXPhrase.Stop();
            SFXHit.PlayDelayed(0.25f);

        } else {
            SFXPhrase.Stop();
            SFXDying.PlayDelayed(0.1f);

            if (Type != BossBotType.Rampaging) {
                Rigidbody.gravityScale = 0.35f;
                stunnedTimer = 99f;
                Attack.enabled = false;

                SetDeathVelocity();
            } else {
                Renderer.sortingLayerName = "ObscureObjs";
                Attack.enabled = false;
                Renderer.sortingOrder = 900;
                StartCoroutine(SpinOut());
            }
        }



        base.HandleExplosion();
    }

    /// <summary>
    /// Over two seconds, moves the bot to the camera's viewport centre while doubling its scale,
    /// with physics and collider off and the logo reparented under the bot at its world position;
    /// then it explodes at scale 2.5.
    /// </summary>
    IEnumerator SpinOut() {

        Animator.Play("stunnedSpinOut" + Attack.AnimSuffix);
        stunnedTimer = 99f;
        Rigidbody.isKinematic = true;
        Rigidbody.fixedAngle = false;
        Collider.enabled = false;
        HateLogoRenderer.gameObject.GetComponent<HateBotLogo>().enabled = false; //disable logo;
        HateLogoRenderer.gameObject.transform.SetParent(transform, true);

        Vector3 vecStart = transform.position;
		Vector3 vecEnd = CamMobile.Instance.Camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 1f));
        vecEnd.z = 1f;

        float length = 2f;
        float f = 0f;
        while (f <= length) {
            transform.position = Vector3.Lerp(vecStart, vecEnd, f / length);
            transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 2f, f / length);
            yield return null;
            f += Time.deltaTime;
        }

        Die(2.5f);

    }

    void Die(float explosionScale) {
        Elevator2 Exit = LevelLoader.Instance.LevelContainer.GetComponentInChildren<Elevator2>();
        if (Exit) {
            Exit.Enabled = true;
        }
        GameObject explosion = Explosion2.Create(transform.position, true, explosionScale);
        explosion.transform.localScale = Vector3.one * explosionScale;

        Destroy(gameObject);
    }

    void SetDeathVelocity() {

        // Pushes the bot toward the screen's midline. With SpeedLateral 128 the x speed is about
        // 93 (0.2425 × 384); the y part is then zeroed, leaving gravity at scale 0.35 to act on
        // it.
        if (transform.position.x >= (CamMobile.Width * 0.5f)) {
            Rigidbody.velocity = Vector3.Normalize(new Vector2(-0.25f,1f)) * SpeedLateral * 3f;
        } else {
            Rigidbody.velocity = Vector3.Normalize(new Vector2(0.25f,1f)) * SpeedLateral * 3f;
        }
        Rigidbody.velocity = new Vector2(Rigidbody.velocity.x, 0f);
    }

    /// <summary>
    /// Returns the launch angle in degrees, wrapped into 0 to 360, at which speed v under gravity g
    /// reaches the target, using the low-angle root. It returns positive infinity when the
    /// discriminant is negative.
    /// </summary>
    float CalcTrajectory(Vector3 to, Vector3 from, float v, float g) {
        float dist = Vector3.Distance(to, from);
        float h = (to - from).y;
        float v2 = v * v;
        float v4 = v2 * v2;

        float f = v4 - g * (g * dist * dist + 2f * h * v2);

        if (f < 0f)
            return float.PositiveInfinity; // Target is unreachable 

        float res = -Mathf.Atan((v2 - Mathf.Sqrt(f)) / (g * dist)) * Mathf.Rad2Deg;
        while (res < 0f) {
            res += 360f;
        }

        return res;
    }

    private void TurnAround(Vector3 reflectNormal) {
        Rigidbody.velocity = Vector3.Normalize(Rigidbody.velocity) * (SpeedLateral + (SpeedDamageAdd * (1f - HP)));
    }

    void OnCollisionEnter2D(Collision2D collision) {
        if (HP <= 0f) {
            Die(1f);
        } else {
            bounces++;
            // With Reverse90DegreeRotation on, as HB_Rampaging sets it, collisions that bring
            // bounces to 0 through 3 skip the speed reset and leave the velocity to that attack's
            // table.
            if (Reverse90DegreeRotation && bounces < 4) {
                return;
            }
            TurnAround(Rigidbody.velocity.normalized);
        }
    }

}

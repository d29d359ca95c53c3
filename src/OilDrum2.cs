/*
 * Runs an oil drum. Its emitter plays while it falls fast through the air and stops when it is
 * grounded or weightless. A critter that lands on its top, as reported by the TopCollide child, is
 * bounced back up with at least 64 horizontal speed. A burning critter is destroyed and the drum
 * explodes; any other living critter is blackened, oiled and left with almost no HP. The drum also
 * explodes once its HP reaches zero.
 */
using UnityEngine;

public class OilDrum2 : PhysObject2 {

    public ParticleSystem Emitter;
    public ParticleSystem SplashEmitter;

    TopCollide TopCollider;

    public override LevelObject GenerateType() {
        return new Oildrum();
    }

    void Start() {
        TopCollider = GetComponentInChildren<TopCollide>();
    }

    void Update() {
        if (IsGrounded && Emitter.isPlaying) {
            Emitter.Stop();
        } else if (!IsGrounded && !Emitter.isPlaying && Rigidbody.gravityScale > 0f) {
            // A squared speed above 400 means moving faster than 20 units per second.
            if (Rigidbody.velocity.sqrMagnitude > 400f) {
                Emitter.Play();
            }
        } else if (Rigidbody.gravityScale == 0f && Emitter.isPlaying) {
            Emitter.Stop();
        }

        if (TopCollider.FoundCollidingObject) {
            Critter2 critter = TopCollider.GrabObject().GetComponent<Critter2>();
            if (critter) {
                SoundManager.PlayOnce("oilGlug1", 1f);
                SplashEmitter.Play();

                // Reflecting on the up normal flips the vertical speed and keeps the horizontal
                // one.
                critter.Rigidbody.velocity = Vector3.Reflect(critter.Rigidbody.velocity, Vector3.up);
                if (Mathf.Abs(critter.Rigidbody.velocity.x) < 64f) {
                    critter.Rigidbody.velocity = new Vector2(64f * Mathf.Sign(critter.transform.right.x), critter.Rigidbody.velocity.y);
                }

                if (critter.IsOnFire) {
                    Destroy(critter.gameObject);
                    HandleExplosion();

                    return;
                } else {
                    if (!critter.Dead) {
                        critter.Renderer.color = Color.black;
                        critter.HP = 0.001f;

                        critter.OilEmission.Play();
                        critter.IsOiled = true;
                    }
                }
            }
        }

        if (HP <= 0f) {
            HandleExplosion();
        }
    }

    public override void HandleExplosion() {
        GameObject explosion = Explosion2.Create(Collider.bounds.center, false, 1f);

        base.HandleExplosion();
        Destroy(gameObject);
    }
}

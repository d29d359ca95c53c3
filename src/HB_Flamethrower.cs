/*
 * Runs a flamethrower attack as a timed cycle of three stages. Stage 0 waits AttackThreshold
 * seconds while the nozzle turns toward the critter. Stage 1 fires a lighter spark every
 * SparkDelay. Stage 2 turns on the flame collider, sound and particles for AttackDuration, then
 * turns them off and goes back to stage 0. Start must run first: it finds the flames and takes the
 * looping child audio as the flame sound and the non-looping one as the lighter.
 */
using UnityEngine;

public class HB_Flamethrower : HB_DefaultAttack {

    public GameObject Flamethrower;
    Transform TransFlamethrower;


    public float AttackThreshold = 5f;
    int stage;

    new void Start() {
        Flamethrower.SetActive(true);
        TransFlamethrower = Flamethrower.transform;

        Flames = Flamethrower.GetComponent<FlamethrowerFlames>();
        Flames.GetComponent<Collider2D>().enabled = false;
        AudioSource[] sources = Flamethrower.GetComponentsInChildren<AudioSource>();
        for (int i = 0; i < sources.Length; i++) {
            if (sources[i].loop) {
                SfxFlames = sources[i];
            }
            if (!sources[i].loop) {
                SfxLighter = sources[i];
            }
            sources[i].volume = SoundManager.Instance.SoundVolume;
        }
    }

    float timer;
    public float AttackDuration = 1.5f;

    public float SparkDelay = 0.33f;
    int iSparks;
    public int MaxSparks = 2;

    void Update() {

        // Aims only while not stunned and with no flame particles left, so the nozzle holds its
        // angle while the flame burns out.
        if (Parent.stunnedTimer <= 0f && Critter && FlameEmitter.particleCount == 0) {
            Vector3 fromCritter = Vector3.Normalize(Critter.transform.position - TransFlamethrower.position);
            TransFlamethrower.rotation = Quaternion.Euler(0f,0f,Mathf.Atan2(fromCritter.y, fromCritter.x) * Mathf.Rad2Deg);
        }


        timer += Time.deltaTime;
        if (stage == 0 && timer > AttackThreshold) {
            stage = 1;
            timer = 0f;
        }

        if (stage == 1) {
            if (timer >= SparkDelay) {
                timer = 0f;
            }
            // The timer is exactly 0 only on a reset frame, so one spark fires per SparkDelay.
            // After two sparks the next reset switches to stage 2 with the timer still 0, which
            // lights the flame in that same frame.
            if (timer == 0f) {
                if (iSparks < 2) {
                    SfxLighter.Play();
                    SparkEmitter.Play();
                    iSparks++;
                } else {
                    iSparks = 0;
                    stage = 2;
                }
            }
        }

        if (stage == 2) {
            if (timer == 0f) {
                SfxFlames.Play();
                Flames.GetComponent<Collider2D>().enabled = true;
                FlameEmitter.enableEmission = true;
                FlameEmitter.Play();
            }
            if (timer >= AttackDuration) {
                SfxFlames.Pause();
                Flames.GetComponent<Collider2D>().enabled = false;
                FlameEmitter.enableEmission = false;
                timer = 0f;
                stage = 0;
            }
        }
    }

    public ParticleSystem SparkEmitter;
    public ParticleSystem FlameEmitter;
    public AudioSource SfxLighter;
    public AudioSource SfxFlames;
    FlamethrowerFlames Flames;
}

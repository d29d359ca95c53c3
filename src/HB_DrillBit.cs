/*
 * Makes the drill bit's trigger wreck what it touches: breakable objects and stationary bombs
 * explode, and critters are killed as chopped, each with the bit's sound.
 */
using UnityEngine;

public class HB_DrillBit : MonoBehaviour {

    public AudioSource AudioSource;

    void Start() {
        if (!AudioSource) {
            AudioSource = GetComponent<AudioSource>();
        }
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Components are checked in a fixed order and only the first match acts, so a collider with
    /// both a breakable and a critter only explodes.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collider) {
        BreakableObject2 smash = collider.GetComponent<BreakableObject2>();
        if (smash) {
            AudioSource.Play();
            smash.HandleExplosion();
        } else {
            BombStationary2 bomb = collider.GetComponent<BombStationary2>();
            if (bomb) {
                AudioSource.Play();
                bomb.HandleExplosion();
            } else {
                Critter2 critter = collider.GetComponent<Critter2>();
                if (critter) {
                    AudioSource.Play();
                    critter.Kill(DeathType.Chopped);
                }
            }
        }
    }
}

/*
 * Gives the boss's shield a trigger. An oil drum that touches it blows up along with the boss, and
 * a critter found on the touching object, its children or its parents is killed as zapped. Once
 * the boss's HP reaches zero, the collider and this script switch off.
 */
using UnityEngine;

public class HB_Shield : MonoBehaviour {

    HateBot2 Bot;
    Collider2D Collider;
    int hits;

    void Start() {
        Bot = transform.parent.GetComponent<HateBot2>();
        Collider = GetComponent<Collider2D>();
    }

    void Update() {
        if (Bot.HP <= 0f && Collider.enabled) {
            Collider.enabled = false;
			enabled = false;
        }
    }

    void OnTriggerEnter2D(Collider2D collider) {

        OilDrum2 oil = collider.GetComponent<OilDrum2>();
        if (oil) {
            Bot.HandleExplosion();
            oil.HandleExplosion();
        } else {
            Critter2 critter = collider.GetComponentInChildren<Critter2>();
            if (!critter) {
                critter = collider.GetComponentInParent<Critter2>();
            }
            if (critter) {
                critter.Kill(DeathType.Zapped);
            }
        }
    }
}

/*
 * Drives a drill attack for the boss. It waits until the critter is within 32 units horizontally
 * and the parent is almost still vertically, then dives at AttackSpeed and keeps that speed while
 * falling. Once the dive turns upward, or the parent is stunned and stalled, it climbs at
 * SpeedDescend back to the parent's start height, then heads left or right at random and returns
 * to idle.
 */
using UnityEngine;

public class HB_Drill : HB_DefaultAttack {

    public GameObject Drill;
    bool isAttacking;

    new void Start() {
        Drill.SetActive(true);
        // Lifts the object by the drill collider's height plus 64 units once the drill is shown.
        transform.position += (Vector3.up * (Drill.GetComponent<Collider2D>().bounds.size.y + 64f));
    }

    public float AttackSpeed = 512f;

    new void FixedUpdate() {
        if (!isAttacking) {
            if (Mathf.Abs(Critter.transform.position.x - transform.position.x) <= 32f) {
                if (Mathf.Abs(Parent.Rigidbody.velocity.y) < 1f) {
                    Parent.Rigidbody.velocity = new Vector2(0f, -AttackSpeed);
                    isAttacking = true;
                    return;
                }
            }
        } else {
            if (Parent.stunnedTimer <= 0f) {
                if (Parent.Rigidbody.velocity.y > -AttackSpeed) {
                    if (Parent.Rigidbody.velocity.y < 0f) {
                        Parent.Rigidbody.velocity = new Vector2(0f, -AttackSpeed);
                        return;
                    }
                }
            }
        }

        if ((isAttacking && Parent.Rigidbody.velocity.y > 0f) || (Parent.stunnedTimer > 0f && Mathf.Abs(Parent.Rigidbody.velocity.y) < 1f)) {
            Parent.Rigidbody.velocity = Vector2.up * Parent.SpeedDescend;
            if (transform.position.y >= Parent.vecStart.y) {
                isAttacking = false;
                // Either direction has even odds; with HP 0.66 the speed is SpeedLateral plus
                // SpeedDamageAdd times 0.34.
                Parent.Rigidbody.velocity = ((Random.value <= 0.5f) ? Vector2.right : -Vector2.right) * (Parent.SpeedLateral + (Parent.SpeedDamageAdd * (1f - Parent.HP)));
                Parent.Animator.Play("idle");
                Parent.stunnedTimer = 0f;
            }
        }
    }
}

/*
 * Throws a fan of pooled bombs at the critter each time its timer reaches AttackThreshold. The fan
 * holds 1, 2 or 4 bombs, chosen by how many hits the boss has taken. During a stun the timer is
 * held at AttackDelay, so the next throw comes AttackThreshold minus AttackDelay seconds after the
 * stun ends.
 */
using UnityEngine;

public class HB_Timebomb : HB_DefaultAttack {

    float timer;
    public float AttackThreshold = 10f;
    public float AttackDelay = 5f;
    public float AttackAngle = 15f;
    public float BombLaunchSpeed = 128f;
    int[] iBombAmounts = new int[] { 1, 2, 4 };

    new void Start() {
        timer = AttackDelay;
        LevelPrefabs.PoolCreate<Bomb2>(LevelPrefabs.Instance.Bomb, 16, "", "");
        Bomb2.sfx = SoundManager.CreateLooped("fuse", 0.35f, 1f);
    }

    void Update() {
        if (Parent.stunnedTimer > 0f) {
            timer = AttackDelay;
        }

        timer += Time.deltaTime;
        if (timer >= AttackThreshold) {
            timer = 0f;
            Vector3 toCritter = Vector3.Normalize(Critter.transform.position - transform.position);
            Vector3[] directions = new Vector3[iBombAmounts[Parent.HitsTaken]];
            // Centres the fan on the critter: with 4 bombs and 15 degrees the angles are -22.5,
            // -7.5, 7.5 and 22.5.
            float angle = -AttackAngle * (directions.Length - 1);
            angle *= 0.5f;
            for (int i = 0; i < directions.Length; i++) {
                directions[i] = Quaternion.Euler(0f, 0f, angle) * toCritter;
                angle += AttackAngle;
            }
            for (int i = 0; i < directions.Length; i++) {
                Bomb2 bomb = LevelPrefabs.PoolDequeue<Bomb2>(LevelPrefabs.Instance.Bomb, transform.position, Quaternion.identity);
                bomb.StartUp();
                bomb.Rigidbody.velocity = directions[i] * BombLaunchSpeed * 2f;
            }
        }
    }
}

/*
 * Bomb2 is a pooled, rolling bomb with a fuse. StartUp arms it: it resets the fuse timer, raises a
 * count of live bombs shared by every instance, and starts the shared fuse sound if that sound is
 * not already playing. Each Update spins the sprite according to horizontal speed and burns down
 * the fuse. At zero it spawns an explosion, lowers the shared count, pauses the sound once the
 * count reaches zero, and hands itself back to the pool. StartUp must run every time a bomb is
 * taken from the pool, because only StartUp resets the timer.
 */
using UnityEngine;

public class Bomb2 : PhysObject2
{
    /// <summary>
    /// Number of armed bombs across all instances; it decides when the shared fuse sound may be
    /// paused.
    /// </summary>
    public static int Active = 0;
    public GameObject Bomb;
    public Transform transBomb;
    public float FuseTime = 5f;
    private float timer = 5f;
    public static AudioSource sfx;
    private bool bMoveOutlines;

    public void StartUp()
    {
        // When the shared sound has stopped, the count is treated as stale and reset to 0 before
        // this bomb is counted.
        if ((bool) (Object) Bomb2.sfx && !Bomb2.sfx.isPlaying)
        {
            Bomb2.Active = 0;
            SoundManager.PlayExisting(Bomb2.sfx, 0.35f);
        }
        ++Bomb2.Active;
        this.timer = this.FuseTime;
    }

    private void Update()
    {
        if (!this.bMoveOutlines)
        {
            // Runs only on the first Update. It moves the outline container under transBomb so the
            // outline spins with the bomb sprite.
            this.GetComponentInChildren<SpriteOutline>().Container.transform.parent = this.transBomb;
            this.bMoveOutlines = true;
        }
        // Spin rate follows horizontal speed. For example, velocity.x = 100 adds about 146.7
        // degrees per second, and a negative velocity spins the other way.
        this.Rotation += 1.46666658f * this.Rigidbody.velocity.x * Time.deltaTime;
        // Only one wrap is done per frame, so the angle stays in 0..360 only while a frame's step
        // is under 360 degrees.
        if ((double) this.Rotation < 0.0)
            this.Rotation += 360f;
        if ((double) this.Rotation > 360.0)
            this.Rotation -= 360f;
        // The angle is negated because a positive Euler z turns counter-clockwise, so moving right
        // rolls the bomb clockwise.
        this.transBomb.rotation = Quaternion.Euler(0.0f, 0.0f, -this.Rotation);
        this.timer -= Time.deltaTime;
        if ((double) this.timer > 0.0)
            return;
        Explosion2.Create(this.transform.position, false, 1f);
        // The clamp keeps the shared count from going below zero.
        Bomb2.Active = Mathf.Clamp(Bomb2.Active - 1, 0, 9999);
        if (Bomb2.Active == 0)
            Bomb2.sfx.Pause();
        // No flag stops this Update from running again, so a pooled bomb relies on StartUp to
        // refill the timer before reuse.
        LevelPrefabs.PoolEnqueue(LevelPrefabs.Instance.Bomb, this);
    }
}

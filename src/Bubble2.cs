/*
 * Bubble2 is a bubble spawned by BubbleMaker2. It grows from zero scale on top of its maker,
 * rising as it grows, and once it reaches full size it becomes mature and is launched upward at
 * Speed. A mature bubble grabs the first PhysObject2 on layer 12 that it touches. It turns off
 * that object's gravity, makes it kinematic, and pins the object to the bubble every frame. The
 * bubble pops when it touches a layer in PopOnLayers, when its cargo is destroyed, or when its
 * cargo is Captured. Kill gives the cargo its physics back, plays the pop particles and sound, and
 * destroys the bubble.
 */
using UnityEngine;

public class Bubble2 : MonoBehaviour
{
    public float GrowthPerSecond = 0.5f;
    public float Speed = 64f;
    public float MatureRadius = 48f;
    public bool IsMature;
    public int[] PopOnLayers;
    /// <summary>
    /// This field hides Component.transform. It is filled in Start, so code that runs before Start
    /// must not read it.
    /// </summary>
    internal Transform transform;
    internal PhysObject2 Carrying;
    private bool isCarrying;
    private CircleCollider2D Collider;
    public ParticleSystem Emitter;
    private AudioSource AudioSource;
    private Rigidbody2D Rigidbody;
    internal BubbleMaker2 ParentEmitter;

    private Vector3 vecStartPos
    {
        get
        {
            // Top-centre point of the maker's collider.
            return this.ParentEmitter.Collider.bounds.center + Vector3.up * this.ParentEmitter.Collider.bounds.extents.y;
        }
    }

    private void Start()
    {
        this.transform = base.transform;
        // The bubble starts invisible, and Update grows it to scale 1.
        this.transform.localScale = Vector3.zero;
        this.Rigidbody = base.GetComponent<Rigidbody2D>();
        this.AudioSource = base.GetComponent<AudioSource>();
        this.AudioSource.outputAudioMixerGroup = SoundManager.Instance.AudioMixerGroup;
        this.Collider = base.GetComponent<CircleCollider2D>();
        LevelLoader.Grab(base.gameObject);
    }

    private void Update()
    {
        if (!this.IsMature)
        {
            // If the maker is destroyed while the bubble is still growing, the bubble is removed
            // instead of growing unattached.
            if (!(bool) (Object) this.ParentEmitter)
            {
                Object.Destroy((Object) base.gameObject);
            }
            else
            {
                // Growth is linear. At GrowthPerSecond 0.5, the bubble matures after 2 seconds.
                this.transform.localScale += Vector3.one * this.GrowthPerSecond * Time.deltaTime;
                // The centre rises with the current scale. At scale 0.5 with MatureRadius 48, it
                // sits 24 units above the maker's top edge.
                this.transform.position = this.vecStartPos + Vector3.up * this.MatureRadius * this.transform.localScale.y;
                if ((double) this.transform.localScale.x < 1.0)
                    return;
                // The last frame's growth can overshoot 1, so the scale is snapped back to exactly
                // 1.
                this.transform.localScale = Vector3.one;
                this.IsMature = true;
                this.Rigidbody.velocity = (Vector2) (Vector3.up * this.Speed);
            }
        }
        else
        {
            if ((bool) (Object) this.Carrying)
                this.Carrying.transform.position = this.transform.position;
            // isCarrying tells "never carried" apart from "carried object since destroyed". A
            // destroyed Unity object compares false, and only the second case pops the bubble.
            if (!(bool) (Object) this.Carrying && this.isCarrying)
                this.Kill();
            if (!(bool) (Object) this.Carrying || !this.Carrying.Captured)
                return;
            this.Kill();
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Its own cargo's collider must not count as a hit, or the bubble would pop or re-capture
        // its load.
        if ((bool) (Object) this.Carrying && (Object) collider == (Object) this.Carrying.Collider)
            return;
        PhysObject2 physObject2;
        if (this.IsMature && collider.gameObject.layer == 12 && !(bool) (Object) this.Carrying)
        {
            physObject2 = collider.gameObject.GetComponent<PhysObject2>();
            if ((bool) (Object) physObject2)
            {
                // The bubble takes over the object's direction at its own Speed. If the object is
                // at rest, normalising a zero vector gives zero, and the bubble stops moving.
                this.Rigidbody.velocity = (Vector2) ((Vector2) (Vector3.Normalize((Vector3) physObject2.Rigidbody.velocity) * this.Speed));
                physObject2.Rigidbody.gravityScale = 0.0f;
                physObject2.Rigidbody.isKinematic = true;
                // This shifts the object so the centre of its collider bounds lands on the
                // bubble's centre.
                collider.gameObject.transform.position = this.transform.position - (collider.bounds.center - collider.gameObject.transform.position);
                this.Carrying = physObject2;
                this.isCarrying = true;
                this.Collider.radius = this.MatureRadius;
                // This is half the diagonal of a square built on the object's larger side. For a
                // 100×60 object that gives about 70.7, which is over 48, so the scale becomes
                // 70.7×1.05/48 ≈ 1.55.
                float num = Mathf.Sqrt(2f) * 0.5f * Mathf.Max(collider.bounds.size.x, collider.bounds.size.y);
                if ((double) num > (double) this.MatureRadius)
                    this.transform.localScale = Vector3.one * (num * 1.05f / this.MatureRadius);
                // A capturing contact returns here, so the same contact cannot also pop the
                // bubble.
                return;
            }
        }
        // Bubbles that are still growing ignore every contact.
        if (!this.IsMature)
            return;
        for (int index = 0; index < this.PopOnLayers.Length; ++index)
        {
            if (collider.gameObject.layer == this.PopOnLayers[index])
                this.Kill();
        }
    }

    private void Kill()
    {
        if ((bool) (Object) this.Carrying)
        {
            // Gravity is restored to 1, not to whatever value the object had before capture.
            this.Carrying.Rigidbody.gravityScale = 1f;
            if (this.Carrying.Rigidbody.isKinematic)
                this.Carrying.Rigidbody.isKinematic = false;
            // Only horizontal speed is halved; vertical speed is kept as it was.
            this.Carrying.Rigidbody.velocity = new Vector2(this.Carrying.Rigidbody.velocity.x * 0.5f, this.Carrying.Rigidbody.velocity.y);
        }
        LevelLoader.Grab(this.Emitter.gameObject);
        this.Emitter.Play();
        Object.Destroy((Object) base.gameObject);
        SoundManager.PlayOnce("bubblePop", 1f);
    }
}

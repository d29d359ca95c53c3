/*
 * Moves a chopped critter piece with hand-integrated gravity and spin instead of a rigidbody, and
 * bounces it off the top of solid platforms with a blood decal and a splat. Run switches the piece
 * on and sets its launch velocity. One static looped gush sound is shared by all pieces: Run
 * starts it and counts the piece, and OnDestroy fades it once that count drops to zero.
 */
using UnityEngine;

public class CritDeadChopped : MonoBehaviour {

    public static int Instances = 0;

    public float Speed;
    public float Angle;
    public float GravityScale = 1;
    public float Bounce = 0.9f;
    public float Spin;
    public float MinVelocityForBounce = 256;

    internal Vector3 Velocity;

    public SpriteRenderer Renderer;
    private BoxCollider2D Collider;
    internal Transform transform;
    private ParticleSystem Emitter;
    private EmitBlood EmitBlood;

    public static AudioSource SFX;

    private Vector3 vecGrav;
    private Vector3 vecSpin = -Vector3.forward;

    void Awake()
    {
        transform = gameObject.transform;
        vecGrav = new Vector3(Physics2D.gravity.x, Physics2D.gravity.y, 0);
        Collider = GetComponent<BoxCollider2D>();
        Emitter = GetComponentInChildren<ParticleSystem>();

        EmitBlood = GetComponentInChildren<EmitBlood>();

        // The gush source is made once, and only while a level is loaded; the piece count is reset
        // along with it.
        if (!SFX && LevelLoader.LevelCurrent != null)
        {
            SFX = SoundManager.CreateLooped("bloodGush", 0.25f, 1f);
            Instances = 0;
        }
    }

    public void Run()
    {
        EmitBlood.enabled = this.enabled = Renderer.enabled = Collider.enabled = true;
        Emitter.Play();

        // The launch direction is Angle degrees counterclockwise from +x, so Angle 90 with Speed
        // 100 gives a velocity of (0, 100, 0).
        Velocity = Quaternion.Euler(0, 0, Angle) * Vector3.right;
        Velocity *= Speed;

        if (SFX)
        {
            // If the shared source has dropped below its 0.25 level scaled by SoundVolume,
            // StopFade is called before it is replayed at 0.25.
            if (SFX.volume < 0.25f * SoundManager.Instance.SoundVolume)
                SoundManager.StopFade(SFX);
            SoundManager.PlayExisting(SFX, 0.25f);
        }
        Instances++;
    }

    void OnDestroy()
    {
        Instances--;
        if (Instances <= 0 && SFX && SoundManager.Instance)
            SoundManager.Fade(SFX, 2);
    }

	// Update is called once per frame
	void Update () {
        // Gravity is added before the move, so each frame moves with the already updated velocity.
        Velocity += vecGrav * GravityScale * Time.deltaTime;
	    transform.position += Velocity * Time.deltaTime;
        transform.Rotate(vecSpin, Spin * Time.deltaTime);
	}

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (!this.enabled) return;

        if (collider.gameObject.layer != LayerMask.NameToLayer("SolidPlatform"))
            return;

        float box1Width = Collider.bounds.extents.x;
        float box1Height = Collider.bounds.extents.y;

        float box2Width = collider.bounds.extents.x;
        float box2Height = collider.bounds.extents.y;

        Vector2 box1Center = Vector2.zero;
        Vector2 box2Center = Vector2.zero;

        box1Center.x = Collider.bounds.center.x;
        box1Center.y = Collider.bounds.center.y;

        box2Center.x = collider.bounds.center.x;
        box2Center.y = collider.bounds.center.y;

        float xDistance = box1Center.x - box2Center.x;
        float yDistance = box1Center.y - box2Center.y;

        float combinedWidth = box1Width + box2Width;
        float combinedHeight = box1Height + box2Height;

        Vector3 normal;
        normal = new Vector3();
        // Each axis gets a signed overlap depth. A piece with extents (8,8) at (0,20) on a
        // platform with extents (32,16) at (0,0) gives x = -40 and y = 24-20 = 4, and that shallow
        // positive y marks a landing on the top face.
        normal.x = xDistance > 0 ? (combinedWidth - xDistance) : -(combinedWidth) - xDistance;
        normal.y = yDistance > 0 ? (combinedHeight - yDistance) : -(combinedHeight) - yDistance;

        if (Mathf.Abs(normal.x) > Mathf.Abs(normal.y) && normal.y > 0)
        {
            // Squared speeds are compared, so the default of 256 bounces only pieces moving at 256
            // or faster; slower pieces are left untouched by this hit.
            if (Velocity.sqrMagnitude >= MinVelocityForBounce * MinVelocityForBounce)
            {
                Velocity = Vector3.Reflect(Velocity, Vector3.up) * Bounce;
                DecalManager2.AddDecal(DecalType.BloodLarge, transform.position + Vector3.down * Collider.bounds.extents.y);
                SoundManager.PlayOnce("splatBig", 0.7f);
            }
        }

    }
}

/*
 * When a collision arrives with downward relative velocity and a first contact normal of exactly
 * (0,1), sets the rigidbody's velocity to BounceUpVelocity upward, keeping the sideways speed but
 * at least 64 of it.
 */
using UnityEngine;

public class CritDeadFire : MonoBehaviour {

    Rigidbody2D Rigidbody;

    public float BounceUpVelocity = 640;

    void Awake()
    {
        Rigidbody = GetComponent<Rigidbody2D>();
    }

	// Update is called once per frame
	void Update () {

	}

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (!this.enabled) return;

        float xVel = Rigidbody.velocity.x;
        // Mathf.Sign(0) is 1, so a piece with no sideways speed is sent right at 64.
        if (Mathf.Abs(xVel) < 64) xVel = 64 * Mathf.Sign(Rigidbody.velocity.x);

        if (collision.relativeVelocity.y < 0)
        {
            Vector2 norm = FindCollisionNormal(collision);
            if (norm.y == 1)
            {
                Rigidbody.velocity = new Vector2(xVel, BounceUpVelocity);
            }
        }
    }

    private Vector2 FindCollisionNormal(Collision2D collision)
    {
        if (collision == null || collision.contacts.Length == 0) return Vector2.zero;
        return collision.contacts[0].normal;
    }

}

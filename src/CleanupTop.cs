/*
 * Removes things that float off the top of the screen using one wide trigger placed above it. A
 * bubble reaching it is destroyed together with whatever it carries; other objects are removed
 * only if their rigidbody ignores gravity and is moving upward, and a critter found on them gets a
 * Fell death first.
 */
using UnityEngine;

public class CleanupTop : MonoBehaviour
{
    private string strDD = "DontDelete";

    void Start()
    {
        // Centred over the screen 256 above its top edge.
        gameObject.transform.position = (new Vector3(CamMobile.Width * .5f, CamMobile.Height + 256f, 1f));

        BoxCollider2D box = gameObject.AddComponent<BoxCollider2D>();
        // Three screen widths wide around a centre at half width, so it reaches a full width past
        // each side.
        box.size = new Vector2(CamMobile.Width * 3, 128f);
        box.isTrigger = true;
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == strDD)
        {
            return;
        }
        Bubble2 b = collider.GetComponent<Bubble2>();
        if (b)
        {
            if (b.Carrying)
            {
                // The carried object is removed too, so it doesn't drop back into play.
                Kill(b.Carrying.gameObject);
            }
            Destroy(b.gameObject);
            return;
        }
        else
        {
            // The rigidbody may be on a child or a parent of the collider.
            Rigidbody2D r = collider.GetComponentInChildren<Rigidbody2D>();
            if (!r)
            {
                r = collider.GetComponentInParent<Rigidbody2D>();
            }
            // Only gravity-free objects rising upward are removed; ones with gravity will fall
            // back on their own.
            if (r && r.gravityScale == 0f)
            {
                if (r.velocity.y > 0)
                {
                    Kill(collider.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Searches for a critter on the object, its parents and its children, kills it as Fell, then
    /// destroys the object.
    /// </summary>
    public void Kill(GameObject go)
    {
        Critter2 c = go.GetComponent<Critter2>();
        if (!c)
        {
            c = go.GetComponentInParent<Critter2>();
        }
        if (!c)
        {
            c = go.GetComponentInChildren<Critter2>();
        }
        if (c)
        {
            c.Kill(DeathType.Fell);
        }
        Destroy(go);
    }
}

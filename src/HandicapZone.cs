/*
 * Puts an enlarged trigger box on layer 25 around an object, 96 units wider and taller than its
 * collider by default. Awake builds the box from the physics object when no collider exists yet,
 * and Create builds a child zone under a given transform. Every frame the box is enabled only
 * while its physics object can be grabbed.
 */
using UnityEngine;

public class HandicapZone : MonoBehaviour {
    public PhysObject2 po2;
    public SpriteRenderer Renderer;
    Collider2D Collider;

    /// <summary>
    /// Falls back to the physics object's renderer when no renderer was assigned.
    /// </summary>
    internal SpriteRenderer SpriteRenderer {
        get {
            if (Renderer) {
                return Renderer;
            } else {
                return po2.Renderer;
            }
        }
    }

    public float HandicapSpace = 96f;

    void Awake() {
        if (gameObject.layer != 25) {
            gameObject.layer = 25;
        }

        if (!GetComponent<Collider2D>() && po2) {
            BoxCollider2D col = gameObject.AddComponent<BoxCollider2D>();
            col.offset = po2.BoxCollider.offset;
            col.size = po2.BoxCollider.size + (Vector2.one * HandicapSpace);
            col.isTrigger = true;
            Collider = col;
        }
        if (!Collider) {
            Collider = GetComponent<Collider2D>();
        }
    }


    void Update() {
        if (Collider && po2) {
            Collider.enabled = po2.IsGrabbable;
        }
    }

    public static void Create(Transform parent) {
        GameObject parentObject = new GameObject("Handicap Zone");
        parentObject.transform.position = parent.transform.position;
        parentObject.transform.parent = parent;
        parentObject.layer = 25;
        HandicapZone zone = parentObject.AddComponent<HandicapZone>();
        BoxCollider2D col = parentObject.AddComponent<BoxCollider2D>();
        zone.po2 = parent.GetComponent<PhysObject2>();
        if (zone.po2) {
            col.offset = zone.po2.BoxCollider.offset;
            col.size = zone.po2.BoxCollider.size + new Vector2(96f, 96f);
            col.isTrigger = true;
            zone.Collider = col;
        } else {
            col.offset = Vector2.zero;
            // Without a physics object, the size comes from the parent collider's world bounds
            // plus 96 per axis, and the parent's sprite renderer is stored instead.
            col.size = parent.GetComponent<Collider2D>().bounds.size + new Vector3(96f, 96f, 96f);
            col.isTrigger = true;
            zone.Collider = col;
            zone.Renderer = parent.GetComponent<SpriteRenderer>();
        }
    }
}

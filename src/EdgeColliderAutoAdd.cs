/*
 * Surrounds this object with four EdgeCollider2D sides built from its BoxCollider2D's extents and
 * offset, each copying the box's physics material, and by default disables the box. The left and
 * right sides can be shortened toward their middles with VertScale.
 */
using UnityEngine;

public class EdgeColliderAutoAdd : MonoBehaviour {

    public float VertScale = 1;
    public bool DisableExistingCollider = true;

    Vector2[] coords;

    void Start()
    {
        BoxCollider2D box = GetComponent<BoxCollider2D>();
        Vector2 TopLeft     = new Vector2(-box.bounds.extents.x, box.bounds.extents.y) + box.offset;
        Vector2 TopRight    = new Vector2( box.bounds.extents.x, box.bounds.extents.y) + box.offset;
        Vector2 BottomLeft  = new Vector2(-box.bounds.extents.x,-box.bounds.extents.y) + box.offset;
        Vector2 BottomRight = new Vector2( box.bounds.extents.x,-box.bounds.extents.y) + box.offset;

        coords = new Vector2[2];

        for (int i = 0; i < 4; i++)
        {
            EdgeCollider2D coll = gameObject.AddComponent<EdgeCollider2D>();

            if (i == 0) coll.points = addPoints(TopLeft, TopRight, 1); //top
            else if (i == 1) coll.points = addPoints(BottomLeft, BottomRight, 1); //bottom
            else if (i == 2) coll.points = addPoints(TopLeft, BottomLeft, VertScale); //left
            else if (i == 3) coll.points = addPoints(TopRight, BottomRight, VertScale); //right

            coll.sharedMaterial = box.sharedMaterial;
        }

        box.enabled = !DisableExistingCollider;
    }

    public void RunManually()
    {
        // Each call adds four more edge colliders.
        Start();
    }

    Vector2[] addPoints(Vector2 v1, Vector2 v2, float scale)
    {
        // Each end moves toward the other by 1 - scale, so ends at y 10 and -10 with a VertScale
        // of 0.9 become 8 and -8.
        coords[0] = v1 * scale + (v2 * (1 - scale));
        coords[1] = v2 * scale + (v1 * (1 - scale));

        return coords;
    }
}

/*
 * Names a solid level block after its position, caches its collider bounds, and saves it as a
 * rectangle of the collider's size cut to whole units.
 */
using UnityEngine;

public class LevelSolidObject2 : LevelObject2 {
    public Bounds Bounds;

    void Start() {
        name = "LSO " + transform.position.x + ", " + transform.position.y;
        Bounds = GetComponent<Collider2D>().bounds;
    }

    public override LevelObject GenerateType() {
        return new LevelSolidObject() { BoundingRect = new Rect(0f, 0f, (int)GetComponent<Collider2D>().bounds.size.x, (int)GetComponent<Collider2D>().bounds.size.y) };
    }
}

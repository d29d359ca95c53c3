/*
 * Represents one mark on the ground at a world position. The constructor rolls a random rotation
 * and a small draw-order offset. Explosion marks move to the back layer and use a 128-pixel
 * origin. It also computes a bounding rectangle centred on the position and adds the instance to
 * DecalManager.Decals, so constructing a Decal is enough to register it.
 */
using System;
using UnityEngine;

public class Decal {

    public Vector2 Position = new Vector2();
    public float Scale = 1;
    public float Rotation;
    public Color Color = Color.white;
    public float Alpha = 1;
    public float DrawOrder = CTIngame.sortDecalsFront;
    public float DrawOrderModifier;

    private Point point = new Point();
    public Type Type;

    public Texture2D Texture;
    public DecalType DecalType;
    internal bool DrawnBlood;
    public Fire Fire;
    public Vector2 Origin = new Vector2(32, 32);
    public Rect BoundingRect;
    public bool ScheduleRemoval;

    public Decal(Vector2 position, Texture2D texture, DecalType type) {
        Position = position;
        Rotation = MathHelper.ToRadians(UnityEngine.Random.Range(0, 360));
        Type = typeof(Decal);
        Texture = texture;
        DecalType = type;
        if (DecalType == DecalType.Explosion) {
            DrawOrder = CTIngame.sortDecalsBack;
            Origin.x = 128;
            Origin.y = 128;
        }
        // Integer Range(1, 128) yields 1 to 127, so the offset lies between 0.0001 and 0.0127.
        DrawOrderModifier = UnityEngine.Random.Range(1, 128) * 0.0001f;
        // Uses Scale as it stands at construction, so later changes to Scale leave this rect
        // unchanged; a 64-pixel texture at (100, 100) and scale 1 gives (68, 68, 64, 64).
        BoundingRect = new Rect((int)(Position.x - Texture.width * Scale / 2), (int)(Position.y - Texture.height * Scale / 2), (int)(Texture.width * Scale), (int)(Texture.height * Scale));
        DecalManager.Decals.Add(this);
    }

    /// <summary>
    /// The same Point instance is refilled on every read, so a caller holding it sees it change on
    /// the next access.
    /// </summary>
    public Point Point {
        get {
            point.x = (int)Position.x;
            point.y = (int)Position.y;
            return point;
        }
    }

}

/*
 * A solid, toggleable physics prop that adds up scaled game time and every five seconds spawns a
 * Bubble at its centre x and top edge; the Bubble adds itself to BubbleManager, which updates it
 * from then on.
 */
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Physical prop that blows a Bubble from its top every five seconds.
/// </summary>
public class BubbleMaker : PhysObject
{
    [XmlIgnore]
    private float timer;

    public BubbleMaker()
    {
        BoundingRect = new Rect();
        Type = GetType();
        CollisionRules = CollisionRules.Solid;
        DrawOrder = CTIngame.sortSolidItems;
        Bounce = 0.25f;
        Origin = new Vector2(32, 32);
        Toggleable = true;
    }

    public BubbleMaker(Rect boundingRect, int texID)
        : this()
    {
        BoundingRect = boundingRect;
        TextureID = texID;
        // This constructor centres the origin on the given rect, replacing the default of 32, 32.
        Origin = new Vector2(BoundingRect.width / 2, BoundingRect.height / 2);
    }

    public override LevelObject Clone()
    {
        return new BubbleMaker(BoundingRect, TextureID);
    }

    public override void Clone(Level level)
    {
        CloneType(new BubbleMaker(), level);
    }

    public override void Update(Level level)
    {
        timer += Time.deltaTime * CTMain.GT;
        if (timer >= 5f)
        {
            // The timer resets to zero instead of subtracting five, so time past the five seconds
            // is dropped.
            timer = 0f;
            new Bubble(new Vector2(Position.x, BoundingRect.y));
        }
        base.Update(level);
    }
}

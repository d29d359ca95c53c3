/*
 * A rotatable, toggleable emitter that fires a beam in one of four directions chosen from its
 * rotation, cut short at the first blocking object. On its first update it creates a ZapZone
 * child. Each update it builds ColliderRect from its position out to the screen edge, gathers
 * blocking objects that overlap it, keeps the one nearest the zapper along the beam, trims the
 * rect there and hands it to the child as its BoundingRect. A button whose id matches Activator
 * toggles Enabled, which the child checks before destroying anything. LegacyActivate subscribes
 * the handler and Unsubcribe removes it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Extensions;
using UnityEngine;

public class Zapper : LevelObject
{
	[XmlIgnore]
    public ZapZone Child;

	[XmlIgnore]
    private ButtonEventHandler eZapperButton;

	[XmlIgnore]
    private LevelObject checkObj;

    [XmlIgnore]
    public Vector2 Direction;

	[XmlIgnore]
    public Vector2 ChildRotation;

    [XmlIgnore]
    public Material Material;

	[XmlIgnore]
    private List<LevelObject> ColliderList = new List<LevelObject>();

	[XmlIgnore]
    private Rect ColliderRect = new Rect();

    public Zapper()
    {
        BoundingRect = new Rect();
        Type = GetType();
        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortSolidObjectsBackground;
        DrawOrderOverride = CTIngame.sortSolidObjects;
        Rotatable = true;
        Origin = new Vector2(32, 32);
        Toggleable = true;
    }

    public Zapper(Rect boundingRect, int texID)
        : this()
    {
        BoundingRect = boundingRect;
        TextureID = texID;
    }

    public Zapper(Rect boundingRect, int texID, float rotation)
        : this(boundingRect, texID)
    {
        Rotation = rotation;
    }

    public override LevelObject Clone()
    {
        return new Zapper(BoundingRect, TextureID, Rotation);
    }

    public override void Clone(Level level)
    {
        Zapper t = new Zapper();
        CloneType(t, level);
    }

    public override void Unsubcribe()
    {
        Button.ButtonHandler -= eZapperButton;
    }

    public override void LegacyActivate(Level level)
    {
        eZapperButton = OnButtonClick;
        Button.ButtonHandler += eZapperButton;

        base.LegacyActivate(level);
    }

    public override void Update(Level level)
    {
        if (Child == null)
        {
            Child = new ZapZone(this, Vector2.zero);
            ChildRotation = Vector2.zero;
            // Only a rotation near 180 degrees gives the child a ChildRotation of (32, 512); other
            // rotations keep zero.
            if (Mathf.Abs(MathHelper.ToDegrees(Rotation) - 180) < 1f)
            {
                ChildRotation = new Vector2(32, 512);
            }
        }

        // Three angles match within 1 degree, but the zero case needs exact equality. A rotation
        // slightly off 0 matches no branch and leaves ColliderRect and Direction as an earlier
        // frame set them.
        if (Mathf.Abs(MathHelper.ToDegrees(Rotation) - 90) < 1f)
        {
            // At 90 degrees the beam is a 32-high strip centred on the zapper's y, running from
            // the zapper to the screen's right edge.
            ColliderRect.x = (int)Position.x;
            ColliderRect.y = (int)Position.y - 16;
            ColliderRect.width = CTMain.SCREENAREA.xMax - ColliderRect.x;
            ColliderRect.height = 32;

            Direction.x = 1;
            Direction.y = 0;
        }
        else if (Mathf.Abs(MathHelper.ToDegrees(Rotation) - 180) < 1f)
        {
            ColliderRect.x = (int)Position.x - 16;
            ColliderRect.y = (int)Position.y;
            ColliderRect.width = 32;
            ColliderRect.height = CTMain.SCREENAREA.yMax - ColliderRect.y;

            Direction.x = 0;
            Direction.y = 1;
        }
        else if (Mathf.Abs(MathHelper.ToDegrees(Rotation) - 270) < 1f)
        {
            // At 270 degrees the strip runs from x=0 to the zapper.
            ColliderRect.x = 0;
            ColliderRect.y = (int)Position.y - 16;
            ColliderRect.width = (int)Position.x;
            ColliderRect.height = 32;

            Direction.x = -1;
            Direction.y = 0;
        }
        else if (Rotation == MathHelper.ToRadians(0f))
        {
            ColliderRect.x = (int)Position.x - 16;
            ColliderRect.y = 0;
            ColliderRect.width = 32;
            ColliderRect.height = (int)Position.y;

            Direction.x = 0;
            Direction.y = -1;
        }

        ColliderList.Clear();

        // loop thru objects, see if they intersect zapper rect
        foreach (LevelObject o in level.ListAllObjects)
        {
            // Blockers are solid objects, or physical objects other than critters, bombs, oil
            // drums, buzzsaws and targets. Those listed types don't stop the beam, and drums and
            // bombs are exploded by the ZapZone instead.
            if (o.IsSolidObject ||
                (o.IsPhysical &&
                !(o.Type == typeof(Critter) 
                || o.Type == typeof(puBomb)
                || o.Type == typeof(Bomb) 
                || o.Type == typeof(Oildrum)
                || o.Type == typeof(Buzzsaw)
                || o.Type == typeof(Target))))
            {
                if (ColliderRect.Intersects(o.BoundingRect))
                {
                    ColliderList.Add(o);
                }
            }
        }

        // Starting from the first hit, the loop keeps the blocker nearest the zapper. That is the
        // smallest left edge when firing right, the smallest top when firing down, the largest
        // right edge when firing left, and the largest bottom when firing up.
        if (ColliderList.Count > 0)
        {
            checkObj = ColliderList[0];
        }
        else
        {
            checkObj = null;
        }

        foreach (LevelObject o in ColliderList)
        {
            if (Mathf.Abs(MathHelper.ToDegrees(Rotation) - 90) < 1f)
            {
                if (o.BoundingRect.x < checkObj.BoundingRect.x)
                {
                    checkObj = o;
                }
            }
            else if (Mathf.Abs(MathHelper.ToDegrees(Rotation) - 180) < 1f)
            {
                if (o.BoundingRect.y < checkObj.BoundingRect.y)
                {
                    checkObj = o;
                }
            }
            else if (Mathf.Abs(MathHelper.ToDegrees(Rotation) - 270) < 1f)
            {
                if (o.BoundingRect.xMax > checkObj.BoundingRect.xMax)
                {
                    checkObj = o;
                }
            }
            else if (Rotation == MathHelper.ToRadians(0f))
            {
                if (o.BoundingRect.yMax > checkObj.BoundingRect.yMax)
                {
                    checkObj = o;
                }
            }
        }

        if (checkObj != null)
        {

            if (Mathf.Abs(MathHelper.ToDegrees(Rotation) - 90) < 1f)
            {
                // Example: a zapper at x=100 firing right with its nearest blocker at x=260 gives
                // width 160. Max(0, ...) keeps a blocker overlapping the zapper from making the
                // width negative.
                ColliderRect.width = (int)Mathf.Max(0, checkObj.BoundingRect.x - Position.x);
            }
            else if (Mathf.Abs(MathHelper.ToDegrees(Rotation) - 180) < 1f)
            {
                ColliderRect.height = (int)Mathf.Max(0, checkObj.BoundingRect.y - Position.y);
            }
            else if (Mathf.Abs(MathHelper.ToDegrees(Rotation) - 270) < 1f)
            {
                // When firing left, the strip starts at the blocker's right edge but never past
                // the zapper. A blocker xMax of 40 with the zapper at x=100 gives x=40 and width
                // 60.
                ColliderRect.x = (int)Mathf.Min(Position.x, checkObj.BoundingRect.xMax);
                ColliderRect.width = (int)(Position.x) - ColliderRect.x;
            }
            else if (Rotation == MathHelper.ToRadians(0f))
            {
                ColliderRect.y = (int)Mathf.Min(Position.y, checkObj.BoundingRect.yMax);
                ColliderRect.height = (int)(Position.y) - ColliderRect.y;
            }
        }

        // With no blocker, the rect still runs to the screen edge set above. Rect is a struct, so
        // the child receives a copy.
        Child.BoundingRect = ColliderRect;
    }

    public void OnButtonClick(Button button, ButtonAlert alert)
    {
        // Only the button whose UniqueID equals Activator affects this zapper, and each click
        // flips Enabled.
        if (Activator == button.UniqueID)
        {
            Enabled = !Enabled;
        }
    }
}

/*
 * A spring pad physics object with a side-collision strip and a draw rectangle whose height grows
 * back toward 64 here. Update advances the animation and counts ResetTimer down to return from the
 * bounce animation to idle. It then runs the base physics, realigns both rectangles to the new
 * position and regrows DrawRect.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class Spring : PhysObject
{
    // SIDE ways
    public Rect RectSideCollisions;
    /// <summary>
    /// Update keeps its bottom edge at Position.y + 32 and raises its height back to 64.
    /// </summary>
    public Rect DrawRect;
    public float RecoverHeight;
    
    [XmlIgnore]
    private bool Setup;

    [XmlIgnore]
    public float ResetTimer;
    
    public Spring()
    {
        //Ctor.
        BoundingRect = new Rect();
        Type = GetType();

        CollisionRules = CollisionRules.Spring;

        DrawOrder = CTIngame.sortSprings;
        Bounce = 0.25f;

        DrawRect = new Rect((int)Position.x - 32, (int)Position.y - 32, 64, 64);
        RectSideCollisions = new Rect((int)Position.x, (int)Position.y + 32, 64, 32);

        Origin = new Vector2(32, 96);

        //Animations.
        AnimationFrame.width = 64;
        AnimationFrame.height = 128;
        // Both animations use the fixed texture 8 whatever TextureID is.
        AnimationList.Add("Idle", new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 8), 1, 1, 0));
        AnimationList.Add("Bounce", new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 8), 8, 8, 256));

        AnimationCurrent = AnimationList["Idle"];
        AnimationCurrent.Play();
    }

    public Spring(Rect boundingRect, int texID)
    {
        BoundingRect = boundingRect;
        TextureID = texID;
        Type = GetType();
        CollisionRules = CollisionRules.Spring;

        DrawOrder = CTIngame.sortSprings;
        Bounce = 0.25f;

        DrawRect = new Rect((int)Position.x - 32, (int)Position.y - 32, 64, 64);
        RectSideCollisions = new Rect((int)Position.x, (int)Position.y + 32, 64, 32);

        Origin = new Vector2(32, 96);

        //Animations.
        AnimationFrame.width = 64;
        AnimationFrame.height = 128;
        AnimationList.Add("Idle", new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 8), 1, 1, 0));
        AnimationList.Add("Bounce", new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 8), 8, 8, 256));
        AnimationCurrent = AnimationList["Idle"];
        AnimationCurrent.Play();
    }

    public override LevelObject Clone()
    {
        return new Spring(BoundingRect, TextureID);
    }

    public override void Clone(Level level)
    {
        CloneType(new Spring(), level);
    }

    public override void Update(Level curLevel)
    {
        if (!Setup)
        {
            Origin = new Vector2(Origin.x, 96);
            Setup = true;
        }

        // Animation
        AnimationCurrent.Update();

        // Reset timer
        if (ResetTimer > 0)
        {
            ResetTimer -= Time.deltaTime * CTMain.GT;

            if (ResetTimer <= 0)
            {
                ResetTimer = 0;
                AnimationCurrent = AnimationList["Idle"];
                AnimationCurrent.Play();
            }
        }

        base.Update(curLevel);

        // Follows BoundingRect after physics has moved it, starting 32 units below its top.
        RectSideCollisions.x = BoundingRect.x;
        RectSideCollisions.y = BoundingRect.y + 32;

        //Draw Rect.
        DrawRect.x = (int)Position.x - 32;
        // Top is bottom minus height, so the bottom stays at Position.y + 32 as the height
        // changes; this uses the height from before this frame's growth.
        DrawRect.y = ((int)Position.y + 32) - DrawRect.height;

        // Growth starts once the height is 16 or less and continues while RecoverHeight is
        // nonzero. At 1/60 s and GT 1 each step adds (int)4.27 = 4, so 16 climbs to 64 in 12
        // frames. A step below one unit truncates to nothing.
        if (RecoverHeight != 0 || DrawRect.height <= 16)
        {
            RecoverHeight = (256) * Time.deltaTime * CTMain.GT;
            DrawRect.height += (int)RecoverHeight;

            if (DrawRect.height >= 64)
            {
                DrawRect.height = 64;
                RecoverHeight = 0;
            }
        }
    }
}

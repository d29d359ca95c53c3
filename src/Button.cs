/*
 * A pressure plate that slides along a direction taken from its rotation while any physical object
 * other than a Target overlaps its trigger rectangle, and reports presses and releases through one
 * static event shared by all buttons. On the first Update with a nonzero Position it records its
 * rest position, a pressed position 20 units along the slide direction, and the integer corner of
 * a trigger rectangle that then stays fixed. While something overlaps, it moves toward the pressed
 * position. A one-touch plate stays pressed; any other plate slides back and raises Up when it
 * lands on rest, after raising Down when contact began at rest.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Extensions;
using UnityEngine;

public class Button : LevelSolidObject
{
    /// <summary>
    /// Serialized public field; while true the plate keeps moving to the pressed position after
    /// contact ends and never slides back, so it only ever raises Down.
    /// </summary>
    public bool OneTouch = false;

    /// <summary>
    /// Latches true on first contact and is never cleared here.
    /// </summary>
    [XmlIgnore]
    private bool HasBeenTouched = false;
    /// <summary>
    /// Reset at the start of each Update and set by any overlap, so it means contact in the current
    /// frame only.
    /// </summary>
    [XmlIgnore]
    private bool HasCollider = false;
    [XmlIgnore]
    private Point OriginalPosition;
    [XmlIgnore]
    public Vector2 vecOriginalPosition;

    /// <summary>
    /// Unit slide direction, rebuilt from Rotation on every Update; at Rotation 0 it becomes (0,
    /// 1).
    /// </summary>
    public Vector2 Axis = new Vector2();
    private Vector2 tempVec = Vector2.zero;
    private Vector2 moveAmount = Vector2.zero;

    /// <summary>
    /// (0, 0) in defaultPosition and pushPosition means not yet captured; both are filled on the
    /// first Update with a nonzero Position.
    /// </summary>
    private Vector2 defaultPosition = Vector2.zero;
    private Vector2 pushPosition = Vector2.zero;

    /// <summary>
    /// Static, so one invocation list serves every Button; handlers get the sending button and Down
    /// or Up, and hear from every button until they unsubscribe.
    /// </summary>
    public static event ButtonEventHandler ButtonHandler;

    public Button()
    {
        BoundingRect = new Rect();
        BoundingRectOffset = new Point(0, -16);
        Type = GetType();

        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortSolidObjects;
        Rotatable = true;
        Colorable = true;
        Color = CTIngame.ColorList[ColorIndex];

        Origin = new Vector2(32, 32);

        // Provisional: Update recomputes Axis and moveAmount from the current Rotation every
        // frame, with the opposite sign to this formula.
        Axis.x = Mathf.Cos(Rotation - MathHelper.ToRadians(90f));
        Axis.y = Mathf.Sin(Rotation - MathHelper.ToRadians(90f));
        Axis = Helper.NormVec2(Axis);

        moveAmount = 320 * Axis;

        IgnoreTinting = true;
    }

    public Button(Rect boundingRect, int texID)
    {
        BoundingRect = boundingRect;
        BoundingRectOffset = new Point(0, -16);
        TextureID = texID;

        Type = GetType();

        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortSolidObjects;
        Rotatable = true;
        Colorable = true;
        Color = CTIngame.ColorList[ColorIndex];
        Origin = new Vector2(32, 32);

        Axis.x = Mathf.Cos(Rotation - MathHelper.ToRadians(90f));
        Axis.y = Mathf.Sin(Rotation - MathHelper.ToRadians(90f));
        Axis = Helper.NormVec2(Axis);

        moveAmount = 320 * Axis;

        IgnoreTinting = true;
    }

    public override LevelObject Clone()
    {
        // Copies bounds, texture and OneTouch only; other state is not carried over here.
        return new Button(BoundingRect, TextureID) {OneTouch = OneTouch};
    }

    public override void Clone(Level level)
    {
        var clone = new Button();
        clone.OneTouch = OneTouch;
        CloneType(clone, level);
    }

    public override void Update(Level level)
    {
        // Axis = -(cos(R - 90°), sin(R - 90°)) = (-sin R, cos R); Rotation 0 gives (0, 1) and
        // Rotation π/2 gives (-1, 0).
        Axis.x = Mathf.Cos(Rotation - MathHelper.ToRadians(90f));
        Axis.y = Mathf.Sin(Rotation - MathHelper.ToRadians(90f));
        Axis *= -1f;

        // Cos and sin already give length 1, so this only trims rounding excess.
        if(Axis.magnitude > 1)
        {
            Axis = Helper.NormVec2(Axis);
        }

        // 320 units per second along Axis, taken before the near-zero components are snapped
        // below.
        moveAmount = (320 * Axis);

        // Snapping near-zero components lets the exact != 0 and == -1 tests below pick a side for
        // the trigger rectangle.
        if (Mathf.Abs(Axis.x) < .001f)
        {
            Axis.x = 0;
        }

        if (Mathf.Abs(Axis.y) < .001f)
        {
            Axis.y = 0;
        }

        //Set default push position.
        if (defaultPosition.x == 0 && defaultPosition.y == 0)
        {
            defaultPosition = Position;
        }

        // Pressed position is 20 units past rest along Axis; rest (100, 200) at Rotation 0 gives
        // (100, 220).
        if (pushPosition.x == 0 && pushPosition.y == 0)
        {
            pushPosition = defaultPosition;

            pushPosition.x += Axis.x * 20;
            pushPosition.y += Axis.y * 20;

            //The original position is used as the "ideal position" to prevent numerical drift on the X axis from the initial placement.
            vecOriginalPosition = new Vector2(Position.x, Position.y);

            //Vertical.
            if (Axis.y != 0)
            {
                // Vertical slide: the rectangle starts 32 left of the screen position, and only an
                // exact Axis.y of -1 puts its top at the screen y instead of 32 above it.
                BoundingRect.x = ScreenPosition.x - (32);
                BoundingRect.y = Axis.y == -1 ? ScreenPosition.y : ScreenPosition.y - 32;
            }
            else if (Axis.x != 0)
            {
                // Horizontal slide: an exact Axis.x of -1 keeps the left edge at the screen x;
                // otherwise it sits 32 to the left.
                BoundingRect.x = ScreenPosition.x - (Axis.x == -1 ? 0 : 32);
                BoundingRect.y = ScreenPosition.y - 32;
            }

            OriginalPosition = new Point((int)BoundingRect.x, (int)BoundingRect.y);
        }

        //Do stuff.
        HasCollider = false;

        // Every overlapping physical non-Target object pushes the plate once, so two objects on it
        // move it twice in a frame before the clamps apply.
        for (int i = level.ListAllObjects.Count - 1; i >= 0; i--)
        {
            if (level.ListAllObjects[i].IsPhysical &&
                level.ListAllObjects[i].Type != typeof (Target) &&
                level.ListAllObjects[i].BoundingRect.Intersects(BoundingRect))
            {
                //First contact with the pressure plate.
                if (Position == defaultPosition && ButtonHandler != null)
                {
                    // Down fires only while the plate sits exactly at rest, so contact that goes
                    // on after the plate starts moving does not repeat it.
                    ButtonHandler(this, ButtonAlert.Down);
                    CTMain.Audio.PlaySound(AudioManager.sndButtonClickPressure, 0.5f);
                }

                HasBeenTouched = true;
                HasCollider = true;
                // At 320 units per second, 1/60 s frames and GT 1 this is about 5.33 units per
                // step, so the 20-unit travel takes four steps.
                Position += moveAmount * Time.deltaTime * CTMain.GT;

                // Each axis is clamped only when its component exceeds 0.2 in size; passing
                // pushPosition on that axis snaps the whole position to it.
                if (Axis.x > 0.2f)
                {
                    if (Position.x > pushPosition.x)
                    {
                        Position = pushPosition;
                    }
                }

                if (Axis.x < -0.2f)
                {
                    if (Position.x < pushPosition.x)
                    {
                        Position = pushPosition;
                    }
                }


                if (Axis.y > 0.2f)
                {
                    if (Position.y > pushPosition.y)
                    {
                        Position = pushPosition;
                    }
                }

                if (Axis.y < -0.2f)
                {
                    if (Position.y < pushPosition.y)
                    {
                        Position = pushPosition;
                    }
                }
            }
        }

        // One-touch plates keep travelling to the pressed position after contact ends and then
        // stay there.
        if (OneTouch && HasBeenTouched && !HasCollider)
        {
            Position += moveAmount * Time.deltaTime * CTMain.GT;

            if (Axis.x > 0.2f)
            {
                if (Position.x > pushPosition.x)
                {
                    Position = pushPosition;
                }
            }

            if (Axis.x < -0.2f)
            {
                if (Position.x < pushPosition.x)
                {
                    Position = pushPosition;
                }
            }


            if (Axis.y > 0.2f)
            {
                if (Position.y > pushPosition.y)
                {
                    Position = pushPosition;
                }
            }

            if (Axis.y < -0.2f)
            {
                if (Position.y < pushPosition.y)
                {
                    Position = pushPosition;
                }
            }
        }
        else if (!OneTouch && !HasCollider && Position != defaultPosition)
        {
            // Other plates slide back at the same speed and are clamped at rest using the same 0.2
            // thresholds with the comparisons reversed.
            Position -= moveAmount * Time.deltaTime * CTMain.GT;

            if (Axis.x > 0.2f)
            {
                if (Position.x < defaultPosition.x)
                {
                    Position = defaultPosition;
                }
            }

            if (Axis.x < -0.2f)
            {
                if (Position.x > defaultPosition.x)
                {
                    Position = defaultPosition;
                }
            }


            if (Axis.y > 0.2f)
            {
                if (Position.y < defaultPosition.y)
                {
                    Position = defaultPosition;
                }
            }

            if (Axis.y < -0.2f)
            {
                if (Position.y > defaultPosition.y)
                {
                    Position = defaultPosition;
                }
            }

            if (Position == defaultPosition && ButtonHandler != null)
            {
                // Up fires on the frame the plate lands exactly on rest; after that, Position !=
                // defaultPosition keeps this branch from running again.
                ButtonHandler(this, ButtonAlert.Up);
                CTMain.Audio.PlaySound(AudioManager.sndButtonClickPressure, 0.5f);
            }
        }

        // The trigger rectangle is pinned to its captured corner every frame, so overlap tests
        // never follow the moving plate.
        BoundingRect.x = OriginalPosition.x;
        BoundingRect.y = OriginalPosition.y;

        base.Update(level);
    }
}

/*
 * A toggleable fan and the rectangular wind zone it drives. Fan subscribes to the static Button
 * event and flips Enabled when the alerting button's UniqueID matches its Activator. It builds its
 * FanPushZone on its first Update and updates it on every later one. The zone's rectangle and
 * direction are fixed from the fan's Position and Rotation when the zone is created. On each
 * update while the fan is enabled, the zone accelerates overlapping physical objects and bubbles
 * toward a target speed along that direction, and it turns its particle emitter on or off to match
 * the fan.
 */
using System;
using System.Xml.Serialization;
using Extensions;
using UnityEngine;

public class Fan : LevelObject
{
    [XmlIgnore]
    public FanPushZone PushZone;

    [XmlIgnore]
    private ButtonEventHandler eFanButton;

    public Fan()
    {
        BoundingRect = new Rect();
        Type = GetType();

        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortSolidItems;

        Toggleable = true;
        Rotatable = true;
        Origin = new Vector2(64, 64);

        AnimationFrame.width = 128;
        AnimationFrame.height = 64;
        // The parameterless constructor uses the fixed texture 15 rather than TextureID.
        AnimationCurrent = new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 15), 20, 2, 0); 
        AnimationList.Add("Idle", AnimationCurrent);
        AnimationList["Idle"].Play();
    }

    public Fan(Rect boundingRect, int texID)
    {
        BoundingRect = boundingRect;
        TextureID = texID;

        Type = GetType();

        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortSolidItems;

        Toggleable = true;
        Rotatable = true;
        Origin = new Vector2(64, 64);

        AnimationFrame.width = 128;
        AnimationFrame.height = 64;
        AnimationCurrent = new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, TextureID), 6, 2, 0);
        AnimationList.Add("Idle", AnimationCurrent);
        AnimationList["Idle"].Play();
    }

    public override LevelObject Clone()
    {
        return new Fan(BoundingRect, TextureID);
    }

    public override void Clone(Level level)
    {
        CloneType(new Fan(), level);
    }

    public override void Unsubcribe()
    {
        Button.ButtonHandler -= eFanButton;
    }

    public override void LegacyActivate(Level level)
    {
        eFanButton = OnButtonClick;
        Button.ButtonHandler += eFanButton;
        
        // Marks the subscription as done so Update does not add the handler again.
        EventSubscribed = true;

        base.LegacyActivate(level);
    }

    public override void Update(Level level)
    {
        // Subscribes here when LegacyActivate did not, so a fan that skipped activation still
        // receives alerts.
        if (!EventSubscribed)
        {
            eFanButton = OnButtonClick;
            Button.ButtonHandler += eFanButton;
            EventSubscribed = true;
        }

        if (Enabled)
        {
            AnimationCurrent.Update();
        }

        // The zone reads the fan's Position and Rotation only when it is created, so moving or
        // rotating the fan later does not reshape it; the zone's own Update starts on the second
        // frame.
        if (PushZone == null)
        {
            PushZone = new FanPushZone(this);
        }
        else
        {
            PushZone.Update(level);
        }

        base.Update(level);
    }

    /// <summary>
    /// The alert kind is ignored, so a press and its later release each toggle the fan.
    /// </summary>
    void OnButtonClick(Button button, ButtonAlert alert)
    {
        if (button.UniqueID == Activator)
        {
            Enabled = !Enabled;
        }
    }
}

public class FanPushZone
{
    private Fan Parent;
    public ParticleEmitter Emitter;
    private Vector2 Direction;

    /// <summary>
    /// Scratch fields reused across loop passes; crit is only read after being set for the current
    /// Critter.
    /// </summary>
    PhysObject tempPhys;
    Critter crit;

    public Rect PushZone = new Rect();
    private Vector2 Velocity = new Vector2();
    /// <summary>
    /// TargetSpeed is the speed the wind drives toward, and TargetSpeedModifier is the acceleration
    /// per second applied on the way there.
    /// </summary>
    public float TargetSpeed = 96;
    public float TargetSpeedModifier = 1024;

    public FanPushZone(Fan fan)
    {
        Parent = fan;

        Emitter = CTMain.ParticleManager.CreateFX_WindZone(Parent);

        //Down
        if (Parent.Rotation == 0)
        {
            // Rotation exactly 0: a zone 128 wide and 1024 tall that ends 64 units short of the
            // fan on the -y side and blows toward -y; a fan at (500, 500) gets x 436..564 and y
            // -588..436.
            PushZone.x = (int)Parent.Position.x - 64;
            PushZone.y = (int)Parent.Position.y - 1088;
            PushZone.width = 128;
            PushZone.height = 1024;
            Direction = new Vector2(0, -1);
        }

        //Right
        else if (Mathf.Abs(MathHelper.ToDegrees(Parent.Rotation) - 90) < 1)
        {
            // Within 1 degree of 90: the zone starts 64 units past the fan on the +x side, runs
            // 1088 long and blows toward +x.
            PushZone.x = (int)Parent.Position.x + 64;
            PushZone.y = (int)Parent.Position.y - 64;
            PushZone.width = 1088;
            PushZone.height = 128;
            Direction = new Vector2(1, 0);
        }

        //Up
        else if (Mathf.Abs(MathHelper.ToDegrees(Parent.Rotation) - 180) < 1)
        {
            // Within 1 degree of 180: the zone starts 64 units past the fan on the +y side, runs
            // 1088 long and blows toward +y.
            PushZone.x = (int)Parent.Position.x - 64;
            PushZone.y = (int)Parent.Position.y + 64;
            PushZone.width = 128;
            PushZone.height = 1088;
            Direction = new Vector2(0, 1);
        }

        //Left
        else if (Mathf.Abs(MathHelper.ToDegrees(Parent.Rotation) - 270) < 1)
        {
            // Within 1 degree of 270: the zone runs 1024 long, ends 64 units short of the fan on
            // the -x side and blows toward -x.
            PushZone.x = (int)Parent.Position.x - 1088;
            PushZone.y = (int)Parent.Position.y - 64;
            PushZone.width = 1024;
            PushZone.height = 128;
            Direction = new Vector2(-1, 0);
        }

        // With any other rotation, PushZone keeps its empty initial rectangle and Direction stays
        // zero, so the target velocity is zero.
        Velocity = Direction * TargetSpeed;
    }

    public void Update(Level level)
    {
        // A disabled fan only stops its emitter; objects keep whatever velocity they already have.
        if (!Parent.Enabled)
        {
            Emitter.eEmitting = false;
            return;
        }

        Emitter.eEmitting = true;

        //Influence physobjects
        foreach (LevelObject lvl in CTIngame.LevelCurrent.ListAllObjects)
        {
            // Iterates the global current level rather than the level argument. Physical objects
            // that are neither Targets nor captured are cast to PhysObject, so every such object
            // must be one.
            if (lvl.IsPhysical && lvl.Type != typeof(Target) && !lvl.Captured)
            {
                tempPhys = (PhysObject)lvl;

                if (lvl.Type == typeof(Critter))
                    crit = (Critter)lvl;

                // Short-circuiting keeps crit from being read unless this object is a Critter;
                // dead critters are skipped.
                if (lvl.Type != typeof(Critter) || (lvl.Type == typeof(Critter) && !crit.Dead))
                {
                    if (lvl.BoundingRect.Intersects(PushZone))
                    {
                        // Speed is added only while the object is slower than the target in that
                        // direction. At 1/60 s and GT 1 each step is about 17.07, so from rest a
                        // -y zone reaches -96 in six frames, overshooting by less than one step.
                        if (Direction.y < 0 && tempPhys.Velocity.y > Velocity.y)
                        {
                            tempPhys.Velocity.y += (TargetSpeedModifier * Mathf.Sign(Direction.y)) * Time.deltaTime * CTMain.GT;
                        }

                        if (Direction.x < 0 && tempPhys.Velocity.x > Velocity.x)
                        {
                            tempPhys.Velocity.x += (TargetSpeedModifier * Mathf.Sign(Direction.x)) * Time.deltaTime * CTMain.GT;
                        }

                        if (Direction.x > 0 && tempPhys.Velocity.x < Velocity.x)
                        {
                            tempPhys.Velocity.x += (TargetSpeedModifier * Mathf.Sign(Direction.x)) * Time.deltaTime * CTMain.GT;
                        }
                    }
                }
            }
        }

        //Influence bubbles
        foreach (Bubble b in BubbleManager.Bubbles)
        {
            // Bubbles are steered toward the target from both sides on each axis the zone blows
            // along, so a fast bubble is slowed as well as a slow one sped up.
            if (b.BoundingRect.Intersects(PushZone))
            {
                if (Direction.y < 0)
                {
                    // Both checks run in the same frame. A bubble at -90 in a -y zone drops to
                    // about -107.07, and the second check then raises it back to -90.
                    if (b.Velocity.y > Velocity.y)
                    {
                        b.Velocity.y += (TargetSpeedModifier * Mathf.Sign(Direction.y)) * Time.deltaTime * CTMain.GT;
                    }

                    if (b.Velocity.y < Velocity.y)
                    {
                        b.Velocity.y -= (TargetSpeedModifier * Mathf.Sign(Direction.y)) * Time.deltaTime * CTMain.GT;
                    }
                }

                if (Direction.x < 0)
                {
                    if (b.Velocity.x > Velocity.x)
                    {
                        b.Velocity.x += (TargetSpeedModifier * Mathf.Sign(Direction.x)) * Time.deltaTime * CTMain.GT;
                    }

                    if (b.Velocity.x < Velocity.x)
                    {
                        b.Velocity.x -= (TargetSpeedModifier * Mathf.Sign(Direction.x)) * Time.deltaTime * CTMain.GT;
                    }
                }


                if (Direction.x > 0)
                {
                    if (b.Velocity.x > Velocity.x)
                    {
                        b.Velocity.x -= (TargetSpeedModifier * Mathf.Sign(Direction.x)) * Time.deltaTime * CTMain.GT;
                    }

                    if (b.Velocity.x < Velocity.x)
                    {
                        b.Velocity.x += (TargetSpeedModifier * Mathf.Sign(Direction.x)) * Time.deltaTime * CTMain.GT;
                    }
                }
                
                if (Direction.y > 0)
                {
                    if (b.Velocity.y > Velocity.y)
                    {
                        b.Velocity.y -= (TargetSpeedModifier * Mathf.Sign(Direction.y)) * Time.deltaTime * CTMain.GT;
                    }

                    if (b.Velocity.y < Velocity.y)
                    {
                        b.Velocity.y += (TargetSpeedModifier * Mathf.Sign(Direction.y)) * Time.deltaTime * CTMain.GT;
                    }
                }
            }
        }
    }
}

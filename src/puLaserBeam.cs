/*
 * Laser or gravity beam built from a chain of segment objects. The invisible puLaserBeam owns the
 * list and the timing, while each puLaserBeamChild flies at LaserSpeed, freezes on a solid hit and
 * spawns a reflected segment from that point. The owner keeps the chain's summed length at
 * MaxLength by eating into the oldest segment and fades everything out after MaxTime. Every fourth
 * update it walks each segment to zap critters, or, for a gravity beam, to switch their gravity
 * off.
 */
using UnityEngine;
using System.Collections.Generic;
using Extensions;

public class puLaserBeam : LevelObject // Powerup
{
    public List<puLaserBeamChild> Children = new List<puLaserBeamChild>();

    public bool GravityBeam;

    public float MaxLength = 256;
    public float CurrentLength;

    public float MaxTime = 2;
    public float CurrentTime;

    float ColorAlpha = 255;

    public float LaserSpeed = 800;

    public puLaserBeam(Vector2 position, Vector2 velocity, bool isGravity)
    {
        this.Visible = false;
        this.Type = this.GetType();
        this.GravityBeam = isGravity;
        CTIngame.LevelCurrent.ListAllObjects.Add(this);
        // The first segment adds itself to Children from its own constructor.
        InputManager.CorrectVelocityInput(ref velocity);
        new puLaserBeamChild(this, position, velocity);
        CTMain.Audio.PlaySound(AudioManager.sndLaserBlast);
    }

    public override void Update(Level curLevel)
    {
        CurrentTime += Time.deltaTime * CTMain.GT;
        if (CurrentTime > MaxTime)
        {
            // Fading starts after 2 game-time seconds and takes about one more second at 255 per
            // second.
            ColorAlpha -= 255 * Time.deltaTime * CTMain.GT;
            if (ColorAlpha <= 0)
            {
                ColorAlpha = 0;
                this.ScheduleRemoval = true;
            }
        }

        foreach (puLaserBeamChild c in Children)
        {
            c.Alpha = ColorAlpha / 255;
        }


        // With a single segment no trimming happens here, and that segment limits its own length
        // by dragging its back point.
        if (this.Children.Count > 1)
        {
            this.CurrentLength = 0;
            foreach (puLaserBeamChild c in Children)
            {
                this.CurrentLength += Vector2.Distance(c.Position, c.BackPoint);
            }

            if (CurrentLength > MaxLength)
            {
                // The oldest segment's back point moves forward by the excess, along the line from
                // its old back point to its front. For example, segments of 200 and 100 give 300,
                // so with MaxLength 256 the tail's back point advances 44.
                Children[0].BackPoint += Helper.NormVec2(Children[0].Position - Children[0].OldBackPoint) * (CurrentLength - MaxLength);
                // Once the back point has moved as far as the front, the oldest segment is used up
                // and dropped from the chain.
                if (Vector2.Distance(Children[0].OldBackPoint, Children[0].BackPoint) >= Vector2.Distance(Children[0].OldBackPoint, Children[0].Position))
                {
                    Children[0].ScheduleRemoval = true;
                    Children.RemoveAt(0);
                }

            }
        }

        // tCurrentFrame starts at 0 and is incremented after this check, so the first test runs on
        // the fifth update and then on every fourth one.
        if (tCurrentFrame == tUpdatesBetweenTests)
        {
            foreach (puLaserBeamChild child in Children)
            {
                tTestPoint.x = (int)child.Position.x;
                tTestPoint.y = (int)child.Position.y;
                tTestAngle.x = child.BackPoint.x - child.Position.x;
                tTestAngle.y = child.BackPoint.y - child.Position.y;
                tTestAngle = Helper.NormVec2(tTestAngle);

                // Samples run from the front towards the back point every tTestStep units and stop
                // 32 short of the back; a 100 unit segment is sampled at 0, 8 and so on up to 64,
                // which makes nine points.
                for (int z = 0; z <= Vector2.Distance(child.Position, child.BackPoint) - 32; z += tTestStep)
                {
                    foreach (LevelObject o in curLevel.ListAllObjects)
                    {
                        if (o.Type == typeof(Critter) && o.Captured == false && o.BoundingRect.Contains2(tTestPoint))
                        {
                            Critter c = (Critter)o;
                            if (!c.Dead)
                            {
                                if (this.GravityBeam == false)
                                {
                                    c.Kill(DeathType.Zapped);
                                }
                                else // gravity beam is active
                                {
                                    // Gravity is cleared only once per critter, so the glow effect
                                    // is not repeated on later tests.
                                    if (c.Gravity != 0)
                                    {
                                        c.Gravity = 0;
                                        CTMain.ParticleManager.CreateFX_CritterGravityGlow(c);
                                    }

                                }
                            }

                        }
                    }
                    tTestPoint.x += (int)(tTestAngle.x * tTestStep);
                    tTestPoint.y += (int)(tTestAngle.y * tTestStep);
                }
            }
            tCurrentFrame = 0;
        }
        tCurrentFrame++;
    }

    Vector2 tTestAngle;
    Point tTestPoint = new Point();
    int tTestStep = 8;

    int tUpdatesBetweenTests = 4;
    int tCurrentFrame;

    public override void Destroy()
    {
        foreach (puLaserBeamChild c in Children)
        {
            c.ScheduleRemoval = true;
        }
    }
}

public class puLaserBeamChild : PhysObject
{
    puLaserBeam Parent;
    public Vector2 BackPoint;
    public Vector2 OldBackPoint;
    public bool Frozen = false;

    PhysObject.CollisionEventHandler eLaserCollision;

    /// <summary>
    /// Source strip in the texture: segments crop a 256 wide image so that its width follows their
    /// current length; it starts at x 224 with zero width.
    /// </summary>
    public Rect rectLength = new Rect(224, 0, 0, 64);

    public puLaserBeamChild(puLaserBeam parent, Vector2 position, Vector2 velocity)
    {
        this.Parent = parent;
        Parent.Children.Add(this);
        this.Position = position;
        this.BackPoint = position;
        this.OldBackPoint = position;
        if (!Parent.GravityBeam)
        { this.TextureID = 42; }
        else { this.TextureID = 53; }
        this.IsNotFlickable = true;
        this.DrawOrder = CTIngame.sortPhysItems;
        this.Origin = new Vector2(32, 32);
        this.BoundingRect = new Rect(0, 0, 18, 18);
        this.Gravity = 0f;
        this.Type = this.GetType();
        this.CollisionRules = CollisionRules.Intangible;
        this.Visible = true;
        this.SpriteEffects = global::SpriteEffects.FlipHorizontally;
        this.Bounce = 1.001f;
        this.Velocity = Helper.NormVec2(velocity) * Parent.LaserSpeed;

        this.AnimationCurrent = new Animation(new Rect(), CTMain.GetTexture(CTIngame.LevelCurrent.LevelStyle, TextureID), 1, 1, 0);
        this.AnimationCurrent.animationFrame = rectLength;

        eLaserCollision = new PhysObject.CollisionEventHandler(EvaluateCollision);
        CollisionHandler += eLaserCollision;

        CTIngame.LevelCurrent.ListAllObjects.Add(this);
    }

    public override void Unsubcribe()
    {
        CollisionHandler -= eLaserCollision;
    }

    public override void Update(Level curLevel)
    {

        if (!this.Frozen)
        {
            // Rotation points opposite the travel direction, towards the back point.
            this.Rotation = Mathf.Atan2(Helper.NormVec2(Velocity).y, Helper.NormVec2(Velocity).x) - MathHelper.ToRadians(180);
        }

        if (this.Frozen)
        {
            // Runs on the first frozen update only, because it sets Origin.x to 0: the sprite is
            // anchored at its end and unflipped, and the back point is pulled 32 units forward
            // along the velocity.
            if (Origin.x != 0)
            {
                SpriteEffects = global::SpriteEffects.None;
                this.Origin = new Vector2(0, 32);
                this.BackPoint += Helper.NormVec2(Velocity) * 32f;
            }
        }

        if (!this.Frozen) { base.Update(curLevel); }

        
        // Physics and bounces may change the speed, so it is reset to LaserSpeed in the current
        // direction.
        if (!this.Frozen) { this.Velocity = Helper.NormVec2(Velocity) * Parent.LaserSpeed; }
       
        if (!Frozen)
        {            
             // A moving segment shows 32 more pixels than its length: for length 100, x is 124 and
             // width 132. A frozen one shows exactly its length, x 156 and width 100. Both are
             // capped at 256 pixels by the clamp.
             this.AnimationCurrent.animationFrame.x = 224 - (int)Vector2.Distance(Position, BackPoint);
             if (AnimationCurrent.animationFrame.x < 0) { AnimationCurrent.animationFrame.x = 0; }
             AnimationCurrent.animationFrame.width = 256 - AnimationCurrent.animationFrame.x;
        }
        else
        {
            this.AnimationCurrent.animationFrame.x = 256 - (int)Vector2.Distance(Position, BackPoint);
            if (AnimationCurrent.animationFrame.x < 0) { AnimationCurrent.animationFrame.x = 0; }
            AnimationCurrent.animationFrame.width = 256 - AnimationCurrent.animationFrame.x;
        }
        
        // Beyond 256 units the back point moves with the velocity, so a moving segment keeps a
        // length near 256; this also runs while the segment is frozen.
        if (Vector2.Distance(Position, BackPoint) > 256)
        {
            BackPoint += Velocity * Time.deltaTime * CTMain.GT;
        }
        if (Parent.ScheduleRemoval) { ScheduleRemoval = true; }
    }

    public void EvaluateCollision(PhysObject collider, LevelObject collidee, Vector2 normal)
    {
        if (collider == this)
        {
            if (collidee.Type == typeof(LevelSolidObject) ||
                collidee.Type == typeof(LevelBreakableObject) ||
                (collidee.Type == typeof(LevelColoredObject) && collidee.IsSolidObject == true))
            {
                Frozen = true;
                // A hit on a solid, breakable or solid coloured object freezes this segment and,
                // while the chain has fewer than 9 segments, starts a new one here with the
                // velocity reflected about the surface normal.
                if (Parent.Children.Count < 9)
                {
                    new puLaserBeamChild(Parent, Position, Helper.Reflect(Velocity, normal));
                    CTMain.Audio.PlaySound(AudioManager.sndLaserImpact);
                }

                // The impact effect is skipped once Color.a has dropped to 48/255 or below.
                if (Color.a > 48f / 255f) { CTMain.ParticleManager.CreateFX_LaserImpact(Position, Parent.GravityBeam); }
            }
        }
    }
}

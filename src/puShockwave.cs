/*
 * Cone-shaped shockwave that drifts forward at TravelSpeed, grows to MaxScale over its 0.37 second
 * lifespan and flings physical objects ahead of it away from its centre. ImpactList records what
 * has been hit, so each object is flung at most once per wave.
 */
using UnityEngine;
using System.Collections.Generic;

public class puShockwave : LevelObject // Powerup
{

    float TravelSpeed = 64f;

    float MaxScale = 1.25f;
    float Lifespan = 0.37f;
    float FadeTime = 0.05f;
    float ColorAlpha = 255;

    Vector2 Angle;

    float CurrentLife;

    Vector2 StartPosition;

    public static bool ShockwaveActive = false;

    float FlingSpeed = 800;

    List<LevelObject> ImpactList = new List<LevelObject>();

    public puShockwave(Vector2 position, Vector2 velocity)
    {
        this.Scale = 0f;
        this.Position = position;
        this.TextureID = 43;
        this.Origin = new Vector2(0, 256);
        this.Type = this.GetType();
        this.DrawOrder = CTIngame.sortParticleFX;
        InputManager.CorrectVelocityInput(ref velocity);
        StartPosition = position;
        Angle = Helper.NormVec2(velocity);
        this.Rotation = Mathf.Atan2(Angle.y, Angle.x);

        CTMain.Audio.PlaySound(AudioManager.sndShockwave);
        CTIngame.LevelCurrent.ListAllObjects.Add(this);
    }

    public override void Update(Level level)
    {
        ShockwaveActive = true;

        Position += Angle * TravelSpeed * Time.deltaTime * CTMain.GT;

        CurrentLife += Time.deltaTime * CTMain.GT;

        if (CurrentLife >= Lifespan) { this.ScheduleRemoval = true; }

        if (CurrentLife >= Lifespan - FadeTime)
        {
            // The fade covers the last FadeTime seconds, and the divisor is Lifespan minus
            // FadeTime, so at 0.32 seconds alpha is about 39.8 and it reaches 0 at 0.37.
            ColorAlpha = 255 * ((Lifespan - CurrentLife) / (Lifespan - FadeTime));
        }

        this.Alpha = ColorAlpha / 255;

        // Reach grows with scale, because the hit radius is 256 times Scale; halfway through the
        // life that is 160 units.
        this.Scale = MaxScale * (CurrentLife / Lifespan);

        foreach (LevelObject o in level.ListAllObjects)
        {
            if (o.IsPhysical && Vector2.Distance(o.Position, Position) <= (256 * Scale) && o.Type != typeof(Target))
            {
                bool newImpact = false;

                foreach (LevelObject checkList in ImpactList)
                {
                    // newImpact is true when o is already in ImpactList, and such objects are not
                    // flung again.
                    if (o == checkList) { newImpact = true; }
                }

                Vector2 o_pos_angle = Helper.NormVec2(o.Position - Position);

                // calculate dot product
                float dot = Vector2.Dot(Angle, o_pos_angle);

                // The dot product with the travel direction must reach 0.5111, so only objects
                // inside a cone in front of the wave are affected.
                if (!newImpact && dot >= 0.5111)
                {
                    if (o.Type == typeof(Critter))
                    {
                        Critter c = (Critter)o;
                        // A dead critter is skipped; objects later in the list are still
                        // checked this frame.
                        if (c.Dead) { continue; }
                        if (c.isGrounded) { c.Velocity.y = -32; }
                    }
                        // Any IsPhysical object is treated as a PhysObject and sent at FlingSpeed
                        // straight away from the wave's current position.
                        PhysObject po = (PhysObject)o;
                        po.Velocity = o_pos_angle * FlingSpeed;

                        ImpactList.Add(o);
                    
                }
            }
        }
    }
}

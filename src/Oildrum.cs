/*
 * A heavy, explosive physics barrel that leaks oil while it moves fast. Update creates the leak
 * emitter once the particle manager exists and runs the base physics. It then turns the leak on
 * above 256 units per second, and off after a bounce with a near -y normal or when gravity is
 * zero. Destroy spawns an explosion once and retires the emitter.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class Oildrum : PhysObject
{
    [XmlIgnore]
    public ParticleEmitter ParticleEmitter;

    [XmlIgnore]
    private bool setup;

    public Oildrum()
    {
        BoundingRect = new Rect();
        Type = GetType();

        Gravity = 900f;
        IsPhysical = true;
        CollisionRules = CollisionRules.Oildrum;
        DrawOrder = CTIngame.sortSolidItems;
        Bounce = 0.25f;
        Origin = new Vector2(64, 64);

        IsExplosive = true;
        HP = 255;
    }

    public Oildrum(Rect boundingRect, int texID)
    {
        BoundingRect = boundingRect;
        TextureID = texID;

        Type = GetType();

        Gravity = 900f;
        IsPhysical = true;
        CollisionRules = CollisionRules.Oildrum;
        DrawOrder = CTIngame.sortSolidItems;
        Bounce = 0.25f;
        Origin = new Vector2(64, 64);

        IsExplosive = true;
        HP = 255;
    }

    public override LevelObject Clone()
    {
        return new Oildrum(BoundingRect, TextureID);
    }

    public override void Clone(Level level)
    {
        CloneType(new Oildrum(), level);
    }

    public override void Update(Level curLevel)
    {
        if (!setup)
        {
            Origin = new Vector2(64, 64);
            setup = true;
        }

        //Create the Emitter.
        if (ParticleEmitter == null && CTMain.ParticleManager != null)
        {
            ParticleEmitter = CTMain.ParticleManager.CreateFX_OilLeak(this);
        }

        base.Update(curLevel);

        // Runs after base.Update so the decision uses this frame's velocity and bounce. Both
        // branches use the emitter, so the particle manager must exist by the first Update.
        if (Velocity.magnitude > 256f && ParticleEmitter.eEmitting == false)
        {
            ParticleEmitter.eEmitting = true;
        }
        else if ((ParticleEmitter.eEmitting && LastBounceNormal.y <= -0.9f) || Gravity == 0f)
        {
            ParticleEmitter.eEmitting = false;
        }
    }

    public override void Destroy()
    {
        // The explosion spawns only if removal was not already scheduled, but the emitter is
        // marked for removal either way.
        if (!ScheduleRemoval)
        {
            CTMain.ParticleManager.CreateFX_Explosion(ScreenPosition);
        }

        ParticleEmitter.ScheduleRemoval = true;
    }
}

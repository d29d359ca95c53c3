/*
 * Wraps a particle emitter as an invisible, intangible level object that adds itself to the
 * current level when built. Each update advances the emitter. Once the emitter is marked for
 * removal and holds no particles, the object drops the emitter and schedules its own removal. Two
 * helpers give per-particle glow values: an angle between particle and emitter, and a fade factor
 * from particle age. Both write the shared field f, so a result must be read before the next call.
 */
using UnityEngine;
using System.Xml.Serialization;

// --- SMOKE EMITTER

public class SmokeEmitter : LevelObject 
{
    public ParticleEmitter Emitter;
    public Texture2D TextureBase;
    public Texture2D TextureMatte;
    public Texture2D TextureOverlay;
    public Texture2D TextureGlow;
    public bool Foreground;
    public GlowRotation GlowRotation;

    public float TimerGlowLife = 0.5f;
    public float TimerGlowFadeout = 0.5f;

    private float f;
    private Vector2 offsetFromEmitter;

    public SmokeEmitter(ParticleEmitter emitter, Texture2D basetex, Texture2D matte, bool foreground)
    {
        Visible = false;
        Type = GetType();
        CollisionRules = CollisionRules.Intangible;
        
        Emitter = emitter;
        Emitter.Level = CTIngame.LevelCurrent;
        TextureBase = basetex;
        TextureMatte = matte;

        // The foreground flag decides Enabled.
        Enabled = foreground;

        CTIngame.LevelCurrent.ListAllObjects.Add(this);
    }

    public float CalcGlowRotation(Particle p)
    {
        f = 0;
        if (GlowRotation == GlowRotation.Directional)
        {
            f = Mathf.Atan2(Emitter.ePosition.y - p.Position.y, Emitter.ePosition.x - p.Position.x);
        }
        else
        {
            offsetFromEmitter = Emitter.ePosition - p.Position;
            // Mirroring x reverses the angle's sense. A particle 10 to the right of the emitter
            // has offset (-10, 0), which becomes (10, 0) and gives 0, where the directional mode
            // gives pi.
            offsetFromEmitter.x *= -1;

            f = Mathf.Atan2(offsetFromEmitter.y, offsetFromEmitter.x);
        }
        return f;
    }

    public float CalcGlowFade(Particle p)
    {
        if (p.LifeInSeconds <= TimerGlowLife)
        {
            f = 1;
        }
        else
        {
            // Full strength until TimerGlowLife, then a linear fade over TimerGlowFadeout. With
            // the 0.5/0.5 defaults, an age of 0.75 s gives 1 - 0.5 = 0.5, and 1 s or more gives 0.
            f = Mathf.Clamp((p.LifeInSeconds - TimerGlowLife) / TimerGlowFadeout, 0, 1);
            f = Mathf.Abs(1 - f);
        }
        return f;
    }

    public override void Update(Level level)
    {
        if (Emitter != null)
        {
            Emitter.Update();
        }
        if (Emitter.ScheduleRemoval && Emitter.TotalParticles == 0)
        {
            Emitter = null;
            ScheduleRemoval = true;
        }
    }
}

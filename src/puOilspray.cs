/*
 * Invisible owner of one player's oil spray emitter: each update it sets the emitter's particle
 * velocity to that player's arrow scale times 1100, and it removes itself once the emitter is null
 * or scheduled for removal.
 */
using UnityEngine;

public class puOilspray : LevelObject // Powerup
{
    public ParticleEmitter Emitter;
    int player;

    public puOilspray(int p)
    {

        this.Visible = false;

        this.CollisionRules = CollisionRules.Intangible;
        Emitter = CTMain.ParticleManager.CreateFX_PowerupOilSpray(p);
        this.Emitter.pVelocity = CTIngame.fArrowScale[p] * 1100;
        this.player = p;
        CTMain.Audio.PlaySound(SoundType.OilBubbles);
        CTIngame.LevelCurrent.ListAllObjects.Add(this);
    }

    public override void Update(Level level)
    {
        if (this.Emitter != null) { Emitter.pVelocity = CTIngame.fArrowScale[player] * 1100; }
        if (Emitter == null || Emitter.ScheduleRemoval) { this.ScheduleRemoval = true; }
    }
}

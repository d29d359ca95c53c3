/*
 * Thrown bomb that flies under physics and spins in step with its horizontal speed, with a fuse
 * particle emitter that turns with it. It explodes when its fuse timer reaches 4.75 or its HP runs
 * out.
 */
using UnityEngine;

public class puBomb : PhysObject // Powerup
{

    public ParticleEmitter Emitter;

    public float timer;

    Vector2 emitterOffset = Vector2.zero;

    public puBomb(Vector2 position, Vector2 velocity)
    {
        this.BoundingRect = new Rect(0, 0, 48, 48);
        this.TextureID = 57;
        this.Type = this.GetType();
        this.CollisionRules = CollisionRules.Intangible;
        this.DrawOrder = CTIngame.sortPhysItems;
        this.Origin = new Vector2(BoundingRect.width / 2, BoundingRect.height / 2);
        this.IsSolidObject = false;
        this.IsPhysical = true;
        this.IsExplosive = true;
        this.Rotatable = false;
        this.Origin = new Vector2(32, 32);
        this.HP = 255f;
        this.Position = position;
        this.Velocity = velocity * 1100;
        this.Emitter = CTMain.ParticleManager.CreateFX_Fuse(this.Position);
        this.Origin = new Vector2(32, 38); 
        CTIngame.LevelCurrent.ListAllObjects.Add(this);
    }

    public override void Update(Level curLevel)
    {
        base.Update(curLevel);

        if (CTIngame.LevelCurrent != null)
        {
            if (CTIngame.LevelCurrent.RulesetType == RulesetType.Abyss)
            {
                // In the Abyss ruleset HP drains 255 over 4.75 seconds of plain Time.deltaTime,
                // not scaled by CTMain.GT, and green and blue fade with it so the bomb reddens.
                HP -= (255f / 4.75f) * Time.deltaTime;
                this.Color.g = this.Color.b = HP / 255f;
            }
        }


        // Spin is proportional to horizontal velocity: at 300 units per second the bomb turns 440
        // degrees per second.
        this.Rotation += MathHelper.ToRadians(1.4666667f * this.Velocity.x * Time.deltaTime);

        if (this.Rotation < 0) { this.Rotation += Mathf.PI * 2f; }
        if (this.Rotation > Mathf.PI * 2f) { this.Rotation -= Mathf.PI * 2f; }

        // Unit vector at the rotation minus 90 degrees; scaled by 24 below, it keeps the fuse
        // emitter 24 units from the centre and turning with the bomb.
        this.emitterOffset.x = Mathf.Cos(this.Rotation - MathHelper.ToRadians(90));
        this.emitterOffset.y = Mathf.Sin(this.Rotation - MathHelper.ToRadians(90));

        Emitter.ePosition = this.Position + (emitterOffset * 24);
        Emitter.eRotation = MathHelper.ToDegrees(this.Rotation) - 90;

        // The fuse counts game-time-scaled seconds; on expiry or at zero HP the bomb's removal,
        // the explosion, its effect and the fuse emitter's removal all happen in the same frame.
        timer += Time.deltaTime * CTMain.GT;
        if (timer >= 4.75f || this.HP <= 0)
        {
            this.ScheduleRemoval = true;
            new Explosion(this.Position, 128);
            CTMain.ParticleManager.CreateFX_Explosion(this.Position);
            this.Emitter.ScheduleRemoval = true;
        }
    }
}

/*
 * Fireball projectile that carries an invisible, permanent Fire along with it, burns any free
 * living critter it overlaps and ends when it hits a solid object. The collision handler is
 * attached in the constructor and detached in Unsubcribe, and Destroy spawns a radial fire effect
 * and schedules the attached fire for removal.
 */
using UnityEngine;
using Extensions;

public class puFireball : PhysObject // Powerup
{
    public ParticleEmitter Emitter; 
    Fire fire;

    PhysObject.CollisionEventHandler eFireballCollision;

    Vector2 emitterOffset = Vector2.zero;

    public puFireball(Vector2 position, Vector2 velocity)
    {
        this.BoundingRect = new Rect(0, 0, 32, 32);
        this.TextureID = 41;
        this.Type = this.GetType();
        this.CollisionRules = CollisionRules.Intangible;
        this.DrawOrder = CTIngame.sortPhysItems;
        this.IsNotFlickable = true;
        this.Origin = new Vector2(64, 64);
        this.IsPhysical = true;
        this.Position = position;
        this.Velocity = velocity * 1100;
        // The companion Fire follows the ball's position each update but is not drawn, and it is
        // given the ball's bounding rectangle.
        this.fire = new Fire(CTIngame.LevelCurrent, position);
        this.fire.Drawable = false;
        this.fire.Permanent = true;
        this.fire.Scale = 1.0f;
        this.fire.BossFireballs = true;
        this.fire.BoundingRect = BoundingRect;
        eFireballCollision = new PhysObject.CollisionEventHandler(EvaluateCollision);
        this.CollisionHandler += eFireballCollision;
        CTMain.Audio.PlaySound(AudioManager.sndFireball);
        CTIngame.LevelCurrent.ListAllObjects.Add(this);
    }

    public override void Unsubcribe()
    {
        this.CollisionHandler -= eFireballCollision;
    }

    public override void Update(Level curLevel)
    {
        base.Update(curLevel);

        this.fire.Position = this.Position;

        // Points the sprite along the direction of travel.
        this.Rotation = Mathf.Atan2(Helper.NormVec2(this.Velocity).y, Helper.NormVec2(this.Velocity).x);

        foreach (LevelObject o in curLevel.ListAllObjects)
        {
            if (o.Type == typeof(Critter))
            {
                if (this.BoundingRect.Intersects(o.BoundingRect))
                {
                    Critter c = (Critter)o;
                    if (c.Captured == false && c.Dead == false)
                    {
                        c.Kill(DeathType.Burned);
                        // Range(0, 2) yields 0 or 1, and the same roll sets both the sprite flip
                        // and a 64 unit sideways push, so the flip and the push direction always
                        // agree.
                        int rnd2 = UnityEngine.Random.Range(0, 2);
                        c.SpriteEffects = (rnd2 == 0) ? global::SpriteEffects.None : global::SpriteEffects.FlipHorizontally;
                        c.Velocity.x = (rnd2 == 0) ? 64f : -64f;
                    }
                }
            }
        }
    }

    public void EvaluateCollision(PhysObject collider, LevelObject collidee, Vector2 normal)
    {
        // Only the ball's own hits on solid objects end it, and both the ball and its fire are
        // scheduled for removal.
        if (collider == this && collidee.IsSolidObject)
        {
            ScheduleRemoval = true;
            fire.ScheduleRemoval = true;
        }
    }

    public override void Destroy()
    {
        CTMain.ParticleManager.CreateFX_FireRadial(this);
        this.fire.ScheduleRemoval = true;
    }
}

/*
 * Thrown water balloon that bursts when it touches an object whose collision rules are Buzzsaw,
 * None or Spikes. Bursting removes the balloon and leaves two splashes with spray and sound. It
 * also puts out every fire within 192 units and marks oil decals within the same range for
 * removal. The collision handler is attached in the constructor and detached in Destroy, and
 * Splash holds the position, scale, textures and rotation of one splash mark.
 */
using UnityEngine;

public class puWaterBalloon : PhysObject // Powerup
{
    PhysObject.CollisionEventHandler eBalloonCollision;

    public puWaterBalloon(Vector2 position, Vector2 velocity)
    {
        this.BoundingRect = new Rect(0, 0, 32, 32);
        this.TextureID = 54;
        this.Type = this.GetType();
        this.CollisionRules = CollisionRules.Intangible;
        this.DrawOrder = CTIngame.sortPhysItems;
        this.Origin = new Vector2(BoundingRect.width / 2, BoundingRect.height / 2);
        this.IsSolidObject = false;
        this.IsPhysical = true;
        this.Rotatable = false;
        this.Origin = new Vector2(32, 32);
        this.Position = position;
        this.Velocity = velocity * 1100;
        CTIngame.LevelCurrent.ListAllObjects.Add(this);
        eBalloonCollision = new PhysObject.CollisionEventHandler(EvaluateCollision);
        this.CollisionHandler += eBalloonCollision;
    }

    public void EvaluateCollision(PhysObject collider, LevelObject collidee, Vector2 normal)
    {
        if (this == collider)
        {
            if (collidee.CollisionRules == global::CollisionRules.Buzzsaw || collidee.CollisionRules == global::CollisionRules.None || collidee.CollisionRules == global::CollisionRules.Spikes)
            {
                this.ScheduleRemoval = true;
                ExplosionManager.Splashes.Add(new Splash(this.Position, 2f));
                ExplosionManager.Splashes.Add(new Splash(this.Position, 2f));
                CTMain.ParticleManager.CreateFX_WaterSpray(this.Position);
                CTMain.Audio.PlaySound(AudioManager.sndWaterSplashLg);

                bool isFireWilted = false;
                // One hiss plays for the whole burst, however many fires were put out.
                foreach (Fire f in FireManager.Fires)
                {
                    if (Vector2.Distance(f.Position, this.Position) <= 192)
                    {
                        CTMain.ParticleManager.CreateFX_SmokePuff(f.Position);
                        f.ScheduleRemoval = true;
                        isFireWilted = true;
                    }
                }
                if (isFireWilted) { CTMain.Audio.PlaySound(AudioManager.sndHiss); }

                // Only oil decals are cleared, so other decal types in range stay.
                for (int i = DecalManager.Decals.Count - 1; i >= 0; i--)
                {
                    if (DecalManager.Decals[i].DecalType == DecalType.Oil && Vector2.Distance(DecalManager.Decals[i].Position, this.Position) <= 192)
                    {
                        DecalManager.Decals[i].ScheduleRemoval = true;
                    }
                }
            }
        }
    }

    public override void Destroy()
    {
        this.CollisionHandler -= eBalloonCollision;
    }

    public override void Update(Level curLevel)
    {
        base.Update(curLevel);
    }
}

public class Splash
{
    public Texture2D SplashTexture;
    public Texture2D SplashNormal;
    public float Scale;
    public float LifeSpan = 6f;
    public Vector2 Origin;
    public Vector2 Position;
    public float Rotation;
    public Color Color = CTHUD.cWhite;
    public float Alpha = 255;


    public Splash(Vector2 position, float scale)
    {
        // With integer arguments Random.Range(0, 1) returns 0, so the first splash textures are
        // chosen.
        int rnd = UnityEngine.Random.Range(0, 1);
        if (rnd == 0)
        {
            SplashTexture = CTIngame.texSplash01;
            SplashNormal = CTIngame.texSplash01Normal;
        }

        Position = position;
        Scale = scale;
        // The origin is the centre of the normal map texture, so the splash is rotated and scaled
        // about its middle.
        this.Origin = new Vector2(SplashNormal.width / 2f, SplashNormal.height / 2f);
        // Random whole-degree rotation from 0 to 359, converted to radians.
        this.Rotation = MathHelper.ToRadians(UnityEngine.Random.Range(0, 360));
    }
}

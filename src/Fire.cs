/*
 * Runs fires that grow, burn for a set lifespan, shrink and spread. Each Fire adds itself to
 * FireManager.Fires and grows toward scale 1. After lifeSpan seconds of game time it shrinks and
 * fades the oil decal it burns on. While alive it ignites nearby oil decals and burns explosive
 * objects and critters that overlap its bounding rect. FireManager sorts fires by remaining life,
 * flags fires with no solid support, and sets the crackle loop volume from the fire count.
 * FireStarter is a level object that places one permanent full-size fire on its first update and
 * then removes itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Extensions;

public class Fire {
    public Vector2 Position = Vector2.zero;
    public float Scale;
    public float DrawOrderModifier;
    public bool ScheduleRemoval;
    public float HeatRotation;
    public int HeatRotationDir;

    public Vector2 Origin = new Vector2(64, 96);
    public Rect BoundingRect = new Rect(0, 0, 0, 0);

    public bool HeatEnabled = true;
    public float life;
    /// <summary>
    /// Measured in seconds of game time scaled by CTMain.GT.
    /// </summary>
    public float lifeSpan = 10;
    private Level level;

    public Dictionary<string, Animation> AnimationList = new Dictionary<string, Animation>();
    public Animation AnimationCurrent;
    public Rect AnimationFrame = new Rect(0, 0, 128, 128);
    /// <summary>
    /// Permanent fires skip the grow, burn and shrink cycle, so they never touch decal.
    /// </summary>
    public bool Permanent;
    public bool BossFireballs;
    public Decal decal;
    private Rect heatEffectRect = new Rect();
    public float HeatEffectWidth = 128;
    public bool Drawable = true;
    private Texture2D Texture;

    public Fire(Level lvl, Vector2 position) {
        Position = position;
        Scale = 0f;
        level = lvl;
        FireManager.Fires.Add(this);
        Texture = CTIngame.texFire;
        // Integer Range gives 1 to 127, so the offset is 0.0001 to 0.0127.
        DrawOrderModifier = UnityEngine.Random.Range(1, 128) * 0.0001f;
        AnimationCurrent = new Animation(AnimationFrame, Texture, 12, 8, 0);
        AnimationList.Add("Idle", AnimationCurrent);

        AnimationList["Idle"].Play(true);
        HeatRotation = MathHelper.ToRadians(UnityEngine.Random.Range(0, 360));
        // Range(0, 2) returns 0 or 1, so the subtraction gives -1 or 0, and 0 is replaced by 1;
        // the direction is -1 or 1.
        HeatRotationDir = UnityEngine.Random.Range(0, 2) - 1;
        if (HeatRotationDir == 0) {
            HeatRotationDir = 1;
        }
    }

    /// <summary>
    /// The half-size offset is multiplied by Scale a second time, so the rect is centred only at
    /// scale 1: at Scale 0.5 the width is 64 and x is Position.x - 16. The rect is then raised by
    /// 128 × Scale.
    /// </summary>
    public Rect HeatEffectRect {
        get {
            heatEffectRect.width = (int)(HeatEffectWidth * Scale);
            heatEffectRect.height = (int)(128 * Scale);
            heatEffectRect.x = (int)(Position.x - heatEffectRect.width / 2 * Scale);
            heatEffectRect.y = (int)(Position.y - heatEffectRect.height / 2 * Scale);
            heatEffectRect.y -= (int)(128 * Scale);
            return heatEffectRect;
        }
    }

    private Decal d;

    public void Update() {
        // The heat effect turns 30 degrees per game-second in HeatRotationDir.
        HeatRotation += MathHelper.ToRadians(30) * UnityEngine.Time.deltaTime * CTMain.GT * HeatRotationDir;
        AnimationCurrent.Update();
        if (!Permanent) {
            life += UnityEngine.Time.deltaTime * CTMain.GT;
            if (life <= lifeSpan) {
                // Grows 0.5 per game-second, reaching 1 in about 2 s; an overshoot is clamped to 1
                // on the next frame.
                if (Scale < 1)
                    Scale += 0.5f * UnityEngine.Time.deltaTime * CTMain.GT;
                else if (Scale > 1)
                    Scale = 1;
            }
            else {
                // After the lifespan the fire shrinks 0.25 per game-second, and the decal's alpha
                // follows Scale, so a non-permanent fire needs its decal assigned by then.
                if (Scale > 0.01f) {
                    Scale -= 0.25f * UnityEngine.Time.deltaTime * CTMain.GT;
                    decal.Alpha = Scale;
                }
                else if (Scale < 0.01f) {
                    // Below 0.01 both the fire and its decal are flagged for removal.
                    Scale = 0;
                    ScheduleRemoval = true;
                    decal.Alpha = 0;
                    decal.ScheduleRemoval = true;
                }
            }
        }

        // At scale 1 the rect spans x ± 48 horizontally and runs from 96 above to 24 below the
        // position.
        BoundingRect.x = (int)(Position.x - 48 * Scale);
        BoundingRect.width = (int)(96 * Scale);
        BoundingRect.y = (int)(Position.y - 96 * Scale);
        BoundingRect.height = (int)(120 * Scale);

        // An oil decal ignites when it lies within 64 × Scale or its point falls inside
        // BoundingRect; new fires start at Scale 0, so fire spreads only as each new fire grows.
        for (int i = DecalManager.TotalDecals - 1; i >= 0; i--) {
            d = DecalManager.Decals[i];
            if (d.DecalType == DecalType.Oil) {
                if (Vector2.Distance(d.Position, Position) <= 64 * Scale || BoundingRect.Contains2(d.Point)) {
                    if (d.Fire == null) {
                        Fire f = new Fire(level, d.Position);
                        d.Fire = f;
                        f.decal = d;
                    }
                }

            }
        }
        // Explosive non-critter objects lose 16 HP per game-second, or 48 with BossFireballs, and
        // green and blue are set to HP / 255 to tint them. They detonate once green is no longer
        // above zero, so an object at 255 HP lasts about 16 s.
        foreach (LevelObject obj in level.ListAllObjects) {
            if (BoundingRect.Intersects(obj.BoundingRect) && !obj.ScheduleRemoval) {
                if (obj.Type != typeof(Critter) && obj.IsExplosive) {
                    if (obj.Color.g > 0) {
                        obj.HP -= 16 * UnityEngine.Time.deltaTime * CTMain.GT;
                        if (obj.IsExplosive && BossFireballs) {
                            obj.HP -= 32 * UnityEngine.Time.deltaTime * CTMain.GT;
                        }
                        obj.Color.g = obj.Color.b = obj.HP / 255f;
                    }
                    else {
                        CTMain.ParticleManager.CreateFX_Explosion(obj.Position);
                        obj.ScheduleRemoval = true;
                        if (obj.Type == typeof(Oildrum)) {
                            Oildrum oildrum = (Oildrum)obj;
                            oildrum.ParticleEmitter.ScheduleRemoval = true;
                        }

                    }
                }
                else if (obj.Type == typeof(Critter)) {
                    // A critter that is not oiled loses 64 HP per game-second; once its HP is at
                    // or below zero, or if it is oiled, it burns at once.
                    Critter critter = (Critter)obj;
                    if (!critter.Dead && !critter.ScheduleRemoval && BoundingRect.Intersects(critter.BoundingRect) && !critter.Captured) {
                        if (critter.HP > 0 && !critter.IsOiled) {
                            critter.HP -= 64 * UnityEngine.Time.deltaTime * CTMain.GT;
                            critter.Color.g = critter.Color.b = critter.HP / 255f;
                        }
                        else if (critter.HP <= 0 || critter.IsOiled) {
                            // Both drag slots are cleared before Kill, so neither slot keeps
                            // holding the burned critter.
                            if (critter == CTIngame.lvlDragObject[0]) {
                                CTIngame.lvlDragObject[0] = null;
                            }
                            if (critter == CTIngame.lvlDragObject[1]) {
                                CTIngame.lvlDragObject[1] = null;
                            }
                            critter.Kill(DeathType.Burned, null);
                            critter.AnimationCurrent.animationFrame.width = 128;
                            critter.AnimationCurrent.animationFrame.height = 128;
                            critter.Origin = new Vector2(64, 64);
                            critter.Color = CTHUD.cWhite;
                            if (critter.OilEmitter != null) {
                                critter.OilEmitter.ScheduleRemoval = true;
                            }
                        }
                    }
                }
            }
        }
    }


}

public static class FireManager {
    public static List<Fire> Fires = new List<Fire>();

    public static void Update() {
        // Sorts the shared list in place by remaining life, so a fire with 2 s left comes before
        // one with 8 s. Permanent fires never advance life and stay at 10.
        Fires.Sort((Fire f1, Fire f2) => (f1.lifeSpan - f1.life).CompareTo(f2.lifeSpan - f2.life));
    }
    /// <summary>
    /// Tests a 32 × 32 box centred on each fire against solid objects other than obj, and flags
    /// fires that touch none; a fire resting only on obj is therefore flagged.
    /// </summary>
    public static void CheckForSolidObjects(LevelObject obj) {
        foreach (Fire fire in Fires) {
            bool foundSolid = false;
            Rect boundRect = new Rect() {
                x = fire.Position.x - 16,
                y = fire.Position.y - 16,
                width = 32,
                height = 32
            };

            foreach (LevelObject l in CTIngame.LevelCurrent.ListAllObjects) {
                if (l.IsSolidObject) {
                    if (l != obj) {
                        if (boundRect.Intersects(l.BoundingRect)) {
                            foundSolid = true;
                            break;
                        }
                    }
                }
            }

            if (foundSolid == false) {
                fire.ScheduleRemoval = true;
            }
        }
    }

    private static int i = 0;
    public static void AdjustVolume() {
        i = Fires.Count;
        // Volume saturates at 16 fires.
        if (i > 16) {
            i = 16;
        }

        // The loop pauses with no fires; otherwise volume is min(count, 16) / 16 of VolumeSound,
        // so 4 fires at VolumeSound 1 give 0.25.
        if (i == 0 && AudioManager.sndFireCrackleSE.isPlaying) {
            AudioManager.sndFireCrackleSE.Pause();
            return;
        }
        else if (i > 0 && !AudioManager.sndFireCrackleSE.isPlaying) {
            AudioManager.sndFireCrackleSE.Play();
        }
        AudioManager.sndFireCrackleSE.volume = (float)i / (float)16 * (float)AudioManager.VolumeSound;
    }
}

/// <summary>
/// Both constructors set the same debug texture frame, and Clone copies only the bounding rect and
/// texture id.
/// </summary>
public class FireStarter : LevelObject {
    private bool HasRun;

    public FireStarter() {
        BoundingRect = new Rect();
        Type = this.GetType();
        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortParticleFX;
        Origin = new Vector2(64, 96);
        AnimationCurrent = new Animation(new Rect(0, 0, 128, 128), CTMain.GetTexture(LevelStyle.Debug, 26), 1, 1, 0);
        AnimationCurrent.animationFrame = new Rect(0, 0, 128, 128);
    }
    public FireStarter(Rect boundingRect, int texID) {
        BoundingRect = boundingRect;
        TextureID = texID;
        Type = this.GetType();
        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortParticleFX;
        Origin = new Vector2(64, 96);
        AnimationCurrent = new Animation(new Rect(0, 0, 128, 128), CTMain.GetTexture(LevelStyle.Debug, 26), 1, 1, 0);
        AnimationCurrent.animationFrame = new Rect(0, 0, 128, 128);
    }

    public override LevelObject Clone() {
        return new FireStarter(BoundingRect, TextureID);
    }

    public override void Clone(Level level) {
        this.CloneType(new FireStarter(), level);
    }

    public override void Update(Level level) {
        // HasRun limits it to one fire even if removal takes more than a frame; the fire is
        // permanent and at full size, so it never reads decal.
        if (!HasRun) {
            Fire f = new Fire(level, Position);
            f.Scale = 1;
            f.Permanent = true;
            HasRun = true;
            this.ScheduleRemoval = true;
        }
        base.Update(level);
    }
}

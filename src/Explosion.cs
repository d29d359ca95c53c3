/*
 * Runs expanding blast circles and their short-lived visuals. Constructing an Explosion registers
 * it, leaves an explosion decal, spawns a flash and starts a rumble. ExplosionManager.Update grows
 * each radius every frame and tests it against oil decals, which it ignites, and against bubbles.
 * It also tests level objects: explosives detonate, BossBot takes damage, breakable walls break
 * and critters die. Finished explosions, expired flashes and faded splashes are removed only after
 * every blast has been processed. LevelCurrent must be set before Update runs while any explosion
 * is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Extensions;

/// <summary>
/// A circle at Position whose Radius grows from 0 up to MaxRadius, which the constructor always
/// overwrites.
/// </summary>
public class Explosion {
    public Vector2 Position = new Vector2();
    public float Radius;
    public float MaxRadius = 128;
    public bool ScheduleRemoval;

    public Explosion(Vector2 position, float maxRadius) {
        Position = position;
        MaxRadius = maxRadius;
        ExplosionManager.Explosions.Add(this);
        DecalManager.AddDecal(position, CTIngame.texCharMark01, DecalType.Explosion);
        ExplosionFlash explosionFlash = new ExplosionFlash(position, 1);
        // Rumble grows with the number of active explosions: with 3 active the two strengths are
        // 0.6 and 0.45, and from 5 on both reach their caps of 1 and 0.75.
        Rumble.Vibrate(0.5f, Mathf.Min(0.2f * ExplosionManager.Explosions.Count, 1), Mathf.Min(0.15f * ExplosionManager.Explosions.Count, 0.75f), 0f, 0f);
    }

}

public static class ExplosionManager {
    public static Level LevelCurrent;
    public static List<Explosion> Explosions = new List<Explosion>();
    public static List<ExplosionFlash> Flashes = new List<ExplosionFlash>();
    public static List<Splash> Splashes = new List<Splash>();


    public static void Update() {
        for (int i = 0; i < Explosions.Count; i++) {
            // Grows by 1200 units per second of unscaled frame time, unlike flashes, which use
            // CTMain.GT; a 128 MaxRadius is reached in about 0.107 s.
            Explosions[i].Radius += 1200 * UnityEngine.Time.deltaTime;
            // The blast is clamped and flagged, but the rest of this iteration still runs at the
            // full radius, so the final frame still applies its effects.
            if (Explosions[i].Radius >= Explosions[i].MaxRadius) {
                Explosions[i].Radius = Explosions[i].MaxRadius;
                Explosions[i].ScheduleRemoval = true;
            }
            // Every oil decal inside the radius gets at most one Fire, since the null check blocks
            // re-ignition on later frames; decal and fire are linked both ways so the fire can
            // fade its decal.
            for (int d = DecalManager.TotalDecals - 1; d >= 0; d--) {
                if (DecalManager.Decals[d].DecalType == DecalType.Oil) {
                    if (Vector2.Distance(Explosions[i].Position, DecalManager.Decals[d].Position) <= Explosions[i].Radius) {
                        if (DecalManager.Decals[d].Fire == null) {
                            Fire f = new Fire(LevelCurrent, DecalManager.Decals[d].Position);
                            DecalManager.Decals[d].Fire = f;
                            f.decal = DecalManager.Decals[d];
                        }
                    }
                }
            }
            foreach (Bubble bubble in BubbleManager.Bubbles) {
                // Bubbles are reached 64 units beyond the radius that the other targets use.
                if (Vector2.Distance(bubble.Position, Explosions[i].Position) <= Explosions[i].Radius + 64) {
                    bubble.ScheduleRemoval = true;
                }
            }
            for (int j = LevelCurrent.ListAllObjects.Count - 1; j >= 0; j--) {
                // An object counts as hit when any vertex of its shape lies within the radius;
                // break ends the vertex scan after the first hit, so the effect fires once per
                // object per frame.
                if (LevelCurrent.ListAllObjects[j].IsExplosive && !LevelCurrent.ListAllObjects[j].ScheduleRemoval) {
                    VertexInfo vi = new VertexInfo(LevelCurrent.ListAllObjects[j]);
                    for (int vertexI = 0; vertexI < vi.Vertex.Length; vertexI++) {
                        if (Vector2.Distance(vi.Vertex[vertexI], Explosions[i].Position) <= Explosions[i].Radius) {
                            CTMain.ParticleManager.CreateFX_Explosion(LevelCurrent.ListAllObjects[j].ScreenPosition);
                            LevelCurrent.ListAllObjects[j].ScheduleRemoval = true;
                            // Oildrum and puBomb emitters are flagged together with their owners.
                            if (LevelCurrent.ListAllObjects[j].Type == typeof(Oildrum)) {
                                Oildrum oildrum = (Oildrum)LevelCurrent.ListAllObjects[j];
                                oildrum.ParticleEmitter.ScheduleRemoval = true;
                            }
                            if (LevelCurrent.ListAllObjects[j].Type == typeof(puBomb)) {
                                puBomb bomb = (puBomb)LevelCurrent.ListAllObjects[j];
                                bomb.Emitter.ScheduleRemoval = true;
                            }
                            break;
                        }
                    }
                }
                else if (LevelCurrent.ListAllObjects[j].Type == typeof(BossBot)) {
                    if (!LevelCurrent.ListAllObjects[j].ScheduleRemoval) {
                        VertexInfo vi = new VertexInfo(LevelCurrent.ListAllObjects[j]);
                        Point point = new Point((int)Explosions[i].Position.x, (int)Explosions[i].Position.y);
                        for (int vertexI = 0; vertexI < vi.Vertex.Length; vertexI++) {
                            if (Vector2.Distance(vi.Vertex[vertexI], Explosions[i].Position) <= Explosions[i].Radius * 0.75f ||
                                LevelCurrent.ListAllObjects[j].BoundingRect.Contains2(point)) {
                                BossBot boss = (BossBot)LevelCurrent.ListAllObjects[j];
                                boss.TakeDamage();
                                break;
                            }
                        }
                    }
                }
                else if (LevelCurrent.ListAllObjects[j].Type == typeof(LevelBreakableObject)) {
                    if (!LevelCurrent.ListAllObjects[j].ScheduleRemoval) {
                        VertexInfo vi = new VertexInfo(LevelCurrent.ListAllObjects[j]);
                        for (int vertexI = 0; vertexI < vi.Vertex.Length; vertexI++) {
                            if (Vector2.Distance(vi.Vertex[vertexI], Explosions[i].Position) <= Explosions[i].Radius) {
                                CTMain.ParticleManager.CreateFX_BrokenWall(LevelCurrent.ListAllObjects[j].Position, LevelCurrent.LevelStyle);
                                LevelCurrent.ListAllObjects[j].ScheduleRemoval = true;
                                break;
                            }
                        }
                    }
                }
                else if (LevelCurrent.ListAllObjects[j].Type == typeof(Critter)) {
                    // Captured critters are exempt, and Kill is called only on critters not
                    // already dead.
                    if (!LevelCurrent.ListAllObjects[j].Captured && !LevelCurrent.ListAllObjects[j].ScheduleRemoval) {
                        VertexInfo vi = new VertexInfo(LevelCurrent.ListAllObjects[j]);
                        for (int vertexI = 0; vertexI < vi.Vertex.Length; vertexI++) {
                            if (Vector2.Distance(vi.Vertex[vertexI], Explosions[i].Position) <= Explosions[i].Radius) {
                                Critter critter = (Critter)LevelCurrent.ListAllObjects[j];
                                if (!critter.Dead) {
                                    critter.Kill(DeathType.Exploded, null);
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        // Removal is left to a backward pass after every hit test, so indices used in the main
        // loop stay valid.
        if (Explosions.Count > 0) {
            for (int i = Explosions.Count - 1; i >= 0; i--) {
                if (Explosions[i].ScheduleRemoval) {
                    Explosions.RemoveAt(i);
                }
            }
        }
        for (int i = Flashes.Count - 1; i >= 0; i--) {
            // Flash timers advance by game-time-scaled delta, and a flash is dropped once Timer
            // passes TimeThreshold.
            Flashes[i].Timer += UnityEngine.Time.deltaTime * CTMain.GT;
            if (Flashes[i].Timer > Flashes[i].TimeThreshold) {
                Flashes.RemoveAt(i);
            }
        }
        for (int i = Splashes.Count - 1; i >= 0; i--) {
            // A splash first counts its LifeSpan down, then fades alpha by 128 per unscaled
            // second, and is removed once alpha drops below zero.
            if (Splashes[i].LifeSpan > 0) {
                Splashes[i].LifeSpan -= UnityEngine.Time.deltaTime * CTMain.GT;
            }
            if (Splashes[i].LifeSpan <= 0) {
                Splashes[i].Alpha -= 128 * UnityEngine.Time.deltaTime;
                if (Splashes[i].Alpha < 0) {
                    Splashes.RemoveAt(i);
                }
            }
        }
    }
}

/// <summary>
/// Registers itself in ExplosionManager.Flashes; the constructor doubles the scale argument, so the
/// explosion's scale of 1 becomes 2.
/// </summary>
public class ExplosionFlash {

    public ExplosionFlash(Vector2 position, float scale) {
        Position = position;
        Scale = scale * 2;
        color = Color.white;
        ExplosionManager.Flashes.Add(this);
    }

    public Vector2 Position = Vector2.zero;
    public float Timer;
    public float TimeThreshold = 0.37f;
    public float Scale = 1;
    private float alpha;
    public float BaseAlpha = 255;
    private Color color;

    public Color Color {
        get {
            return color;
        }
        set {
            color = value;
        }
    }

    public float Alpha {
        get {
            // Alpha falls linearly from BaseAlpha / 255 to 0 over TimeThreshold: at Timer 0.185 of
            // 0.37 it is 255 × 0.5 = 127.5, returned as 0.5.
            alpha = BaseAlpha * (1 - (Timer / TimeThreshold));
            return alpha / 255f;
        }
    }

}

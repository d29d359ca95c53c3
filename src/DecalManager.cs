/*
 * Single entry point for new decals. It skips an oil decal that would sit within 16 units of
 * another oil decal, fires a blood impact effect for blood, and gives explosion marks a random
 * alpha.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DecalManager {
    public static List<Decal> Decals = new List<Decal>();

    public static int TotalDecals = 0;

    public static void AddDecal(Vector2 position, Texture2D texture, DecalType type) {
        if (type == DecalType.Oil) {
            // 32 / 2 is integer division giving 16, so a new oil decal 15.9 units from an existing
            // one is dropped.
            for (int i = TotalDecals - 1; i >= 0; i--) {
                if (Decals[i].DecalType == DecalType.Oil) {
                    if (Vector2.Distance(position, Decals[i].Position) < 32 / 2) {
                        return;
                    }
                }
            }
        }
        if (type == DecalType.Blood) {
            CTMain.ParticleManager.CreateFX_BloodImpact(position);
        }
        CTIngame.UpdateBloodFX = true;
        Decal decal = new Decal(position, texture, type);
        // TotalDecals is incremented only here, and the scans here, in ExplosionManager and in
        // Fire read Decals from TotalDecals - 1 down to 0.
        TotalDecals++;
        if (type == DecalType.Explosion) {
            // Integer Range(0, 101) gives 0 to 100, so alpha runs from 0 to 1 in steps of 0.01.
            decal.Alpha = UnityEngine.Random.Range(0, 100 + 1) / 100f;
        }
    }
}

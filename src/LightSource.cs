/*
 * Saved form of a light source, recording its type and whether it is an orb.
 */
using UnityEngine;

public class LightSource : LevelObject {
    public bool IsOrb;
    public LightSource() {
        Type = typeof(LightSource);
    }
}

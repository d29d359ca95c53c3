/*
 * BreakableObject2 is a destructible block whose debris matches the level style. Start maps the
 * current LevelStyle to an index, picks either the tropical or the tinted non-tropical particle
 * creator, initialises it and calls Unparent on it. HandleExplosion fires the chosen emitter and
 * destroys the block.
 */
using UnityEngine;

public class BreakableObject2 : LevelObject2
{
    public ParticleWorldCreator TropicalDebris;
    public ParticleWorldCreator NonTropicalDebris;
    public Color[] Colors;
    private ParticleWorldCreator Emitter;

    private void Start()
    {
        // Any style that is not listed below keeps index 0. Colors therefore needs at least five
        // entries, for indices 0 through 4.
        int dlcIndex = 0;
        if (LevelLoader.LevelCurrent.LevelStyle == LevelStyle.Tropics)
            dlcIndex = 5;
        else if (LevelLoader.LevelCurrent.LevelStyle == LevelStyle.City)
            dlcIndex = 1;
        else if (LevelLoader.LevelCurrent.LevelStyle == LevelStyle.Autumn)
            dlcIndex = 2;
        else if (LevelLoader.LevelCurrent.LevelStyle == LevelStyle.Snowy)
            dlcIndex = 3;
        else if (LevelLoader.LevelCurrent.LevelStyle == LevelStyle.Storm)
            dlcIndex = 4;
        // Tropics is the only style that yields 5, so only tropical levels use TropicalDebris, and
        // that debris is not tinted from Colors.
        if (dlcIndex < 5)
        {
            this.Emitter = this.NonTropicalDebris;
            this.NonTropicalDebris.Color = this.Colors[dlcIndex];
            this.NonTropicalDebris.Init();
            this.NonTropicalDebris.enabled = true;
        }
        else
        {
            this.Emitter = this.TropicalDebris;
            this.TropicalDebris.Init();
            this.TropicalDebris.enabled = true;
        }
        this.Emitter.Unparent();
    }

    public override LevelObject GenerateType()
    {
        return (LevelObject) new LevelBreakableObject();
    }

    public override void HandleExplosion()
    {
        // If Start never ran, Emitter is still null. In that case the block is destroyed without
        // any debris.
        if ((bool) (Object) this.Emitter)
            this.Emitter.Fire();
        Object.Destroy((Object) this.gameObject);
    }
}

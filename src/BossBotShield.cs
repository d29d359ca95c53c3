/*
 * Kills critters that touch the shield's rectangle: each update walks the level's objects and zaps
 * every critter that is alive, not captured and overlapping it.
 */
using UnityEngine;

/// <summary>
/// Electric field the Zapper boss carries around itself. Any live critter inside it is zapped.
/// </summary>
public class BossBotShield : LevelObject
{
    public BossBotShield()
    {
        BoundingRect = new Rect();
        Type = GetType();
        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortPhysItems;
        // Hidden and intangible, so it acts only through its own overlap test in Update.
        Visible = false;
    }

    public BossBotShield(Rect boundingRect, int texID)
        : this()
    {
        BoundingRect = boundingRect;
        TextureID = texID;
    }

    public override LevelObject Clone()
    {
        return new BossBotShield(BoundingRect, TextureID);
    }

    public override void Clone(Level level)
    {
        CloneType(new BossBotShield(), level);
    }

    public override void Update(Level level)
    {
        // Walks from the end of the list, so removals at or after the current index do not shift
        // entries still to be visited.
        for (int i = level.ListAllObjects.Count - 1; i >= 0; i--)
        {
            Critter critter = level.ListAllObjects[i] as Critter;
            if (critter != null && !critter.Dead && !critter.Captured && critter.BoundingRect.Overlaps(BoundingRect))
            {
                critter.Kill(DeathType.Zapped, this);
            }
        }
    }
}

/*
 * Runs a powerup spawner that, once triggered, sends PowerupChild items across the screen from off
 * one edge in the direction of the spawner's Rotation. Ammo that touches an item puts its
 * PowerupType into the flicking player's first empty slot and consumes the item. The static
 * UsePowerup later empties a player's slot and creates the matching effect object. Each item is
 * removed once it has entered the screen and left it again.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Extensions;
using UnityEngine;

public class Powerup : LevelObject
{
    /// <summary>
    /// Items currently in flight; each one is moved and tested against level objects on every
    /// Update.
    /// </summary>
    [XmlIgnore] public List<PowerupChild> ActivePowerups = new List<PowerupChild>();
    /// <summary>
    /// False until the first Update, which reads Rotation and Position to fix the direction and
    /// start point.
    /// </summary>
    [XmlIgnore] private bool Initialized;
    [XmlIgnore] private float Speed = 256;
    [XmlIgnore] private Rect rectScreen;
    [XmlIgnore] private Vector2 vecDirection = Vector2.zero;
    [XmlIgnore] private Critter crit;
    [XmlIgnore] private bool testPassed = true;
    /// <summary>
    /// Off-screen start point for new items; it stays at (0,0) until the first Update has run.
    /// </summary>
    [XmlIgnore] private Vector2 InceptionPoint = Vector2.zero;
    private static PowerupType tempType;

    public Powerup()
    {
        BoundingRect = new Rect();
        Type = GetType();
        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortSolidObjects;
        IsSolidObject = false;
        Rotatable = true;
        Origin = new Vector2(64, 64);
        Visible = false; //To avoid confusion in rankings
    }

    public Powerup(Rect boundingRect, int texID)
    {
        BoundingRect = boundingRect;
        TextureID = texID;
        Type = GetType();
        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortSolidObjects;
        Origin = new Vector2(BoundingRect.width/2, BoundingRect.height/2);
        IsSolidObject = false;
        Rotatable = true;
        Origin = new Vector2(64, 64);
        Visible = false; //To avoid confusion in rankings
    }

    public override LevelObject Clone()
    {
        var result = new Powerup(BoundingRect, TextureID);
        return result;
    }

    public override void Clone(Level level)
    {
        CloneType(new Powerup(), level);
    }

    /// <summary>
    /// Adds an item at InceptionPoint, so a call made before the first Update spawns it at (0,0).
    /// </summary>
    public void Trigger()
    {
        ActivePowerups.Add(new PowerupChild(InceptionPoint));
    }

    public override void Update(Level level)
    {
        if (!Initialized)
        {
            rectScreen = CTMain.SCREENAREA;
            // Rotation is in radians; for example 90 degrees gives a direction of about (0,1),
            // which is downward in screen coordinates.
            vecDirection.x = (float) Math.Cos(Rotation);
            vecDirection.y = (float) Math.Sin(Rotation);
            vecDirection = Helper.NormVec2(vecDirection);
            // Rotation 0 must match exactly, while 90, 180 and 270 degrees are accepted within 1
            // degree. Any other angle leaves InceptionPoint at (0,0).
            if (Rotation == 0)
            {
                InceptionPoint.y = Position.y;
                InceptionPoint.x = -64;
            }
            else if (Math.Abs(MathHelper.ToDegrees(Rotation) - 90) < 1)
            {
                InceptionPoint.x = Position.x;
                InceptionPoint.y = -64;
            }
            else if (Math.Abs(MathHelper.ToDegrees(Rotation) - 180) < 1)
            {
                InceptionPoint.y = Position.y;
                InceptionPoint.x = rectScreen.xMax + 64;
            }
            else if (Math.Abs(MathHelper.ToDegrees(Rotation) - 270) < 1)
            {
                InceptionPoint.x = Position.x;
                InceptionPoint.y = rectScreen.yMax + 64;
            }
            Initialized = true;
        }
        //Check for reaching the end of the screen for good
        foreach (PowerupChild puTemp in ActivePowerups)
        {
            // Remembers the first overlap with the screen so that an item starting 64 units
            // off-screen is not removed before it arrives.
            if (!puTemp.HasEnteredScreen && puTemp.BoundingRect.Intersects(rectScreen))
                puTemp.HasEnteredScreen = true;
            // Moves at 256 units per second along the fixed direction, scaled by Time.deltaTime
            // and CTMain.GT.
            puTemp.Position += (vecDirection*Speed*Time.deltaTime*CTMain.GT);
            foreach (LevelObject tempObj in level.ListAllObjects)
            {
                if (tempObj.Type == typeof (Ammo) &&
                    tempObj.BoundingRect.Intersects(puTemp.BoundingRect) &&
                    !tempObj.ScheduleRemoval && !puTemp.ScheduleRemoval)
                {
                    crit = null;
                    testPassed = true;
                    if (tempObj.Type == typeof (Critter))
                    {
                        crit = (Critter) tempObj;
                        if (crit.Dead)
                            testPassed = false;
                    }
                    if (testPassed)
                    {
                        // Fills slot 1 first, then slot 2, keyed by tempObj.PlayerLastFlicked. If
                        // both are taken, the item is still consumed with effects and sound, but
                        // nothing is stored.
                        if (CTIngame.PowerupSlot1[tempObj.PlayerLastFlicked] == PowerupType.None)
                        {
                            CTIngame.PowerupSlot1[tempObj.PlayerLastFlicked] = puTemp.PowerupType;
                            CTIngame.PowerupSlot1Frame[tempObj.PlayerLastFlicked] = puTemp.AnimationCurrent.animationFrame;
                        }
                        else if (CTIngame.PowerupSlot2[tempObj.PlayerLastFlicked] == PowerupType.None)
                        {
                            CTIngame.PowerupSlot2[tempObj.PlayerLastFlicked] = puTemp.PowerupType;
                            CTIngame.PowerupSlot2Frame[tempObj.PlayerLastFlicked] = puTemp.AnimationCurrent.animationFrame;
                        }
                        CTMain.ParticleManager.CreateFX_PowerupAcquired(puTemp.Position);
                        var flashTemp = new ExplosionFlash(puTemp.Position,0.5f);
                        flashTemp.Color = Color.green;
                        CTMain.Audio.PlaySound(AudioManager.sndPowerupAcquired);
                        puTemp.ScheduleRemoval = true;
                        // Ammo is removed along with the item; the break stops the search so only
                        // one object can claim each item.
                        if (tempObj.Type != typeof (Critter))
                            tempObj.ScheduleRemoval = true;
                        break;
                    }
                }
            }

            //Now I can remove it once it's passed through the screen
            if (puTemp.HasEnteredScreen && !puTemp.BoundingRect.Intersects(rectScreen))
                puTemp.ScheduleRemoval = true;
        }
    }

    /// <summary>
    /// Takes the player's powerup from slot 1 when slot is 0 and from slot 2 for any other value,
    /// spawns the matching effect at position with angle, and then clears that slot.
    /// </summary>
    public static void UsePowerup(int player, int slot, Vector2 position, Vector2 angle)
    {
        tempType = PowerupType.None;
        if (slot == 0)
        {
            tempType = CTIngame.PowerupSlot1[player];
        }
        else
        {
            tempType = CTIngame.PowerupSlot2[player];
        }
        // An empty slot spawns nothing and changes nothing.
        if (tempType == PowerupType.None)
        {
            //No object no use!
            return;
        }
        switch (tempType)
        {
            case PowerupType.Bomb:
                new puBomb(position, angle);
                break;
            case PowerupType.Fireball:
                new puFireball(position, angle);
                break;
            // The Gravity type spawns the laser beam object with its flag set to true.
            case PowerupType.Gravity:
                new puLaserBeam(position, angle, true);
                break;
            case PowerupType.Laser:
                var pu = new puLaserBeam(position, angle, false);
                // On the special level named specialLaser, the laser's MaxTime is set to 5.
                if (CTIngame.LevelCurrent.SpecialLevel && CTIngame.LevelCurrent.Name == "specialLaser")
                {
                    pu.MaxTime = 5;
                }
                break;
            case PowerupType.Shockwave:
                new puShockwave(position, angle);
                break;
            case PowerupType.Oilspray:
                new puOilspray(player);
                break;
            case PowerupType.WaterBalloon:
                new puWaterBalloon(position, angle);
                break;
        }

        //Now, deplete by removing it!
        if (slot == 0)
        {
            // The slot is cleared for every type that is not None, including a type with no case
            // in the switch.
            CTIngame.PowerupSlot1[player] = PowerupType.None;
        }
        else
        {
            CTIngame.PowerupSlot2[player] = PowerupType.None;
        }
    }
}

/*
 * Keeps a pool of reusable particles and a list of live emitters, steps those emitters each frame,
 * and builds the emitter for each visual effect in the game. The constructor fills the pool with
 * 2048 particles held in two places: GlobalParticleList, the queue that NewParticle takes from,
 * and backupParticleList, which also keeps every particle allocated once the pool runs out and
 * from which RefreshGlobalParticleList rebuilds the queue. Each CreateFX method gets a fresh
 * emitter from NewEmitter, which appends it to ParticleEmitterList and raises ActiveEmitters, and
 * then fills in its settings. Update steps the listed emitters and drops those scheduled for
 * removal once they hold no particles. NewParticle resets a pooled particle, copies the emitter's
 * particle settings into it, and may start a child blood gusher emitter or attach a fire to it.
 * Activate empties the emitter list between levels.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class ParticleManager
{
    public static Stopwatch Watch = new Stopwatch();

    /// <summary>
    /// Queue of pooled particles handed out by NewParticle. Only the constructor and
    /// RefreshGlobalParticleList enqueue into it, and NewParticle only dequeues from it.
    /// </summary>
    public Queue<Particle> GlobalParticleList = new Queue<Particle>();

    /// <summary>
    /// Every particle this manager owns: the 2048 made in the constructor plus each one NewParticle
    /// allocates once the counted pool is used up. RefreshGlobalParticleList rebuilds the queue
    /// from this list, so a particle that is missing here never goes back into the pool.
    /// </summary>
    public List<Particle> backupParticleList = new List<Particle>();

    public Queue<ParticleEmitter> GlobalEmitterList = new Queue<ParticleEmitter>();

    /// <summary>
    /// Live emitters in creation order. NewEmitter appends, Update removes finished ones and
    /// Activate clears it. Its count must equal ActiveEmitters, because the update passes index it
    /// from zero up to ActiveEmitters.
    /// </summary>
    public List<ParticleEmitter> ParticleEmitterList = new List<ParticleEmitter>();

    /// <summary>
    /// Set by Activate. Emitters built in NewEmitter take CTIngame.LevelCurrent rather than this
    /// field.
    /// </summary>
    public Level Level;

    /// <summary>
    /// Static, so these counts are shared by every ParticleManager instance. NewParticle compares
    /// them to choose between dequeuing a pooled particle and allocating a new one. When it
    /// allocates, both counts rise together.
    /// </summary>
    public static int TotalParticlesActive = 0;
    public static int TotalParticlesAvailable = 0;

    public List<LevelObject> ListOfSolidObjects;
    public int CountOfSolidObjects;

    public ParticleEmitter peRainSplash;

    /// <summary>
    /// Activate restarts this at the number of emitters it resets, and Update adds one for each
    /// emitter it removes. NewEmitter does not change it.
    /// </summary>
    public int TotalEmittersAvailable;
    /// <summary>
    /// Number of live emitters. NewEmitter, the removal pass in Update and Activate keep it equal
    /// to ParticleEmitterList.Count.
    /// </summary>
    public int ActiveEmitters;

    /// <summary>
    /// Scratch reference used only while the constructor fills the pool.
    /// </summary>
    Particle testPart;

    /// <summary>
    /// Compared against an emitter's name in NewParticle to decide whether the particle takes that
    /// name.
    /// </summary>
    private string strEmpty = string.Empty;

    /// <summary>
    /// Fills the pool with 2048 particles. Each one is added to both the queue and the backup list,
    /// and each is counted in the static TotalParticlesAvailable. Because that counter is static,
    /// building a second manager adds another 2048 to the same count.
    /// </summary>
    public ParticleManager()
    {
        for (int i = 0; i < 2048; i++)
        {
            testPart = new Particle(null);
            ParticleManager.TotalParticlesAvailable++;
            GlobalParticleList.Enqueue(testPart);
            backupParticleList.Add(testPart);
        }
    }

    /// <summary>
    /// Prepares the manager for a level. It resets every live emitter, counts them as available,
    /// empties the list, and zeroes both the active emitter count and the static active particle
    /// count. It leaves GlobalParticleList as it is; RefreshGlobalParticleList is the method that
    /// puts every particle back into the queue.
    /// </summary>
    public void Activate(Level level)
    {
        TotalEmittersAvailable = 0;

        this.Level = level;

        // Reset runs on each emitter while the list still holds it. The list is cleared only after
        // the loop, so no emitter is skipped.
        foreach (ParticleEmitter emit in ParticleEmitterList)
        {
            emit.Reset();
            TotalEmittersAvailable++;
        }

        ParticleEmitterList.Clear();

        ActiveEmitters = 0;

        ParticleManager.TotalParticlesActive = 0;
    }

    /// <summary>
    /// Scratch fields shared by the methods below instead of locals. n is the loop index in Update,
    /// e is the emitter being built in NewEmitter, and p is the particle being built in
    /// NewParticle, which CreateFX_BloodGusher also reads.
    /// </summary>
    int temp, n;
    ParticleEmitter e;
    Particle p;

    /// <summary>
    /// This method will update all particles/emitters.
    /// </summary>
    public void Update()
    {
        #region Performance Boosting Conditional Statements
        // The whole update is skipped while a HUD message box or the reset-level message is
        // visible, or when the game is in neither the Ingame nor the Preview state. During that
        // time emitters, and any particles they step, stay frozen.
        if (CTHUD.CurrentMessageBox != null && CTHUD.CurrentMessageBox.Visible)
        {
            return;
        }

        if (CTMain.CTIngame.msgResetLevel.Visible)
        {
            return;
        }

        if (CTMain.GameState != GameState.Ingame && CTMain.GameState != GameState.Preview)
        {
            return;
        }
        #endregion

        ////////////////////////////////////////////////////////////////////
        // It is necessary to iterate over the emitter list exactly
        // twice before updating particles.
        // This will ensure that any reused objects are properly
        // initialized and updated.
        ////////////////////////////////////////////////////////////////////

        n = 0;
        // Warm-up pass. An emitter with ePrepTime above zero is stepped repeatedly within one
        // frame, and each step counts as deltaTime times CTMain.GT of simulated time, so the
        // emitter appears to have been running already. With ePrepTime 6, a 1/60 second frame and
        // GT 1, this makes 360 Update calls. The do-while always makes at least one call, and it
        // needs that step size to be positive in order to finish.
        while (n < ActiveEmitters)
        {
            if (ParticleEmitterList[n].ePrepTime > 0)
            {
                float tmpTime = ParticleEmitterList[n].ePrepTime;

                do
                {
                    ParticleEmitterList[n].Update();
                    tmpTime -= Time.deltaTime * CTMain.GT;
                } while (tmpTime > 0);

                // Zeroing ePrepTime means the warm-up happens once per emitter. Later frames only
                // get the normal pass below.
                ParticleEmitterList[n].ePrepTime = 0;
            }

            n++;
        }

        n = 0;
        // Normal pass: one Update per emitter per frame. The condition re-reads ActiveEmitters on
        // every iteration, so an emitter that NewEmitter appends during this loop is also stepped
        // in the same pass.
        while (n < ActiveEmitters)
        {
            // An emitter with an empty name is skipped. A null name is not equal to String.Empty,
            // so an emitter with a null name is still updated.
            if (ParticleEmitterList[n].aName != String.Empty)
            {
                ParticleEmitterList[n].Update();
            }

            n++;
        }

        // The removal scan only runs when at least one emitter is live.
        if (ActiveEmitters > 0)
        {
            /////////////////////////////
            // Remove spent emitters
            /////////////////////////////

            n = ParticleEmitterList.Count - 1;

            // Walks from the end of the list so that RemoveAt only shifts entries that have
            // already been visited. An emitter is removed only when it is both scheduled for
            // removal and out of particles; one still holding particles stays listed until they
            // are gone. Reset runs before the emitter leaves the list, and ActiveEmitters drops
            // with each removal so it stays equal to the list count.
            while (n >= 0)
            {
                if (ParticleEmitterList[n].ScheduleRemoval && ParticleEmitterList[n].TotalParticles == 0)
                {
                    ActiveEmitters--;
                    ParticleEmitterList[n].Reset();
                    TotalEmittersAvailable++;

                    ParticleEmitterList.RemoveAt(n);
                }

                n--;
            }
        }
    }

    /// <summary>
    /// Returns every particle the manager owns to the pool. The queue is emptied and rebuilt from
    /// backupParticleList, and each particle is marked available and detached from its colliders
    /// and its emitter. The counters then match the rebuilt queue: with the 2048 preallocated
    /// particles plus 10 allocated on overflow, the queue and TotalParticlesAvailable both hold
    /// 2058 and TotalParticlesActive is zero.
    /// </summary>
    public void RefreshGlobalParticleList()
    {
        GlobalParticleList.Clear();

        foreach (Particle part in backupParticleList)
        {
            part.AvailableForUse = true;
            part.ColliderList.Clear();
            part.ParentEmitter = null;
            GlobalParticleList.Enqueue(part);
        }

        // The rebuilt queue holds exactly the particles of backupParticleList in the same order,
        // so this pass clears the same colliders and parent links a second time.
        foreach (Particle part in GlobalParticleList)
        {
            part.ColliderList.Clear();
            part.ParentEmitter = null;
        }

        ParticleManager.TotalParticlesActive = 0;
        ParticleManager.TotalParticlesAvailable = backupParticleList.Count;
    }

    /// <summary>
    /// Returns a new particle emitter.
    /// </summary>
    /// <returns>New particle emitter.</returns>
    public ParticleEmitter NewEmitter()
    {
        // A fresh emitter is allocated on each call rather than taken from a pool. The counter and
        // the list grow together, which the update passes rely on.
        e = new ParticleEmitter();
        ActiveEmitters++;

        // Without a current level, the emitter keeps whatever Level its constructor gave it.
        if (CTIngame.LevelCurrent != null)
        {
            e.Level = CTIngame.LevelCurrent;
        }

        ParticleEmitterList.Add(e);

        return e;
    }

    /// <summary>
    /// Returns a new particle.
    /// </summary>
    /// <param name="pE">Emitter object</param>
    /// <returns>New particle object.</returns>
    public Particle NewParticle(ParticleEmitter pE)
    {
        // While fewer particles are active than are counted, the next particle is dequeued. Once
        // every counted particle is active, a new one is allocated and added only to
        // backupParticleList, not to the queue, and both counters rise. With 2048 of 2048 active,
        // the next call makes particle 2049 and the counts become 2049 of 2049. That particle
        // first reaches the queue on the next RefreshGlobalParticleList.
        if (ParticleManager.TotalParticlesActive < ParticleManager.TotalParticlesAvailable)
        {
            p = GlobalParticleList.Dequeue();
            ParticleManager.TotalParticlesActive++;
        }
        else
        {
            p = new Particle(null);
            backupParticleList.Add(p);
            ParticleManager.TotalParticlesActive++;
            ParticleManager.TotalParticlesAvailable++;
        }

        // A pooled particle keeps every field from its previous use. So everything below is either
        // reset or taken from pE before the particle is returned, and the caller receives it fully
        // set up.
        p.AvailableForUse = false;

        // A null or empty emitter name leaves the particle's previous Name in place.
        if (pE.aName != null && pE.aName != strEmpty)
        {
            p.Name = pE.aName;
        }

        p.Alpha = 1f;
        p.Transparency = 0f;

        // Reset Variables
        p.Scale = 1;
        p.Rotation = 0;
        p.UniqueSort = 0;
        p.LifeInSeconds = 0;
        p.BoundingRectScale = 1;
        p.ColliderList.Clear();
        p.Origin.x = 0;
        p.Origin.y = 0;
        p.IsSolid = false;
        p.ScheduleRemoval = false;
        // A particle reused after acting as a blood gusher still points at its old child emitter.
        // Stopping that emitter and scheduling its removal lets Update drop it once its own
        // particles have died. The reference itself is only replaced if CreateFX_BloodGusher runs
        // again below.
        if (p.ChildEmitter != null)
        {
            p.ChildEmitter.eEmitting = false;
            p.ChildEmitter.ScheduleRemoval = true;
        }
        p.centerA.x = 0;
        p.centerA.y = 0;
        p.centerB.x = 0;
        p.centerB.y = 0;
        p.collisionDepth.x = 0;
        p.collisionDepth.y = 0;
        p.LastBounceNormal.x = 0;
        p.LastBounceNormal.y = 0;
        p.NumBouncesX = 0;
        p.NumBouncesY = 0;

        // The parent link is set before anything below, so the message in the catch further down
        // can name the emitter.
        p.ParentEmitter = pE;

        // Calculate Position
        if (pE.pSpawnType == ParticleSpawnType.Rect)
        {
            // Rect spawning picks a random point in a box of pSpawnRectX by pSpawnRectY centred on
            // the emitter, with the bounds cut to whole numbers first. With ePosition.x 100 and
            // pSpawnRectX 64, the x range runs from 68 to 132. Point spawning, and any other spawn
            // type, uses the emitter position unchanged.
            p.Position.x = UnityEngine.Random.Range((int)(pE.ePosition.x - pE.pSpawnRectX / 2), (int)pE.ePosition.x - pE.pSpawnRectX / 2 + pE.pSpawnRectX);
            p.Position.y = UnityEngine.Random.Range((int)(pE.ePosition.y - pE.pSpawnRectY / 2), (int)pE.ePosition.y - pE.pSpawnRectY / 2 + pE.pSpawnRectY);
        }
        else
        {
            p.Position.x = pE.ePosition.x;
            p.Position.y = pE.ePosition.y;
        }

        // Set Texture
        p.Texture = pE.Texture;

        // Set Scale
        p.Scale = pE.pScale;
        // The variance is a percentage spread centred on pScale: a random value between 0 and the
        // variance, in hundredths, minus half the variance. With pScale 0.75 and variance 50, the
        // result falls between about 0.5 and 1.0. A variance of zero leaves pScale exactly as set.
        if (pE.pScaleVariance != 0)
        {
            p.Scale += UnityEngine.Random.Range(0, pE.pScaleVariance) / 100f - pE.pScaleVariance / 100f / 2f;
        }

        // Set Collision Rect Scale
        p.BoundingRectScale = pE.pBoundingRectScale;

        // Calculate Bounding Rect
        if (pE.pCustomBoundingRect.width == 0 && pE.pCustomBoundingRect.height == 0)
        {
            // A custom rect with zero width and height means none was given. The rect is then
            // centred on the spawn position and sized as the texture times Scale times
            // BoundingRectScale.
            try
            {
                // The half width uses integer division of the texture width before scaling.
                // Example: a 64 wide texture at scale 0.75 with rect scale 0.5 and x 100 gives x =
                // 100 − 32 × 0.375 = 88 and width 24.
                p.BoundingRect.x = (int)(p.Position.x - (p.Texture).width / 2 * p.Scale * p.BoundingRectScale);
                p.BoundingRect.y = (int)(p.Position.y - (p.Texture).height / 2 * p.Scale * p.BoundingRectScale);
                p.BoundingRect.width = (int)((p.Texture).width * p.Scale * p.BoundingRectScale);
                p.BoundingRect.height = (int)((p.Texture).height * p.Scale * p.BoundingRectScale);
            }
            catch
            {
                // Reached when the texture size cannot be read, for example when the emitter has
                // no texture. The emitter's name is printed and the rect keeps the values left
                // from the particle's earlier use.
                MonoBehaviour.print("Attempted to run PE " + p.ParentEmitter.aName);
            }
        }
        else
        {
            // A custom rect is copied as given, including its x and y.
            p.BoundingRect = pE.pCustomBoundingRect;
        }

        // Calculate Origin
        if (pE.pOrigin.x == 0 && pE.pOrigin.y == 0)
        {
            // A zero pOrigin means none was set, so the origin becomes the texture centre by
            // integer division; a 33 pixel width gives 16. The snow, leaf, firefly and rain zones
            // set pOrigin explicitly.
            p.Origin.x = (p.Texture).width / 2;
            p.Origin.y = (p.Texture).height / 2;
        }
        else
        {
            p.Origin.x = pE.pOrigin.x;
            p.Origin.y = pE.pOrigin.y;
        }

        // Pass Color
        p.Color = pE.pColor;

        // Set Transparency
        p.Transparency = pE.pTransparency + UnityEngine.Random.Range(0, pE.pTransparencyVariance) / 100f - pE.pTransparencyVariance / 100f / 2f;
        // Transparency spreads the same way as scale, by a random offset of up to half of
        // pTransparencyVariance hundredths on either side, and is then clamped to the 0 to 1
        // range. With 0.5 and variance 25, the value lands between about 0.375 and 0.625. With 1
        // and variance 20, the upper half of the spread is cut off at 1. The draw-order value set
        // next is a random whole number from 1 to 1023 times a millionth, so it lies between
        // 0.000001 and 0.001023.
        p.Transparency = Mathf.Clamp(p.Transparency, 0f, 1f);

        // Set Draw Order
        p.UniqueSort = UnityEngine.Random.Range(1, 1024) * 0.000001f;

        // Blood Gusher Machines
        if (Critter.IsBloodGusherTexture(p.Texture))
        {
            // A particle with a blood gusher texture starts its own child emitter. The call goes
            // through CTMain.ParticleManager rather than this instance, so the new emitter joins
            // that manager's list. CreateFX_BloodGusher also reads the field p, which at this
            // point is this particle.
            CTMain.ParticleManager.CreateFX_BloodGusher(p);
        }

        // Fireball FX
        if (pE.pImpactType == ParticleImpactType.Fireball)
        {
            // Each Fireball particle carries an undrawn, permanent Fire at its spawn position,
            // holding a copy of the bounding rect computed above. Other particles have any fire
            // left from an earlier use dropped.
            p.FireAttachment = new Fire(CTIngame.LevelCurrent, p.Position);
            p.FireAttachment.Drawable = false;
            p.FireAttachment.Permanent = true;
            p.FireAttachment.Scale = 1.0f;
            p.FireAttachment.BoundingRect = p.BoundingRect;
            p.FireAttachment.BossFireballs = true;
        }
        else
        {
            p.FireAttachment = null;
        }

        // Solidity is rolled once per particle. A pIsSolid of false always yields a non-solid
        // particle.
        if (pE.pIsSolid)
        {
            // A whole number from 0 to 100 is drawn, and the particle is solid when the number
            // does not exceed pSolidChance. So 100 makes every particle solid, and 25 gives 26
            // chances in 101.
            temp = UnityEngine.Random.Range(0, 100 + 1);

            if (temp > pE.pSolidChance)
            {
                p.IsSolid = false;
            }
            else
            {
                p.IsSolid = true;
            }
        }
        else
        {
            p.IsSolid = false;
        }

        return p;
    }

    /// <summary>
    /// Creates a target flick using the specified physic object.
    /// </summary>
    public void CreateFX_TargetFlick(PhysObject physObj, Target target)
    {
        // Builds the effect and returns nothing. From here on the emitter is reachable only
        // through ParticleEmitterList, until Update removes it.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Target Flick";
        // The emitter faces along the hitting object's velocity: atan2 of the normalised vector
        // gives the angle, converted to degrees. A velocity of (0, 5) gives 90 degrees. The 60
        // degree cone and eEqualConeEmissionStep are then applied around that direction.
        Vector2 normSpeed = Helper.NormVec2(physObj.Velocity);

        pe.ePosition = target.Position;
        pe.eRotation = MathHelper.ToDegrees(Mathf.Atan2(normSpeed.y, normSpeed.x));

        pe.eVelocity = Vector2.zero;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 60;
        pe.eEqualConeEmissionStep = true;

        pe.ParticlesPerEmission = 3;
        pe.MaxEmissions = 3;
        pe.EmissionsPerSecond = 1f;
        pe.EmitterLifespanSeconds = 5f;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;
        pe.pLifespanSeconds = 0.18f;
        pe.pFadeOutTimeSeconds = 0f;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = 180f;
        pe.pScale = 1.0f;
        pe.pVelocity = 1600f;
        pe.Texture = CTIngame.texFXstar;
    }

    /// <summary>
    /// Creates a constant stream of oil emanating from the oil drum and responding to gravity.
    /// </summary>
    /// <param name="oildrum">Reference to oil drum object.</param>
    public ParticleEmitter CreateFX_OilLeak(Oildrum oildrum)
    {
        // Returns the emitter so the caller can keep it. It starts with eEmitting false and
        // eNoLimit true, and it is tied to the drum through Parent with an offset of (0, -48).
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Oil Drum Leak";
        pe.Parent = oildrum;
        pe.eRotation = -90;
        pe.eParentOffset = new Vector2(0, -48);

        pe.eEmissionConeDegrees = 60;
        pe.eEqualConeEmissionStep = false;
        pe.eNoLimit = true;
        pe.eEmitting = false;

        pe.ParticlesPerEmission = 1;
        pe.EmissionsPerSecond = 32f;
        pe.EmitterLifespanSeconds = 5f;

        pe.pSpawnType = ParticleSpawnType.Rect;
        pe.pSpawnRectX = 64;
        pe.pSpawnRectY = 4;
        pe.pColor = CTHUD.cWhite;
        // The 1 by 1 custom rect gives each oil drop a single-unit collision box instead of one
        // sized to the texture. NewParticle copies this rect as given.
        pe.pCustomBoundingRect = new Rect(0, 0, 1, 1);
        pe.pGravity = 900f;
        pe.pImpactType = ParticleImpactType.Oil;
        // pIsSolid together with pSolidChance 100 makes every drop solid in NewParticle's roll.
        pe.pIsSolid = true;
        pe.pKillOnContact = true;
        pe.pLifespanSeconds = 16f;
        pe.pFadeOutTimeSeconds = 0f;
        pe.pRandomizeInitRotation = true;
        pe.pInheritRotationFromDirection = true;
        pe.pRotationOffset = 90f;
        pe.pScale = 0.75f;
        pe.pVelocity = 200f;
        pe.pCollisionChance = 100;
        pe.pSolidChance = 100;

        pe.Texture = CTIngame.texOilPart01;

        return pe;
    }

    /// <summary>
    /// Creates a constant stream of oil emanating from the spraycan and responding to gravity.
    /// </summary>
    public ParticleEmitter CreateFX_PowerupOilSpray(int p)
    {
        // Inside this method, the int parameter p hides the Particle field p. Here it indexes
        // CTIngame.TargetPlayer to choose the parent.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Powerup Oil Spray";
        pe.Parent = CTIngame.TargetPlayer[p];

        pe.eEmissionConeDegrees = 10;
        pe.eEqualConeEmissionStep = false;
        // The emitter follows its parent's rotation through eInheritRotationFromParent. Unlike the
        // oil drum leak, it is already emitting when it is returned, and eNoLimit is false, with
        // MaxEmissions 16 and a 3 second lifespan.
        pe.eInheritRotationFromParent = true;
        pe.eNoLimit = false;
        pe.eEmitting = true;

        pe.ParticlesPerEmission = 1;
        pe.EmissionsPerSecond = 8f;
        pe.EmitterLifespanSeconds = 3f;
        pe.MaxEmissions = 16;

        pe.pSpawnType = ParticleSpawnType.Point;
        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.25f;
        pe.pGravity = 900f;
        pe.pImpactType = ParticleImpactType.Oil;
        pe.pIsSolid = true;
        pe.pKillOnContact = true;
        pe.pLifespanSeconds = 16f;
        pe.pFadeOutTimeSeconds = 0f;
        pe.pRandomizeInitRotation = false;
        pe.pInheritRotationFromDirection = true;
        pe.pRotationOffset = 90f;
        pe.pScale = 2f;
        pe.pVelocity = 600f;
        pe.pCollisionChance = 100;
        pe.pSolidChance = 100;

        pe.Texture = CTIngame.texOilPart01;

        return pe;
    }

    /// <summary>
    /// Creates a constant stream of oil emanating from the critter and responding to gravity.
    /// </summary>
    /// <param name="critter">Reference to the oil critter object.</param>
    public ParticleEmitter CreateFX_OilAnimal(Critter critter)
    {
        // Oil stream tied to the critter. It spawns across a 48 by 48 box around the emitter at a
        // low speed of 50, and every drop is solid and killed on contact.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Oil Animal";
        pe.Parent = critter;
        pe.eRotation = -90;

        pe.eEmissionConeDegrees = 135;
        pe.eEqualConeEmissionStep = false;
        pe.eNoLimit = true;
        pe.eEmitting = true;

        pe.ParticlesPerEmission = 1;
        pe.EmissionsPerSecond = 32f;
        pe.EmitterLifespanSeconds = 5f;

        pe.pSpawnType = ParticleSpawnType.Rect;
        pe.pSpawnRectX = 48;
        pe.pSpawnRectY = 48;
        pe.pSolidChance = 100;
        pe.pCollisionChance = 100;
        pe.pColor = CTHUD.cWhite;
        pe.pCustomBoundingRect = new Rect(0, 0, 1, 1);
        pe.pGravity = 900f;
        pe.pImpactType = ParticleImpactType.Oil;
        pe.pIsSolid = true;
        pe.pKillOnContact = true;
        pe.pLifespanSeconds = 16f;
        pe.pFadeOutTimeSeconds = 0f;
        pe.pRandomizeInitRotation = true;
        pe.pInheritRotationFromDirection = true;
        pe.pRotationOffset = 90f;
        pe.pScale = 0.75f;
        pe.pVelocity = 50f;

        pe.Texture = CTIngame.texOilPart01;

        // Building this effect also unlocks the Creepers special level, schedules a progress save
        // and queues achievement 3. The unlocked flag is checked first, so this happens only while
        // that level is still locked.
        if (!CTMain.PlayerInfo.SpecialUnlocked[(int)SpecialLevel.Creepers])
        {
            CTMain.PlayerInfo.SpecialUnlocked[(int)SpecialLevel.Creepers] = true;
            StorageHandler.ScheduleSavePlayerProgress();

            CTHUD.QueueAchievement(CTHUD.texAchievement[3], 3);
        }

        return pe;
    }

    /// <summary>
    /// Creates a short burst of oil from a specified position on the screen.
    /// </summary>
    /// <param name="pos">Position on screen to display FX in.</param>
    public void CreateFX_OilSpray(Vector2 pos)
    {
        // A short black burst: three evenly spread particles per emission using the blood spray
        // texture tinted with cBlack, on a 0.2 second emitter lifespan.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Oil Spray (Barrel)";

        pe.ePosition = pos;
        pe.eRotation = -90;

        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 60;
        pe.eEqualConeEmissionStep = true;

        pe.ParticlesPerEmission = 3;
        pe.MaxEmissions = 2048;
        pe.EmissionsPerSecond = 1f;
        pe.EmitterLifespanSeconds = 0.2f;

        pe.pColor = CTHUD.cBlack;
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLimitBounces = false;
        pe.pMaxBouncesX = 0;
        pe.pMaxBouncesY = 1;

        pe.pBounceAmount = 0.75f;
        pe.pLifespanSeconds = 0.2f;
        pe.pFadeOutTimeSeconds = 0.2f;
        pe.pRandomizeInitRotation = false;
        pe.pInheritRotationFromDirection = true;
        pe.pScale = 1f;
        pe.pVelocity = 400f;

        pe.Texture = CTIngame.texBloodSpray01;
    }

    /// <summary>
    /// Creates an effect where a puff of smoke that dissipates quickly.
    /// </summary>
    /// <param name="pos">Position to display effect in.</param>
    public void CreateFX_SmokePuff(Vector2 pos)
    {
        // A 30 degree cone of three single smoke particles at six emissions a second, using
        // pDrawSorting 0.6. The 50 percent scale variance gives NewParticle scales of roughly 0.5
        // to 1.0 around pScale 0.75.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Extinguished Fire Smoke Puff";

        pe.ePosition = pos;
        pe.eRotation = -90;

        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 30;
        pe.eEqualConeEmissionStep = false;

        pe.ParticlesPerEmission = 1;
        pe.MaxEmissions = 3;
        pe.EmissionsPerSecond = 6f;
        pe.EmitterLifespanSeconds = 1f;

        pe.pDrawSorting = 0.6f;
        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLimitBounces = false;
        pe.pMaxBouncesX = 0;
        pe.pMaxBouncesY = 1;

        pe.pBounceAmount = 0.5f;
        pe.pLifespanSeconds = 1f;
        pe.pFadeOutTimeSeconds = 0.5f;
        pe.pRandomizeInitRotation = true;
        pe.pInheritRotationFromDirection = false;
        pe.pRotationSpeedSeconds = 90f;
        pe.pScale = 0.75f;
        pe.pScaleVariance = 50;
        pe.pVelocity = 128f;

        pe.Texture = CTIngame.texSmokePart01a;
    }

    /// <summary>
    /// Creates an effect where a burst of sparks emanate from the specified critter.
    /// </summary>
    /// <param name="crit">Reference to specified critter.</param>
    public void CreateFX_DeathSpikes(Critter crit)
    {
        // Same settings as CreateFX_OilSpray except for the name, the critter's position, a white
        // tint in place of black, and a shorter 0.1 second fade.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Critter Death Spikes";

        pe.ePosition = crit.Position;
        pe.eRotation = -90;

        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 60;
        pe.eEqualConeEmissionStep = true;

        pe.ParticlesPerEmission = 3;
        pe.MaxEmissions = 2048;
        pe.EmissionsPerSecond = 1f;
        pe.EmitterLifespanSeconds = 0.2f;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLimitBounces = false;
        pe.pMaxBouncesX = 0;
        pe.pMaxBouncesY = 1;

        pe.pBounceAmount = 0.75f;
        pe.pLifespanSeconds = 0.2f;
        pe.pFadeOutTimeSeconds = 0.1f;
        pe.pRandomizeInitRotation = false;
        pe.pInheritRotationFromDirection = true;
        pe.pScale = 1f;
        pe.pVelocity = 400f;

        pe.Texture = CTIngame.texBloodSpray01;
    }

    /// <summary>
    /// Creates an effect where the specified critter appears to be shocked.
    /// </summary>
    /// <param name="critter">Reference to specified critter.</param>
    public void CreateFX_CritterShock(Critter critter)
    {
        // Raises CTIngame.ShakeLimit by one, then layers three emitters at the critter's position,
        // all with a 2.4 second lifespan. The first is a flash overlay emitted 16 times a second
        // with no speed. The second is smoke drifting over 360 degrees three times a second. The
        // third is sparks in a 270 degree cone around 90 degrees, with gravity.
        CTIngame.ShakeLimit++;

        ParticleEmitter pe = NewEmitter();
        ParticleEmitter pe2 = NewEmitter();
        ParticleEmitter pe3 = NewEmitter();

        pe.aName = "Critter Shock Flash";
        pe2.aName = "Critter Shock Smoke";
        pe3.aName = "Critter Shock Sparks";

        pe.ePosition = critter.Position;
        pe.eRotation = 0;
        pe.eVelocity = Vector2.zero;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 0;
        pe.eEqualConeEmissionStep = true;
        pe.coneEmissionOffset = 0;

        pe.ParticlesPerEmission = 1;
        pe.MaxEmissions = 2048;
        pe.EmissionsPerSecond = 16f;
        pe.EmitterLifespanSeconds = 2.4f;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 1f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLifespanSeconds = 0.1f;
        pe.pFadeOutTimeSeconds = 0.05f;
        pe.pRandomizeInitRotation = true;
        pe.pScale = 1f;
        pe.pScaleVariance = 25;
        pe.pVelocity = 0;

        pe.Texture = CTIngame.texCritterShockOverlay;

        pe2.ePosition = critter.Position;
        pe2.eRotation = 0;
        pe2.eVelocity = Vector2.zero;
        pe2.eGravity = 0;
        pe2.eEmissionConeDegrees = 360;
        pe2.coneEmissionOffset = 0;
        pe2.eEqualConeEmissionStep = false;

        pe2.ParticlesPerEmission = 1;
        pe2.MaxEmissions = 2048;
        pe2.EmissionsPerSecond = 3f;
        pe2.EmitterLifespanSeconds = 2.4f;

        pe2.pColor = CTHUD.cWhite;
        pe2.pBoundingRectScale = 1f;
        pe2.pGravity = 0f;
        pe2.pImpactType = ParticleImpactType.None;
        pe2.pIsSolid = false;

        pe2.pLifespanSeconds = 2f;
        pe2.pFadeOutTimeSeconds = 0.5f;
        // The smoke fades in over its first second in the SoftToHard style, as well as fading out
        // over 0.5 seconds, within a 2 second life.
        pe2.pFadeInTimeSeconds = 1f;
        pe2.pFadeInStyle = FadeStyle.SoftToHard;
        pe2.pRandomizeInitRotation = true;
        pe2.pRotationSpeedSeconds = 90f;
        pe2.pScale = 0.6f;
        pe2.pScaleVariance = 50;
        pe2.pVelocity = 64f;

        pe2.Texture = CTIngame.texSmokePartSm;

        pe3.ePosition = critter.Position;
        pe3.eRotation = 90;
        pe3.eVelocity = Vector2.zero;
        pe3.eGravity = 0;
        pe3.eEmissionConeDegrees = 270;
        pe3.eEqualConeEmissionStep = false;
        pe3.coneEmissionOffset = 0;

        pe3.ParticlesPerEmission = 1;
        pe3.MaxEmissions = 2048;
        pe3.EmissionsPerSecond = 2f;
        pe3.EmitterLifespanSeconds = 2.4f;

        pe3.pColor = CTHUD.cWhite;
        pe3.pBoundingRectScale = 0.2f;
        pe3.pGravity = 400f;
        pe3.pBounceAmount = 0.2f;
        pe3.pImpactType = ParticleImpactType.Fire;
        pe3.pIsSolid = false;

        pe3.pLifespanSeconds = 0.2f;
        pe3.pFadeOutTimeSeconds = 0.1f;
        pe3.pRandomizeInitRotation = false;
        pe3.pRotationSpeedSeconds = 0;
        pe3.pInheritRotationFromDirection = true;
        pe3.pScale = 1.5f;
        pe3.pVelocity = 320f;

        pe3.Texture = CTIngame.texSparkPart01;
    }

    /// <summary>
    /// Creates an intense explosion effect and explosion object using the specified position.
    /// </summary>
    /// <param name="position">Position to create effect at.</param>
    public void CreateFX_Explosion(Vector2 position)
    {
        // Shake and sound come first. Then three emitters each burst once: 5 large smoke puffs, 16
        // small fast smoke puffs and 24 fire particles, all spread evenly over 360 degrees, with
        // the first two starting at a random whole-degree rotation from 0 to 359.
        CTIngame.ShakeLimit += 3;

        CTMain.Audio.PlaySound(SoundType.Explosion);

        ParticleEmitter pe = NewEmitter();
        ParticleEmitter pe2 = NewEmitter();
        ParticleEmitter pe3 = NewEmitter();

        pe.aName = "Explosion (1)";
        pe2.aName = "Explosion (2)";
        pe3.aName = "Explosion (3)";

        pe.ePosition = position;
        pe.eRotation = UnityEngine.Random.Range(0, 360);
        pe.eVelocity = Vector2.zero;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 360;
        pe.eEqualConeEmissionStep = true;
        pe.coneEmissionOffset = 0;

        pe.ParticlesPerEmission = 5;
        pe.MaxEmissions = 5;
        pe.EmissionsPerSecond = 1f;
        pe.EmitterLifespanSeconds = 5f;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 1f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLifespanSeconds = 1.5f;
        pe.pFadeOutTimeSeconds = 0.75f;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = 90f;
        pe.pScale = 1f;
        pe.pVelocity = 128f;

        pe.Texture = CTIngame.texSmokePartLg;

        pe2.ePosition = position;
        pe2.eRotation = UnityEngine.Random.Range(0, 360);
        pe2.eVelocity = Vector2.zero;
        pe2.eGravity = 0;
        pe2.eEmissionConeDegrees = 360;
        pe2.coneEmissionOffset = 0;
        pe2.eEqualConeEmissionStep = true;

        pe2.ParticlesPerEmission = 16;
        pe2.MaxEmissions = 16;
        pe2.EmissionsPerSecond = 1f;
        pe2.EmitterLifespanSeconds = 5f;

        pe2.pColor = CTHUD.cWhite;
        pe2.pBoundingRectScale = 1f;
        pe2.pGravity = 0f;
        pe2.pImpactType = ParticleImpactType.None;
        pe2.pIsSolid = false;

        pe2.pLifespanSeconds = 0.75f;
        pe2.pFadeOutTimeSeconds = 0.5f;
        pe2.pRandomizeInitRotation = true;
        pe2.pRotationSpeedSeconds = 180f;
        pe2.pScale = 1f;
        pe2.pVelocity = 800f;

        pe2.Texture = CTIngame.texSmokePartSm;

        pe3.ePosition = position;
        pe3.eRotation = 0;
        pe3.eVelocity = Vector2.zero;
        pe3.eGravity = 0;
        pe3.eEmissionConeDegrees = 360;
        pe3.eEqualConeEmissionStep = true;
        pe3.coneEmissionOffset = 0;

        pe3.ParticlesPerEmission = 24;
        pe3.MaxEmissions = 24;
        pe3.EmissionsPerSecond = 1f;
        pe3.EmitterLifespanSeconds = 5f;

        pe3.pColor = CTHUD.cWhite;
        pe3.pBoundingRectScale = 1f;
        pe3.pGravity = 0f;
        pe3.pImpactType = ParticleImpactType.Fire;
        pe3.pIsSolid = false;

        pe3.pLifespanSeconds = 0.3f;
        pe3.pFadeOutTimeSeconds = 0.1f;
        pe3.pRandomizeInitRotation = true;
        pe3.pRotationSpeedSeconds = 0;
        pe3.pInheritRotationFromDirection = true;
        pe3.pScale = 0.75f;
        pe3.pVelocity = 1200f;

        pe3.Texture = CTIngame.texFirePart01;

        // After the particles, an Explosion object is created at the same point, with 128 as its
        // second argument on the level named specialPigeons and 160 on any other level. This reads
        // CTIngame.LevelCurrent.Name, so a current level must exist. The Explosion is not stored
        // here.
        if (CTIngame.LevelCurrent.Name != "specialPigeons")
        {
            new Explosion(pe.ePosition, 160);
        }
        else
        {
            new Explosion(pe.ePosition, 128);
        }
    }

    /// <summary>
    /// Creates an explosion that creates a laser impact effect instead of a physics object- no wall segments destroyed.
    /// </summary>
    /// <param name="position">Position to display effect at.</param>
    public void CreateFX_LaserImpact(Vector2 position, bool isActuallyGravity)
    {
        // Two single-particle emitters at one point. One faces -90 and spins at 90 degrees a
        // second; the other faces 90 and spins at -90, so the two copies of the impact texture
        // turn in opposite directions. The flag swaps both textures for the gravity impact
        // texture. No Explosion object is created.
        ParticleEmitter pe = NewEmitter();
        ParticleEmitter pe2 = NewEmitter();

        pe.aName = "Laser Impact (1)";
        pe2.aName = "Laser Impact (2)";

        pe.ePosition = position;
        pe.eRotation = -90;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 0;
        pe.eEqualConeEmissionStep = true;
        pe.coneEmissionOffset = 0;

        pe.ParticlesPerEmission = 1;
        pe.MaxEmissions = 1;
        pe.EmissionsPerSecond = 1f;
        pe.EmitterLifespanSeconds = 5f;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 1f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLifespanSeconds = 0.4f;
        pe.pFadeOutTimeSeconds = 0.12f;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = 90f;
        pe.pScale = 1f;
        pe.pVelocity = 0;

        if (!isActuallyGravity)
        {
            pe.Texture = CTIngame.texLaserImpact01;
        }
        else
        {
            pe.Texture = CTIngame.texGravityImpact01;
        }

        pe2.ePosition = position;
        pe2.eRotation = 90;
        pe2.eVelocity = Vector2.zero;
        pe2.eGravity = 0;
        pe2.eEmissionConeDegrees = 0;
        pe2.coneEmissionOffset = 0;
        pe2.eEqualConeEmissionStep = true;

        pe2.ParticlesPerEmission = 1;
        pe2.MaxEmissions = 1;
        pe2.EmissionsPerSecond = 1f;
        pe2.EmitterLifespanSeconds = 4f;

        pe2.pColor = CTHUD.cWhite;
        pe2.pBoundingRectScale = 1f;
        pe2.pGravity = 0f;
        pe2.pImpactType = ParticleImpactType.None;
        pe2.pIsSolid = false;

        pe2.pLifespanSeconds = 0.4f;
        pe2.pFadeOutTimeSeconds = 0.12f;
        pe2.pRandomizeInitRotation = true;
        pe2.pRotationSpeedSeconds = -90f;
        pe2.pScale = 1f;
        pe2.pVelocity = 0;

        if (!isActuallyGravity)
        {
            pe2.Texture = CTIngame.texLaserImpact01;
        }
        else
        {
            pe2.Texture = CTIngame.texGravityImpact01;
        }
    }

    /// <summary>
    /// Creates an explosion that is harmless, performed at the specific position on screen.
    /// </summary>
    /// <param name="position">Position to create explosion at.</param>
    public void CreateFX_ExplosionNonLethal(Vector2 position)
    {
        // Matches CreateFX_Explosion in shake, sound and the large smoke and fire layers. It adds
        // a Rumble.Vibrate call and an ExplosionFlash of size 1, emits 8 rather than 16 small
        // smoke puffs, and creates no Explosion object.
        CTIngame.ShakeLimit += 3;

        CTMain.Audio.PlaySound(SoundType.Explosion);
        Rumble.Vibrate(1f, 1f, 1f, 0, 0);

        ParticleEmitter pe = NewEmitter();
        ParticleEmitter pe2 = NewEmitter();
        ParticleEmitter pe3 = NewEmitter();

        pe.aName = "Explosion (1)";
        pe2.aName = "Explosion (2)";
        pe3.aName = "Explosion (3)";

        new ExplosionFlash(position, 1f);

        pe.ePosition = position;
        pe.eRotation = UnityEngine.Random.Range(0, 360);
        pe.eVelocity = Vector2.zero;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 360;
        pe.eEqualConeEmissionStep = true;
        pe.coneEmissionOffset = 0;

        pe.ParticlesPerEmission = 5;
        pe.MaxEmissions = 5;
        pe.EmissionsPerSecond = 1f;
        pe.EmitterLifespanSeconds = 5f;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 1f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLifespanSeconds = 1.5f;
        pe.pFadeOutTimeSeconds = 0.75f;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = 90f;
        pe.pScale = 1f;
        pe.pVelocity = 128f;

        pe.Texture = CTIngame.texSmokePartLg;

        pe2.ePosition = position;
        pe2.eRotation = UnityEngine.Random.Range(0, 360);
        pe2.eVelocity = Vector2.zero;
        pe2.eGravity = 0;
        pe2.eEmissionConeDegrees = 360;
        pe2.coneEmissionOffset = 0;
        pe2.eEqualConeEmissionStep = true;

        pe2.ParticlesPerEmission = 8;
        pe2.MaxEmissions = 8;
        pe2.EmissionsPerSecond = 1f;
        pe2.EmitterLifespanSeconds = 5f;

        pe2.pColor = CTHUD.cWhite;
        pe2.pBoundingRectScale = 1f;
        pe2.pGravity = 0f;
        pe2.pImpactType = ParticleImpactType.None;
        pe2.pIsSolid = false;

        pe2.pLifespanSeconds = 0.75f;
        pe2.pFadeOutTimeSeconds = 0.5f;
        pe2.pRandomizeInitRotation = true;
        pe2.pRotationSpeedSeconds = 180f;
        pe2.pScale = 1f;
        pe2.pVelocity = 800f;

        pe2.Texture = CTIngame.texSmokePartSm;

        pe3.ePosition = position;
        pe3.eRotation = 0;
        pe3.eVelocity = Vector2.zero;
        pe3.eGravity = 0;
        pe3.eEmissionConeDegrees = 360;
        pe3.eEqualConeEmissionStep = true;
        pe3.coneEmissionOffset = 0;

        pe3.ParticlesPerEmission = 24;
        pe3.MaxEmissions = 24;
        pe3.EmissionsPerSecond = 1f;
        pe3.EmitterLifespanSeconds = 5f;

        pe3.pColor = CTHUD.cWhite;
        pe3.pBoundingRectScale = 1f;
        pe3.pGravity = 0f;
        pe3.pImpactType = ParticleImpactType.Fire;
        pe3.pIsSolid = false;

        pe3.pLifespanSeconds = 0.3f;
        pe3.pFadeOutTimeSeconds = 0.1f;
        pe3.pRandomizeInitRotation = true;
        pe3.pRotationSpeedSeconds = 0;
        pe3.pInheritRotationFromDirection = true;
        pe3.pScale = 0.75f;
        pe3.pVelocity = 1200f;

        pe3.Texture = CTIngame.texFirePart01;
    }

    /// <summary>
    /// Creates an explosion that is harmless, performed at the specific position on screen.
    /// </summary>
    /// <param name="position">Position to create explosion at.</param>
    /// <param name="scale">Scale multiplier for size.</param>
    public void CreateFX_ExplosionNonLethal(Vector2 position, float scale)
    {
        // The scale multiplies the particle size of all three layers, and doubled, it sizes the
        // flash. Scale 0.5 gives smoke at 0.5, fire at 0.375 and a flash of 1. With scale 1, only
        // the flash differs from the single-argument version, at 2 instead of 1.
        CTIngame.ShakeLimit += 3;

        CTMain.Audio.PlaySound(SoundType.Explosion);
        Rumble.Vibrate(1f, 1f, 1f, 0, 0);

        ParticleEmitter pe = NewEmitter();
        ParticleEmitter pe2 = NewEmitter();
        ParticleEmitter pe3 = NewEmitter();

        pe.aName = "Explosion (1)";
        pe2.aName = "Explosion (2)";
        pe3.aName = "Explosion (3)";

        new ExplosionFlash(position, scale * 2f);

        pe.ePosition = position;
        pe.eRotation = UnityEngine.Random.Range(0, 360);
        pe.eVelocity = Vector2.zero;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 360;
        pe.eEqualConeEmissionStep = true;
        pe.coneEmissionOffset = 0;

        pe.ParticlesPerEmission = 5;
        pe.MaxEmissions = 5;
        pe.EmissionsPerSecond = 1f;
        pe.EmitterLifespanSeconds = 5f;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 1f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLifespanSeconds = 1.5f;
        pe.pFadeOutTimeSeconds = 0.75f;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = 90f;
        pe.pScale = 1f * scale;
        pe.pVelocity = 128f;

        pe.Texture = CTIngame.texSmokePartLg;

        pe2.ePosition = position;
        pe2.eRotation = UnityEngine.Random.Range(0, 360);
        pe2.eVelocity = Vector2.zero;
        pe2.eGravity = 0;
        pe2.eEmissionConeDegrees = 360;
        pe2.coneEmissionOffset = 0;
        pe2.eEqualConeEmissionStep = true;

        pe2.ParticlesPerEmission = 8;
        pe2.MaxEmissions = 8;
        pe2.EmissionsPerSecond = 1f;
        pe2.EmitterLifespanSeconds = 5f;

        pe2.pColor = CTHUD.cWhite;
        pe2.pBoundingRectScale = 1f;
        pe2.pGravity = 0f;
        pe2.pImpactType = ParticleImpactType.None;
        pe2.pIsSolid = false;

        pe2.pLifespanSeconds = 0.75f;
        pe2.pFadeOutTimeSeconds = 0.5f;
        pe2.pRandomizeInitRotation = true;
        pe2.pRotationSpeedSeconds = 180f;
        pe2.pScale = 1f * scale;
        pe2.pVelocity = 800f;

        pe2.Texture = CTIngame.texSmokePartSm;

        pe3.ePosition = position;
        pe3.eRotation = 0;
        pe3.eVelocity = Vector2.zero;
        pe3.eGravity = 0;
        pe3.eEmissionConeDegrees = 360;
        pe3.eEqualConeEmissionStep = true;
        pe3.coneEmissionOffset = 0;

        pe3.ParticlesPerEmission = 24;
        pe3.MaxEmissions = 24;
        pe3.EmissionsPerSecond = 1f;
        pe3.EmitterLifespanSeconds = 5f;

        pe3.pColor = CTHUD.cWhite;
        pe3.pBoundingRectScale = 1f;
        pe3.pGravity = 0f;
        pe3.pImpactType = ParticleImpactType.Fire;
        pe3.pIsSolid = false;

        pe3.pLifespanSeconds = 0.3f;
        pe3.pFadeOutTimeSeconds = 0.1f;
        pe3.pRandomizeInitRotation = true;
        pe3.pRotationSpeedSeconds = 0;
        pe3.pInheritRotationFromDirection = true;
        pe3.pScale = 0.75f * scale;
        pe3.pVelocity = 1200f;

        pe3.Texture = CTIngame.texFirePart01;
    }

    /// <summary>
    /// Creates a flurry of debris flying outwards from a specified position, in the wall style colour.
    /// </summary>
    /// <param name="position">Position to display debris from.</param>
    public void CreateFX_BrokenWall(Vector2 position, LevelStyle style)
    {
        // Three debris pieces spawn at random points in a 64 by 64 box, fall with gravity 900 and
        // rebound with pBounceAmount 0.5, with pLimitBounces on and pMaxBouncesY 2. The scale
        // variance of 50 spreads sizes from about 0.5 to 1.0.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Broken Wall";

        pe.ePosition = position;
        pe.eRotation = 0;
        pe.eEmissionConeDegrees = 360;
        pe.coneEmissionOffset = 0;
        pe.eEqualConeEmissionStep = false;

        pe.ParticlesPerEmission = 3;
        pe.EmissionsPerSecond = 1f;
        pe.MaxEmissions = 3;
        pe.EmitterLifespanSeconds = 5f;

        pe.pSpawnType = ParticleSpawnType.Rect;
        pe.pSpawnRectX = 64;
        pe.pSpawnRectY = 64;
        pe.pBoundingRectScale = 0.25f;
        pe.pGravity = 900f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = true;

        pe.pLimitBounces = true;
        pe.pMaxBouncesX = 0;
        pe.pMaxBouncesY = 2;

        pe.pKillOnContact = false;
        pe.pBounceAmount = 0.5f;

        pe.pLifespanSeconds = 3f;
        pe.pFadeOutTimeSeconds = 1f;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = 180f;
        pe.pInheritRotationFromDirection = false;
        pe.pRotationOffset = 0f;
        pe.pScale = 0.75f;
        pe.pScaleVariance = 50;
        pe.pVelocity = 200f;
        pe.pCollisionChance = 100;
        pe.pSolidChance = 100;

        // Each listed level style maps to a fixed tint, and any other style maps to white. With no
        // current level, the tint stays as the new emitter had it.
        if (CTIngame.LevelCurrent != null)
        {
            if (CTIngame.LevelCurrent.LevelStyle == LevelStyle.Autumn)
            {
                pe.pColor = new Color(0.8509804f, 0.6901961f, 0.62352943f, 1.0f);
            }
            else if (CTIngame.LevelCurrent.LevelStyle == LevelStyle.Desert)
            {
                pe.pColor = new Color(0.7764706f, 0.7490196f, 0.6901961f, 1.0f);
            }
            else if (CTIngame.LevelCurrent.LevelStyle == LevelStyle.Swamp)
            {
                pe.pColor = new Color(0.76862746f, 0.6431373f, 0.45490196f, 1.0f);
            }
            else if (CTIngame.LevelCurrent.LevelStyle == LevelStyle.Snowy)
            {
                pe.pColor = new Color(0.827451f, 0.70980394f, 0.91764706f, 1.0f);
            }
            else if (CTIngame.LevelCurrent.LevelStyle == LevelStyle.Tropics)
            {
                pe.pColor = CTHUD.cWhite;
            }
            else if (CTIngame.LevelCurrent.LevelStyle == LevelStyle.Storm)
            {
                pe.pColor = new Color(0.64705882f, 0.65490196f, 0.66274509f, 1f);
            }
            else
            {
                pe.pColor = CTHUD.cWhite;
            }
        }

        // Tropics levels get the second broken-piece texture and all other styles the first. This
        // line reads CTIngame.LevelCurrent outside the null check above, so it needs a current
        // level.
        pe.Texture = CTIngame.LevelCurrent.LevelStyle == LevelStyle.Tropics ? CTIngame.texBrokenPart02 : CTIngame.texBrokenPart01;
    }

    /// <summary>
    /// Creates an flurry of sparks emanating from a livewire object.
    /// </summary>
    /// <param name="wire">Reference to specified livewire object.</param>
    public void CreateFX_Sparks(Livewire wire)
    {
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Livewire Sparks";

        // The emitter sits at the wire's x and at its y plus the bounding rect height. The 8
        // sparks then leave in one emission through a 270 degree cone.
        pe.ePosition = new Vector2(wire.Position.x, wire.Position.y + wire.BoundingRect.height);
        pe.eRotation = 90;
        pe.eVelocity = Vector2.zero;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 270;
        pe.eEqualConeEmissionStep = false;

        pe.ParticlesPerEmission = 8;
        pe.MaxEmissions = 8;
        pe.EmissionsPerSecond = 32f;
        pe.EmitterLifespanSeconds = 1f;

        pe.pColor = CTHUD.cWhite;
        pe.pCustomBoundingRect = new Rect(0, 0, 2, 2);
        pe.pSolidChance = 100;
        pe.pCollisionChance = 100;
        pe.pGravity = 900f;
        pe.pImpactType = ParticleImpactType.Fire;
        pe.pIsSolid = true;

        pe.pLimitBounces = true;
        pe.pMaxBouncesX = 2;
        pe.pMaxBouncesY = 2;
        pe.pBounceAmount = 0.5f;

        pe.pLifespanSeconds = 0.5f;
        pe.pFadeOutTimeSeconds = 0.1f;
        pe.pRandomizeInitRotation = false;
        pe.pInheritRotationFromDirection = true;
        pe.pScale = 0.75f;
        pe.pVelocity = 400;

        pe.Texture = CTIngame.texSparkPart01;
    }

    /// <summary>
    /// Creates an emitter for an active wind zone object.
    /// </summary>
    /// <param name="fan">Specified wind zone object.</param>
    public ParticleEmitter CreateFX_WindZone(Fan fan)
    {
        // Returns the emitter for the caller to keep. It starts with eEmitting false and eNoLimit
        // true.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Wind Zone";

        pe.ePosition = fan.Position;
        Vector2 temp;
        temp = new Vector2();
        // The emitter is pushed 32 units along the fan's facing, which is the fan rotation in
        // radians minus a quarter turn. Each component is cut to an int before the multiply, so
        // only a component of full size 1 moves it. At rotation 0 the direction is about (0, -1)
        // and the offset is (0, -32); at 45 degrees both components are about 0.7 and the offset
        // is zero.
        temp.x = Mathf.Cos(fan.Rotation - MathHelper.ToRadians(90));
        temp.y = Mathf.Sin(fan.Rotation - MathHelper.ToRadians(90));
        temp = Helper.NormVec2(temp);
        pe.ePosition.x += (int)temp.x * 32;
        pe.ePosition.y += (int)temp.y * 32;
        // eRotation is in degrees, so the fan rotation is converted and the same quarter turn is
        // subtracted.
        pe.eRotation = MathHelper.ToDegrees(fan.Rotation) - 90;
        pe.eEmissionConeDegrees = 0;
        pe.eEqualConeEmissionStep = false;
        pe.eNoLimit = true;
        pe.eEmitting = false;

        pe.ParticlesPerEmission = 1;
        pe.EmissionsPerSecond = 8f;
        pe.EmitterLifespanSeconds = 5f;

        pe.pSpawnType = ParticleSpawnType.Point;
        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;
        pe.pKillOnContact = false;

        pe.pLifespanSeconds = 1f;
        pe.pFadeOutTimeSeconds = 0.2f;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = 60f;
        pe.pInheritRotationFromDirection = false;
        pe.pRotationOffset = 90f;
        pe.pScale = 0.6f;
        pe.pScaleVariance = 50;
        // The speed is drawn only once, as a whole number from 1300 to 1499 when the emitter is
        // built, so all of its particles share one speed.
        pe.pVelocity = UnityEngine.Random.Range(1300, 1500);
        // With pTransparency 1 and variance 20, NewParticle's spread gives 0.9 to about 1.1 before
        // clamping, so roughly half the particles end up at 1.
        pe.pTransparency = 1f;
        pe.pTransparencyVariance = 20;

        pe.Texture = CTIngame.texWindPart02;

        return pe;
    }

    /// <summary>
    /// Creates a blood fountain from the specified blood gusher.
    /// </summary>
    /// <param name="particle">Reference to specified blood gusher.</param>
    public void CreateFX_BloodGusher(Particle particle)
    {
        // Links the emitter and the particle both ways: ChildEmitter on the particle and
        // ParentParticle on the emitter. NewParticle uses ChildEmitter to stop this emitter when
        // the particle is reused.
        ParticleEmitter pe = NewEmitter();
        particle.ChildEmitter = pe;
        pe.aName = "Blood Gusher";
        pe.ParentParticle = particle;

        pe.eEmissionConeDegrees = 60;
        pe.eEqualConeEmissionStep = false;
        pe.eInheritRotationFromParent = true;
        // The texture test reads the field p, not the particle argument; when called from
        // NewParticle, both are the same particle. A right-half critter texture turns the emission
        // by half a turn, since ToRadians(180) is pi.
        if (p.Texture == Critter.texCritterHalfR[0] || p.Texture == Critter.texCritterHalfR[1] ||
            p.Texture == Critter.texCritterHalfR[2])
        {
            pe.eRotationOffset = MathHelper.ToRadians(180);
        }

        // Four drops per emission at 24 emissions a second, with MaxEmissions 8000 and a 6 second
        // emitter lifespan. With pSolidChance 25, NewParticle's roll makes 26 in 101 drops solid.
        pe.ParticlesPerEmission = 4;
        pe.MaxEmissions = 2000 * 4;
        pe.EmissionsPerSecond = 6 * 4;
        pe.EmitterLifespanSeconds = 6f;

        pe.eNoLimit = false;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.25f;
        pe.pGravity = 900f;
        pe.pImpactType = ParticleImpactType.Blood;
        pe.pIsSolid = true;
        pe.pSolidChance = 25;
        pe.pCollisionChance = 66;
        pe.pKillOnContact = true;

        pe.pLimitBounces = false;
        pe.pMaxBouncesX = 0;
        pe.pMaxBouncesY = 0;

        pe.pLifespanSeconds = 3f;
        pe.pFadeOutTimeSeconds = 1f;
        pe.pRandomizeInitRotation = false;
        pe.pInheritRotationFromDirection = true;
        pe.pRotationOffset = 0f;
        pe.pScale = 0.7f;
        pe.pScaleVariance = 30;
        pe.pVelocity = 800f;

        pe.Texture = CTIngame.texBloodPart02;
    }

    /// <summary>
    /// Creates a brief fountain of blood coming out of the critter.
    /// </summary>
    /// <param name="critter">Reference to specified critter.</param>
    public void CreateFX_DeathBloodSpray(Critter critter)
    {
        // A dense, brief spray: four drops per emission at 512 emissions a second on a 0.2 second
        // emitter lifespan, with gravity 2000. The drops live 12 seconds and fade over the last 4.
        // The critter is set as Parent as well as giving the start position.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Death Blood Spray";

        pe.ePosition = critter.Position;
        pe.eRotation = -90;
        pe.eEmissionConeDegrees = 180;
        pe.eEqualConeEmissionStep = false;
        pe.Parent = critter;

        pe.ParticlesPerEmission = 4;
        pe.MaxEmissions = 2048;
        pe.EmissionsPerSecond = 32f * 16f;
        pe.EmitterLifespanSeconds = 0.2f;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 2000;
        pe.pImpactType = ParticleImpactType.Blood;
        pe.pIsSolid = false;

        pe.pLimitBounces = true;
        pe.pMaxBouncesX = 0;
        pe.pMaxBouncesY = 1;

        pe.pBounceAmount = 0.75f;
        pe.pLifespanSeconds = 12f;
        pe.pFadeOutTimeSeconds = 4f;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = 45f;
        pe.pScale = 1.5f;
        pe.pVelocity = 600f;

        pe.Texture = CTIngame.texBloodPart01;
    }

    /// <summary>
    /// Creates a very hasty spattering of blood directly at the specified position.
    /// </summary>
    /// <param name="position">Position to display FX at.</param>
    public void CreateFX_BloodImpact(Vector2 position)
    {
        // Five drops spread evenly over 360 degrees in one emission, pulled by gravity 900 and
        // living half a second.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Blood Impact Spatter";

        pe.ePosition = position;
        pe.eRotation = -90;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 360;
        pe.eEqualConeEmissionStep = true;
        pe.coneEmissionOffset = 0;

        pe.ParticlesPerEmission = 5;
        pe.MaxEmissions = 5;
        pe.EmissionsPerSecond = 1f;
        pe.EmitterLifespanSeconds = 0.2f;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 900f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLimitBounces = false;
        pe.pMaxBouncesX = 0;
        pe.pMaxBouncesY = 1;

        pe.pBounceAmount = 0.75f;
        pe.pLifespanSeconds = 0.5f;
        pe.pFadeOutTimeSeconds = 0.1f;
        pe.pRandomizeInitRotation = false;
        pe.pInheritRotationFromDirection = true;
        pe.pScale = 0.5f;
        // Scale 0.5 with variance 50 gives sizes from about 0.25 to 0.75.
        pe.pScaleVariance = 50;
        pe.pVelocity = 256f;

        pe.Texture = CTIngame.texBloodPart03;
    }

    /// <summary>
    /// Creates an intense but brief radial of blood emanating from the critter.
    /// </summary>
    /// <param name="critter">Reference to the specified critter object.</param>
    public void CreateFX_DeathBloodRadial(Critter critter)
    {
        // Ten blood spray particles spaced evenly over 360 degrees at speed 800, living a quarter
        // second with no gravity.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Death Blood Radial";

        pe.ePosition = critter.Position;
        pe.eRotation = -90;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 360;
        pe.eEqualConeEmissionStep = true;
        pe.coneEmissionOffset = 0;

        pe.ParticlesPerEmission = 10;
        pe.MaxEmissions = 2048;
        pe.EmissionsPerSecond = 1f;
        pe.EmitterLifespanSeconds = 0.2f;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLimitBounces = false;
        pe.pMaxBouncesX = 0;
        pe.pMaxBouncesY = 1;

        pe.pBounceAmount = 0.75f;
        pe.pLifespanSeconds = 0.25f;
        pe.pFadeOutTimeSeconds = 0.1f;
        pe.pRandomizeInitRotation = false;
        pe.pInheritRotationFromDirection = true;
        pe.pScale = 1f;
        pe.pVelocity = 800f;

        pe.Texture = CTIngame.texBloodSpray01;
    }

    /// <summary>
    /// Creates a broken target effect originating from the specified position.
    /// </summary>
    /// <param name="position">Position to create broken target effect at.</param>
    public void CreateFX_BrokenBullseye(Vector2 position)
    {
        // Seven pieces at speed 256 under light gravity 100. With pSolidChance 100 all of them are
        // solid, and NewParticle's scale variance of 25 spreads 1.5 to roughly 1.375 to 1.625.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Broken Bullseye";

        pe.ePosition = position;
        pe.eRotation = -90;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 360;
        pe.eEqualConeEmissionStep = true;
        pe.coneEmissionOffset = 0;

        pe.ParticlesPerEmission = 7;
        pe.MaxEmissions = 7;
        pe.EmissionsPerSecond = 1f;
        pe.EmitterLifespanSeconds = 0.2f;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 100f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = true;

        pe.pLimitBounces = true;
        pe.pMaxBouncesX = 0;
        pe.pMaxBouncesY = 1;

        pe.pBounceAmount = 0.25f;
        pe.pLifespanSeconds = 0.15f;
        pe.pFadeOutTimeSeconds = 0.25f;
        pe.pRandomizeInitRotation = false;
        pe.pInheritRotationFromDirection = true;
        pe.pScale = 1.5f;
        pe.pScaleVariance = 25;
        pe.pVelocity = 256f;

        pe.pSolidChance = 100;
        pe.pCollisionChance = 100;

        pe.Texture = CTIngame.texBullseyePart01;
    }

    /// <summary>
    /// Creates a brief spatter effect of water droplets.
    /// </summary>
    /// <param name="position">Position to create effect at.</param>
    public void CreateFX_WaterSpray(Vector2 position)
    {
        // Same count, speed and timing as CreateFX_DeathBloodRadial, but tinted cGray at
        // transparency 0.66 and using the water spray texture.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Water Balloon Spray";

        pe.ePosition = position;
        pe.eRotation = -90;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 360;
        pe.eEqualConeEmissionStep = true;
        pe.coneEmissionOffset = 0;

        pe.ParticlesPerEmission = 10;
        pe.MaxEmissions = 2048;
        pe.EmissionsPerSecond = 1f;
        pe.EmitterLifespanSeconds = 0.2f;

        pe.pColor = CTHUD.cGray;
        pe.pTransparency = 0.66f;
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLimitBounces = false;
        pe.pMaxBouncesX = 0;
        pe.pMaxBouncesY = 1;

        pe.pBounceAmount = 0.75f;
        pe.pLifespanSeconds = 0.25f;
        pe.pFadeOutTimeSeconds = 0.1f;
        pe.pRandomizeInitRotation = false;
        pe.pInheritRotationFromDirection = true;
        pe.pScale = 1f;
        pe.pVelocity = 800f;

        pe.Texture = CTIngame.texWaterSpray01;
    }

    /// <summary>
    /// Creates a bubble that pops with a small spray of water droplets.
    /// </summary>
    /// <param name="position">Position to create effect at.</param>
    public void CreateFX_BubblePop(Vector2 position)
    {
        // Twelve evenly spaced water drops that fall with gravity 900. All are solid with the
        // Water impact type, are killed on contact and live at most 6 seconds.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Bubble Pop";

        pe.ePosition = position;
        pe.eRotation = -90;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 360;
        pe.eEqualConeEmissionStep = true;
        pe.coneEmissionOffset = 0;

        pe.ParticlesPerEmission = 12;
        pe.MaxEmissions = 12;
        pe.EmissionsPerSecond = 1f;
        pe.EmitterLifespanSeconds = 0.2f;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.2f;
        pe.pGravity = 900f;
        pe.pImpactType = ParticleImpactType.Water;
        pe.pIsSolid = true;
        pe.pSolidChance = 100;
        pe.pCollisionChance = 100;

        pe.pLimitBounces = false;
        pe.pMaxBouncesX = 0;
        pe.pMaxBouncesY = 0;

        pe.pKillOnContact = true;

        pe.pBounceAmount = 0.75f;
        pe.pLifespanSeconds = 6f;
        pe.pFadeOutTimeSeconds = 1f;
        pe.pRandomizeInitRotation = false;
        pe.pInheritRotationFromDirection = true;
        pe.pScale = 0.8f;
        pe.pScaleVariance = 20;
        pe.pVelocity = 256f;

        pe.Texture = CTIngame.texWaterPart01;
    }

    /// <summary>
    /// Creates an effect that looks like a star glow.
    /// </summary>
    /// <param name="position">Position to display effect at.</param>
    public void CreateFX_PowerupAcquired(Vector2 position)
    {
        // Eighteen star particles spread evenly, under gravity 450, living a quarter second.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Powerup Acquired";

        pe.ePosition = position;
        pe.eRotation = -90;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 360;
        pe.eEqualConeEmissionStep = true;
        pe.coneEmissionOffset = 0;

        pe.ParticlesPerEmission = 18;
        pe.MaxEmissions = 18;
        pe.EmissionsPerSecond = 1f;
        pe.EmitterLifespanSeconds = 0.2f;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 450f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLimitBounces = false;
        pe.pMaxBouncesX = 0;
        pe.pMaxBouncesY = 0;

        pe.pBounceAmount = 0.75f;
        pe.pLifespanSeconds = 0.25f;
        pe.pFadeOutTimeSeconds = 0.05f;
        pe.pRandomizeInitRotation = true;
        pe.pInheritRotationFromDirection = false;
        pe.pRotationSpeedSeconds = 128f;
        pe.pScale = 1.5f;
        // A variance of 100 around 1.5 spreads sizes from 1.0 to 2.0.
        pe.pScaleVariance = 100;
        pe.pVelocity = 512f;

        pe.Texture = CTIngame.texPowerupPart01;
    }

    /// <summary>
    /// Two particles that periodically fly off of the specified critter to indicate the gravity given.
    /// </summary>
    public void CreateFX_CritterGravityGlow(Critter critter)
    {
        // A 180 degree cone around 90 degrees, one particle four times a second with eNoLimit set.
        // The critter is the Parent and gives the start position.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Critter Gravity Glow";

        pe.ePosition = critter.Position;
        pe.eRotation = 90;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 180;
        pe.eEqualConeEmissionStep = false;
        pe.coneEmissionOffset = 1;
        pe.Parent = critter;

        pe.ParticlesPerEmission = 1;
        pe.MaxEmissions = 1024;
        pe.EmissionsPerSecond = 4f;
        pe.EmitterLifespanSeconds = 0.2f;
        pe.eNoLimit = true;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLimitBounces = false;
        pe.pMaxBouncesX = 0;
        pe.pMaxBouncesY = 0;

        pe.pBounceAmount = 0.75f;
        pe.pLifespanSeconds = 1f;
        pe.pFadeOutTimeSeconds = 0.25f;
        pe.pRandomizeInitRotation = true;
        pe.pInheritRotationFromDirection = false;
        pe.pRotationSpeedSeconds = 64f;
        pe.pScale = 1f;
        pe.pScaleVariance = 75;
        pe.pVelocity = 128f;

        // Draw sorting is the critter's DrawOrder plus 0.01, so the glow sorts just past the
        // critter's own value.
        pe.pDrawSorting = critter.DrawOrder + 0.01f;

        pe.Texture = CTIngame.texGravityPart01;
    }

    /// <summary>
    /// Performance testing effect with dazzling distracting colours.
    /// </summary>
    public void CreateFX_PerformanceTest(Critter critter)
    {
        // One emission of 512 slow particles that live 10 seconds, which takes a quarter of the
        // 2048 preallocated particles per call.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Performance Test";

        pe.ePosition = critter.Position;
        pe.eRotation = -90;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 360;
        pe.eEqualConeEmissionStep = true;
        pe.coneEmissionOffset = 0;

        pe.ParticlesPerEmission = 512;
        pe.MaxEmissions = 512;
        pe.EmissionsPerSecond = 1f;
        pe.EmitterLifespanSeconds = 0.2f;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLimitBounces = false;
        pe.pMaxBouncesX = 0;
        pe.pMaxBouncesY = 1;

        pe.pBounceAmount = 0.75f;
        pe.pLifespanSeconds = 10f;
        pe.pFadeOutTimeSeconds = 1f;
        pe.pRandomizeInitRotation = false;
        pe.pInheritRotationFromDirection = true;
        pe.pScale = 1f;
        pe.pVelocity = 32f;

        pe.Texture = CTIngame.texBloodSpray01;
    }

    /// <summary>
    /// Shred special effect: chunks of bone shooting out of the critter with blood spray (blood spray stops
    /// when the object stops moving).
    /// </summary>
    /// <param name="critter">Reference to specified shred critter.</param>
    public void CreateFX_DeathShredding(Critter critter)
    {
        // Both emitters start with the critter's velocity and gravity. The bone emitter throws 8
        // solid pieces with bounces limited to one per axis. The blood emitter sends eight drops
        // per emission at 512 emissions a second for 0.2 seconds at speed 1200.
        ParticleEmitter pe = NewEmitter();
        ParticleEmitter pe2 = NewEmitter();

        pe.aName = "Death Shredding (Bone)";
        pe2.aName = "Death Shredding (Blood)";

        pe.ePosition = critter.Position;
        pe.eRotation = -90;
        pe.eVelocity = critter.Velocity;
        pe.eGravity = critter.Gravity;
        pe.eEmissionConeDegrees = 360;
        pe.eEqualConeEmissionStep = false;

        pe.ParticlesPerEmission = 8;
        pe.MaxEmissions = 8;
        pe.EmissionsPerSecond = 1 * 1f;
        pe.EmitterLifespanSeconds = 0.2f;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.25f;
        pe.pGravity = 900f;
        pe.pImpactType = ParticleImpactType.Blood;
        pe.pIsSolid = true;

        pe.pLimitBounces = true;
        pe.pMaxBouncesX = 1;
        pe.pMaxBouncesY = 1;

        pe.pBounceAmount = 0.75f;
        pe.pLifespanSeconds = 12f;
        pe.pFadeOutTimeSeconds = 4f;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = 180f;
        pe.pScale = 1f;
        pe.pVelocity = 300f;

        pe.Texture = CTIngame.texBonePart01;

        pe2.ePosition = critter.Position;
        pe2.eRotation = -90;
        pe2.eVelocity = critter.Velocity;
        pe2.eGravity = critter.Gravity;
        pe2.eEmissionConeDegrees = 360;
        pe2.eEqualConeEmissionStep = false;

        pe2.ParticlesPerEmission = 8;
        pe2.MaxEmissions = 2048;
        pe2.EmissionsPerSecond = 32f * 16f;
        pe2.EmitterLifespanSeconds = 0.2f;

        pe2.pColor = CTHUD.cWhite;
        pe2.pBoundingRectScale = 0.5f;
        pe2.pGravity = 2000;
        pe2.pImpactType = ParticleImpactType.Blood;
        pe2.pIsSolid = false;

        pe2.pLimitBounces = true;
        pe2.pMaxBouncesX = 0;
        pe2.pMaxBouncesY = 1;

        pe2.pBounceAmount = 0.75f;
        pe2.pLifespanSeconds = 12f;
        pe2.pFadeOutTimeSeconds = 4f;
        pe2.pRandomizeInitRotation = true;
        pe2.pRotationSpeedSeconds = 360f;
        pe2.pScale = 0.75f;
        pe2.pVelocity = 300 * 4f;

        pe2.Texture = CTIngame.texBloodPart01;
    }

    /// <summary>
    /// Creates an intense burst of greyish smoke (actually interpretted by the user as
    /// cartoon-like debris).
    /// </summary>
    /// <param name="critter">Reference to specified critter.</param>
    public void CreateFX_DeathExploded(Critter critter)
    {
        // The smoke is tied to the critter with a parent offset of -16 in y, and the start
        // position carries the same offset so the first puff matches. The emitter lives as long as
        // the critter's TimeBeginFading.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Death Exploded (Smoke)";

        pe.ePosition = critter.Position;
        pe.ePosition.y -= 16;
        pe.eRotation = -90;
        pe.eVelocity.x = 0;
        pe.eVelocity.y = 0;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 60;
        pe.eEqualConeEmissionStep = false;
        pe.Parent = critter;
        pe.eParentOffset.x = 0;
        pe.eParentOffset.y = -16;

        pe.ParticlesPerEmission = 1;
        pe.MaxEmissions = 1024;
        pe.EmissionsPerSecond = 1f * 4f;
        pe.EmitterLifespanSeconds = critter.TimeBeginFading;
        pe.eNoLimit = false;

        pe.pDrawSorting = 0.6f;
        pe.pColor = CTHUD.cWhite;
        pe.pTransparency = 1f;
        pe.pBoundingRectScale = 0.25f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLifespanSeconds = 1.5f;
        pe.pFadeOutTimeSeconds = 0.5f;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = 90f;
        pe.pScale = 1f;
        pe.pVelocity = 32 * 2f;

        pe.Texture = CTIngame.texSmokePartSm;
    }

    /// <summary>
    /// Creates an effect where the critter explodes in small chunks of blood and fur.
    /// </summary>
    /// <param name="critter">Reference to the specified critter.</param>
    public void CreateFX_DeathExplodeyBits(Critter critter)
    {
        // Both emitters sit at the critter's x but far out in y, at -2000 and -1500, with
        // pIgnoreOutOfBounds set on both. The bits are tinted with the critter's colour.
        ParticleEmitter pe = NewEmitter();
        ParticleEmitter pe2 = NewEmitter();

        pe.aName = "Death Explodey Bits: Bits";
        pe2.aName = "Death Explodey Bits: Blood";

        pe.ePosition = new Vector2(critter.Position.x, -2000);
        pe.eRotation = -90;
        pe.eVelocity = Vector2.zero;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 180;
        pe.eEqualConeEmissionStep = true;

        pe.ParticlesPerEmission = 1;
        pe.MaxEmissions = 8;
        pe.EmissionsPerSecond = 1 * 8f;
        pe.EmitterLifespanSeconds = 2f;

        pe.pColor = critter.Color;
        pe.pBoundingRectScale = 0.25f;
        pe.pGravity = 900;
        pe.pImpactType = ParticleImpactType.Blood;
        pe.pIgnoreOutOfBounds = true;
        pe.pScaleVariance = 20;

        pe.pSolidChance = 100;
        pe.pCollisionChance = 50;
        pe.pIsSolid = true;

        pe.pLimitBounces = true;
        pe.pMaxBouncesX = 1;
        pe.pMaxBouncesY = 1;

        pe.pBounceAmount = 0.25f;
        pe.pLifespanSeconds = 8f;
        pe.pFadeOutTimeSeconds = 4;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = 180f;
        pe.pScale = 0.75f;
        pe.pScaleVariance = 50;
        pe.pVelocity = 32 * 2f;

        pe.Texture = CTIngame.texCritterPart02;
        // The gib texture is indexed by TextureID minus 30, so the critter's TextureID must be at
        // least 30 and within the bounds of texCritterGib.
        pe.Texture = Critter.texCritterGib[critter.TextureID - 30];

        // Bouncing gibs play the small splat sound with a pitch offset of 0.2.
        pe.pBounceSound = AudioManager.sndSplatSmall;
        pe.BounceSoundPitchOffset = 0.2f;

        pe2.ePosition = new Vector2(critter.Position.x, -1500);
        pe2.eRotation = -90;
        pe2.eVelocity = Vector2.zero;
        pe2.eGravity = 0;
        pe2.eEmissionConeDegrees = 360;
        pe2.eEqualConeEmissionStep = false;

        pe2.ParticlesPerEmission = 8;
        pe2.MaxEmissions = 2048;
        pe2.EmissionsPerSecond = 32f * 2;
        pe2.EmitterLifespanSeconds = 0.2f;

        pe2.pInheritRotationFromDirection = true;
        pe2.pRotationOffset = -90;
        pe2.pIgnoreOutOfBounds = true;

        pe2.pColor = CTHUD.cWhite;
        pe2.pBoundingRectScale = 0.5f;
        pe2.pGravity = 900;
        pe2.pImpactType = ParticleImpactType.Blood;
        pe2.pIsSolid = false;

        pe2.pLimitBounces = true;
        pe2.pMaxBouncesX = 0;
        pe2.pMaxBouncesY = 1;

        pe2.pBounceAmount = 0.25f;
        pe2.pLifespanSeconds = 5;
        pe2.pFadeOutTimeSeconds = 4;
        pe2.pRandomizeInitRotation = true;
        pe2.pRotationSpeedSeconds = 360f;
        pe2.pScale = 0.65f;
        pe2.pVelocity = 32 * 4f;

        pe2.Texture = CTIngame.texBloodPart01;
    }

    /// <summary>
    /// Creates an eyeball giblet that pops out of its socket when it dies (fall for backflips).
    /// </summary>
    public void CreateFX_DeathEyeballPop(Critter critter)
    {
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Spike Eyeball Pop";

        pe.ePosition = critter.Position;
        // A SpriteEffects value of 0 picks one facing: the eye starts 8 units left, aims at -60
        // degrees and spins at 90. Any other value mirrors this to +8, -120 and -90.
        pe.ePosition.x += ((int)critter.SpriteEffects == 0) ? -8 : 8;
        pe.ePosition.y += 16;
        pe.eRotation = ((int)critter.SpriteEffects == 0) ? -60 : -120;
        pe.eEmissionConeDegrees = 15;
        pe.eEqualConeEmissionStep = false;

        pe.ParticlesPerEmission = 1;
        pe.MaxEmissions = 1;
        pe.EmissionsPerSecond = 3;
        pe.EmitterLifespanSeconds = 0.2f;

        pe.pColor = CTHUD.cWhite;
        pe.pTransparency = 1f;
        pe.pBoundingRectScale = 0.25f;
        // The eye falls with two thirds of the critter's gravity and may bounce twice in y.
        pe.pGravity = critter.Gravity * 0.66f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = true;

        pe.pLimitBounces = true;
        pe.pBounceAmount = 0.75f;
        pe.pMaxBouncesX = 0;
        pe.pMaxBouncesY = 2;

        pe.pSolidChance = 100;
        pe.pLifespanSeconds = 5;
        pe.pFadeOutTimeSeconds = 1;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = (int)critter.SpriteEffects == 0 ? 90 : -90;
        pe.pScale = 1f;
        pe.pVelocity = 32 * 6.4f;

        pe.Texture = CTIngame.texCritterEye;

        pe.pBounceSound = AudioManager.sndSplatSmall;
    }

    /// <summary>
    /// Critter gibs half left and half right as they die (similar to shredding death).
    /// </summary>
    public void CreateFX_DeathChopped(Critter critter)
    {
        // Two single-piece emitters throw the critter's left and right halves at -135 and -45
        // degrees, spinning in opposite directions. Each uses the critter's gravity and colour and
        // plays the big splat sound on a bounce. Both textures are indexed by TextureID minus 30.
        ParticleEmitter pe = NewEmitter();
        ParticleEmitter pe2 = NewEmitter();

        pe.aName = "Death Chopped L";
        pe2.aName = "Death Chopped R";

        pe.ePosition = critter.Position;
        pe.eRotation = -135;
        pe.eEmissionConeDegrees = 45;
        pe.eEqualConeEmissionStep = false;

        pe.ParticlesPerEmission = 1;
        pe.MaxEmissions = 1;
        pe.EmissionsPerSecond = 3;
        pe.EmitterLifespanSeconds = 0.2f;

        pe.pColor = critter.Color;
        pe.pTransparency = 1f;
        pe.pBoundingRectScale = 0.25f;
        pe.pGravity = critter.Gravity;
        pe.pImpactType = ParticleImpactType.Blood;
        pe.pIsSolid = true;

        pe.pLimitBounces = true;
        pe.pBounceAmount = 0.75f;
        pe.pMaxBouncesX = 0;
        pe.pMaxBouncesY = 2;

        pe.pSolidChance = 100;
        pe.pLifespanSeconds = 5;
        pe.pFadeOutTimeSeconds = 1;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = -180;
        pe.pScale = 1f;
        pe.pVelocity = 32 * 8f;

        pe.Texture = Critter.texCritterHalfL[critter.TextureID - 30];

        float halfwidth = (pe.Texture).width;

        pe.pBounceSound = AudioManager.sndSplatBig;

        // Adds 2 to the shared AudioManager.BloodGushersActive counter when the halves are set up.
        AudioManager.BloodGushersActive += 2;

        pe2.ePosition = critter.Position;
        pe2.eRotation = -45;
        pe2.eEmissionConeDegrees = 45;
        pe2.eEqualConeEmissionStep = false;

        pe2.ParticlesPerEmission = 1;
        pe2.MaxEmissions = 1;
        pe2.EmissionsPerSecond = 3;
        pe2.EmitterLifespanSeconds = 0.2f;

        pe2.pColor = critter.Color;
        pe2.pTransparency = 1f;
        pe2.pBoundingRectScale = 0.25f;
        pe2.pGravity = critter.Gravity;
        pe2.pImpactType = ParticleImpactType.Blood;
        pe2.pIsSolid = true;

        pe2.pLimitBounces = true;
        pe2.pBounceAmount = 0.75f;
        pe2.pMaxBouncesX = 0;
        pe2.pMaxBouncesY = 2;

        pe2.pSolidChance = 100;
        pe2.pLifespanSeconds = 5;
        pe2.pFadeOutTimeSeconds = 1;
        pe2.pRandomizeInitRotation = true;
        pe2.pRotationSpeedSeconds = 180;
        pe2.pScale = 1f;
        pe2.pVelocity = 32 * 8f;

        pe2.Texture = Critter.texCritterHalfR[critter.TextureID - 30];

        pe2.pBounceSound = AudioManager.sndSplatBig;
    }

    /// <summary>
    /// Creates a stylized fadein effect.
    /// </summary>
    /// <param name="position">Position to display effect.</param>
    public ParticleEmitter CreateFX_TestFadeIn(Vector2 position)
    {
        // Returns a single spark set up with pScale 5 and pScaleLast 1 over a 1 second
        // pScaleLastTime in the HardToSoft style. Both fade times are zero.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Quadratic Fade Test";

        pe.ePosition = position;
        pe.eRotation = 0;
        pe.eVelocity = Vector2.zero;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 90;
        pe.eEqualConeEmissionStep = false;

        pe.ParticlesPerEmission = 1;
        pe.MaxEmissions = 1;
        pe.EmissionsPerSecond = 1f;
        pe.EmitterLifespanSeconds = 1f;
        pe.eNoLimit = false;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.25f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLifespanSeconds = 3f;
        pe.pFadeInTimeSeconds = 0f;
        pe.pFadeInStyle = FadeStyle.SoftToHard;
        pe.pFadeOutTimeSeconds = 0f;
        pe.pFadeOutStyle = FadeStyle.HardToSoft;
        pe.pRandomizeInitRotation = false;
        pe.pInheritRotationFromDirection = true;
        pe.pScale = 5f;
        pe.pScaleLast = 1f;
        pe.pScaleLastStyle = ScaleStyle.HardToSoft;
        pe.pScaleLastTime = 1f;
        pe.pVelocity = 160.0f;

        pe.Texture = CTIngame.texSparkPart01;

        return pe;
    }

    /// <summary>
    /// Creates an emitter used for Fuse objects.
    /// </summary>
    /// <param name="position">Position to display effect.</param>
    public ParticleEmitter CreateFX_Fuse(Vector2 position)
    {
        // Returned for the caller to hold. It emits one spark 36 times a second with eNoLimit set;
        // the sparks are solid, fall with gravity 900 and last a quarter second.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Fuse";

        pe.ePosition = position;
        pe.eRotation = -90;
        pe.eVelocity = Vector2.zero;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 30;
        pe.eEqualConeEmissionStep = false;

        pe.ParticlesPerEmission = 1;
        pe.MaxEmissions = 8;
        pe.EmissionsPerSecond = 1 * 36f;
        pe.EmitterLifespanSeconds = 1f;
        pe.eNoLimit = true;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.25f;
        pe.pGravity = 900f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = true;

        pe.pLimitBounces = false;
        pe.pMaxBouncesX = 0;
        pe.pMaxBouncesY = 0;

        pe.pBounceAmount = 0.5f;
        pe.pLifespanSeconds = 0.25f;
        pe.pFadeOutTimeSeconds = 0.1f;
        pe.pRandomizeInitRotation = false;
        pe.pInheritRotationFromDirection = true;
        pe.pScale = 0.75f;
        pe.pVelocity = 400f;

        pe.Texture = CTIngame.texSparkPart01;

        return pe;
    }

    /// <summary>
    /// Creates an emitter that appears and acts like blizzard snow.
    /// </summary>
    public void CreateFX_SnowZone()
    {
        // ePrepTime 6 makes Update step this emitter through about six seconds of simulated time
        // in its first frame, so the snow starts already in progress. The spawn box is 512 wider
        // than the screen and centred 256 to the right of the title-safe centre.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Snow Zone";

        pe.ePrepTime = 6f;
        pe.pSpawnRectX = (int)CTMain.SCREENAREA.width + 512;
        pe.pSpawnRectY = 64;
        pe.ePosition.x = CTMain.TITLESAFEAREA.center.x + 256;
        pe.ePosition.y = -32f;
        pe.eRotation = 60 * 2;
        pe.eEmissionConeDegrees = 0;
        pe.eEqualConeEmissionStep = false;
        pe.eNoLimit = true;
        pe.eEmitting = true;

        pe.ParticlesPerEmission = 4;
        pe.EmissionsPerSecond = 1 * 4f;
        pe.EmitterLifespanSeconds = 5f;

        pe.pSpawnType = ParticleSpawnType.Rect;
        pe.pOrigin = new Vector2(32, 32);
        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLifespanSeconds = 12f;
        pe.pFadeOutTimeSeconds = 1;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = 90f;
        pe.pScale = 1f;
        pe.pScaleVariance = 66;
        pe.pTransparency = 0.8f;
        pe.pTransparencyVariance = 20;
        pe.pVelocity = 128f;

        pe.Texture = CTIngame.texSnowPart01;
    }

    /// <summary>
    /// Creates an emitter that appears and acts like autumn leaves.
    /// </summary>
    public void CreateFX_LeafZone1()
    {
        // Warmed up like the snow zone. The spawn box is 512 wider than the screen and centred 256
        // to the left of the title-safe centre, with two leaves per second at 60 degrees.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Leaf Zone 1";

        pe.ePrepTime = 6f;
        pe.pSpawnRectX = (int)CTMain.SCREENAREA.width + 512;
        pe.pSpawnRectY = 128;
        pe.ePosition.x = CTMain.TITLESAFEAREA.center.x - 256;
        pe.ePosition.y = -64f;
        pe.eRotation = 60;
        pe.eEmissionConeDegrees = 0;
        pe.eEqualConeEmissionStep = false;
        pe.eNoLimit = true;
        pe.eEmitting = true;

        pe.ParticlesPerEmission = 2;
        pe.EmissionsPerSecond = 1 * 1f;
        pe.EmitterLifespanSeconds = 5f;

        pe.pSpawnType = ParticleSpawnType.Rect;
        pe.pOrigin = new Vector2(64, 64);
        pe.pColor = new Color(0.99607843f, 0.80784315f, 0.28627452f, 1f);
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLifespanSeconds = 12f;
        pe.pFadeOutTimeSeconds = 1;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = -90f;
        pe.pScale = 1f;
        pe.pScaleVariance = 50;
        pe.pVelocity = 128f;

        pe.Texture = CTIngame.texLeafPart01;
    }

    /// <summary>
    /// Creates an emitter that appears and acts like autumn leaves.
    /// </summary>
    public void CreateFX_LeafZone2()
    {
        // Same as the first leaf zone except for a 45 degree heading, a different tint and the
        // second leaf texture.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Leaf Zone 2";

        pe.ePrepTime = 6f;
        pe.pSpawnRectX = (int)CTMain.SCREENAREA.width + 512;
        pe.pSpawnRectY = 128;
        pe.ePosition.x = CTMain.TITLESAFEAREA.center.x - 256;
        pe.ePosition.y = -64f;
        pe.eRotation = 45;
        pe.eEmissionConeDegrees = 0;
        pe.eEqualConeEmissionStep = false;
        pe.eNoLimit = true;
        pe.eEmitting = true;

        pe.ParticlesPerEmission = 2;
        pe.EmissionsPerSecond = 1 * 1f;
        pe.EmitterLifespanSeconds = 5f;

        pe.pSpawnType = ParticleSpawnType.Rect;
        pe.pOrigin = new Vector2(64, 64);
        pe.pColor = new Color(1.0f, 0.6117647f, 0.20784314f, 1f);
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLifespanSeconds = 12f;
        pe.pFadeOutTimeSeconds = 1;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = -90f;
        pe.pScale = 1f;
        pe.pScaleVariance = 50;
        pe.pVelocity = 128f;

        pe.Texture = CTIngame.texLeafPart02;
    }

    /// <summary>
    /// An emitter that dynamically adapts to what the player sees on screen.
    /// </summary>
    public void CreateFX_Fireflies(Vector2 vec)
    {
        // Spans the lower part of the screen and takes its heading from vec. Its emission rate is
        // picked at random once when the emitter is built.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Firefly Zone";

        pe.pSpawnRectX = (int)CTMain.SCREENAREA.width - 256;
        // On a 720 high screen the spawn box is 480 tall ((720 / 3) * 2 in integer math), and its
        // centre sits at SCREENAREA.yMax minus 240.
        pe.pSpawnRectY = ((int)CTMain.SCREENAREA.height / 3) * 2;
        pe.ePosition = new Vector2(CTMain.SCREENAREA.center.x, CTMain.SCREENAREA.yMax - pe.pSpawnRectY / 2);
        // Positive vec.x aims near 0 degrees and any other value near 180, tilted by 30 degrees
        // toward the side given by the sign of vec.y.
        if (vec.x > 0)
        {
            if (vec.y < 0)
            {
                pe.eRotation = -30;
            }
            else
            {
                pe.eRotation = 30;
            }
        }
        else
        {
            if (vec.y < 0)
            {
                pe.eRotation = -150;
            }
            else
            {
                pe.eRotation = 150;
            }
        }
        pe.eEmissionConeDegrees = 15;
        pe.eEqualConeEmissionStep = false;
        pe.eNoLimit = true;
        pe.eEmitting = true;

        pe.ParticlesPerEmission = 1;
        // Range(25, 51) on ints gives 25 to 50, so 0.25 to 0.5 emissions a second; a draw of 37
        // gives 0.37.
        int rand = UnityEngine.Random.Range(25, 50 + 1);
        float newRand = (float)rand / 100f;
        pe.EmissionsPerSecond = newRand;
        pe.EmitterLifespanSeconds = 5f;

        pe.pSpawnType = ParticleSpawnType.Rect;
        pe.pOrigin = new Vector2(16, 16);
        pe.pColor = CTHUD.cWhite;
        pe.pCustomBoundingRect = new Rect(0, 0, 2, 2);
        // Negative vec.y gives gravity +25; any other value gives -25.
        if (vec.y < 0)
        {
            pe.pGravity = 25f;
        }
        else
        {
            pe.pGravity = -25f;
        }
        pe.pImpactType = ParticleImpactType.None;
        pe.pLifespanSeconds = 3f;
        pe.pFadeInTimeSeconds = 1f;
        pe.pFadeInStyle = FadeStyle.SoftToHard;
        pe.pFadeOutTimeSeconds = 1;
        pe.pFadeOutStyle = FadeStyle.HardToSoft;
        pe.pRandomizeInitRotation = false;
        pe.pInheritRotationFromDirection = true;
        pe.pScale = 1f;
        // Going by the pScaleInitial and pScaleLast settings, particles start at 0.5 and grow to 1
        // over 1.5 seconds, then go back to 0.5 over their last 1.5. Together this covers the
        // whole 3 second life.
        pe.pScaleInitial = 0.5f;
        pe.pScaleInitTime = 1.5f;
        pe.pScaleInitStyle = ScaleStyle.SoftToHard;
        pe.pScaleLast = 0.5f;
        pe.pScaleLastTime = 1.5f;
        pe.pScaleLastStyle = ScaleStyle.HardToSoft;
        pe.pVelocity = 96f;

        pe.Texture = CTIngame.texFirefly01;
    }

    /// <summary>
    /// Creates an emitter for rain zones.
    /// </summary>
    public void CreateFX_RainZone()
    {
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Rain Zone";

        // The spawn box is 560 wider than the screen and centred so that it runs from 560 left of
        // zero to the screen width. On a 1280 wide screen it is 1840 wide, centred at 920 − 560 =
        // 360, so it spans from -560 to 1280.
        pe.pSpawnRectX = (int)CTMain.SCREENAREA.width + 560;
        pe.pSpawnRectY = 64;
        pe.ePosition.x = pe.pSpawnRectX / 2 - 560;
        pe.ePosition.y = -32f;
        pe.eRotation = 60 * 1;
        pe.eEmissionConeDegrees = 5;
        pe.eEqualConeEmissionStep = false;
        pe.eNoLimit = true;
        pe.eEmitting = true;

        pe.ParticlesPerEmission = 8;
        pe.EmissionsPerSecond = 4f * 16f;
        pe.EmitterLifespanSeconds = 5f;

        pe.pSpawnType = ParticleSpawnType.Rect;
        pe.pOrigin = new Vector2(238, 8);
        pe.pColor = CTHUD.cWhite;
        pe.pCustomBoundingRect = new Rect(0, 0, 2, 2);
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.Water;
        pe.pIsSolid = true;
        // pSolidChance 33 makes 34 in 101 drops solid. Solid drops have the Water impact type and
        // are killed on contact.
        pe.pSolidChance = 33;
        pe.pCollisionChance = 40;
        pe.pKillOnContact = true;
        pe.pLifespanSeconds = 1f;
        pe.pFadeOutTimeSeconds = 0.1f;
        pe.pRandomizeInitRotation = false;
        pe.pInheritRotationFromDirection = true;
        pe.pScale = 1f;
        pe.pScaleVariance = 75;
        pe.pTransparency = 0.5f;
        pe.pTransparencyVariance = 25;
        pe.pVelocity = 3600f;

        pe.Texture = CTIngame.texRainPart01;
    }

    /// <summary>
    /// Creates an emitter prepared to handle the impact of rain splashes,
    /// which are not continuous, but rather an automated method for
    /// drawing water spatter particles whenever there is a rain impact.
    /// </summary>
    public ParticleEmitter CreateFX_RainSplash()
    {
        // Returned with eEmitting false and with no ePosition set here. Its particles have no
        // speed and last half a second.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Rain Splash";

        pe.eRotation = 0;
        pe.eEmissionConeDegrees = 0;
        pe.eEqualConeEmissionStep = false;
        pe.eNoLimit = true;
        pe.eEmitting = false;

        pe.ParticlesPerEmission = 1;
        pe.EmissionsPerSecond = 1f;
        pe.EmitterLifespanSeconds = 5f;

        pe.pSpawnType = ParticleSpawnType.Point;
        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;
        pe.pKillOnContact = false;

        pe.pLifespanSeconds = 0.5f;
        pe.pFadeOutTimeSeconds = 0.5f;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = 0f;
        pe.pScale = 1f;
        pe.pScaleVariance = 25;
        pe.pTransparency = 0.5f;
        pe.pTransparencyVariance = 25;
        pe.pVelocity = 0;

        pe.Texture = CTIngame.texWaterSpatter01;

        return pe;
    }

    /// <summary>
    /// Creates a very short fire radial with no velocity that causes ground fires to be extinguished.
    /// </summary>
    /// <param name="obj">Reference to object to attach to.</param>
    public void CreateFX_FireRadial(LevelObject obj)
    {
        // Five fire particles spaced evenly around the object at speed 800, living 0.2 seconds,
        // with impact type None.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Fire Radial";

        pe.ePosition = obj.Position;
        pe.eRotation = -90;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 360;
        pe.eEqualConeEmissionStep = true;
        pe.coneEmissionOffset = 0;

        pe.ParticlesPerEmission = 5;
        pe.MaxEmissions = 2048;
        pe.EmissionsPerSecond = 1f;
        pe.EmitterLifespanSeconds = 0.2f;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLimitBounces = false;
        pe.pMaxBouncesX = 0;
        pe.pMaxBouncesY = 1;

        pe.pBounceAmount = 0.75f;
        pe.pLifespanSeconds = 0.2F;
        pe.pFadeOutTimeSeconds = 0.1f;
        pe.pRandomizeInitRotation = false;
        pe.pInheritRotationFromDirection = true;
        pe.pScale = 1f;
        pe.pVelocity = 800 * 1f;

        pe.Texture = CTIngame.texFirePart01;
    }

    /// <summary>
    /// Cartoony colored star radial of pieces.
    /// </summary>
    /// <param name="obj">Object to attach this FX to.</param>
    public void CreateFX_ColoredBlockPop(LevelObject obj)
    {
        // Eight pieces spaced evenly at speed 512 that last a quarter second with no fade-out
        // time.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Colored Block Pop";

        pe.ePosition = obj.Position;
        pe.eRotation = 0;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 360;
        pe.eEqualConeEmissionStep = true;
        pe.coneEmissionOffset = 0;

        pe.ParticlesPerEmission = 8;
        pe.MaxEmissions = 8;
        pe.EmissionsPerSecond = 1f;
        pe.EmitterLifespanSeconds = 0.2f;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLimitBounces = false;
        pe.pMaxBouncesX = 0;
        pe.pMaxBouncesY = 0;

        pe.pBounceAmount = 0.75f;
        pe.pLifespanSeconds = 0.25f;
        pe.pFadeOutTimeSeconds = 0.0f;
        pe.pRandomizeInitRotation = false;
        pe.pInheritRotationFromDirection = true;
        pe.pScale = 1f;
        pe.pVelocity = 512f;

        pe.Texture = CTIngame.texColoredBlockPop;
    }

    /// <summary>
    /// Attaches a constant stream of fire behind the TNT Bot to signify a flamethrower, rebounds off of walls.
    /// </summary>
    /// <param name="obj">Object to attach this FX to.</param>
    public ParticleEmitter CreateFX_BossFlamethrower(PhysObject obj)
    {
        // Its Fireball impact type makes NewParticle attach a permanent, undrawn Fire to every
        // particle, each one holding a copy of that particle's bounding rect. It emits 36 times a
        // second with eNoLimit set.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Boss Flamethrower";

        pe.ePosition = obj.Position;
        pe.eRotation = -90;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 15;
        pe.coneEmissionOffset = 1;
        pe.eEqualConeEmissionStep = false;

        pe.ParticlesPerEmission = 1;
        pe.MaxEmissions = 99999;
        pe.EmissionsPerSecond = 6 * 6 * 1f;
        pe.EmitterLifespanSeconds = 0.2f;
        pe.eNoLimit = true;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.Fireball;
        pe.pIsSolid = false;

        pe.pLimitBounces = false;
        pe.pMaxBouncesX = 0;
        pe.pMaxBouncesY = 0;

        pe.pBounceAmount = 0.75f;
        pe.pLifespanSeconds = 0.36f;
        pe.pFadeOutTimeSeconds = 0.05f;
        pe.pRandomizeInitRotation = false;
        pe.pInheritRotationFromDirection = true;
        pe.pScale = 0.5f;
        pe.pVelocity = 800;

        pe.Texture = CTIngame.texFirePart01;

        return pe;
    }

    /// <summary>
    /// Attaches a soft looking wave of smoke to the boss bot,
    /// </summary>
    /// <param name="boss">Object to attach to.</param>
    public ParticleEmitter CreateFX_BossSmoking(BossBot boss)
    {
        // Returned with eEmitting false. The boss is the Parent, and the particles live 4 seconds
        // and sort at 0.5.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Boss Smoking";

        pe.ePosition = boss.Position;
        pe.eRotation = -90;
        pe.eVelocity = Vector2.zero;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 60;
        pe.eEqualConeEmissionStep = false;
        pe.Parent = boss;

        pe.ParticlesPerEmission = 1;
        pe.MaxEmissions = 1024;
        pe.EmissionsPerSecond = 1 * 4f;
        pe.EmitterLifespanSeconds = 8f;
        pe.eNoLimit = true;

        pe.pSpawnType = ParticleSpawnType.Rect;
        // The spawn box is a sixteenth of the boss's bounding size: a 256 by 128 boss gives 16 by
        // 8.
        pe.pSpawnRectX = (int)boss.BoundingRect.width / 16;
        pe.pSpawnRectY = (int)boss.BoundingRect.height / 16;
        pe.pDrawSorting = 0.5f;
        pe.pColor = CTHUD.cWhite;
        pe.pTransparency = 1f;
        pe.pBoundingRectScale = 0.25f;
        pe.pGravity = 0f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;

        pe.pLifespanSeconds = 4f;
        pe.pFadeOutTimeSeconds = 1;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = 90f;
        pe.pScale = 0.75f;
        pe.pVelocity = 64f;

        pe.Texture = CTIngame.texSmokePartSm;
        pe.eEmitting = false;

        return pe;
    }

    /// <summary>
    /// Attaches screw debris to the boss bot.
    /// </summary>
    /// <param name="boss">Object to attach to.</param>
    public ParticleEmitter CreateFX_BossDebrisScrews(BossBot boss)
    {
        // Spawns over the boss's full bounding box and is returned with eEmitting false. It
        // differs from CreateFX_BossDebrisNuts only in name, in scale 1 instead of 0.75, and in
        // texture.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Boss Debris Screws";

        pe.ePosition = boss.Position;
        pe.eRotation = 90;
        pe.eVelocity = Vector2.zero;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 180;
        pe.eEqualConeEmissionStep = false;
        pe.Parent = boss;

        pe.ParticlesPerEmission = 1;
        pe.MaxEmissions = 1024;
        pe.EmissionsPerSecond = 1f * 2f;
        pe.EmitterLifespanSeconds = 8f;
        pe.eNoLimit = true;

        pe.pSpawnType = ParticleSpawnType.Rect;
        pe.pSpawnRectX = (int)boss.BoundingRect.width;
        pe.pSpawnRectY = (int)boss.BoundingRect.height;
        pe.pColor = CTHUD.cWhite;
        pe.pTransparency = 1f;
        pe.pBoundingRectScale = 0.25f;
        pe.pGravity = 900f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pBounceAmount = 0.5f;
        pe.pIsSolid = true;

        pe.pLimitBounces = true;
        pe.pMaxBouncesX = 2;
        pe.pMaxBouncesY = 2;

        pe.pLifespanSeconds = 3f;
        pe.pFadeOutTimeSeconds = 0.5f;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = 180f;
        pe.pScale = 1f;
        pe.pVelocity = 128f;
        pe.pCollisionChance = 100;
        pe.pSolidChance = 100;

        pe.Texture = CTIngame.texMachinePart02;
        pe.eEmitting = false;

        return pe;
    }

    /// <summary>
    /// Attaches nut debris to the boss bot.
    /// </summary>
    /// <param name="boss">Object to attach to.</param>
    public ParticleEmitter CreateFX_BossDebrisNuts(BossBot boss)
    {
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Boss Debris Nuts";

        pe.ePosition = boss.Position;
        pe.eRotation = 90;
        pe.eVelocity = Vector2.zero;
        pe.eGravity = 0;
        pe.eEmissionConeDegrees = 180;
        pe.eEqualConeEmissionStep = false;
        pe.Parent = boss;

        pe.ParticlesPerEmission = 1;
        pe.MaxEmissions = 1024;
        pe.EmissionsPerSecond = 1f * 2f;
        pe.EmitterLifespanSeconds = 8f;
        pe.eNoLimit = true;

        pe.pSpawnType = ParticleSpawnType.Rect;
        pe.pSpawnRectX = (int)boss.BoundingRect.width;
        pe.pSpawnRectY = (int)boss.BoundingRect.height;
        pe.pColor = CTHUD.cWhite;
        pe.pTransparency = 1f;
        pe.pBoundingRectScale = 0.25f;
        pe.pGravity = 900f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pBounceAmount = 0.5f;
        pe.pIsSolid = true;

        pe.pLimitBounces = true;
        pe.pMaxBouncesX = 2;
        pe.pMaxBouncesY = 2;

        pe.pLifespanSeconds = 3f;
        pe.pFadeOutTimeSeconds = 0.5f;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = 180f;
        pe.pScale = 0.75f;
        pe.pVelocity = 128f;
        pe.pCollisionChance = 100;
        pe.pSolidChance = 100;

        pe.Texture = CTIngame.texMachinePart01;
        pe.eEmitting = false;

        return pe;
    }

    /// <summary>
    /// Creates a clump of sparks and dust on a broken blade.
    /// </summary>
    /// <param name="boss">Reference to boss to attach to.</param>
    public void CreateFX_BossBrokenBuzzsaw(BossBot boss)
    {
        // One piece from the position of the boss's attachment, spinning at 640 degrees a second
        // under gravity 900 and living 5 seconds.
        ParticleEmitter pe = NewEmitter();
        pe.aName = "Boss Broken Buzzsaw";

        pe.ePosition = boss.Attachment.Position;
        pe.eRotation = -90;
        pe.eEmissionConeDegrees = 15;
        pe.coneEmissionOffset = 0;
        pe.eEqualConeEmissionStep = false;

        pe.ParticlesPerEmission = 1;
        pe.EmissionsPerSecond = 1f;
        pe.MaxEmissions = 1;
        pe.EmitterLifespanSeconds = 5f;

        pe.pColor = CTHUD.cWhite;
        pe.pBoundingRectScale = 0.5f;
        pe.pGravity = 900f;
        pe.pImpactType = ParticleImpactType.None;
        pe.pIsSolid = false;
        pe.pKillOnContact = false;

        pe.pLifespanSeconds = 5f;
        pe.pFadeOutTimeSeconds = 2f;
        pe.pRandomizeInitRotation = true;
        pe.pRotationSpeedSeconds = 160f * 4;
        pe.pInheritRotationFromDirection = false;
        pe.pRotationOffset = 0f;
        pe.pScale = 1f;
        pe.pVelocity = 600f;

        // The texture comes from CTMain.GetTexture for the current level's style, so a current
        // level is needed.
        pe.Texture = CTMain.GetTexture(CTIngame.LevelCurrent.LevelStyle, 10);
    }
}

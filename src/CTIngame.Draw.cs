/*
 * Draws one in-game frame for the current level as a series of sprite batch passes, and measures a
 * horizontal free span around the first target player. Draw fills the mask textures first, inverts
 * the mask camera's output into InvertLSOMask and binds it to the inverted decal material. It then
 * runs DrawRoutine, the composite effects and the end-level stencils, and draws the PC buttons
 * last. DrawRoutine draws the level in fixed layers, each pass in its own Begin/End pair, so the
 * order of passes decides what covers what. UpdateTargetCollisions caches the solids in the
 * player's row and widens MouseMovementTargetCollider to the nearest solids or screen edges, and
 * JunkExistingLevelItems unsubscribes and releases level resources.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Extensions;

public partial class CTIngame
{
    /// <summary>
    /// Leaves in MouseMovementTargetCollider a strip at the first target player's y and height. The
    /// strip runs from the nearest Solid object on the left, or x 0, to the nearest Solid object on
    /// the right, or the screen width. It reuses the same rect for both the cache query and the
    /// search, so the order of the field writes below matters.
    /// </summary>
    public void UpdateTargetCollisions()
    {

        // The candidate list is built only while it is null. Later calls reuse it until something
        // sets it back to null, so it reflects the player's row at the time it was built.
        if (TargetCollisionList == null)
        {
            TargetCollisionList = new List<LevelObject>();

            // The temporary band covers the player's row across the whole screen width, so any
            // solid the player could reach sideways lands in the cache.
            MouseMovementTargetCollider.x = 0;
            MouseMovementTargetCollider.y = TargetPlayer[0].BoundingRect.y;
            MouseMovementTargetCollider.width = CTMain.SCREENAREA.width;
            MouseMovementTargetCollider.height = TargetPlayer[0].BoundingRect.height;

            foreach (LevelObject c in LevelCurrent.ListAllObjects)
            {
                // The cache keeps IsSolidObject objects, and the searches below also require
                // CollisionRules.Solid, so both tests must pass for an object to stop the strip.
                if (c.IsSolidObject && c.BoundingRect.Intersects(MouseMovementTargetCollider))
                {
                    TargetCollisionList.Add(c);
                }
            }
        }

        // This resets the start from the player on every call, which overwrites the full-width
        // band used for the cache.
        MouseMovementTargetCollider.x = TargetPlayer[0].BoundingRect.x;
        MouseMovementTargetCollider.y = TargetPlayer[0].BoundingRect.y;

        // move start to left
        MouseMovementTargetCollider.width = 16;
        MouseMovementTargetCollider.height = TargetPlayer[0].BoundingRect.height;
        // foundL and foundR are fields, so their final values stay readable after the call.
        foundL = false;
        do
        {
            // Steps the 16-wide probe left one step at a time. For example, with the player at x
            // 200 and a solid spanning 80–130, the steps go 184, 168, 152, 136, 120. At 120 the
            // probe 120–136 overlaps the solid, so x snaps to its xMax of 130.
            MouseMovementTargetCollider.x -= 16;
            foreach (LevelObject c in TargetCollisionList)
            {
                if (MouseMovementTargetCollider.Intersects(c.BoundingRect) && c.CollisionRules == CollisionRules.Solid)
                {
                    // Snapping to the solid's right edge places the strip start flush against the
                    // obstacle, not at the probe's position.
                    MouseMovementTargetCollider.x = c.BoundingRect.xMax;
                    foundL = true;
                    break;
                }
            }
            // This clamps to the left screen edge and ends the loop even when no solid was found,
            // so the loop always terminates.
            if (MouseMovementTargetCollider.x < 0)
            {
                MouseMovementTargetCollider.x = 0;
                foundL = true;
            }
        }
        while (!foundL);

        // move end to right
        foundR = false;
        do
        {
            // Width starts at the 16 left by the left search and grows from the left edge just
            // found. For example, with x 130 and a solid starting at 300, width 160 (130–290)
            // misses and width 176 (130–306) overlaps. The width then becomes 300 − 130 = 170.
            MouseMovementTargetCollider.width += 16;
            foreach (LevelObject c in TargetCollisionList)
            {
                if (MouseMovementTargetCollider.Intersects(c.BoundingRect) && c.CollisionRules == CollisionRules.Solid)
                {
                    MouseMovementTargetCollider.width = c.BoundingRect.x - MouseMovementTargetCollider.x;
                    foundR = true;
                    break;
                }
            }
            // This clamps the right end to the screen width and stops the loop when no solid lies
            // to the right.
            if (MouseMovementTargetCollider.x + MouseMovementTargetCollider.width > CTMain.SCREENAREA.width)
            {
                MouseMovementTargetCollider.width = CTMain.SCREENAREA.width - MouseMovementTargetCollider.x;
                foundR = true;
            }
        }
        while (!foundR);

    }

    /// <summary>
    /// Returns without drawing when no level is loaded. IsDrawing is true only while the rest of
    /// this method runs.
    /// </summary>
    public void Draw()
    {
        if (LevelCurrent == null)
        {
            return;
        }

        IsDrawing = true;

        // Custom critter gib textures are created lazily, the first time the first half texture is
        // missing and no transition is running.
        if (!CTMain.bTransitioning && Critter.texCritterHalfL[0] == null)
        {
            CreateCustomCritterGibs();
        }


        // These mask renders must come before the blit below, because the blit reads
        // MaskCamera.targetTexture.
        RenderElevatorMask();
        RenderBloodDecals();
        RenderSolidObjectMask();

        // The inverted mask target is allocated once, at the screen size current when it is first
        // needed, with no depth buffer.
        if (MainCamera.Instance.InvertLSOMask == null)
        {
            MainCamera.Instance.InvertLSOMask = new RenderTexture(Screen.width, Screen.height, 0);
        }
        // Copies the mask camera's output through InvertMaterial into InvertLSOMask.
        Graphics.Blit(MainCamera.Instance.MaskCamera.targetTexture, MainCamera.Instance.InvertLSOMask, SpriteBatch2.Instance.InvertMaterial);

        // Binds the inverted mask to DecalMaterialInvert under strMaskTex. The Button pass in
        // DrawRoutine draws with that material.
        SpriteBatch2.Instance.DecalMaterialInvert.SetTexture(strMaskTex, MainCamera.Instance.InvertLSOMask);

        RenderHeatBlobs();
        RenderSelectedObject();

        CTMain.IgnoreResizeMatrix = false;
        CreateHeatAlpha();

        // The false argument selects the full pass: background, all layers and effects, not only
        // the solid objects.
        DrawRoutine(false);
        DrawCompositeEffects();

        // End-level stencils are prepared only while the game is not switching to the next level.
        if (!SwitchToNextLevel)
        {
            PrepareEndLevelStencils();
        }

        CTMain.IgnoreResizeMatrix = true;

        CTMain.IgnoreResizeMatrix = false;
        // The PC-only buttons get their own batch after the world, so they draw on top of it.
        CTMain.BeginSpriteBatch();
        if (CTMain.IsOnPC)
        {
            btnQuit.Draw();
            btnRestart.Draw();
            btnMenu.Draw();
            btnNext.Draw();
            btnInsufficient.Draw();
        }
        CTMain.SpriteBatch.End();

        IsDrawing = false;
    }

    /// <summary>
    /// Draws the water splashes.
    /// </summary>
    public void DrawWaterSplashes()
    {
        if (CTMain.bTransitioning || EndLevelCheck)
        {
            CTMain.BeginSpriteBatch(SpriteSortMode.Immediate);
        }
        else
        {
            CTMain.BeginSpriteBatch(SpriteSortMode.Immediate);
        }

        foreach (Splash s in ExplosionManager.Splashes)
        {
            CTMain.SpriteBatch.Draw(s.SplashNormal, s.Position,
                null, CTHUD.cWhite * (s.Alpha / 255f), s.Rotation, s.Origin, s.Scale, SpriteEffects.None, 0f);
        }
        CTMain.SpriteBatch.End();


        if (CTMain.bTransitioning || EndLevelCheck)
        {
            CTMain.BeginSpriteBatch(SpriteSortMode.Deferred);
        }
        else
        {
            CTMain.BeginSpriteBatch(SpriteSortMode.Deferred);
        }
        foreach (Splash s in ExplosionManager.Splashes)
        {
            CTMain.SpriteBatch.Draw(s.SplashTexture, s.Position,
                null, s.Color * (s.Alpha / 255f), s.Rotation, s.Origin, s.Scale, SpriteEffects.None, 0f);
        }
        CTMain.SpriteBatch.End();
    }

    /// <summary>
    /// Draws the existing Level Items.
    /// </summary>
    private void DrawRoutine(bool SolidObjectsOnly)
    {
        // Draw Background
        if (!SolidObjectsOnly && !LightPass)
        {
            // The background goes in its own BackToFront batch with an opaque material that
            // persists for one batch, at depth sortBackgroundDeep.
            CTMain.SpriteBatch.SetMaterial(MaterialType.Opaque, DrawPersistence.Once);
            CTMain.BeginSpriteBatch(SpriteSortMode.BackToFront);

            CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, (int)LevelTexture.Background), vecBackgroundPos, null,
                CTHUD.cWhite, 0f, vecBackgroundOrigin, 1f, SpriteEffects.None, sortBackgroundDeep);
            CTMain.SpriteBatch.End();
        }

        if (!SolidObjectsOnly)
        {
            CTMain.SpriteBatch.Begin(SpriteSortMode.UnityDeferred);
        }
        else
        {
            CTMain.SpriteBatch.Begin();
        }
        // Draw solid objects
        foreach (LevelObject lo in LevelCurrent.ListAllObjects)
        {
            // Only these four types are drawn in the solid pass. The regular-item pass later
            // excludes them so they are not drawn twice.
            if (lo.Type == typeof(LevelSolidObject) || lo.Type == typeof(LevelBreakableObject)
                || lo.Type == typeof(Spikes) || lo.Type == typeof(LevelColoredObject))
            {
                // Objects with Prison collision rules are left out of this pass and out of the
                // regular-item pass.
                if (lo.CollisionRules != CollisionRules.Prison)
                {
                if (!LightPass || lo.Type != typeof(LevelColoredObject))
                {
                    // A LevelColoredObject is always drawn in the full pass. In the solid-only
                    // pass it is drawn only while Enabled, so a disabled colored block drops out
                    // of that pass.
                    if (lo.Type != typeof(LevelColoredObject) || (lo.Type == typeof(LevelColoredObject) && (lo.Enabled || SolidObjectsOnly == false)))
                    {
                            CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, lo.TextureID),
                            lo.ScreenPosition + lo.InitOffsetDir * lo.InitOffsetAmount, null, lo.Color,
                            lo.Rotation, lo.Origin, lo.Scale, SpriteEffects.None, lo.DrawOrder);
                    }
                }
                }
            }
        }
        CTMain.SpriteBatch.End();


        // The solid-only caller needs nothing past the solid objects.
        if (SolidObjectsOnly)
        {
            return;
        }


        // Blood splotches are drawn as one full-screen quad of texBloodDecals[0] instead of per
        // decal. This is skipped on mobile, and the decal loop below skips Blood decals either
        // way.
        if (!XNAGame.IsMobile)
        {
            // draw all the blood splotches in one full screen pass
            CTMain.SpriteBatch.Begin();
            {
                CTMain.SpriteBatch.DrawFullScreenBlood(texBloodDecals[0], CTHUD.cWhite);
            }
            CTMain.SpriteBatch.End();
        }





        // The continuous alpha-blend material is set before Begin. The button lights, the stop
        // signs and, after the material switch below, the decals are all drawn inside this single
        // batch.
        CTMain.SpriteBatch.SetMaterial(MaterialType.AlphaBlend, DrawPersistence.Continuous);
        CTMain.BeginSpriteBatch();
        foreach (LevelObject lo in LevelCurrent.ListAllObjects)
        {
            if (lo.Type == typeof(ButtonLight))
            {
                CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, lo.TextureID),
                    lo.Position + lo.InitOffsetDir * lo.InitOffsetAmount,
                    null, lo.Color, lo.Rotation, lo.Origin, lo.Scale, lo.SpriteEffects, lo.DrawOrder);
                // The overlay shares the light's transform and sits 0.1 below its DrawOrder.
                CTMain.SpriteBatch.Draw(texButtonLightOverlay,
                    lo.Position + lo.InitOffsetDir * lo.InitOffsetAmount,
                    null, CTHUD.cWhite, lo.Rotation, lo.Origin, lo.Scale, lo.SpriteEffects, lo.DrawOrder - 0.1f);
            }
            else if (lo.Type == typeof(StopSign))
            {
                CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, lo.TextureID),
                    lo.Position + lo.InitOffsetDir * lo.InitOffsetAmount,
                    null, lo.Color, lo.Rotation, lo.Origin, lo.Scale, lo.SpriteEffects, lo.DrawOrder);

            }
        }


        // Switching to the decal material mid-batch applies it to the decal draws that follow,
        // before End.
        CTMain.SpriteBatch.SetMaterial(SpriteBatch2.Instance.DecalMaterial);
        // Walks the decals from the highest allowed index down to 0, capped by TotalSprites. For
        // example, with 500 decals and TotalSprites 300, i runs from 299 to 0 and decals 300 and
        // up are not drawn. The tint is Color times cWhiteA0 plus cOnlyAlpha times Alpha, the same
        // form used for particles and regular items.
        for (int i = Mathf.Min(DecalManager.Decals.Count - 1, MainCamera.Instance.TotalSprites - 1); i >= 0; i--)
        {

            if (DecalManager.Decals[i].DecalType != DecalType.Blood) // not blood splotches
            {
                CTMain.SpriteBatch.Draw(DecalManager.Decals[i].Texture, DecalManager.Decals[i].Position,
                    null, (DecalManager.Decals[i].Color * CTHUD.cWhiteA0) + (CTHUD.cOnlyAlpha * DecalManager.Decals[i].Alpha),
                    DecalManager.Decals[i].Rotation, DecalManager.Decals[i].Origin, DecalManager.Decals[i].Scale,
                    SpriteEffects.None, DecalManager.Decals[i].DrawOrder + DecalManager.Decals[i].DrawOrderModifier);
            }
        }


        CTMain.SpriteBatch.End();

        CTMain.SpriteBatch.SetMaterial(MaterialType.AlphaBlend, DrawPersistence.Once);

        // Buttons draw with DecalMaterialInvert, which Draw has just bound to InvertLSOMask.
        CTMain.SpriteBatch.SetMaterial(SpriteBatch2.Instance.DecalMaterialInvert);
        CTMain.BeginSpriteBatch(SpriteSortMode.BackToFront);

        foreach (LevelObject lo in LevelCurrent.ListAllObjects)
        {
            if (lo.Type == typeof(Button))
            {
                CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, lo.TextureID),
                      lo.Position + lo.InitOffsetDir * lo.InitOffsetAmount,
                      null, lo.Color, lo.Rotation, lo.Origin, lo.Scale, SpriteEffects.None, lo.DrawOrder);
                Button b = (Button)lo;

                // The sheathe is drawn at vecOriginalPosition at depth 0, so it stays where the
                // button started while the button itself moves.
                CTMain.SpriteBatch.Draw(texButtonSheathe,
                      b.vecOriginalPosition + lo.InitOffsetDir * lo.InitOffsetAmount,
                      null, CTHUD.cWhite, lo.Rotation, vecButtonSheathe, lo.Scale, SpriteEffects.None, 0f);
            }
        }
        CTMain.SpriteBatch.End();




        CTMain.BeginSpriteBatch(SpriteSortMode.Deferred);
        foreach (LevelObject lo in LevelCurrent.ListAllObjects)
        {
            if (lo.Type == typeof(Elevator))
            {
                CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, lo.TextureID),
                      lo.Position + lo.InitOffsetDir * lo.InitOffsetAmount,
                      null, lo.Color, lo.Rotation, lo.Origin, lo.Scale, lo.SpriteEffects, lo.DrawOrder);
            }
        }
        CTMain.SpriteBatch.End();


        // The mask material is set for the captured-object batch only when the level has a first
        // elevator.
        if (LevelCurrent.Elevator1 != null)
        {
            CTMain.SpriteBatch.SetMaterial(MaterialType.Mask, DrawPersistence.Continuous);
        }

        CTMain.BeginSpriteBatch(SpriteSortMode.Immediate);
        foreach (LevelObject lo in LevelCurrent.ListAllObjects)
        {
            if (lo.Captured)
            {
                // Captured objects read AnimationCurrent without a null check, unlike the
                // regular-item pass, so they are expected to have an animation set.
                AdjustTint(lo);

                CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, lo.TextureID),
                lo.Position + lo.InitOffsetDir * lo.InitOffsetAmount, lo.AnimationCurrent.animationFrame, lo.Color,
                lo.Rotation, lo.Origin, lo.Scale, lo.SpriteEffects, lo.DrawOrder);

            }
        }

        CTMain.SpriteBatch.End();

        //Draw all Elevator Doors
        CTMain.SpriteBatch.SetMaterial(MaterialType.Mask, DrawPersistence.Continuous);
        // Each elevator's two doors get their own Immediate batch, drawn white, unrotated, at
        // scale 1 and depth 1.
        foreach (LevelObject lo in LevelCurrent.ListAllObjects)
        {
            if (lo.Type == typeof(Elevator))
            {
                Elevator e = (Elevator)lo;

                CTMain.BeginSpriteBatch(SpriteSortMode.Immediate);

                CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, e.DoorL.TextureID),
                      e.DoorL.Position + e.DoorL.InitOffsetDir * e.DoorL.InitOffsetAmount,
                      null, CTHUD.cWhite, 0f, e.DoorL.Origin, 1f, e.DoorL.SpriteEffects, 1f);

                CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, e.DoorR.TextureID),
                      e.DoorR.Position + e.DoorR.InitOffsetDir * e.DoorR.InitOffsetAmount,
                      null, CTHUD.cWhite, 0f, e.DoorR.Origin, 1f, e.DoorR.SpriteEffects, 1f);
                CTMain.SpriteBatch.End();

            }
        }


        // draw particle fx that are not drawn with the particle fx sorting
        CTMain.SpriteBatch.SetMaterial(MaterialType.AlphaBlend, DrawPersistence.Once);
        // This pass draws the emitters whose pDrawSorting differs from sortParticleFX. Emitters
        // equal to sortParticleFX are drawn later in the effects batch. a and b are fields reused
        // as loop counters.
        CTMain.BeginSpriteBatch(SpriteSortMode.BackToFront);
        for (a = 0; a < CTMain.ParticleManager.ActiveEmitters; a++)
        {
            if (CTMain.ParticleManager.ParticleEmitterList[a].pDrawSorting != sortParticleFX)
            {
                for (b = 0; b < CTMain.ParticleManager.ParticleEmitterList[a].TotalParticles; b++)
                {
                    // Only the first ActiveEmitters entries and each emitter's first
                    // TotalParticles particles are read, not the lists' full lengths.
                    AdjustTint(true, CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Color3,
                        CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Alpha);

                    CTMain.SpriteBatch.Draw(CTMain.ParticleManager.ParticleEmitterList[a].Texture, CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Position,
                        null,
                        (CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Color * CTHUD.cWhiteA0) + (CTHUD.cOnlyAlpha * (CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Alpha * CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Transparency)),
                        CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Rotation, CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Origin,
                        CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Scale, SpriteEffects.None,
                        CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].ParentEmitter.pDrawSorting + CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].UniqueSort);

                    // Particles using texSmokePart01a get a second sprite, texSmokePart01b, at the
                    // same transform and a depth 0.1 higher.
                    if (CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Texture == texSmokePart01a)
                    {
                        CTMain.SpriteBatch.Draw(texSmokePart01b, CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Position,
                        null,
                        (CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Color * CTHUD.cWhiteA0) + (CTHUD.cOnlyAlpha * (CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Alpha * CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Transparency)),
                        CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Rotation, CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Origin,
                        CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Scale, SpriteEffects.None,
                        CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].ParentEmitter.pDrawSorting + 0.1f + CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].UniqueSort);
                    }
                }
            }
        }

        CTMain.SpriteBatch.End();

        // draw inactive smoke emitters
        foreach (LevelObject lo in LevelCurrent.ListAllObjects)
        {
            // Disabled smoke emitters are drawn here, under the regular items. Enabled ones are
            // drawn at the very end, above the fire and effects.
            if (lo.Type == typeof(SmokeEmitter))
            {
                if (!lo.Enabled)
                {
                    DrawSmoke(lo);
                }
            }
        }


        // draw regular items
        CTMain.BeginSpriteBatch(SpriteSortMode.UnityDeferred);
        // This list excludes the types that have their own passes here. It also excludes Target,
        // ZapZone and LightGlow, so this routine does not draw them at all. Captured and Prison
        // objects are excluded too.
        foreach (LevelObject lo in LevelCurrent.ListAllObjects)
        {
            // safe to draw
            if (lo.Type != typeof(LevelSolidObject) && lo.Type != typeof(Target) && lo.Type != typeof(LevelBreakableObject)
                && lo.Type != typeof(LevelColoredObject) && lo.Type != typeof(Button)  && lo.Type != typeof(Elevator)
                && lo.Type != typeof(ElevatorDoor) && !lo.Captured && lo.CollisionRules != CollisionRules.Prison && 
                lo.Type != typeof(ButtonLight) && lo.Type != typeof(Spikes) && lo.Type != typeof(ZapZone) && lo.Type != typeof(LightGlow) && lo.Type != typeof(StopSign))
            {
                if (lo.Visible)
                {
                    // The highlighted object gets a full-screen quad of texHighlightedObj at the
                    // object's own depth, drawn only when that texture exists.
                    if (lvlHighlightObject[0] != null)
                    {
                        if (lo == lvlHighlightObject[0] && texHighlightedObj != null)
                        {
                            CTMain.SpriteBatch.DrawFullScreenQuad(texHighlightedObj, CTHUD.cWhite, lo.DrawOrder + lo.DrawOrderModifier);
                        }
                    }

                    // Animated objects draw their current frame; objects without an animation draw
                    // the whole texture.
                    if (lo.AnimationCurrent != null)
                    {
                        CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, lo.TextureID),
                        lo.ScreenPosition + lo.InitOffsetDir * lo.InitOffsetAmount, lo.AnimationCurrent.animationFrame, (lo.Color * CTHUD.cWhiteA0) + (CTHUD.cOnlyAlpha * lo.Alpha),
                        lo.Rotation, lo.Origin, lo.Scale, lo.SpriteEffects, lo.DrawOrder + lo.DrawOrderModifier);
                    }
                    else
                    {
                        CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, lo.TextureID),
                        lo.ScreenPosition + lo.InitOffsetDir * lo.InitOffsetAmount, null, (lo.Color * CTHUD.cWhiteA0) + (CTHUD.cOnlyAlpha *lo.Alpha),
                        lo.Rotation, lo.Origin, lo.Scale, lo.SpriteEffects, lo.DrawOrder + lo.DrawOrderModifier);
                    }

                    // draw the "HATE" logo?
                    if (lo.Type == typeof(BossBot) && lo.Enabled == false)
                    {
                        // The logo offset follows the facing: vecHateLogoOffsetL for an unflipped
                        // sprite and vecHateLogoOffsetR for a flipped one. It sits 0.1 below the
                        // bot's depth.
                        CTMain.SpriteBatch.Draw(texHateLogo, lo.ScreenPosition + (lo.SpriteEffects == SpriteEffects.None ? vecHateLogoOffsetL : vecHateLogoOffsetR),
                            null, CTHUD.cWhite, 0f, vecHateLogoOrigin, 1f, SpriteEffects.None,
                            lo.DrawOrder + lo.DrawOrderModifier - 0.1f);
                    }
                }
            }



            // PowerupChild is not in the exclusion list, so it is drawn above as a regular item
            // and gets its bubble here as well.
            if (lo.Type == typeof(PowerupChild))
            {
                AdjustTint(lo);
                // The bubble depth is DrawOrder plus DrawOrderModifier when that sum minus 0.01 is
                // positive, and 0 otherwise. For example, a sum of 0.005 gives 0, while a sum of
                // 0.5 gives 0.5.
                CTMain.SpriteBatch.Draw(texPowerupBubble, lo.Position, null, CTHUD.cWhite * lo.Alpha, 0f,
                                           lo.Origin, 1f, lo.SpriteEffects, (lo.DrawOrder + lo.DrawOrderModifier - 0.01f) > 0 ? lo.DrawOrder + lo.DrawOrderModifier : 0);
            }
        }


        CTMain.SpriteBatch.End();

     


        // draw effects
        CTMain.BeginSpriteBatch(SpriteSortMode.BackToFront);

        // Fire is drawn with its animation frame at sortParticleFX plus its own modifier, so it
        // sorts among the effect particles in the same BackToFront batch.
        foreach (Fire fire in FireManager.Fires)
        {
            if (fire.Drawable)
            {
                AdjustTint(true, CTHUD.cWhite3, 1);
                CTMain.SpriteBatch.Draw(texFire, fire.Position, fire.AnimationCurrent.animationFrame, CTHUD.cWhite,
                    0f, fire.Origin, fire.Scale, SpriteEffects.None, sortParticleFX + fire.DrawOrderModifier);
            }
        }

        // These are the sortParticleFX emitters that the earlier particle pass skipped.
        for (a = 0; a < CTMain.ParticleManager.ActiveEmitters; a++)
        {
            if (CTMain.ParticleManager.ParticleEmitterList[a].pDrawSorting == sortParticleFX)
            {
                for (b = 0; b < CTMain.ParticleManager.ParticleEmitterList[a].TotalParticles; b++)
                {
                    CTMain.SpriteBatch.Draw(CTMain.ParticleManager.ParticleEmitterList[a].Texture, CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Position,
                        null,
                        (CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Color * CTHUD.cWhiteA0) + (CTHUD.cOnlyAlpha * (CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Alpha *  CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Transparency)),
                        CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Rotation, CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Origin,
                        CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Scale, SpriteEffects.None,
                        CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].ParentEmitter.pDrawSorting + CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].UniqueSort);

                    if (CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Texture == texSmokePart01a)
                    {
                        CTMain.SpriteBatch.Draw(texSmokePart01b, CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Position,
                        null,
                        (CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Color * CTHUD.cWhiteA0) + (CTHUD.cOnlyAlpha * (CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Alpha * CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Transparency)),
                        CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Rotation, CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Origin,
                        CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].Scale, SpriteEffects.None,
                        CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].ParentEmitter.pDrawSorting + 0.1f + CTMain.ParticleManager.ParticleEmitterList[a].ParticleList[b].UniqueSort);
                    }
                }
            }
        }
        CTMain.SpriteBatch.End();

        // Enabled smoke is drawn last, over everything else in the routine.
        foreach (LevelObject lo in LevelCurrent.ListAllObjects)
        {
            if (lo.Type == typeof(SmokeEmitter))
            {
                if (lo.Enabled)
                {
                    DrawSmoke(lo);
                }
            }
        }
    }

    public void AdjustTint(bool disabled, Vector3 color, float alpha)
    {
    }

    public void AdjustTint(LevelObject lo)
    {
    }

    /// <summary>
    /// Draws a smoke emitter.
    /// </summary>
    /// <param name="lo">Lo.</param>
    public void DrawSmoke(LevelObject lo)
    {
        // Draws one smoke emitter in up to four stacked batches over the same particles. The
        // optional base comes first, then the matte layer, which is always drawn, then the
        // optional noise overlay and the optional glow. Each layer has its own batch, so the order
        // of the passes sets the stacking. The cast requires lo to be a SmokeEmitter.
        SmokeEmitter se = (SmokeEmitter)lo;

        if (se.TextureBase != null)
        {
            CTMain.BeginSpriteBatch(SpriteSortMode.BackToFront);
            foreach (Particle p in se.Emitter.ParticleList)
            {
                CTMain.SpriteBatch.Draw(se.TextureBase, p.Position,
                    null, CTHUD.cWhite * p.Alpha, p.Rotation, p.Origin, p.Scale, SpriteEffects.None, 0);
            }
            CTMain.SpriteBatch.End();
        }

        // Inner emitter light gray 
        CTMain.BeginSpriteBatch(SpriteSortMode.Immediate);
        foreach (Particle p in se.Emitter.ParticleList)
        {
            // The matte layer is tinted by each particle's Color, while the other layers use white
            // scaled by the particle's Alpha.
            CTMain.SpriteBatch.Draw(se.TextureMatte, p.Position,
                null, p.Color * p.Alpha, p.Rotation, p.Origin, p.Scale, SpriteEffects.None, 0);
        }
        CTMain.SpriteBatch.End();

        if (se.TextureOverlay != null)
        {
            // Overlay Texture (with noise)
            CTMain.BeginSpriteBatch(SpriteSortMode.Deferred);
            foreach (Particle p in se.Emitter.ParticleList)
            {
                CTMain.SpriteBatch.Draw(se.TextureOverlay, p.Position, 
                    null, CTHUD.cWhite * p.Alpha, p.Rotation, p.Origin, p.Scale, SpriteEffects.None, 0);
            }
            CTMain.SpriteBatch.End();
        }


        if (se.TextureGlow != null)
        {
            // Yellow Glow
            CTMain.BeginSpriteBatch(SpriteSortMode.Deferred);
            foreach (Particle p in se.Emitter.ParticleList)
            {
                // The glow's alpha is further scaled by CalcGlowFade, and its rotation comes from
                // CalcGlowRotation, not from the particle's own rotation.
                CTMain.SpriteBatch.Draw(se.TextureGlow, p.Position, null,
                    CTHUD.cWhite * p.Alpha * se.CalcGlowFade(p), se.CalcGlowRotation(p), p.Origin, p.Scale,
                    SpriteEffects.None, 0);
            }
            CTMain.SpriteBatch.End();
        }
    }

    /// <summary>
    /// Junks the existing level items.
    /// </summary>
    public static void JunkExistingLevelItems()
    {
        // Tears down the current level's subscriptions in a set order: the ruleset under the
        // level's name, then each level object. It then destroys the critter audio GameObjects,
        // clears their list and removes the fluid physics through the CTMain.CTIngame instance.
        // With no level loaded, only the audio and physics cleanup run.
        if (LevelCurrent != null)
        {
            LevelCurrent.Ruleset.Unsubscribe(LevelCurrent.Name);
        }

        if (LevelCurrent != null)
        foreach (LevelObject lo in LevelCurrent.ListAllObjects)
        {
            lo.Unsubcribe();
           
        }

        for(int i = 0; i < ListCritterAudio.Count; i++)
        {
            GameObject.Destroy(ListCritterAudio[i]);
        }

        // The list is cleared after the loop destroys its entries, so destroyed objects are not
        // kept in it.
        ListCritterAudio.Clear();
        CTMain.CTIngame.RemoveFluidPhysics();
    }
}

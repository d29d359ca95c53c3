/*
 * Draws the in-game composite effect passes and does level-related setup for the partial CTIngame
 * class. DrawCompositeEffects runs a fixed series of sprite-batch passes each frame: bubbles,
 * zapper electricity, explosion flashes, powerup slots, target arrows and two kinds of ghost
 * previews. StoreGhostColorAndScale fills the PhysObject ghost fields that the PhysObject preview
 * pass in DrawCompositeEffects reads. The arrowColor[0] and rectTargetFillColor fields are shared
 * scratch space, and several steps rewrite them. PrepSpecialLevelBackgrounds picks background
 * origins and particle effects per level style. CheckSpecialLevelScores records bests, and
 * SetupFluidPhysics builds colliders into ListFluidWalls, which RemoveFluidPhysics tears down.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public partial class CTIngame
{
    /// <summary>
    /// Each pass opens its own batch and closes it with End before the next pass starts, so the
    /// passes are drawn in source order. SwapPingPongs is called between the bubble, zapper and
    /// later groups.
    /// </summary>
    public void DrawCompositeEffects()
    {
        this.SwapPingPongs();
        if (BubbleManager.Bubbles.Count > 0)
        {
            // The bubble backgrounds are rendered first and then exposed as the global scene
            // texture, so the bubble effect material below can read what lies behind each bubble.
            this.RenderBubblesBackground();
            Shader.SetGlobalTexture(this.strSceneTex, MainCamera.Instance.rtBubbles.Texture);
            CTMain.BeginSpriteBatch(SpriteSortMode.Deferred);
            foreach (Bubble bubble in BubbleManager.Bubbles)
            {
                // Each bubble takes the next free material in slot 4 of MatQueue, and the index is
                // advanced after the draw. This way, every bubble's RelativeSize vector lives on
                // its own material and is not overwritten by the next bubble.
                CTMain.SpriteBatch.SetMaterial(SpriteBatch2.Instance.MatQueue[4, SpriteBatch2.Instance.iAvailableMaterial[4]]);
                // The size is half the texture extent times the bubble scale times 0.5, in screen
                // terms. For example, a 256-wide texture at scale 1 with multiplier 1 on a
                // 1280-wide screen gives 128 × 0.5 / 1280 = 0.05. The height component also uses
                // ScreenMatrixMultiplier.x.
                SpriteBatch2.Instance.MatQueue[4, SpriteBatch2.Instance.iAvailableMaterial[4]].SetVector(this.strRelativeSize, new Vector4(CTIngame.texFXbubbleEffect.width / 2f * (bubble.Scale * bubble.ScaleModifier) * 0.5f * CTMain.ScreenMatrixMultiplier.x / (float)UnityEngine.Screen.width, CTIngame.texFXbubbleEffect.height / 2f * (bubble.Scale * bubble.ScaleModifier) * 0.5f * CTMain.ScreenMatrixMultiplier.x / (float)UnityEngine.Screen.height, 0, 0));
                CTMain.SpriteBatch.Draw(CTIngame.texFXbubbleEffect, bubble.Position + CTIngame.ShakeOffset, null, CTHUD.cWhite, 0, bubble.Origin * 2, bubble.Scale * bubble.ScaleModifier * 0.5f, SpriteEffects.None, 0);
                CTMain.SpriteBatch.End();
                SpriteBatch2.Instance.iAvailableMaterial[4]++;
            }
            CTMain.SpriteBatch.SetMaterial(MaterialType.AlphaBlend, DrawPersistence.Once);
            CTMain.IgnoreResizeMatrix = false;
            CTMain.BeginSpriteBatch(SpriteSortMode.Deferred);
            foreach (Bubble bubble in BubbleManager.Bubbles)
            {
                // The visible bubble overlay is drawn translucent at 1.04 times the bubble scale,
                // so it reaches slightly past the refraction quad drawn above.
                CTMain.SpriteBatch.Draw(CTIngame.texFXbubble, bubble.Position + CTIngame.ShakeOffset, null, CTHUD.cTranslucent, 0, bubble.Origin, bubble.Scale * bubble.ScaleModifier * 1.04f, SpriteEffects.None, CTIngame.sortParticleFX);
            }
            CTMain.SpriteBatch.End();
            CTMain.IgnoreResizeMatrix = false;
        }
        this.SwapPingPongs();
        // Electricity is drawn only while the zapper buzz flag is set. ManuallyAnimate stays on
        // for the whole loop and is switched off after the final End.
        if (AudioManager.playZapperBuzz)
        {
            CTMain.SpriteBatch.Begin();
            CTMain.SpriteBatch.ManuallyAnimate = true;
            foreach (LevelObject levelObject in CTIngame.LevelCurrent.ListAllObjects)
            {
                if (levelObject.Type == typeof(Zapper) && levelObject.Enabled)
                {
                    Zapper zapper = (Zapper)levelObject;
                    // The rotation is converted to degrees, and negative values are shifted into
                    // 0–360. For example, −π/2 rad becomes −90° and then 270°.
                    float num = zapper.Rotation * Mathf.Rad2Deg;
                    if (num < 0f)
                    {
                        num += 360f;
                    }
                    num = Mathf.Abs(num);
                    // Angles under 2° or between 170° and 180°–190° are treated as horizontal. In
                    // that case the shader is not rotated, and the vertical tiling uses the rect
                    // height. Every other angle (for example, 90°) sets Rotate90 and uses the rect
                    // width instead.
                    if (num < 2f || (num < 190f && num > 170f))
                    {
                        zapper.Material.SetFloat(this.strRotate90, 0f);
                        // VMod is the ratio of drawn length to texture height. For example, a
                        // 64-high rect over a 128-high texture gives 0.5.
                        zapper.Material.SetFloat(this.strVMod, zapper.Child.DrawRect.height / (float)CTIngame.texElectricity.height);
                    }
                    else
                    {
                        zapper.Material.SetFloat(this.strRotate90, 1f);
                        zapper.Material.SetFloat(this.strVMod, zapper.Child.DrawRect.width / (float)CTIngame.texElectricity.height);
                    }
                    CTMain.SpriteBatch.SetMaterial(zapper.Material);
                    // Each zapper is drawn with its own material and its batch is closed right
                    // away, so that zapper's shader floats apply to it.
                    CTMain.SpriteBatch.Draw(CTIngame.texElectricity, zapper.Child.DrawRect, zapper.Child.AnimationCurrent.animationFrame, CTHUD.cWhite);
                    CTMain.SpriteBatch.End();
                }
            }
            CTMain.SpriteBatch.End();
            CTMain.SpriteBatch.ManuallyAnimate = false;
        }
        this.SwapPingPongs();

        CTMain.IgnoreResizeMatrix = false;
        CTMain.BeginSpriteBatch(SpriteSortMode.Deferred);

        // Flashes are walked from last to first. The color expression scales flash.Color by
        // cWhiteA0 and adds cOnlyAlpha weighted by flash.Alpha. The same form is used by the ghost
        // previews below.
        for (int index = ExplosionManager.Flashes.Count - 1; index >= 0; --index)
        {
            flash = ExplosionManager.Flashes[index];
            CTMain.SpriteBatch.Draw(CTIngame.texExplosionFlash, flash.Position + CTIngame.ShakeOffset, null, flash.Color * CTHUD.cWhiteA0 + CTHUD.cOnlyAlpha * flash.Alpha, 0.0f, CTIngame.vec256, flash.Scale, SpriteEffects.None, 0.0f);
        }

        CTMain.SpriteBatch.End();
        // The laser level handles one player and multiplayer handles two, which is why the loop
        // bound is 1 or 2. Both powerup directions are taken from the target's rotation.
        if (CTIngame.LevelCurrent.RulesetType == RulesetType.Multiplayer || CTIngame.LevelCurrent.Name == this.strLaser)
        {
            for (a = 0; a < (CTIngame.LevelCurrent.Name == this.strLaser ? 1 : 2); ++a)
            {
                // The left direction is rotation −225°, which is the same as +135°. The right
                // direction is rotation +45°, so the two slots sit 90° apart on the same side. At
                // rotation 0, left is (−0.707, 0.707) and right is (0.707, 0.707).
                vecPowerupLeft[a].x = Mathf.Cos(CTIngame.TargetPlayer[a].Rotation - MathHelper.ToRadians(225));
                vecPowerupLeft[a].y = Mathf.Sin(CTIngame.TargetPlayer[a].Rotation - MathHelper.ToRadians(225));
                vecPowerupRight[a].x = Mathf.Cos(CTIngame.TargetPlayer[a].Rotation + MathHelper.ToRadians(45));
                vecPowerupRight[a].y = Mathf.Sin(CTIngame.TargetPlayer[a].Rotation + MathHelper.ToRadians(45));
            }
        }

        if (CTIngame.LevelCurrent.RulesetType == RulesetType.Multiplayer || CTIngame.LevelCurrent.Name == this.strLaser)
        {
            CTMain.BeginSpriteBatch();
            for (int index = 0; index < (CTIngame.LevelCurrent.Name == this.strLaser ? 1 : 2); ++index)
            {
                if (CTIngame.PowerupSlot1[index] != PowerupType.None)
                {
                    // A filled slot's icon is drawn 48 units out along the slot direction, at half
                    // scale, using the frame stored for that slot.
                    CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelStyle.Debug, 56), CTIngame.posTargetPlayer[index] + this.vecPowerupLeft[index] * 48, CTIngame.PowerupSlot1Frame[index], CTHUD.cWhite, 0.0f, CTIngame.vec64, 0.5f, SpriteEffects.None, CTIngame.sortHUD);
                }

                if (CTIngame.PowerupSlot2[index] != PowerupType.None)
                {
                    CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelStyle.Debug, 56), CTIngame.posTargetPlayer[index] + this.vecPowerupRight[index] * 48, CTIngame.PowerupSlot2Frame[index], CTHUD.cWhite, 0.0f, CTIngame.vec64, 0.5f, SpriteEffects.None, CTIngame.sortHUD);
                }

                // The slot frames are always drawn. They appear in gray at half strength when the
                // slot is empty and at full strength when it holds a powerup.
                CTMain.SpriteBatch.Draw(this.texPowerupSlot, CTIngame.posTargetPlayer[index] + this.vecPowerupLeft[index] * 48, null, CTHUD.cGray * (CTIngame.PowerupSlot1[index] == PowerupType.None ? 0.5f : 1f), 0.0f, CTIngame.vec32, 1f, SpriteEffects.None, CTIngame.sortHUD);
                CTMain.SpriteBatch.Draw(this.texPowerupSlot, CTIngame.posTargetPlayer[index] + this.vecPowerupRight[index] * 48, null, CTHUD.cGray * (CTIngame.PowerupSlot2[index] == PowerupType.None ? 0.5f : 1f), 0.0f, CTIngame.vec32, 1f, SpriteEffects.None, CTIngame.sortHUD);
            }

            CTMain.SpriteBatch.End();
        }

        CTMain.BeginSpriteBatch(SpriteSortMode.Deferred);

        // Target arrows, shadows and targets are skipped entirely during a light pass.
        if (!this.LightPass)
        {
            if (CTIngame.LevelCurrent.TargetPlayer1 != null)
            {
                // At this point arrowColor[0] still holds the value written at the end of the
                // previous call or by StoreGhostColorAndScale. Invert values 1 and 3 turn player
                // 1's arrow by 180°, but only off PC.
                CTMain.SpriteBatch.Draw(CTIngame.texTargetArrow, CTIngame.posTargetPlayer[0] + CTIngame.ShakeOffset, null, this.arrowColor[0], CTIngame.LevelCurrent.TargetPlayer1.Rotation - this.fFillBarRotation - ((CTMain.PlayerInfo.Invert == 1 || CTMain.PlayerInfo.Invert == 3) && !CTMain.IsOnPC ? MathHelper.ToRadians(180) : 0), this.posArrowOrigin, CTIngame.fArrowScale[0], SpriteEffects.None, CTIngame.sortHUD + 0.0001f);
            }

            if (CTIngame.LevelCurrent.TargetPlayer2 != null)
            {
                // The fill color is picked by column: x = 255 − (int)(scale × 255). A scale of 1
                // picks column 0, and a scale of 0.5 picks column 255 − 127 = 128. Invert values 2
                // and 3 flip player 2's arrow on every platform.
                rectTargetFillColor.x = (float)(255 - (int)(CTIngame.fArrowScale[1] * 255f));
                arrowColor[0] = this.texTargetFillColor.GetPixel((int)rectTargetFillColor.x, (int)rectTargetFillColor.y);
                CTMain.SpriteBatch.Draw(CTIngame.texTargetArrow, CTIngame.posTargetPlayer[1] + CTIngame.ShakeOffset, null, this.arrowColor[0], CTIngame.LevelCurrent.TargetPlayer2.Rotation - this.fFillBarRotation - (CTMain.PlayerInfo.Invert == 2 || CTMain.PlayerInfo.Invert == 3 ? MathHelper.ToRadians(180) : 0), this.posArrowOrigin, CTIngame.fArrowScale[1], SpriteEffects.None, CTIngame.sortHUD + 0.0001f);
            }

            // The shadow is pushed up to 8 units toward the horizontal center, in proportion to
            // the target's distance from it, and always 8 units down. With an area 1280 wide
            // centered at 640, a target at x = 1280 gets its shadow at 1272, and a centered target
            // gets no shift.
            this.targetShadowPos.x = CTIngame.posTargetPlayer[0].x - 8 * ((CTIngame.posTargetPlayer[0].x - CTMain.SCREENAREA.center.x) / (CTMain.SCREENAREA.width / 2));
            this.targetShadowPos.y = CTIngame.posTargetPlayer[0].y + 8;
            // TargetPlayer1 is dereferenced here without a null check, so this pass expects player
            // 1's target to exist.
            CTMain.SpriteBatch.Draw(this.texTargetShadow, this.targetShadowPos + CTIngame.ShakeOffset, null, CTHUD.cWhite * 0.66f, CTIngame.LevelCurrent.TargetPlayer1.Rotation, CTIngame.LevelCurrent.TargetPlayer1.DrawOrigin, 1f, SpriteEffects.None, CTIngame.sortHUD + 0.002f);
            CTMain.SpriteBatch.Draw(CTIngame.texTarget, CTIngame.posTargetPlayer[0] + CTIngame.ShakeOffset, null, CTHUD.cWhite, CTIngame.LevelCurrent.TargetPlayer1.Rotation, CTIngame.LevelCurrent.TargetPlayer1.DrawOrigin, 1f, SpriteEffects.None, CTIngame.sortHUD);

            if (CTIngame.LevelCurrent.TargetPlayer2 != null)
            {
                targetShadowPos.x = CTIngame.posTargetPlayer[1].x - 8 * ((CTIngame.posTargetPlayer[1].x - CTMain.SCREENAREA.center.x) / (CTMain.SCREENAREA.width / 2));
                targetShadowPos.y = CTIngame.posTargetPlayer[1].y + 8;
                CTMain.SpriteBatch.Draw(this.texTargetShadow, this.targetShadowPos + CTIngame.ShakeOffset, null, CTHUD.cWhite * 0.66f, CTIngame.LevelCurrent.TargetPlayer2.Rotation, CTIngame.LevelCurrent.TargetPlayer2.DrawOrigin, 1f, SpriteEffects.None, CTIngame.sortHUD + 0.002f);
                CTMain.SpriteBatch.Draw(CTIngame.texTarget, CTIngame.posTargetPlayer[1] + CTIngame.ShakeOffset, null, CTHUD.cWhite, CTIngame.LevelCurrent.TargetPlayer2.Rotation, CTIngame.LevelCurrent.TargetPlayer2.DrawOrigin, 1f, SpriteEffects.None, CTIngame.sortHUD);
            }
        }

        // On PC, while the left button is held and player 1's arrow scale exceeds 0.05, the editor
        // arrow follows the mouse relative to the target. It is drawn at half strength while the
        // precision key is held.
        if (CTMain.IsOnPC && CTIngame.fArrowScale[0] > 0.05f && Input.GetMouseButton(0))
        {
            CTMain.SpriteBatch.Draw(CTLevelEditor.texArrow, CTIngame.TargetPlayer[0].Position + RelativeMousePosition, CTHUD.cWhite * (Input.GetKey(CTMain.PlayerOptions.KeyPrecision) ? 0.5f : 1f));
        }

        // For debugging, the fill-bar texture is stretched over every object's bounding rect.
        if (ShowBoundingBoxes)
        {
            foreach (LevelObject levelObject in CTIngame.LevelCurrent.ListAllObjects)
            {
                CTMain.SpriteBatch.Draw(CTIngame.texTargetFillBar, levelObject.BoundingRect, CTHUD.cWhite);
            }
        }

        CTMain.SpriteBatch.End();

        // The PhysObject ghost preview uses GhostVectors[0..6] for dots and GhostVectors[7] for
        // the arrow, so that array needs at least 8 entries.
        if (PhysObject.GhostVisible)
        {
            CTMain.BeginSpriteBatch(SpriteSortMode.Deferred);
            for (int dot = 0; dot < 7; ++dot)
            {
                CTMain.SpriteBatch.Draw(this.texPreviewDot, PhysObject.GhostVectors[dot], null, PhysObject.GhostColor * CTHUD.cWhiteA0 + CTHUD.cOnlyAlpha * PhysObject.GhostAlpha, 0.0f, CTIngame.vec32, 1f, SpriteEffects.None, 0.0f);
            }

            CTMain.SpriteBatch.Draw(this.texPreviewArrow, PhysObject.GhostVectors[7], null, PhysObject.GhostColor * CTHUD.cWhiteA0 + CTHUD.cOnlyAlpha * PhysObject.GhostAlpha, PhysObject.GhostArrowAngle, CTIngame.vec32, 1f, SpriteEffects.None, 0);
            CTMain.SpriteBatch.Draw(CTIngame.texTargetArrow, PhysObject.GhostTargetPosition + CTIngame.ShakeOffset, null, PhysObject.GhostColor * CTHUD.cWhiteA0 + CTHUD.cOnlyAlpha * PhysObject.GhostAlpha, PhysObject.GhostTargetArrowAngle, this.posArrowOrigin, PhysObject.GhostTargetArrowScale, SpriteEffects.None, CTIngame.sortHUD + 0.0001f);
            // The target is turned 90° past the stored arrow angle and reuses player 1's draw
            // origin.
            CTMain.SpriteBatch.Draw(CTIngame.texTarget, PhysObject.GhostTargetPosition + CTIngame.ShakeOffset, null, CTHUD.cWhite * CTHUD.cWhiteA0 + CTHUD.cOnlyAlpha * PhysObject.GhostAlpha, PhysObject.GhostTargetArrowAngle + MathHelper.ToRadians(90), CTIngame.LevelCurrent.TargetPlayer1.DrawOrigin, 1f, SpriteEffects.None, CTIngame.sortHUD);
            CTMain.SpriteBatch.End();
        }

        // Player 1's fill color is recomputed here, after the player 2 lookup above overwrote
        // arrowColor[0], so the ghost dots below use player 1's charge color.
        rectTargetFillColor.x = (float)(255 - (int)(CTIngame.fArrowScale[0] * 255f));
        arrowColor[0] = texTargetFillColor.GetPixel((int)rectTargetFillColor.x, (int)rectTargetFillColor.y);
        // GhostDots − 1 dots are drawn, and the arrow goes at the last index. For example, with
        // GhostDots = 5, dots go at 0–3 and the arrow at 4, so GhostPosition needs at least
        // GhostDots entries.
        if (GhostVisible && CTIngame.fArrowScale[0] > 0f && CTIngame.GhostDots > 0)
        {
            CTMain.BeginSpriteBatch(SpriteSortMode.Deferred);
            for (int dot = 0; dot < CTIngame.GhostDots - 1; ++dot)
            {
                // When player 1 has a highlighted object, the dots take the charge color.
                // Otherwise they use the cWhiteA0 / GhostAlpha blend.
                CTMain.SpriteBatch.Draw(this.texPreviewDot, this.GhostPosition[dot], null, CTIngame.lvlHighlightObject[0] != null ? this.arrowColor[0] : CTHUD.cWhiteA0 + CTHUD.cOnlyAlpha * CTIngame.GhostAlpha, 0.0f, CTIngame.vec32, 1f, SpriteEffects.None, 0);
            }

            CTMain.SpriteBatch.Draw(this.texPreviewArrow, this.GhostPosition[CTIngame.GhostDots - 1], null, CTIngame.lvlHighlightObject[0] != null ? this.arrowColor[0] : CTHUD.cWhiteA0 + CTHUD.cOnlyAlpha * CTIngame.GhostAlpha, CTIngame.GhostArrowAngle, CTIngame.vec32, 1f, SpriteEffects.None, 0);
            CTMain.SpriteBatch.End();
        }
    }

    /// <summary>
    /// Snapshots a flick vector for the ghost preview. Its length becomes the target arrow scale,
    /// and its direction becomes the angle. It also stores the matching fill color in PhysObject,
    /// and StoreGhostColorAndScale leaves arrowColor[0] holding that color.
    /// </summary>
    public void StoreGhostColorAndScale(Vector2 tempVec)
    {
        PhysObject.GhostAvailable = false;
        PhysObject.GhostTargetPosition = CTIngame.TargetPlayer[0].Position;
        PhysObject.GhostTargetArrowScale = tempVec.magnitude;
        Mathf.Clamp(PhysObject.GhostTargetArrowScale, 0f, 1f);
        // Atan2 returns radians in −π to π. For example, (0, 1) gives π/2.
        PhysObject.GhostTargetArrowAngle = Mathf.Atan2(tempVec.y, tempVec.x);
        this.rectTargetFillColor.x = (float)(255 - (int)(PhysObject.GhostTargetArrowScale * 255f));
        this.arrowColor[0] = this.texTargetFillColor.GetPixel((int)this.rectTargetFillColor.x, (int)this.rectTargetFillColor.y);
        PhysObject.GhostColor = this.arrowColor[0];
    }

    /// <summary>
    /// Resets the background origin to (640, 480) and the position to screen center, and always
    /// creates the rain splash effect. Each level style then adds its own particle effects and
    /// chooses an origin y by aspect-ratio band. The bands are open intervals: 1.7–1.8 (16:9 ≈
    /// 1.778), 1.5–1.65 (16:10 = 1.6) and 1.3–1.4 (4:3 ≈ 1.333). Any other aspect, such as 1.68,
    /// keeps 480.
    /// </summary>
    public static void PrepSpecialLevelBackgrounds()
    {
        CTIngame.vecBackgroundOrigin.x = 640f;
        CTIngame.vecBackgroundOrigin.y = 480f;
        CTIngame.vecBackgroundPos.x = CTIngame.vecCenterScreen.x;
        CTIngame.vecBackgroundPos.y = CTIngame.vecCenterScreen.y;
        CTMain.ParticleManager.peRainSplash = CTMain.ParticleManager.CreateFX_RainSplash();
        if (CTIngame.LevelCurrent.LevelStyle == LevelStyle.Storm)
        {
            // The storm rain zone is created only on non-mobile builds. The splash effect above is
            // created everywhere.
            if (!XNAGame.IsMobile)
            {
                CTMain.ParticleManager.CreateFX_RainZone();
            }

            if ((float)Screen.width / (float)Screen.height > 1.7f && (float)Screen.width / (float)Screen.height < 1.8f)
            {
                CTIngame.vecBackgroundOrigin.y = 507f;
            }
            else if ((float)Screen.width / (float)Screen.height > 1.5f && (float)Screen.width / (float)Screen.height < 1.65f)
            {
                CTIngame.vecBackgroundOrigin.y = 483f;
            }
            else if ((float)Screen.width / (float)Screen.height > 1.3f && (float)Screen.width / (float)Screen.height < 1.4f)
            {
                CTIngame.vecBackgroundOrigin.y = 480f;
            }
        }
        else if (CTIngame.LevelCurrent.LevelStyle == LevelStyle.Forest)
        {
            // Four firefly emitters are created, one for each diagonal direction.
            CTMain.ParticleManager.CreateFX_Fireflies(new Vector2(1f, 1f));
            CTMain.ParticleManager.CreateFX_Fireflies(new Vector2(-1f, 1f));
            CTMain.ParticleManager.CreateFX_Fireflies(new Vector2(1f, -1f));
            CTMain.ParticleManager.CreateFX_Fireflies(new Vector2(-1f, -1f));
            if ((float)Screen.width / (float)Screen.height > 1.7f && (float)Screen.width / (float)Screen.height < 1.8f)
            {
                CTIngame.vecBackgroundOrigin.y = 526f;
            }
            else if ((float)Screen.width / (float)Screen.height > 1.5f && (float)Screen.width / (float)Screen.height < 1.65f)
            {
                CTIngame.vecBackgroundOrigin.y = 481f;
            }
            else if ((float)Screen.width / (float)Screen.height > 1.3f && (float)Screen.width / (float)Screen.height < 1.4f)
            {
                CTIngame.vecBackgroundOrigin.y = 480f;
            }
        }
        else if (CTIngame.LevelCurrent.LevelStyle == LevelStyle.Tropics)
        {
            if ((float)Screen.width / (float)Screen.height > 1.7f && (float)Screen.width / (float)Screen.height < 1.8f)
            {
                CTIngame.vecBackgroundOrigin.y = 508f;
            }
            else if ((float)Screen.width / (float)Screen.height > 1.5f && (float)Screen.width / (float)Screen.height < 1.65f)
            {
                CTIngame.vecBackgroundOrigin.y = 537f;
            }
            else if ((float)Screen.width / (float)Screen.height > 1.3f && (float)Screen.width / (float)Screen.height < 1.4f)
            {
                CTIngame.vecBackgroundOrigin.y = 480f;
            }
        }
        else if (CTIngame.LevelCurrent.LevelStyle == LevelStyle.Autumn)
        {
            CTMain.ParticleManager.CreateFX_LeafZone1();
            CTMain.ParticleManager.CreateFX_LeafZone2();
            if ((float)Screen.width / (float)Screen.height > 1.7f && (float)Screen.width / (float)Screen.height < 1.8f)
            {
                CTIngame.vecBackgroundOrigin.y = 490f;
            }
            else if ((float)Screen.width / (float)Screen.height > 1.5f && (float)Screen.width / (float)Screen.height < 1.65f)
            {
                CTIngame.vecBackgroundOrigin.y = 457f;
            }
            else if ((float)Screen.width / (float)Screen.height > 1.3f && (float)Screen.width / (float)Screen.height < 1.4f)
            {
                CTIngame.vecBackgroundOrigin.y = 480f;
            }
        }
        else if (CTIngame.LevelCurrent.LevelStyle == LevelStyle.Debug)
        {
            if ((float)Screen.width / (float)Screen.height > 1.7f && (float)Screen.width / (float)Screen.height < 1.8f)
            {
                CTIngame.vecBackgroundOrigin.y = 544f;
            }
            else if ((float)Screen.width / (float)Screen.height > 1.5f && (float)Screen.width / (float)Screen.height < 1.65f)
            {
                CTIngame.vecBackgroundOrigin.y = 502f;
            }
            else if ((float)Screen.width / (float)Screen.height > 1.3f && (float)Screen.width / (float)Screen.height < 1.4f)
            {
                CTIngame.vecBackgroundOrigin.y = 480f;

            }
        }
        else if (CTIngame.LevelCurrent.LevelStyle == LevelStyle.Snowy)
        {
            CTMain.ParticleManager.CreateFX_SnowZone();
            if ((float)Screen.width / (float)Screen.height > 1.7f && (float)Screen.width / (float)Screen.height < 1.8f)
            {
                CTIngame.vecBackgroundOrigin.y = 458f;
            }
            else if ((float)Screen.width / (float)Screen.height > 1.5f && (float)Screen.width / (float)Screen.height < 1.65f)
            {
                CTIngame.vecBackgroundOrigin.y = 499f;
            }
            else if ((float)Screen.width / (float)Screen.height > 1.3f && (float)Screen.width / (float)Screen.height < 1.4f)
            {
                CTIngame.vecBackgroundOrigin.y = 480f;
            }
        }
        else if (CTIngame.LevelCurrent.LevelStyle == LevelStyle.Desert)
        {
            if ((float)Screen.width / (float)Screen.height > 1.7f && (float)Screen.width / (float)Screen.height < 1.8f)
            {
                CTIngame.vecBackgroundOrigin.y = 600f;
            }
            else if ((float)Screen.width / (float)Screen.height > 1.5f && (float)Screen.width / (float)Screen.height < 1.65f)
            {
                CTIngame.vecBackgroundOrigin.y = 560f;
            }
            else if ((float)Screen.width / (float)Screen.height > 1.3f && (float)Screen.width / (float)Screen.height < 1.4f)
            {
                CTIngame.vecBackgroundOrigin.y = 480f;
            }
        }
    }

    public void GenerateMessageBlur(Message msg)
    {
    }

    /// <summary>
    /// Draws each player's highlighted object as a cluster of offset copies at a fixed spot (vec64
    /// for player 0, vec192 for player 1) at 0.6 scale. It returns early when neither player has a
    /// highlight.
    /// </summary>
    public void DrawSelectedObject()
    {
        if (CTIngame.lvlHighlightObject[0] == null && CTIngame.lvlHighlightObject[1] == null)
        {
            return;
        }

        CTMain.BeginSpriteBatch();
        // The loop runs to Ruleset.NumPlayers, so lvlHighlightObject must have at least that many
        // entries.
        for (int index = 0; index < CTIngame.LevelCurrent.Ruleset.NumPlayers; ++index)
        {
            // Copies are drawn on a square grid from −blurRadius to +blurRadius in steps of
            // blurStep. For example, radius 4 and step 2 give 5 × 5 = 25 copies. blurStep must be
            // positive, or the loops never end.
            for (int y = this.blurRadius * -1; y <= this.blurRadius; y += this.blurStep)
            {
                for (int x = this.blurRadius * -1; x <= this.blurRadius; x += this.blurStep)
                {
                    if (CTIngame.lvlHighlightObject[index] != null)
                    {
                        this.blurOffset.x = x;
                        this.blurOffset.y = y;
                        if (CTIngame.lvlHighlightObject[index].AnimationCurrent != null)
                        {
                            // Animated objects draw their current frame at the grid offset. Static
                            // objects draw the whole texture.
                            CTMain.SpriteBatch.Draw(CTMain.GetTexture(CTIngame.LevelCurrent.LevelStyle, CTIngame.lvlHighlightObject[index].TextureID), (index == 0 ? CTIngame.vec64 : CTIngame.vec192) + this.blurOffset, CTIngame.lvlHighlightObject[index].AnimationCurrent.animationFrame, CTIngame.lvlHighlightObject[index].Color, CTIngame.lvlHighlightObject[index].Rotation, CTIngame.lvlHighlightObject[index].Origin, CTIngame.lvlHighlightObject[index].Scale * 0.6f, CTIngame.lvlHighlightObject[index].SpriteEffects, 0f);
                        }
                        else
                        {
                            CTMain.SpriteBatch.Draw(CTMain.GetTexture(CTIngame.LevelCurrent.LevelStyle, CTIngame.lvlHighlightObject[index].TextureID), index == 0 ? CTIngame.vec64 : CTIngame.vec192, null, CTIngame.lvlHighlightObject[index].Color, CTIngame.lvlHighlightObject[index].Rotation, CTIngame.lvlHighlightObject[index].Origin, CTIngame.lvlHighlightObject[index].Scale * 0.6f, CTIngame.lvlHighlightObject[index].SpriteEffects, 0f);
                        }
                    }
                }
            }
        }

        CTMain.SpriteBatch.End();

        CTMain.BeginSpriteBatch(SpriteSortMode.Immediate);
        CTMain.SpriteBatch.End();
    }

    /// <summary>
    /// Sets 4 bloom samples with falling weights 1, 0.9, 0.7 and 0.3, so BloomRatios needs at least
    /// four entries.
    /// </summary>
    public void LoadBloomSettings()
    {
        this.BloomSamples = 4;
        this.BloomFraction = 4f;
        this.BloomRatios[0] = 1f;
        this.BloomRatios[1] = 0.9f;
        this.BloomRatios[2] = 0.7f;
        this.BloomRatios[3] = 0.3f;
    }

    private void DrawBloom()
    {
    }

    private void SetBlurEffectParameters(float dx, float dy)
    {
    }

    /// <summary>
    /// Evaluates 1 / √(2π·σ) · e^(−n² / (2σ²)) with σ = bloomAmount (6.2831855 is 2π). With σ = 1,
    /// n = 0 gives about 0.399 and n = 1 gives about 0.242.
    /// </summary>
    private float ComputeGaussian(float n)
    {
        float num1 = this.bloomAmount;
        return (float)(1.0 / Mathf.Sqrt(6.2831855f * num1) * Mathf.Exp(-(n * n) / (2f * num1 * num1)));
    }

    /// <summary>
    /// Compares the finished special level's result against the stored best for that level name. A
    /// better result updates the numeric record and its display string in SpecialScores slots 0–5.
    /// A save is scheduled only if some record changed, but HasCheckedSpecialScores is set either
    /// way.
    /// </summary>
    public void CheckSpecialLevelScores()
    {
        bool flag = false;
        if (CTIngame.LevelCurrent.Name == "specialPigeons" && CTIngame.LevelCurrent.Ruleset.Special_Score > CTMain.PlayerInfo.Special_FlayPigeonsScore)
        {
            CTMain.PlayerInfo.Special_FlayPigeonsScore = CTIngame.LevelCurrent.Ruleset.Special_Score;
            CTMain.PlayerInfo.SpecialScores[0] = CTIngame.LevelCurrent.Ruleset.Special_strScore;
            flag = true;
        }

        // For saws, a lower time wins: fewer whole seconds, or equal seconds with fewer
        // milliseconds, where milliseconds are (int)(Special_Timer × 1000). For example, with a
        // stored 12 s and 500 ms, a run of 12 s with Special_Timer 0.4 gives 400 and becomes the
        // new record.
        if (CTIngame.LevelCurrent.Name == "specialSaws" && ((float)CTIngame.LevelCurrent.Ruleset.Special_TimerSeconds < (float)CTMain.PlayerInfo.Special_SawsSeconds || ((double)CTIngame.LevelCurrent.Ruleset.Special_TimerSeconds == (double)CTMain.PlayerInfo.Special_SawsSeconds && (float)(int)(CTIngame.LevelCurrent.Ruleset.Special_Timer * 1000f) < (float)CTMain.PlayerInfo.Special_SawsTenths)))
        {
            // A time whose seconds and tenths are both zero is never stored as a saws record.
            if ((double)CTIngame.LevelCurrent.Ruleset.Special_TimerSeconds != 0.0 || (double)CTIngame.LevelCurrent.Ruleset.Special_TimerTenths != 0.0)
            {
                CTMain.PlayerInfo.Special_SawsSeconds = CTIngame.LevelCurrent.Ruleset.Special_TimerSeconds;
                CTMain.PlayerInfo.Special_SawsTenths = (int)(CTIngame.LevelCurrent.Ruleset.Special_Timer * 1000f);
                CTMain.PlayerInfo.SpecialScores[1] = CTIngame.LevelCurrent.Ruleset.Special_strSeconds + ":" + CTIngame.LevelCurrent.Ruleset.Special_strTenths;
                flag = true;
            }
        }

        if (CTIngame.LevelCurrent.Name == "specialMassacre" && CTIngame.LevelCurrent.Ruleset.Special_Score > CTMain.PlayerInfo.Special_MassacreScore)
        {
            CTMain.PlayerInfo.Special_MassacreScore = CTIngame.LevelCurrent.Ruleset.Special_Score;
            CTMain.PlayerInfo.SpecialScores[2] = CTIngame.LevelCurrent.Ruleset.Special_strScore;
            flag = true;
        }

        if (CTIngame.LevelCurrent.Name == "specialLaser" && CTIngame.LevelCurrent.Ruleset.Special_Score > CTMain.PlayerInfo.Special_LaserScore)
        {
            CTMain.PlayerInfo.Special_LaserScore = CTIngame.LevelCurrent.Ruleset.Special_Score;
            CTMain.PlayerInfo.SpecialScores[3] = CTIngame.LevelCurrent.Ruleset.Special_strScore;
            flag = true;
        }

        // For the arena, a longer survival time wins, compared in total seconds. For example, 2:05
        // = 125 beats 1:59 = 119. The result is kept in the Special_Rain fields.
        if (CTIngame.LevelCurrent.Name == "specialArena" && CTIngame.LevelCurrent.Ruleset.Special_TimerMinutes * 60 + CTIngame.LevelCurrent.Ruleset.Special_TimerSeconds > CTMain.PlayerInfo.Special_RainMinutes * 60 + CTMain.PlayerInfo.Special_RainSeconds)
        {
            CTMain.PlayerInfo.Special_RainMinutes = CTIngame.LevelCurrent.Ruleset.Special_TimerMinutes;
            CTMain.PlayerInfo.Special_RainSeconds = CTIngame.LevelCurrent.Ruleset.Special_TimerSeconds;
            CTMain.PlayerInfo.SpecialScores[4] = CTIngame.LevelCurrent.Ruleset.Special_strMinutes + ":" + CTIngame.LevelCurrent.Ruleset.Special_strSeconds;
            flag = true;
        }

        if (CTIngame.LevelCurrent.Name == "specialBoss" && CTIngame.LevelCurrent.Ruleset.Special_Score > CTMain.PlayerInfo.Special_BossScore)
        {
            CTMain.PlayerInfo.Special_BossScore = CTIngame.LevelCurrent.Ruleset.Special_Score;
            CTMain.PlayerInfo.SpecialScores[5] = CTIngame.LevelCurrent.Ruleset.Special_strScore;
            flag = true;
        }

        if (flag)
        {
            StorageHandler.ScheduleSavePlayerProgress();
        }

        CTIngame.HasCheckedSpecialScores = true;
    }

    public void CreateHeatAlpha()
    {
    }

    /// <summary>
    /// For each solid level object, builds a Unity GameObject with the object's sprite, its own
    /// copy of the draw-depth material and a BoxCollider2D. Each one is tracked in ListFluidWalls.
    /// </summary>
    internal void SetupFluidPhysics()
    {
        foreach (LevelObject levelObject in CTIngame.LevelCurrent.ListAllObjects)
        {
            if (levelObject.IsSolidObject)
            {
                GameObject collider = new GameObject("Fluid collider");
                SpriteRenderer spriteRenderer = collider.AddComponent<SpriteRenderer>();
                spriteRenderer.sprite = SpriteBatch.TexToSpriteDict[CTMain.GetTexture(CTIngame.LevelCurrent.LevelStyle, levelObject.TextureID)];
                spriteRenderer.material = Object.Instantiate(SpriteBatch2.Instance.DrawDepthMaterial);
                // The collider is added after the sprite is assigned, so Unity sizes the box to
                // the sprite bounds.
                collider.AddComponent<BoxCollider2D>();
                // Screen position is mapped to world space by scaling and flipping y. For example,
                // a screen height of 1080, multiplier.y of 1.5 and y = 100 give 1080 − 150 = 930.
                // z is fixed at 32.
                collider.transform.position = new Vector3(levelObject.ScreenPosition.x * CTMain.ScreenMatrixMultiplier.x, Screen.height - levelObject.ScreenPosition.y * CTMain.ScreenMatrixMultiplier.y, 32f);
                Vector3 vector3;
                if (levelObject.Rotation == 0)
                {
                    // The unrotated case shifts by the scaled origin. The y part is negated
                    // because the vertical axis is flipped.
                    vector3 = new Vector3(levelObject.Origin.x * CTMain.ScreenMatrixMultiplier.x * levelObject.Scale, -levelObject.Origin.y * CTMain.ScreenMatrixMultiplier.y * levelObject.Scale, 0);
                    collider.transform.position -= vector3;
                    collider.transform.rotation = qNorm;
                }
                else
                {
                    // The rotated case keeps the origin offset's length, rotates its direction by
                    // −rotation in degrees (the sign flips with the y axis), and then subtracts
                    // direction × length.
                    vector3 = new Vector3(levelObject.Origin.x * CTMain.ScreenMatrixMultiplier.x * levelObject.Scale, -levelObject.Origin.y * CTMain.ScreenMatrixMultiplier.y * levelObject.Scale, 0);
                    float vMagnitude = vector3.magnitude;
                    if (vMagnitude == 0)
                    {
                        // A zero-length origin returns from the whole method, so this object and
                        // every later one in the list get no further setup.
                        return;
                    }
                    vector3 = Helper.NormVec2(vector3);
                    float f = Mathf.Rad2Deg * -levelObject.Rotation;
                    Quaternion quaternion = Quaternion.Euler(0, 0, f);
                    vector3 = Helper.NormVec2(quaternion * vector3);
                    collider.transform.position -= vector3 * vMagnitude;
                    collider.transform.rotation = quaternion;
                }
                collider.transform.localScale = new Vector3(levelObject.Scale * CTMain.ScreenMatrixMultiplier.x, levelObject.Scale * CTMain.ScreenMatrixMultiplier.y, 1);
                // The list is the only record of these GameObjects. RemoveFluidPhysics destroys
                // them from it.
                ListFluidWalls.Add(collider);
            }
        }
    }

    /// <summary>
    /// Destroys every tracked fluid collider, last to first, and then empties the list so a later
    /// SetupFluidPhysics starts fresh.
    /// </summary>
    internal void RemoveFluidPhysics()
    {
        for (int j = ListFluidWalls.Count - 1; j >= 0; --j)
        {
            GameObject.Destroy(ListFluidWalls[j]);
        }
        ListFluidWalls.Clear();
    }

    public delegate void FlickEventHandler(PhysObject PhysObj, int Player);
}

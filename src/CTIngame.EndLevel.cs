/*
 * Runs the end-of-level sequence each frame and the off-screen render passes that feed shaders.
 * PrepareEndLevelStencils does one of two things. During a transition it grows the transition
 * circle until it covers the screen, then hands over to a fade-out. While EndLevelCheck is set it
 * shrinks the end-level circle, waits half a second of scaled time, then decides where play goes
 * next: the next campaign level, a menu, the credits, the level editor or the multiplayer menu,
 * updating best results and special-level records on the way. IsNextLevelAvailable is consulted
 * both to prepare the coming-up-next caption and to decide whether play continues in game. Most
 * Render* methods clear sprites, draw into the sprite batch, render a dedicated MainCamera camera
 * and publish its texture to a shader, material or renderer.
 */
using System;
using System.Linq;
using UnityEngine;
using X = XNAGame;

public partial class CTIngame
{
    /// <summary>
    /// Called per frame, so every timer here advances by Time.deltaTime. The first branch runs
    /// while CTMain.bTransitioning is set. The second runs otherwise and only acts while
    /// EndLevelCheck is set.
    /// </summary>
    public void PrepareEndLevelStencils()
    {
        // The circle set-up below runs only when both the goal and the timer are zero. That is
        // true on the first frame of a transition and again after the completion block resets
        // them.
        if (CTMain.bTransitioning)
        {
            //fetch circle radius
            if (fTransitionScaleGoal == 0 && fTransitionTimer == 0)
            {
                // The goal is half the screen diagonal in pixels. For 1280x720 that is sqrt(640² +
                // 360²) ≈ 734.3, which divided by 256 gives a scale of about 2.87.
                fTransitionScaleGoal = Mathf.Sqrt(Mathf.Pow(CTMain.SCREENAREA.width / 2f, 2) + Mathf.Pow(CTMain.SCREENAREA.height / 2f, 2));
                fTransitionScaleGoal /= 256f; //proper SB scale relative to circle texture size (512x512)
                fTransitionScale = 0;

                // Growth per second is twice the goal, so the circle reaches full size in 0.5 s of
                // time scaled by CTMain.GT. With the example above it grows about 5.74 per second.
                fTransitionDivider = fTransitionScaleGoal * 2;
                fDelay = 0.5f;
            }

            //wait a few beats first
            if (fDelay > 0)
                fDelay -= Time.deltaTime;

            // Clamping to exactly zero is required, because the growth step below tests fDelay ==
            // 0. A negative leftover would otherwise block growth forever.
            if (fDelay < 0)
                fDelay = 0;

            // The 0.5 s delay counts unscaled time, while growth and the timer are scaled by
            // CTMain.GT.
            if (fTransitionScaleGoal != 0 && fTransitionTimer >= 0 && fDelay == 0)
            {
                fTransitionTimer += Time.deltaTime * CTMain.GT;

                //scale up circle 
                fTransitionScale += fTransitionDivider * Time.deltaTime * CTMain.GT;
            }

            // Once the circle covers the screen, the transition ends and the stage switches to
            // FadeOut. Zeroing the goal and the timer re-arms the set-up block for the next
            // transition.
            if (fTransitionScale >= fTransitionScaleGoal)
            {
                CTMain.bTransitioning = false;

                CTMain.TransitionStage = TransitionType.FadeOut;
                fTransitionScale = 0;
                fTransitionScaleGoal = 0;
                fTransitionTimer = 0;
                CTMain.ShowLevelNameTransition = false;
            }
        }
        else
        {
            //no transition, but end of level circle expanding?
            if (EndLevelCheck)
            {
                //expand circle
                EndLevelCircleSize -= 5.80f * Time.deltaTime * CTMain.GT;

                // EndLevelCircleSize shrinks by 5.80 per scaled second. The wait timer only starts
                // once the size passes below zero, so the whole sequence lasts the shrink time
                // plus 0.5 s.
                if (EndLevelCircleSize < 0)
                    EndLevelWait += Time.deltaTime * CTMain.GT;

                // While the circle runs, the next level's name caption is prepared once, guarded
                // by ShowLevelNameTransition. This needs a campaign level in game and a next level
                // that IsNextLevelAvailable allows.
                if (CTMain.GameState == GameState.Ingame && CTMainMenu.menuLastActive == 0 && IsNextLevelAvailable())
                {
                    if (!GuideLink.IsTrialMode)
                    {
                        // The bound < 59 keeps CurrentSelection + 1 at most 59 when indexing
                        // SPCampaignShadowList.
                        if (LevelCurrent.Ruleset.Tracker_ElevatorDeparted && !CTMain.ShowLevelNameTransition && CTMain.CTMainMenu.SPCampaignMenu.CurrentSelection < 59)
                        {
                            CTMain.SetupLevelNameTransition(CTMainMenu.SPCampaignShadowList[CTMain.CTMainMenu.SPCampaignMenu.CurrentSelection + 1], CTMain.Font48, CTMain.TITLESAFEAREA.width);
                        }
                    }
                    else
                    {
                        // In trial mode, SPTrialFetchList maps the trial menu index to the
                        // matching campaign index. The bound < 9 keeps the next trial index at
                        // most 9.
                        if (LevelCurrent.Ruleset.Tracker_ElevatorDeparted && !CTMain.ShowLevelNameTransition && CTMain.CTMainMenu.SPTrialMenu.CurrentSelection < 9)
                        {
                            CTMain.SetupLevelNameTransition(CTMainMenu.SPCampaignShadowList[CTMainMenu.SPTrialFetchList[CTMain.CTMainMenu.SPTrialMenu.CurrentSelection + 1]], CTMain.Font48, CTMain.TITLESAFEAREA.width);
                        }
                    }
                }

                //start transition
                if (EndLevelWait > 0.5f)
                {
                    // Clearing EndLevelCheck makes this block run on one frame only.
                    EndLevelCheck = false;

                    // A preview goes back to the editor. Because GameState is then no longer
                    // Ingame, the single-player branches below are skipped for it.
                    if (CTMain.GameState == GameState.Preview)
                    {
                        CTMain.GameState = GameState.LevelEditor;
                    }

                    //is there another level queued up?
                    if (LevelCurrent.RulesetType == RulesetType.Singleplayer && CTMain.GameState == GameState.Ingame && CTMainMenu.menuLastActive == 0 && !CTMainMenu.IsLevelOfTheWeek)
                    {
                        // Stays Ingame, with no menu, in two cases: the level matching this name
                        // once its elevator has departed, or level-to-level transitions with a
                        // departed elevator and an available next level. Every other campaign
                        // ending returns to the campaign or trial menu with its selection at the
                        // top.
                        if (LevelCurrent.Name == "The F$@! Stops Here" && LevelCurrent.Ruleset.Tracker_ElevatorDeparted)
                        {
                            //do nothing
                        }
                        else if (LevelToLevelTransitions && LevelCurrent.Ruleset.Tracker_ElevatorDeparted && IsNextLevelAvailable())
                        {
                            //do nothing
                        }
                        else
                        {
                            CTMain.GameState = GameState.MainMenu;

                            if (!GuideLink.IsTrialMode)
                            {
                                CTMain.CTMainMenu.SPCampaignMenu.Active = true;
                                CTMain.CTMainMenu.SPCampaignMenu.MoveSelectionToTop();
                            }
                            else
                            {
                                CTMain.CTMainMenu.SPTrialMenu.Active = true;
                                CTMain.CTMainMenu.SPTrialMenu.MoveSelectionToTop();
                            }
                        }

                        // All campaign and trial endings start a fade-in, including the ones that
                        // stay in game.
                        CTMain.TransitionStage = TransitionType.FadeIn;
                        CTMain.bTransitioning = true;
                        CTMain.fTransitionTimer = 0;
                        CTMain.fTransitionScale = 0;

                        BossBot.ThreatHasLooped = false;

                        AchievementManager.CheckResetAchievements();

                        //undo aiming tools penalty, if exited during preview stage
                        if (UsedAimingTools)
                        {
                            // The penalty is removed before the best-result update below, so the
                            // stored best includes it. Clearing UsedAimingTools keeps
                            // IsNextLevelAvailable from subtracting it a second time. The first
                            // such use also raises a one-off notice flag.
                            LevelCurrent.Ruleset.Tracker_CrittersSaved--;
                            UsedAimingTools = false;
                            if (CTMain.PlayerInfo.PatchNotice_AimingToolsFirstUseIngame == false)
                            {
                                CTMain.PlayerInfo.PatchNotice_AimingToolsFirstUseIngame = true;
                                CTMainMenu.NotifyUsedAimingTools = true;
                            }
                        }

                        //every time the user levels up
                        if (!GuideLink.IsTrialMode)
                        {
                            // PlayerCrittersSaved stays the sum of all best results: the old best
                            // is swapped out for the new one. For example, an old best of 3, a new
                            // result of 5 and a total of 20 give a total of 22. Only a departed
                            // elevator counts.
                            if (LevelCurrent.Ruleset.Tracker_CrittersSaved > CTMain.PlayerBestResults[CTMain.CTMainMenu.SPCampaignMenu.CurrentSelection]
                                && LevelCurrent.Ruleset.Tracker_ElevatorDeparted)
                            {
                                CTMain.PlayerCrittersSaved -= CTMain.PlayerBestResults[CTMain.CTMainMenu.SPCampaignMenu.CurrentSelection];
                                CTMain.PlayerCrittersSaved += LevelCurrent.Ruleset.Tracker_CrittersSaved;
                                CTMain.PlayerBestResults[CTMain.CTMainMenu.SPCampaignMenu.CurrentSelection] = LevelCurrent.Ruleset.Tracker_CrittersSaved;
                                // strPlayerBestResults is rebuilt in full so it mirrors
                                // PlayerBestResults entry for entry.
                                CTMain.strPlayerBestResults.Clear();
                                foreach (int o in CTMain.PlayerBestResults)
                                {
                                    CTMain.strPlayerBestResults.Add(o.ToString());
                                }
                            }
                        }
                        else
                        {
                            // This is the same update as the campaign branch, with the trial
                            // selection mapped through SPTrialFetchList to its campaign index.
                            if (LevelCurrent.Ruleset.Tracker_CrittersSaved > CTMain.PlayerBestResults[CTMainMenu.SPTrialFetchList[CTMain.CTMainMenu.SPTrialMenu.CurrentSelection]]
                                && LevelCurrent.Ruleset.Tracker_ElevatorDeparted)
                            {
                                CTMain.PlayerCrittersSaved -= CTMain.PlayerBestResults[CTMainMenu.SPTrialFetchList[CTMain.CTMainMenu.SPTrialMenu.CurrentSelection]];
                                CTMain.PlayerCrittersSaved += LevelCurrent.Ruleset.Tracker_CrittersSaved;
                                CTMain.PlayerBestResults[CTMainMenu.SPTrialFetchList[CTMain.CTMainMenu.SPTrialMenu.CurrentSelection]] = LevelCurrent.Ruleset.Tracker_CrittersSaved;
                                CTMain.strPlayerBestResults.Clear();
                                foreach (int o in CTMain.PlayerBestResults)
                                {
                                    CTMain.strPlayerBestResults.Add(o.ToString());
                                }
                            }
                        }
                        // This level starts the credits, unless a transition is already running,
                        // and returns at once. That skips JunkExistingLevelItems and the selection
                        // advance below.
                        if (LevelCurrent.Name == "The F$@! Stops Here" && LevelCurrent.Ruleset.Tracker_ElevatorDeparted)
                        {
                            if (!Transition.IsTransitioning) Transition.Instance.StartCoroutine(Transition.Instance.TransitionCredits(false));
                            return;
                        }
                        else if (QuitLevelFromMenu)
                        {
                            //don't clutter saves
                            //do NOT use CheckSaveLevelProgress() bc if level select saved,
                            //levels not completed (previously Easy, default Easy would show instead)
                            StorageHandler.ScheduleSavePlayerProgress();
                        }
                    }
                    //special levels end by game
                    else if (LevelCurrent.RulesetType == RulesetType.Singleplayer && CTMain.GameState == GameState.Ingame && CTMainMenu.menuLastActive == 1)
                    {
                        // menuLastActive 1 marks the special levels. They always return to their
                        // menu, and records change only when the player ended the level and did
                        // not quit from the menu.
                        CTMain.GameState = GameState.MainMenu;

                        //always return to menu
                        CTMain.CTMainMenu.menuSpecialLevels.Active = true;

                        bool newHighScore = false;

                        //did we beat the time record you lucky dog?
                        if (bVoluntarilyEndedLevel && !QuitLevelFromMenu)
                        {
                            // Each special level is matched by name. SpecialScores indices 0 to 5
                            // hold the display string for the pigeons, saws, massacre, laser,
                            // arena and boss records.
                            if (LevelCurrent.Name == "specialPigeons")
                                if (LevelCurrent.Ruleset.Special_Score > CTMain.PlayerInfo.Special_FlayPigeonsScore)
                                {
                                    CTMain.PlayerInfo.Special_FlayPigeonsScore = LevelCurrent.Ruleset.Special_Score;

                                    CTMain.PlayerInfo.SpecialScores[0] = LevelCurrent.Ruleset.Special_strScore;
                                    newHighScore = true;
                                }

                            // For saws, a lower time wins. On equal seconds, (int)(Special_Timer *
                            // 1000) is compared with Special_SawsTenths. For example, 12 s with
                            // Special_Timer 0.3 gives 300, which beats a stored 12 s and 450.
                            if (LevelCurrent.Name == "specialSaws")
                                if (LevelCurrent.Ruleset.Special_TimerSeconds < CTMain.PlayerInfo.Special_SawsSeconds
                                    || ((LevelCurrent.Ruleset.Special_TimerSeconds == CTMain.PlayerInfo.Special_SawsSeconds) && (int)(LevelCurrent.Ruleset.Special_Timer * 1000) < CTMain.PlayerInfo.Special_SawsTenths))
                                {
                                    // A result where both seconds and tenths are zero is never
                                    // recorded.
                                    if (!(LevelCurrent.Ruleset.Special_TimerSeconds == 0f && LevelCurrent.Ruleset.Special_TimerTenths == 0f))
                                    {
                                        CTMain.PlayerInfo.Special_SawsSeconds = LevelCurrent.Ruleset.Special_TimerSeconds;
                                        CTMain.PlayerInfo.Special_SawsTenths = (int)(LevelCurrent.Ruleset.Special_Timer * 1000);

                                        CTMain.PlayerInfo.SpecialScores[1] = LevelCurrent.Ruleset.Special_strSeconds + ":" + LevelCurrent.Ruleset.Special_strTenths;
                                        newHighScore = true;
                                    }
                                }

                            if (LevelCurrent.Name == "specialMassacre")
                                if (LevelCurrent.Ruleset.Special_Score > CTMain.PlayerInfo.Special_MassacreScore)
                                {
                                    CTMain.PlayerInfo.Special_MassacreScore = LevelCurrent.Ruleset.Special_Score;

                                    CTMain.PlayerInfo.SpecialScores[2] = LevelCurrent.Ruleset.Special_strScore;
                                    newHighScore = true;
                                }

                            if (LevelCurrent.Name == "specialLaser")
                                if (LevelCurrent.Ruleset.Special_Score > CTMain.PlayerInfo.Special_LaserScore)
                                {
                                    CTMain.PlayerInfo.Special_LaserScore = LevelCurrent.Ruleset.Special_Score;

                                    CTMain.PlayerInfo.SpecialScores[3] = LevelCurrent.Ruleset.Special_strScore;
                                    newHighScore = true;
                                }

                            // For the arena, a longer survival wins, compared in total seconds:
                            // 2:05 gives 125, which beats a stored 1:59 of 119. The record goes
                            // into the Special_Rain fields.
                            if (LevelCurrent.Name == "specialArena")
                                if (LevelCurrent.Ruleset.Special_TimerMinutes * 60 + LevelCurrent.Ruleset.Special_TimerSeconds > CTMain.PlayerInfo.Special_RainMinutes * 60 + CTMain.PlayerInfo.Special_RainSeconds)
                                {
                                    CTMain.PlayerInfo.Special_RainMinutes = LevelCurrent.Ruleset.Special_TimerMinutes;
                                    CTMain.PlayerInfo.Special_RainSeconds = LevelCurrent.Ruleset.Special_TimerSeconds;

                                    CTMain.PlayerInfo.SpecialScores[4] = LevelCurrent.Ruleset.Special_strMinutes + ":" + LevelCurrent.Ruleset.Special_strSeconds;
                                    newHighScore = true;
                                }

                            if (LevelCurrent.Name == "specialBoss")
                                if (LevelCurrent.Ruleset.Special_Score > CTMain.PlayerInfo.Special_BossScore)
                                {
                                    CTMain.PlayerInfo.Special_BossScore = LevelCurrent.Ruleset.Special_Score;
                                    CTMain.PlayerInfo.SpecialScores[5] = LevelCurrent.Ruleset.Special_strScore;
                                    newHighScore = true;
                                }

                            // A save is scheduled only when at least one record changed.
                            if (newHighScore)
                            {
                                StorageHandler.ScheduleSavePlayerProgress();
                            }
                        }

                        CTMain.TransitionStage = TransitionType.FadeIn;
                        CTMain.bTransitioning = true;
                        CTMain.fTransitionTimer = 0;
                        CTMain.fTransitionScale = 0;
                    }

                    // A coroutine starts only if Transition is idle. The level of the week ends to
                    // the main menu, and custom levels (menuLastActive 2) end to the custom level
                    // list unless the reset message is showing.
                    if (!Transition.IsTransitioning)
                    {
                        if (CTMainMenu.IsLevelOfTheWeek)
                        {
                            Transition.Instance.StartCoroutine(Transition.Instance.TransitionEndCustomLevel(CTMain.CTMainMenu.MainMenu));
                        }
                        else
                        {
                            if (LevelCurrent.RulesetType == RulesetType.Singleplayer && (CTMain.GameState == GameState.Ingame) && CTMainMenu.menuLastActive == 2 && !Transition.IsTransitioning && !msgResetLevel.Visible)
                            {
                                Transition.Instance.StartCoroutine(Transition.Instance.TransitionEndCustomLevel(CTMain.CTMainMenu.menuCustomLevels));
                            }
                        }
                    }
                    else
                    {
                        // This multiplayer hand-off to the multiplayer menu runs only when
                        // Transition.IsTransitioning is true.
                        if (LevelCurrent.RulesetType == RulesetType.Multiplayer && CTMain.GameState == GameState.Ingame)
                        {
                            CTMain.GameState = GameState.MultiplayerMenu;

                            CTMain.TransitionStage = TransitionType.FadeIn;
                            CTMain.bTransitioning = true;
                            CTMain.fTransitionTimer = 0;
                            CTMain.fTransitionScale = 0;
                        }
                    }

                    // Every path that gets this far runs this, and so does a preview returning to
                    // the editor.
                    JunkExistingLevelItems();

                    // A caption was only prepared for the next campaign or trial level. Advancing
                    // the selection here, after the best-result update used the old index, moves
                    // the menu onto the level that follows.
                    if (CTMain.ShowLevelNameTransition && CTMainMenu.menuLastActive == 0 && CTMainMenu.IsLevelOfTheWeek == false)
                    {
                        if (!GuideLink.IsTrialMode)
                           CTMain.CTMainMenu.SPCampaignMenu.CurrentSelection++;
                        else
                            CTMain.CTMainMenu.SPTrialMenu.CurrentSelection++;
                    }


                    // This applies when play continues straight into the next level. Progress is
                    // saved if no next level is available or storage is busy loading, saving or
                    // retrieving a level.
                    if (CTMain.GameState == GameState.Ingame && CTMainMenu.menuLastActive == 0 && CTMainMenu.IsLevelOfTheWeek == false
                        && LevelToLevelTransitions && LevelCurrent.Ruleset.Tracker_ElevatorDeparted)
                    {
                        if (!GuideLink.IsDemo)
                        {
                            if (!IsNextLevelAvailable()
                              || (StorageHandler.LoadInProcess || StorageHandler.SaveInProcess || StorageHandler.ReadyToRetrieveLevel)
                              )
                            {
                                StorageHandler.ScheduleSavePlayerProgress();
                            }
                        }
                        else
                        {
                            if (!IsNextLevelAvailable()
                              || (StorageHandler.LoadInProcess || StorageHandler.SaveInProcess || StorageHandler.ReadyToRetrieveLevel)
                              )
                                StorageHandler.ScheduleSavePlayerProgress();
                        }
                    }
                    // Returning here skips drawing the circle on the frame the sequence ends.
                    return;
                }
                // The circle is drawn at the screen centre. Its scale is clamped to zero during
                // the wait, so a negative size is never passed to Draw.
                CTMain.BeginSpriteBatch(SpriteSortMode.Immediate);
                CTMain.SpriteBatch.Draw(texLightCircle512, vecCenterScreen * CTMain.ScreenFraction, null, CTHUD.cWhite, 0, vec256, EndLevelCircleSize < 0 ? 0 : EndLevelCircleSize, SpriteEffects.None, 0);
                CTMain.SpriteBatch.End();
            }
            else
            {
                // Resetting the wait means the next end-of-level sequence starts its 0.5 s count
                // from zero.
                EndLevelWait = 0;
            }
        }
    }

    /// <summary>
    /// Checks whether the next campaign or trial level is unlocked by the current result,
    /// counting the rescue lost when aiming tools were used.
    /// </summary>
    /// <returns></returns>
    public bool IsNextLevelAvailable()
    {
        // Returns false when the level was quit from the menu, for the level of the week, and for
        // the last campaign or trial entry.
        bool bResult = false;
        if (QuitLevelFromMenu)
        {
            return bResult;
        }
        if (CTMainMenu.IsLevelOfTheWeek)
        {
            return bResult;
        }
        if (!GuideLink.IsTrialMode)
        {
            // The last campaign entry is LevelsPerStage * 6 - 1, which leaves no CurrentSelection
            // + 1 entry to unlock.
            if (CTMain.CTMainMenu.SPCampaignMenu.CurrentSelection == Campaign.Instance.LevelsPerStage * 6 - 1)
            {
                return bResult;
            }
            // Sums the best results of all levels, using the live result for the current one,
            // minus 1 when aiming tools were used. For example, bests [3, 2, 0], current index 2
            // and 4 saved with aiming tools give 3 + 2 + 3 = 8, which is compared against the cost
            // of index 3.
            int iSum = 0;
            for (int i = 0; i < CTMain.PlayerBestResults.Count; i++)
            {
                if (i != CTMain.CTMainMenu.SPCampaignMenu.CurrentSelection)
                    iSum += CTMain.PlayerBestResults[i];
                else
                    iSum += (LevelCurrent.Ruleset.Tracker_CrittersSaved - (UsedAimingTools ? 1 : 0));
            }
            if (iSum >= CTMainMenu.SPCampaignCostList[CTMain.CTMainMenu.SPCampaignMenu.CurrentSelection + 1])
            {
                bResult = true;
            }
            // A Special next entry also needs a positive result on each of the LevelsPerStage - 1
            // entries ending at the current one. The current level uses its live count without the
            // aiming-tools deduction. Any zero overrides the cost check.
            if (CTMain.CTMainMenu.SPCampaignMenu.MenuEntryList[CTMain.CTMainMenu.SPCampaignMenu.CurrentSelection + 1].Special)
            {
                for (int i = CTMain.CTMainMenu.SPCampaignMenu.CurrentSelection - Campaign.Instance.LevelsPerStage + 2; i <= CTMain.CTMainMenu.SPCampaignMenu.CurrentSelection; i++)
                {
                    if (i != CTMain.CTMainMenu.SPCampaignMenu.CurrentSelection)
                    {
                        if (CTMain.PlayerBestResults[i] <= 0)
                        {
                            bResult = false;
                            break;
                        }
                    }
                    else
                    {
                        if (LevelCurrent.Ruleset.Tracker_CrittersSaved <= 0)
                        {
                            bResult = false;
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            // Trial mode follows the same rules over the trial list. Each trial index is mapped
            // through SPTrialFetchList to its PlayerBestResults slot.
            if (CTMain.CTMainMenu.SPTrialMenu.CurrentSelection == Campaign.Instance.LevelsPerDemo - 1)
            {
                return bResult;
            }
            int iSum = 0;
            for (int i = 0; i < CTMainMenu.SPTrialFetchList.Count; i++)
            {
                if (i != CTMain.CTMainMenu.SPTrialMenu.CurrentSelection)
                    iSum += CTMain.PlayerBestResults[CTMainMenu.SPTrialFetchList[i]];
                else
                    iSum += (LevelCurrent.Ruleset.Tracker_CrittersSaved - (UsedAimingTools ? 1 : 0));
            }

            if (iSum >= CTMainMenu.SPTrialCostList[CTMain.CTMainMenu.SPTrialMenu.CurrentSelection + 1])
            {
                bResult = true;
            }
            // For a Special next trial entry, each index from 0 to TrialHandoffList.Count - 2 must
            // have a positive result, with the current one read live.
            if (CTMain.CTMainMenu.SPTrialMenu.MenuEntryList[CTMain.CTMainMenu.SPTrialMenu.CurrentSelection + 1].Special)
            {
                for (int i = 0; i < Campaign.Instance.TrialHandoffList.Count - 1; i++)
                {
                    if (CTMain.CTMainMenu.SPTrialMenu.CurrentSelection != i)
                    {
                        if (CTMain.PlayerBestResults[CTMainMenu.SPTrialFetchList[i]] <= 0)
                        {
                            bResult = false;
                            break;
                        }
                    }
                    else
                    {
                        if (LevelCurrent.Ruleset.Tracker_CrittersSaved <= 0)
                        {
                            bResult = false;
                            break;
                        }
                    }
                }
            }
        }
        return bResult;
    }

    //this fixes the jitter from SimpleBlur compared to textures DrawOnly
    public void RenderBloodDecals()
    {
        // The first call only builds the two screen-sized render textures, renders the blood
        // camera once and creates the composite material. Decals are drawn from the next call on,
        // until UpdateFirstBlood is set again.
        if (UpdateFirstBlood)
        {
            for (int i = 0; i < 2; i++)
            {
                texBloodDecals[i] = new RenderTexture(Screen.width, Screen.height, 16);
                texBloodDecals[i].Create();
                texBloodDecals[i].name = "Tex Quad Blood " + (i + 1).ToString();
            }
            ClearSprites.Instance.ManuallyClear();
            MainCamera.Instance.rtBlood.Camera.Render();

            matComposite = new Material(Shader.Find("XNA/Composite"));

            UpdateFirstBlood = false;
        }
        else
        {
            ClearSprites.Instance.ManuallyClear();
            DrawRoutine(true);
            // Runs from the highest index down and draws at most MainCamera.Instance.TotalSprites
            // decals. Only Blood decals are drawn. The colour combines Color through cWhiteA0 with
            // cOnlyAlpha scaled by the decal's Alpha.
            for (int b = Mathf.Min(DecalManager.Decals.Count - 1, MainCamera.Instance.TotalSprites - 1); b >= 0; b--)
            {
                if (DecalManager.Decals[b].DecalType == DecalType.Blood)
                    CTMain.SpriteBatch.Draw(DecalManager.Decals[b].Texture, DecalManager.Decals[b].Position, null, DecalManager.Decals[b].Color * CTHUD.cWhiteA0 + CTHUD.cOnlyAlpha * DecalManager.Decals[b].Alpha, DecalManager.Decals[b].Rotation, DecalManager.Decals[b].Origin, DecalManager.Decals[b].Scale, SpriteEffects.None, DecalManager.Decals[b].DrawOrder + DecalManager.Decals[b].DrawOrderModifier);
            }
            CTMain.SpriteBatch.End();

            MainCamera.Instance.rtBlood.Camera.Render();
            ClearSprites.Instance.ManuallyClear();
            // Only texBloodDecals[0] receives the camera result here.
            Graphics.Blit(MainCamera.Instance.rtBlood.Camera.targetTexture, texBloodDecals[0]);


            UpdateBloodFX = false;
        }
    }

    //returns texture2d masks of background textures
    Texture2D GetBackgroundMask()
    {
        // With no level loaded there is no mask. Any style other than Tropics or Swamp falls back
        // to the autumn mask.
        if (LevelCurrent == null)
            return null;

        if (LevelCurrent.LevelStyle == LevelStyle.Tropics)
            return CTIngame.texBGtropicalMask;
        else if (LevelCurrent.LevelStyle == LevelStyle.Swamp)
            return CTIngame.texBGswampMask;
        else
            return CTIngame.texBGautumnMask;
    }

    /// <summary>
    /// This uses the same style choice as GetBackgroundMask, with null when no level is loaded.
    /// </summary>
    Texture2D GetWaveDiffuse()
    {
        if (LevelCurrent == null)
            return null;

        if (LevelCurrent.LevelStyle == LevelStyle.Tropics)
            return texWaveDiffuseT;
        else if (LevelCurrent.LevelStyle == LevelStyle.Swamp)
            return texWaveDiffuseS;
        else
            return texWaveDiffuseA;
    }

    void CreateCustomCritterGibs()
    {
        // Regions are cut from row y = 448 of Debug texture 30. The sizes are 64x64 at x = 64 and
        // 32x32 at x = 128.
        texCritterPart01 = CTMain.GenerateTextureFromWholeAtomic(CTMain.GetTexture(LevelStyle.Debug, 30), new Rect(64, 448, 64, 64));
        texCritterPart02 = CTMain.GenerateTextureFromWholeAtomic(CTMain.GetTexture(LevelStyle.Debug, 30), new Rect(128, 448, 32, 32));
        // j runs from 30 to 32, filling slots 0 to 2 of each critter array. Each fill takes the
        // left half from x = 64, the right half from x = 128 (both 64x64) and a 32x32 gib from x =
        // 192.
        for (int j = 30; j < 33; j++)
        {
            CTMain.GenerateTextureFromWholeAtomic(ref Critter.texCritterHalfL[j - 30], CTMain.GetTexture(LevelStyle.Debug, j), new Rect(64, 448, 64, 64));
            CTMain.GenerateTextureFromWholeAtomic(ref Critter.texCritterHalfR[j - 30], CTMain.GetTexture(LevelStyle.Debug, j), new Rect(128, 448, 64, 64));
            CTMain.GenerateTextureFromWholeAtomic(ref Critter.texCritterGib[j - 30], CTMain.GetTexture(LevelStyle.Debug, j), new Rect(192, 448, 32, 32));
        }
    }

    void RenderBubblesBackground()
    {
        // Skips the camera render entirely when there are no bubbles, or the list is null.
        if (BubbleManager.Bubbles == null || BubbleManager.Bubbles.Count == 0)
            return;

        MainCamera.Instance.rtBubbles.Camera.Render();
    }

    internal void RenderComingUpNext()
    {
        // The transition renderer is hidden while the card is drawn, and re-enabled only after its
        // material gets the new texture.
        ClearSprites.Instance.ManuallyClear();
        CTMain.BeginSpriteBatch();
        Transition.Instance.TransitionRenderer.enabled = false;

        // Background
        CTMain.SpriteBatch.SetSpriteLayer(9, DrawPersistence.Once);
        // The background is centred on the screen plus Transition.vecInterLevelOffset, with origin
        // (1024, 1024), at draw order 650, below the text at 660.
        CTMain.SpriteBatch.Draw(CTMain.texInterlevelBackground,
            CTMain.SCREENAREA.center + Transition.vecInterLevelOffset,
            null,
            CTHUD.cWhite,
            0,
            new Vector2(1024, 1024),
            1f,
            SpriteEffects.None,
            650);

        // Level Name Text
        if (CTMain.ShowLevelNameTransition)
        {
            CTMain.SpriteBatch.SetTextLayer(9, DrawPersistence.Continuous);
            CTMain.SpriteBatch.DrawString(CTMain.Font48, string.Empty, Vector2.zero, CTHUD.cBlackA0, 0, Vector2.zero,
                1f, SpriteEffects.None, 660);
            // Each caption line is drawn twice: a white outline first, then the fill on top in
            // dark gray or maroon.
            CTMain.CTHUD.DrawOutline(CTMain.Font36, CTMain.strComingUpNext, CTMain.vecComingUpNext, CTHUD.cWhite, 2f);
            CTMain.SpriteBatch.DrawString(CTMain.Font36, CTMain.strComingUpNext, CTMain.vecComingUpNext, CTHUD.cDarkGray);

            for (int i = 0; i < CTMain.strLevelNameTransition.Length; i++)
            {
                CTMain.CTHUD.DrawOutline(CTMain.Font48, CTMain.strLevelNameTransition[i],
                    CTMain.vecLevelNameTransition[i], CTHUD.cWhite, 2f);
                CTMain.SpriteBatch.DrawString(CTMain.Font48, CTMain.strLevelNameTransition[i],
                    CTMain.vecLevelNameTransition[i], CTHUD.cMaroon);
            }
            CTMain.SpriteBatch.End();
            // Resets the text layer to 0 with Once persistence after the caption, so later text is
            // not drawn onto the card's layer.
            CTMain.SpriteBatch.SetTextLayer(0, DrawPersistence.Once);
        }

        // The card is rendered by the rtNextUp camera. Its texture becomes the transition
        // renderer's first material texture.
        MainCamera.Instance.rtNextUp.Camera.Render();
        Transition.Instance.TransitionRenderer.materials[0].mainTexture = MainCamera.Instance.rtNextUp.Texture;
        Transition.Instance.TransitionRenderer.enabled = true;
        ClearSprites.Instance.ManuallyClear();

    }

    //create elevator mask for background shading
    //do NOT go to sprite recycling here, as critter in elevator are still updated but NOT drawn to save time
    void RenderElevatorMask()
    {
        ClearSprites.Instance.ManuallyClear();
        CTMain.SpriteBatch.Begin();

        //critter shadows in elevator are not rendered, but the elevators itself are in the sortedsprites list,
        //so we cannot query the visible critter names

        foreach (LevelObject obj in LevelCurrent.ListAllObjects)
        {
            // Only objects whose Type is exactly Elevator get the mask, drawn with the object's
            // own position offset, rotation, scale and order.
            if (obj.Type == typeof(Elevator))
            {
                CTMain.SpriteBatch.Draw(texElevatorMask, obj.Position + obj.InitOffsetDir * obj.InitOffsetAmount, null, obj.Color, obj.Rotation, obj.Origin, obj.Scale, obj.SpriteEffects, obj.DrawOrder);
            }
        }
        CTMain.SpriteBatch.End();
        MainCamera.Instance.rtElevatorMask.Camera.Render();
        // The mask is published as a global shader texture under the name held in strMask.
        Shader.SetGlobalTexture(strMask, MainCamera.Instance.rtElevatorMask.Texture);
        ClearSprites.Instance.ManuallyClear();
    }

    //fires when an object is placed to selection
    void RenderSelectedObject()
    {
        //hack to disable messy camera renders kthx
        if (!Application.HasProLicense() || X.IsMobile)
        {
            // Without a Pro licence, or on mobile, nothing changes, including SelectionGlow's
            // enabled state.
            return;
        }
        if (lvlHighlightObject[0] == null)
        {
            SelectionGlow.Instance.enabled = false;
        }
        else
        {
            // The target is created lazily at screen size. DiscardContents drops the previous
            // frame's pixels before reuse.
            if (texHighlightedObj == null)
                texHighlightedObj = new RenderTexture(Screen.width, Screen.height, 0);
            texHighlightedObj.DiscardContents();

            SelectionGlow.Instance.enabled = true;
            tempObject = lvlHighlightObject[0];

            ClearSprites.Instance.ManuallyClear();
            CTMain.SpriteBatch.Begin();

            // An animated object draws only its current frame rectangle. Otherwise the whole
            // texture is used.
            if (tempObject.AnimationCurrent != null)
            {
                CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, tempObject.TextureID),
                    tempObject.ScreenPosition + tempObject.InitOffsetDir * tempObject.InitOffsetAmount,
                    tempObject.AnimationCurrent.animationFrame, tempObject.Color * tempObject.Alpha, tempObject.Rotation,
                    tempObject.Origin, tempObject.Scale, tempObject.SpriteEffects, tempObject.DrawOrder + tempObject.DrawOrderModifier);
            }
            else
            {
                CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, tempObject.TextureID),
                tempObject.ScreenPosition + tempObject.InitOffsetDir * tempObject.InitOffsetAmount, null, tempObject.Color * tempObject.Alpha, tempObject.Rotation,
                tempObject.Origin, tempObject.Scale, tempObject.SpriteEffects, tempObject.DrawOrder + tempObject.DrawOrderModifier);
            }
            CTMain.SpriteBatch.End();
            MainCamera.Instance.rtSelectBlur.Camera.Render();

            // Yellow marks a selected object. Orange marks one currently being dragged.
            if (lvlDragObject[0] == null)
            {
                SelectionGlow.Instance.GlowColor = CTHUD.cYellow;
            }

            else
            {
                SelectionGlow.Instance.GlowColor = CTHUD.cOrange;
            }

            SelectionGlow.Instance.RenderImage(MainCamera.Instance.rtSelectBlur.Texture, ref texHighlightedObj);

            // The glow result passes through pass 3 of GlowMaterial and is kept in texTemporary
            // for SelectionGlow.
            Graphics.Blit(texHighlightedObj, SelectionGlow.Instance.GlowMaterial, 3);
            SelectionGlow.Instance.texTemporary = texHighlightedObj;
            ClearSprites.Instance.ManuallyClear();
        }
    }


    void RenderSolidObjectMask()
    {
        // On desktop the mask is re-rendered on every call and the camera's target texture is
        // bound to the decal material.
        if (!X.IsMobile)
        {
            ClearSprites.Instance.ManuallyClear();
            DrawRoutine(true);
            MainCamera.Instance.MaskCamera.Render();

            //setting new pixels in shader
            SpriteBatch2.Instance.DecalMaterial.SetTexture(strMaskTex, MainCamera.Instance.MaskCamera.targetTexture);
        }
        else if (X.IsMobile && texNonProLSOMask == null)
        {
            ClearSprites.Instance.ManuallyClear();
            DrawRoutine(true);
            MainCamera.Instance.MaskCamera.Render();

            //setting new pixels in shader
            SpriteBatch2.Instance.DecalMaterial.SetTexture(strMaskTex, texNonProLSOMask);
        }
    }

    //renders heat blobs for distortion shader
    void RenderHeatBlobs()
    {
        ClearSprites.Instance.ManuallyClear();
        // The material is set before Begin so that every heat quad in this batch uses
        // HeatBlobMaterial.
        CTMain.SpriteBatch.SetMaterial(SpriteBatch2.Instance.HeatBlobMaterial);
        CTMain.SpriteBatch.Begin();


        // Each fire with HeatEnabled contributes one texHeat quad covering its HeatEffectRect. The
        // shared fire field holds the current entry.
        for (int i = FireManager.Fires.Count - 1; i >= 0; i--)
        {
            fire = FireManager.Fires[i];

            if (fire.HeatEnabled)
            {
                CTMain.SpriteBatch.Draw(texHeat,
                   fire.HeatEffectRect, CTHUD.cWhite);
            }
        }
        CTMain.SpriteBatch.End();
        MainCamera.Instance.rtHeatBlob.Camera.Render();
        // The blob render is exposed to all shaders as _HeatTex for the distortion pass.
        Shader.SetGlobalTexture("_HeatTex", MainCamera.Instance.rtHeatBlob.Texture);
        ClearSprites.Instance.ManuallyClear();
    }

    void SwapPingPongs()
    {
    }
}

/*
 * Prepares the current level for play by resetting per-level state in CTIngame and its managers,
 * then fitting LevelCurrent's objects to the screen and the chosen style. Activate runs as one
 * ordered pass over LevelCurrent.ListAllObjects: it clears leftovers, picks the level style from
 * menu selections, shifts objects on tall screens, and binds player targets and elevators. It then
 * counts critters, moves multiplayer bullseyes into the Ruleset, runs each object's
 * LegacyActivate, and builds particle, physics and light state. It finishes by sorting objects for
 * drawing. For levels flagged SpecialLevel, ActivateSpecialFeatures then applies per-name
 * overrides and refreshes the special-level backgrounds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Path = System.IO.Path;

public partial class CTIngame
{
	/// <summary>
	/// Static and run before play, since almost every step writes shared static state or
	/// LevelCurrent; later steps rely on earlier ones, such as targets being bound before
	/// collisions are updated.
	/// </summary>
	public static void Activate()
	{
		// All five end-of-level buttons are hidden by assigning this constant false.
		const bool factoryReset = false;
		CTMain.CTIngame.btnQuit.Visible = factoryReset;
		CTMain.CTIngame.btnRestart.Visible = factoryReset;
		CTMain.CTIngame.btnNext.Visible = factoryReset;
		CTMain.CTIngame.btnMenu.Visible = factoryReset;
		CTMain.CTIngame.btnInsufficient.Visible = factoryReset;


		// Objects start white here; colorable ones get their palette color later in this method.
		ListCritterAudio.Clear();

		foreach (var obj in LevelCurrent.ListAllObjects)
		{
			obj.Color = CTHUD.cWhite;
		}

		HasCheckedSpecialScores = false;

		IgnoreRecentMouseMovement = true;

		QuitLevelFromMenu = false;

		UpdateBloodFX = false;
		UpdateFirstBlood = true;

		// Walks backwards so RemoveAt never shifts an element that has not been visited yet.
		for (var i = JunkList.Count - 1; i >= 0; i--)
		{
			JunkList[i] = null;
			JunkList.RemoveAt(i);
		}


		// Style is only overridden while GameState is Ingame; otherwise the level keeps its stored
		// style.
		if (CTMain.GameState == GameState.Ingame)
		{
			if (LevelCurrent.RulesetType == RulesetType.Singleplayer && CTMainMenu.menuLastActive == 0 && !CTMainMenu.IsLevelOfTheWeek)
			{
				var levelsPerStage = GuideLink.IsTrialMode ? 2 : Campaign.Instance.LevelsPerStage;
				var campaignSelection = GuideLink.IsTrialMode ? CTMain.CTMainMenu.SPTrialMenu.CurrentSelection : CTMain.CTMainMenu.SPCampaignMenu.CurrentSelection;
				// Integer division maps a menu index to a stage, e.g. in trial mode with 2 levels
				// per stage, selection 3 gives stage 1, which is Desert. A stage above 5 matches
				// no case and leaves the style unchanged.
				var campaignStage = campaignSelection / levelsPerStage;
				switch (campaignStage)
				{
					case 0:
						LevelCurrent.LevelStyle = LevelStyle.Tropics; break;
					case 1:
						LevelCurrent.LevelStyle = LevelStyle.Desert; break;
					case 2:
						LevelCurrent.LevelStyle = LevelStyle.Swamp; break;
					case 3:
						LevelCurrent.LevelStyle = LevelStyle.Autumn; break;
					case 4:
						LevelCurrent.LevelStyle = LevelStyle.Snowy; break;
					case 5:
						LevelCurrent.LevelStyle = LevelStyle.Storm; break;
				}
			}
			else if (LevelCurrent.RulesetType == RulesetType.Singleplayer && CTMainMenu.menuLastActive == 1)
			{
				// In the special levels menu the selection index maps straight to a style with no
				// stage division.
				switch (CTMain.CTMainMenu.menuSpecialLevels.CurrentSelection)
				{
					case 0:
						LevelCurrent.LevelStyle = LevelStyle.Tropics; break;
					case 1:
						LevelCurrent.LevelStyle = LevelStyle.Desert; break;
					case 2:
						LevelCurrent.LevelStyle = LevelStyle.Swamp; break;
					case 3:
						LevelCurrent.LevelStyle = LevelStyle.Autumn; break;
					case 4:
						LevelCurrent.LevelStyle = LevelStyle.Snowy; break;
					case 5:
						LevelCurrent.LevelStyle = LevelStyle.Storm; break;
				}
			}
		}

		foreach (var item in LevelCurrent.ListAllObjects)
		{
			if (item.Type == typeof(LevelSolidObject))
			{
				// Solid objects rotate and draw around their texture's centre, so the texture for
				// the current style must be known, which is why this runs after the style switch.
				item.Origin = new Vector2(CTMain.GetTexture(LevelCurrent.LevelStyle, item.TextureID).width / 2f, CTMain.GetTexture(LevelCurrent.LevelStyle, item.TextureID).height / 2f);
			}
		}

		// Content is laid out for a 720-high screen; taller screens shift every object down by
		// half the extra height, e.g. 1080 gives (1080 - 720) / 2 = 180 before
		// CorrectScreenOffset, which receives the vector by reference and may change it.
		if (CTMain.SCREENAREA.height > 720 && CTMain.GameState == GameState.Ingame)
		{
			Vector2 vecMovement = new Vector2(0f, (CTMain.SCREENAREA.height - 720) / 2f);
			CTMain.CorrectScreenOffset(ref vecMovement);

			foreach (var item in LevelCurrent.ListAllObjects)
			{
				item.Position += vecMovement;

				if (item.Type == typeof(Target))
				{
					MonoBehaviour.print("+++++++ Target location = " + item.Position);
				}
			}
		}
		else
		{
			MonoBehaviour.print("++++++++++++++++++++++ NO FIX");
		}

		// Cleared first so that only targets whose UniqueID matches the stored MP IDs are bound;
		// posTargetPlayer keeps each match's bounding-rect centre.
		LevelCurrent.TargetPlayer1 = null;
		LevelCurrent.TargetPlayer2 = null;
		foreach (LevelObject item in LevelCurrent.ListAllObjects)
		{
			if (item.Type == typeof(Target))
			{
				if (LevelCurrent.MP_TargetPlayer1 == item.UniqueID)
				{
					LevelCurrent.TargetPlayer1 = (Target)item;
					posTargetPlayer[0] = new Vector2(LevelCurrent.TargetPlayer1.BoundingRect.center.x, LevelCurrent.TargetPlayer1.BoundingRect.center.y);
				}
				else if (LevelCurrent.MP_TargetPlayer2 == item.UniqueID)
				{
					LevelCurrent.TargetPlayer2 = (Target)item;
					posTargetPlayer[1] = new Vector2(LevelCurrent.TargetPlayer2.BoundingRect.center.x, LevelCurrent.TargetPlayer2.BoundingRect.center.y);
				}
			}
			else if (item.Type == typeof(Elevator))
			{
				// Any elevator overwrites Elevator1 unless it already holds the ID match, so without
				// a match it ends as the last elevator in the list. Elevator2 is only set on an ID match.
				if (LevelCurrent.Elevator1 == null || LevelCurrent.Elevator1.UniqueID != LevelCurrent.MP_Elevator1)
					LevelCurrent.Elevator1 = (Elevator)item;
				if (LevelCurrent.MP_Elevator1 == item.UniqueID)
				{
					LevelCurrent.Elevator1 = (Elevator)item;
				}
				else if (LevelCurrent.MP_Elevator2 == item.UniqueID)
				{
					LevelCurrent.Elevator2 = (Elevator)item;
				}
			}
		}

		// A level without a matching target still gets a 64x64 target for player 1 at screen
		// centre.
		if (LevelCurrent.TargetPlayer1 == null)
		{
			LevelCurrent.TargetPlayer1 = new Target(new Rect((CTMain.TITLESAFEAREA.center.x - 32f), (CTMain.TITLESAFEAREA.center.y - 32f), 64, 64), 6);
			LevelCurrent.TargetPlayer1.Position = vecCenterScreen;
		}

		// In multiplayer a missing player 2 target goes 128 right of centre, and if player 1 still
		// sits at centre it moves 128 left, leaving the two 256 apart.
		if (LevelCurrent.RulesetType == RulesetType.Multiplayer && LevelCurrent.TargetPlayer2 == null)
		{
			LevelCurrent.TargetPlayer2 = new Target(new Rect((CTMain.TITLESAFEAREA.center.x - 32f), (CTMain.TITLESAFEAREA.center.y - 32f), 64, 64), 6);
			LevelCurrent.TargetPlayer2.Position = vecCenterScreen + new Vector2(128, 0);
			if (LevelCurrent.TargetPlayer1.Position == vecCenterScreen)
			{
				LevelCurrent.TargetPlayer1.Position -= new Vector2(128, 0);
			}
		}

		// TargetPlayer[1] is only written when a second target exists, so in singleplayer it keeps
		// whatever it held before.
		TargetPlayer[0] = LevelCurrent.TargetPlayer1;
		if (LevelCurrent.TargetPlayer2 != null)
		{
			TargetPlayer[1] = LevelCurrent.TargetPlayer2;
		}

		// Collision data and the mouse collider are emptied before UpdateTargetCollisions
		// recomputes them for the newly bound targets.
		TargetCollisionList = null;
		MouseMovementTargetCollider.width = 0;
		MouseMovementTargetCollider.height = 0;

		CTMain.CTIngame.UpdateTargetCollisions();

		// The Ruleset must exist before the multiplayer block below fills its containers.
		if (LevelCurrent.Ruleset == null) LevelCurrent.Ruleset = new Ruleset(LevelCurrent.RulesetType);

		GhostLastTargetAngle = -999;
		GhostAllowedTime = 5;
		GhostCurrentTime = 0;
		GhostAllowedDotTime = 0.5f;
		GhostDotTime = 0;
		GhostDots = 8;
		GhostVisible = false;
		GhostAlpha = 1;
		GhostArrowAngle = 0;
		PhysObject.GhostObject = null;
		PhysObject.GhostAvailable = false;
		PhysObject.GhostVisible = false;
		PhysObject.GhostTimer = 0;
		PhysObject.GhostTimerStep = 0;

		OriginalCritterCount = 0;
		TotalSaveableCritters = 0;
		AutoLevelEndDelay = 0;
		TotalDeadCritters = 0;
		// Every critter adds to OriginalCritterCount; only disabled ones add to
		// TotalSaveableCritters.
		foreach (LevelObject item in LevelCurrent.ListAllObjects)
		{
			if (item.Type == typeof(Critter))
			{
				OriginalCritterCount += 1;
				if (!item.Enabled)
				{
					TotalSaveableCritters += 1;
				}
			}
		}

		// Bullseyes leave the level list and are split by Enabled: disabled ones go to
		// P1TargetsContainer, enabled ones to P2. TotalObjects is decremented with each removal to
		// stay in step with the list.
		if (LevelCurrent.RulesetType == RulesetType.Multiplayer)
		{
			//Lift all targets out of level, put them in Ruleset
			for (int i = LevelCurrent.ListAllObjects.Count - 1; i >= 0; i--)
			{
				if (LevelCurrent.ListAllObjects[i].Type == typeof(Bullseye))
				{
					if (!LevelCurrent.ListAllObjects[i].Enabled)
					{
						LevelCurrent.Ruleset.P1TargetsContainer.Add((Bullseye)LevelCurrent.ListAllObjects[i]);
					}
					else
					{
						LevelCurrent.Ruleset.P2TargetsContainer.Add((Bullseye)LevelCurrent.ListAllObjects[i]);
					}
					LevelCurrent.ListAllObjects.RemoveAt(i);
					LevelCurrent.TotalObjects -= 1;
				}
			}
			LevelCurrent.Ruleset.mp_FillContainers(LevelCurrent);

			//put two targets for each player inside level
			if (LevelCurrent.Ruleset.P1TargetsActive.Count > 0)
			{
				LevelCurrent.ListAllObjects.Add(LevelCurrent.Ruleset.P1TargetsActive[0]);
				LevelCurrent.Ruleset.P1TargetsActive.RemoveAt(0);
				if (LevelCurrent.Ruleset.P1TargetsActive.Count > 0)
				{
					LevelCurrent.ListAllObjects.Add(LevelCurrent.Ruleset.P1TargetsActive[0]);
					LevelCurrent.Ruleset.P1TargetsActive.RemoveAt(0);
				}
			}
			if (LevelCurrent.Ruleset.P2TargetsActive.Count > 0)
			{
				LevelCurrent.ListAllObjects.Add(LevelCurrent.Ruleset.P2TargetsActive[0]);
				LevelCurrent.Ruleset.P2TargetsActive.RemoveAt(0);
				if (LevelCurrent.Ruleset.P2TargetsActive.Count > 0)
				{
					LevelCurrent.ListAllObjects.Add(LevelCurrent.Ruleset.P2TargetsActive[0]);
					LevelCurrent.Ruleset.P2TargetsActive.RemoveAt(0);
				}
			}
		}

		// Target bounds shrink to 16x16 only after collisions and positions above have used the
		// full rect.
		LevelCurrent.TargetPlayer1.BoundingRect.width = 16;
		LevelCurrent.TargetPlayer1.BoundingRect.height = 16;
		if (LevelCurrent.TargetPlayer2 != null)
		{
			LevelCurrent.TargetPlayer2.BoundingRect.width = 16;
			LevelCurrent.TargetPlayer2.BoundingRect.height = 16;
		}
		List<LevelObject> buttonLights = new List<LevelObject>();
		// Each object runs LegacyActivate with the level; button lights are collected for glow
		// creation once the loop ends.
		for (int i = LevelCurrent.ListAllObjects.Count - 1; i >= 0; i--)
		{
			LevelCurrent.ListAllObjects[i].LegacyActivate(LevelCurrent);
			if (LevelCurrent.ListAllObjects[i].Type == typeof(ButtonLight))
			{
				buttonLights.Add(LevelCurrent.ListAllObjects[i]);
			}
		}

		foreach (LevelObject item in buttonLights)
		{
			// Each glow is parented to its button and set to a quarter alpha.
			LightGlow tempLight = new LightGlow(item.Position, 2, ColorList[item.ColorIndex], 1.5f, .6f, 1f);
			tempLight.Parent = item;
			tempLight.Alpha = 0.25f;
		}

		CTMain.ParticleManager.Activate(LevelCurrent);
		CTMain.ParticleManager.RefreshGlobalParticleList();

		CTMain.ParticleManager.ListOfSolidObjects = new List<LevelObject>();
		// Particles collide with solid objects except buttons, buzzsaws, bombs and bullseyes; the
		// count is cached alongside the list.
		for (int i = 0; i < LevelCurrent.ListAllObjects.Count; i++)
		{
			if (LevelCurrent.ListAllObjects[i].IsSolidObject && LevelCurrent.ListAllObjects[i].Type != typeof(Button)
					&& LevelCurrent.ListAllObjects[i].Type != typeof(Buzzsaw) && LevelCurrent.ListAllObjects[i].Type != typeof(Bomb)
					&& LevelCurrent.ListAllObjects[i].Type != typeof(Bullseye))
			{
				CTMain.ParticleManager.ListOfSolidObjects.Add(LevelCurrent.ListAllObjects[i]);
			}
		}
		CTMain.ParticleManager.CountOfSolidObjects = CTMain.ParticleManager.ListOfSolidObjects.Count;

		// A fresh Quadtree is created before SetupFluidPhysics runs.
		Quadtree = new Quadtree();
		CTMain.CTIngame.SetupFluidPhysics();

		ShakeLimit = 0;

		// Any BossBot present marks the level as a boss level.
		LevelCurrent.BossLevel = false;
		foreach (LevelObject item in LevelCurrent.ListAllObjects)
		{
			if (item.Type == typeof(BossBot))
			{
				LevelCurrent.BossLevel = true;
			}
		}
		texLight_Mask = null;

		EndLevelCircleSize = 0;
		EndLevelCheck = false;
		EndLevelWait = 0;

		deadCheck = 0;
		waitForDeadMessage = false;

		CTMain.CTIngame.msgEverythingDied.Visible = false;
		CTMain.CTIngame.msgEverythingDied.DisplayTime = 3f;

		msgFailureQuit.Visible = false;
		msgFailureRestart.Visible = false;

		// The int overload of Random.Range excludes its maximum, so each direction component is
		// -1, 0 or 1; a direction of (0, 0) is possible.
		InitOffset = -1;
		foreach (LevelObject item in LevelCurrent.ListAllObjects)
		{
			item.InitOffsetDir = new Vector2(Random.Range(-1, 2), Random.Range(-1, 2));
			item.InitOffsetAmount = 1024;
		}
		foreach (LevelObject item in LevelCurrent.ListAllObjects)
		{
			// Palette color replaces the white set at the start, only for colorable objects.
			if (item.Colorable)
				item.Color = ColorList[item.ColorIndex];
		}

		for (int i = LevelCurrent.ListAllObjects.Count - 1; i >= 0; i--)
		{
			if (LevelCurrent.ListAllObjects[i].Type == typeof(ButtonLight))
			{
				ButtonLightGlow tempLight = new ButtonLightGlow(LevelCurrent.ListAllObjects[i], 1);
				ButtonLightGlow tempLight2 = new ButtonLightGlow(LevelCurrent.ListAllObjects[i], -1);
			}
		}

		foreach (LevelObject item in LevelCurrent.ListAllObjects)
		{
			// A DrawOrderOverride of -1 means the object keeps its own DrawOrder.
			if (item.DrawOrderOverride != -1)
				item.DrawOrder = item.DrawOrderOverride;
		}

		// Out-of-bounds area is twice the screen size, centred on the title-safe centre; e.g. a
		// 1280x720 screen with centre (640, 360) gives a 2560x1440 rect at (-640, -360).
		LevelCurrent.rectOutOfBounds = new Rect(0, 0, (int)(CTMain.SCREENAREA.width * 2f), (int)(CTMain.SCREENAREA.height * 2f));
		LevelCurrent.rectOutOfBounds.x = (int)(CTMain.TITLESAFEAREA.center.x - LevelCurrent.rectOutOfBounds.width / 2f);
		LevelCurrent.rectOutOfBounds.y = (int)(CTMain.TITLESAFEAREA.center.y - LevelCurrent.rectOutOfBounds.height / 2f);

		// Bubbles, decals, fires and explosion effects from a previous run are dropped;
		// ExplosionManager is pointed at the new level.
		BubbleManager.Bubbles.Clear();
		DecalManager.Decals.Clear();
		DecalManager.TotalDecals = 0;
		FireManager.Fires.Clear();
		ExplosionManager.Explosions.Clear();
		ExplosionManager.Flashes.Clear();
		ExplosionManager.Splashes.Clear();
		ExplosionManager.LevelCurrent = LevelCurrent;

		fireTimer = 0;
		ShakeOffset = Vector2.zero;

		AudioManager.BloodGushersActive = 0;

		lvlDragObject[0] = null;
		lvlDragObject[1] = null;

		lvlHighlightObject[0] = null;
		lvlHighlightObject[1] = null;

		PowerupSlot1[0] = PowerupType.None;
		PowerupSlot1[1] = PowerupType.None;
		PowerupSlot2[0] = PowerupType.None;
		PowerupSlot2[1] = PowerupType.None;

		foreach (LevelObject item in LevelCurrent.ListAllObjects)
		{
			item.GenerateAnimFrames();
		}

		// Runs before the snowy lights, whose y positions subtract the offset between
		// vecBackgroundOrigin and vecBackgroundPos.
		PrepSpecialLevelBackgrounds();

		if (LevelCurrent.LevelStyle == LevelStyle.Snowy)
		{
			LightGlow lightTreeTop = new LightGlow(new Vector2(260, 579 - (vecBackgroundOrigin - vecBackgroundPos).y), 1f, new Color(216, 165, 121, 255), 1.2f, 0.5f, 1f);
			LightGlow lightTreeMid = new LightGlow(new Vector2(418, 601 - (vecBackgroundOrigin - vecBackgroundPos).y), 1.25f, new Color(216, 165, 121, 255), 1f, 0.5f, 1f);
			LightGlow lightTreeBot = new LightGlow(new Vector2(631, 712 - (vecBackgroundOrigin - vecBackgroundPos).y), 0.8f, new Color(216, 165, 121, 255), 1.2f, 0.5f, 1f);
			LightGlow lightLamp1 = new LightGlow(new Vector2(752, 510 - (vecBackgroundOrigin - vecBackgroundPos).y), 1.33f, new Color(216, 165, 121, 255), 1f, 0.5f, 1f);
			LightGlow lightLamp2 = new LightGlow(new Vector2(848, 498 - (vecBackgroundOrigin - vecBackgroundPos).y), 1.5f, new Color(216, 165, 121, 255), 1.2f, 0.5f, 1f);
			// With BloomFraction 4 each light's scale is raised by its own factor.
			if (CTMain.CTIngame.BloomFraction == 4)
			{
				lightTreeTop.Scale *= 2;
				lightTreeMid.Scale *= 1.67f;
				lightTreeBot.Scale *= 2.5f;
				lightLamp1.Scale *= 1.35f;
				lightLamp2.Scale *= 1.3f;
			}
			// All five lights start hidden.
			lightLamp2.Visible = lightLamp1.Visible = lightTreeBot.Visible = lightTreeMid.Visible = lightTreeTop.Visible = false;
			// Only in the Snowy style, the simulated mouse is reset to the screen centre scaled by
			// ScreenFraction and both aim lists are cleared.
			CTMain.CTIngame.deltaMouseVec.x = 0;
			CTMain.CTIngame.deltaMouseVec.y = 0;
			CTMain.CTIngame.simMouseVec.x = CTMain.SCREENAREA.center.x * CTMain.ScreenFraction;
			CTMain.CTIngame.simMouseVec.y = CTMain.SCREENAREA.center.y * CTMain.ScreenFraction;
			CTMain.CTIngame.TargetAimList[0].Clear();
			CTMain.CTIngame.TargetAimList[1].Clear();
		}

		// Objects are ordered by DrawOrder plus DrawOrderModifier; List.Sort is not stable, so
		// objects with equal keys may swap places.
		LevelCurrent.ListAllObjects.Sort((o1, o2) => (o1.DrawOrder + o1.DrawOrderModifier).CompareTo(o2.DrawOrder + o2.DrawOrderModifier));

		CTMain.CTIngame.wtfvec = TargetPlayer[0].Position;

		// Special features run after the sort, so objects they add, such as the boss, are placed
		// at the end of the list.
		if (LevelCurrent.SpecialLevel)
		{
			ActivateSpecialFeatures();
		}
	}

	/// <summary>
	/// Matches LevelCurrent.Name against known special levels and sets style, HUD positions and
	/// Ruleset timer or score flags; an unmatched name keeps only the default HUD positions and
	/// empty completion text.
	/// </summary>
	private static void ActivateSpecialFeatures()
	{
		// HUD text is centred by subtracting half the measured width of a sample string; "55"
		// sizes the score and "5:55" sizes the timer.
		LevelCurrent.Ruleset.Special_vecScore = new Vector2(CTMain.TITLESAFEAREA.center.x - CTMain.Font48.MeasureString("55").x / 2, CTMain.TITLESAFEAREA.y + 32);
		LevelCurrent.Ruleset.Special_vecTimer = new Vector2(CTMain.TITLESAFEAREA.center.x - CTMain.Font48.MeasureString("5:55").x / 2, CTMain.TITLESAFEAREA.y + 32);
		CTMain.CTIngame.msgSpecialComplete.Text = string.Empty;

		if (LevelCurrent.Name == "specialPigeons")
		{
			LevelCurrent.Ruleset.Special_ScoreEnable = true;
			LevelCurrent.LevelStyle = LevelStyle.Tropics;
		}

		if (LevelCurrent.Name == "specialArena")
		{
			LevelCurrent.LevelStyle = LevelStyle.Snowy;
			LevelCurrent.Ruleset.Special_TimerLongEnabled = true;
			LevelCurrent.Ruleset.Special_TimerPaused = false;
			LevelCurrent.Ruleset.Special_strSeconds = "00";
		}

		if (LevelCurrent.Name == "specialSaws")
		{
			LevelCurrent.Ruleset.Special_TimerShortEnabled = true;
			LevelCurrent.Ruleset.Special_TimerPaused = true;
			LevelCurrent.LevelStyle = LevelStyle.Desert;
		}

		if (LevelCurrent.Name == "specialMassacre")
		{
			LevelCurrent.LevelStyle = LevelStyle.Swamp;
			LevelCurrent.Ruleset.Special_ScoreEnable = true;
			LevelCurrent.Ruleset.Special_TimerShortEnabled = true;
			LevelCurrent.Ruleset.Special_TimerPaused = true;
			LevelCurrent.Ruleset.Special_TimerSeconds = 10;
			LevelCurrent.Ruleset.Special_strSeconds = "10";
			LevelCurrent.Ruleset.Special_strTenths = "00";
			// In this level the score moves below the timer by one line height plus 16, and the
			// timer is re-centred using the wider "10:00".
			LevelCurrent.Ruleset.Special_vecScore.y += CTMain.Font48.MeasureString("55").y + 16;
			LevelCurrent.Ruleset.Special_vecTimer = new Vector2(CTMain.TITLESAFEAREA.center.x - CTMain.Font48.MeasureString("10:00").x / 2, CTMain.TITLESAFEAREA.y + 32);
		}

		if (LevelCurrent.Name == "specialLaser")
		{
			LevelCurrent.LevelStyle = LevelStyle.Autumn;
			// Critters here float: gravity and velocity are zeroed and each gets a gravity glow
			// effect.
			foreach (LevelObject item in LevelCurrent.ListAllObjects)
			{
				if (item.Type == typeof(Critter))
				{
					Critter tempCrit = (Critter)item;
					tempCrit.Gravity = 0;
					tempCrit.Velocity = Vector2.zero;
					CTMain.ParticleManager.CreateFX_CritterGravityGlow(tempCrit);
				}
			}

			// Player 1's second powerup slot holds the laser, shown from the frame at x 128.
			PowerupSlot2[0] = PowerupType.Laser;
			PowerupSlot2Frame[0] = new Rect(128, 0, 128, 128);

			LevelCurrent.Ruleset.Special_TimerShortEnabled = true;
			LevelCurrent.Ruleset.Special_TimerPaused = true;
			LevelCurrent.Ruleset.Special_strTenths = "00";
			LevelCurrent.Ruleset.Special_ScoreEnable = true;
		}

		if (LevelCurrent.Name == "specialBoss")
		{
			LevelCurrent.LevelStyle = LevelStyle.Storm;
			// The boss is added here rather than loaded, placed at title-safe centre x and at
			// player 1's target y plus Ruleset.BossHeightBomb.
			BossBot tempBossBot = new BossBot(new Rect(0, 0, 256, 256), 48);
			tempBossBot.Position = new Vector2(CTMain.TITLESAFEAREA.center.x, TargetPlayer[0].Position.y + Ruleset.BossHeightBomb);
			tempBossBot.BossType = BossBotType.Timebombs;
			LevelCurrent.ListAllObjects.Add(tempBossBot);
			LevelCurrent.BossLevel = true;
			LevelCurrent.Ruleset.Special_ScoreEnable = true;
		}

		// Called again because the branches above may change LevelStyle after Activate already
		// prepared the backgrounds.
		PrepSpecialLevelBackgrounds();
	}
}

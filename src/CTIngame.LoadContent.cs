/*
 * Prepares the in-game state in one pass: it applies bloom settings, defines off-screen boundary
 * rectangles, loads the effect and HUD textures, fills a colour palette, and builds the HUD
 * messages. Most of the messages are then registered with CTHUD, and the pause box's inputs get
 * their buttons. The menu-style messages are placed by chaining their positions. Each one's y
 * comes from the one above it plus that message's measured text height. Their x is either centred
 * in the title-safe area or copied from a sibling. The order of steps matters: layout and
 * StoreDimensions run on the plain text, and the controller button prefixes are added only after
 * that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class CTIngame
{
	/// <summary>
	/// Reads CTMain.SCREENAREA, CTMain.TITLESAFEAREA, the CTMain fonts and the CTHUD colours, so
	/// these must hold their final values before this method is called.
	/// </summary>
	public void LoadContent()
	{
		LoadBloomSettings();
		// The four rectangles sit just outside the visible area. With a 1280-wide screen,
		// BoundLeft covers x -576..-64, and BoundRight starts at x 1344, 64 px past the right
		// edge. BoundDown starts 128 px below the bottom and spans x -64..1344. BoundUp covers y
		// -1024..0.
		BoundLeft = new Rect(-576f, 0f, 512f, 2048f);
		BoundRight = new Rect(CTMain.SCREENAREA.width + 64f, 0f, 512f, 2048f);
		BoundDown = new Rect(-64f, CTMain.SCREENAREA.height + 128f, CTMain.SCREENAREA.width + 128f, 1024f);
		BoundUp = new Rect(-1024f, -1024f, CTMain.SCREENAREA.width + 1024f, 1024f);
		// Only slots 0 and 1 get fresh lists, so TargetAimList must already be an array with at
		// least two elements, or these assignments throw.
		TargetAimList[0] = new List<Vector2>();
		TargetAimList[1] = new List<Vector2>();
		// Each texture field is loaded from a content path under Textures. A field name does not
		// always match its asset file name, so check the path string before swapping an asset.
		texWaveDiffuseT = Content.Load<Texture2D>("Textures/FX/waveDiffuseT");
		texWaveDiffuseS = Content.Load<Texture2D>("Textures/FX/waveDiffuseS");
		texWaveDiffuseA = Content.Load<Texture2D>("Textures/FX/waveDiffuseA");
		texWaveNormalHeight = Content.Load<Texture2D>("Textures/FX/waveNormal");
		texWaveNormalHeightTropics = Content.Load<Texture2D>("Textures/FX/waveNormalTropics");
		texWaterBump = Content.Load<Texture2D>("Textures/FX/waterNormal");
		texTargetShadow = Content.Load<Texture2D>("Textures/TargetShadow");
		texButtonSheathe = Content.Load<Texture2D>("Textures/tdDebug/buttonSheathe");
		texButtonLightOverlay = Content.Load<Texture2D>("Textures/tdDebug/buttonLightOverlay");
		texLightGlow = Content.Load<Texture2D>("Textures/FX/glow");
		texPowerupSlot = Content.Load<Texture2D>("Textures/powerupSlot");
		texPowerupBubble = Content.Load<Texture2D>("Textures/FX/powerUpBubble");
		texHateLogo = Content.Load<Texture2D>("Textures/tdDebug/hateLogo");
		texLightCircle256 = Content.Load<Texture2D>("Textures/Light/light_circle256");
		texLightCircle512 = Content.Load<Texture2D>("Textures/Light/light_circle512");
		texBomb = Content.Load<Texture2D>("Textures/tdDebug/bombBoss");
		texFXbubble = Content.Load<Texture2D>("Textures/FX/bubble");
		texFXbubbleEffect = Content.Load<Texture2D>("Textures/FX/bubbleEffect2");
		texFXstar = Content.Load<Texture2D>("Textures/FX/star");
		texBloodPart01 = Content.Load<Texture2D>("Textures/FX/bloodPart01");
		texBloodPart02 = Content.Load<Texture2D>("Textures/FX/bloodPart02");
		texBloodPart03 = Content.Load<Texture2D>("Textures/FX/bloodPart03");
		texBloodSpray01 = Content.Load<Texture2D>("Textures/FX/bloodSpray01");
		texBrokenPart01 = Content.Load<Texture2D>("Textures/FX/brokenPart02");
		texBrokenPart02 = Content.Load<Texture2D>("Textures/FX/brokenPart03");
		texBonePart01 = Content.Load<Texture2D>("Textures/FX/bonePart01");
		texOilPart01 = Content.Load<Texture2D>("Textures/FX/oilPart01");
		texSparkPart01 = Content.Load<Texture2D>("Textures/FX/sparkPart01");
		texFirePart01 = Content.Load<Texture2D>("Textures/FX/firePart01");
		// Puts the fire particle texture into slot 41 of the shared CTMain.texDebug array.
		// Anything that reads that slot draws this texture, and index 41 must be inside the
		// array's length.
		CTMain.texDebug[41] = texFirePart01;
		texSmokeBase = Content.Load<Texture2D>("Textures/FX/smokeBase");
		texSmokeGlowSm = Content.Load<Texture2D>("Textures/FX/smokeGlowSm");
		texSmokePartLg = Content.Load<Texture2D>("Textures/FX/smokePartLg02");
		texSmokePartSm = Content.Load<Texture2D>("Textures/FX/smokePartSm02");
		texSmokePart01a = Content.Load<Texture2D>("Textures/smokePart01a");
		texSmokePart01b = Content.Load<Texture2D>("Textures/smokePart01b");
		texWindPart01 = Content.Load<Texture2D>("Textures/FX/windPart01");
		texWindPart02 = Content.Load<Texture2D>("Textures/FX/windPart02");
		texCritterEye = Content.Load<Texture2D>("Textures/FX/eyeball");
		texFirefly01 = Content.Load<Texture2D>("Textures/FX/firefly");
		texRainPart01 = Content.Load<Texture2D>("Textures/FX/rain01");
		texMachinePart01 = Content.Load<Texture2D>("Textures/FX/machinePart01");
		texMachinePart02 = Content.Load<Texture2D>("Textures/FX/machinePart02");
		texGravityPart01 = Content.Load<Texture2D>("Textures/FX/gravityPart01");
		texPowerupPart01 = Content.Load<Texture2D>("Textures/FX/powerupPart01");
		texWaterPart01 = Content.Load<Texture2D>("Textures/FX/waterPart01");
		texBullseyePart01 = Content.Load<Texture2D>("Textures/FX/bullseyePart");
		texSnowPart01 = Content.Load<Texture2D>("Textures/FX/snowPart01");
		texLeafPart01 = Content.Load<Texture2D>("Textures/FX/leafPart01");
		texLeafPart02 = Content.Load<Texture2D>("Textures/FX/leafPart02");
		texCritterShockOverlay = Content.Load<Texture2D>("Textures/FX/critterShockOverlay");
		texBloodBackground = Content.Load<Texture2D>("Textures/FX/bloodBackground");
		texBloodSpatter01 = Content.Load<Texture2D>("Textures/FX/bloodSpatter01");
		texBloodSpatter02 = Content.Load<Texture2D>("Textures/FX/bloodSpatter02");
		texBloodSpatter03 = Content.Load<Texture2D>("Textures/FX/bloodSpatter03");
		texBloodSpatter04 = Content.Load<Texture2D>("Textures/FX/bloodSpatter04");
		texOilSpatter01 = Content.Load<Texture2D>("Textures/FX/oilSpatter01");
		texCharMark01 = Content.Load<Texture2D>("Textures/FX/charMark01");
		texWaterSpatter01 = Content.Load<Texture2D>("Textures/FX/waterSplat01");
		texWaterSpray01 = Content.Load<Texture2D>("Textures/FX/waterSpray01");
		texLaserImpact01 = Content.Load<Texture2D>("Textures/FX/laserImpact");
		texGravityImpact01 = Content.Load<Texture2D>("Textures/FX/gravityImpact");
		texColoredBlockPop = Content.Load<Texture2D>("Textures/FX/coloredBlockPop");
		texExplosionFlash = Content.Load<Texture2D>("Textures/FX/explosionFlash");
		texFire = Content.Load<Texture2D>("Textures/FX/firetest3");
		texHeat = Content.Load<Texture2D>("Textures/FX/heatDistortion02");
		texElectricity = Content.Load<Texture2D>("Textures/FX/electricity");
		texShockwave = Content.Load<Texture2D>("Textures/FX/shockwave");
		// Same pattern as slot 41: slot 43 of CTMain.texDebug now refers to the shockwave texture.
		CTMain.texDebug[43] = texShockwave;
		texShockwaveFX = Content.Load<Texture2D>("Textures/FX/shockwaveFX");
		texSplash01 = Content.Load<Texture2D>("Textures/FX/waterSplash01");
		texSplash01Normal = Content.Load<Texture2D>("Textures/FX/waterSplashNormal01");
		texBossShieldSpectrum = Content.Load<Texture2D>("Textures/FX/bossShieldSpectrum");
		texElevatorMask = Content.Load<Texture2D>("Textures/tdDebug/elevatorMask2");
		texTarget = Content.Load<Texture2D>("Textures/target");
		texTargetFillBar = Content.Load<Texture2D>("Textures/bbox");
		texTargetFillRed = Content.Load<Texture2D>("Textures/targetFillRed");
		texTargetArrow = Content.Load<Texture2D>("Textures/targetArrow");
		texTargetFillColor = Content.Load<Texture2D>("Textures/targetFillColor");
		texPreviewArrow = Content.Load<Texture2D>("Textures/HUD/previewArrow");
		texPreviewDot = Content.Load<Texture2D>("Textures/HUD/previewDot");
		texDebugVert = Content.Load<Texture2D>("Textures/debugVert");
		// Clearing first means a repeated call rebuilds the ten-entry palette instead of appending
		// to it. Code that picks a colour by index depends on this exact order. The entries built
		// with new Color set alpha to 1 directly.
		ColorList.Clear();
		ColorList.Add(Color.white + CTHUD.cOnlyAlpha);
		ColorList.Add(Color.red + CTHUD.cOnlyAlpha);
		ColorList.Add(new Color(1f, 0.5f, 0f, 1f));
		ColorList.Add(Color.yellow + CTHUD.cOnlyAlpha);
		ColorList.Add(new Color(0.5f, 1f, 0f, 1f));
		ColorList.Add(Color.blue + CTHUD.cOnlyAlpha);
		ColorList.Add(Color.magenta + CTHUD.cOnlyAlpha);
		ColorList.Add(new Color(1f, 0.5f, 0.5f, 1f));
		ColorList.Add(new Color(0.5f, 0.25f, 0f, 1f));
		ColorList.Add(new Color(0.25f, 0.25f, 0.25f, 1f));
		msgEndLevel = new Message("[AB] End the level", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		msgEndLevel.AddOutline(1f, CTHUD.cBlack);
		msgEverythingDied = new Message("Oh noes! Everything died.", CTMain.Font48, CTHUD.cWhite, 3f, HorizontalPosition.Center, VerticalPosition.Center);
		msgEverythingDied.AddOutline(2f, CTHUD.cBlack);
		// The prompt text depends on the platform. Consoles get a button tag and PC gets a mouse
		// instruction, but the font, colour and bottom-centre placement are the same.
		if (!CTMain.IsOnPC)
		{
			msgReadMessage = new Message("[AB] Read this message", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		}
		else
		{
			msgReadMessage = new Message("Double click to read this message", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		}
		msgReadMessage.AddOutline(1f, CTHUD.cBlack);
		// The pause box is fixed at 640 by 480. Its Input entries get their buttons at the end of
		// this method.
		mboxPause = new MessageBox("Excuse me, valued player! It has come to our attention that you have PAUSED the game, thereby allowing you to pursue a variety of sexy game and/or life choices:", CTMain.Font48, MessageBoxPrompt.Paused, 640, 480);
		msgResetLevel = new Message("Confirming admission of failure...", CTMain.Font36, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Center);
		msgResetLevel.AddOutline(2f, CTHUD.cBlack);
		// On PC these choice messages drop the leading action word. On other platforms, the
		// [AB]/[BB] tag is also added further down.
		msgFailureRestart = new Message(CTMain.IsOnPC ? "Because I'm a winner." : "Retry! Because I'm a winner.", CTMain.Font24, CTHUD.cWhite, 0f, Vector2.zero);
		msgFailureQuit = new Message(CTMain.IsOnPC ? "Because that's what quitters do." : "Quit! Because that's what quitters do.", CTMain.Font24, CTHUD.cWhite, 0f, Vector2.zero);
		msgVictoryNext = new Message(CTMain.IsOnPC ? "More things need maiming!" : "Next Level! Because more things needed maiming.", CTMain.Font24, CTHUD.cWhite, 0f, Vector2.zero);
		msgVictoryMenu = new Message(CTMain.IsOnPC ? "I have other things to do." : "Back to the Menu! Because I have other things to do.", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Center);
		msgVictoryIns = new Message(CTMain.IsOnPC ? "Not enough Critters to proceed :(" : "Back to the Menu! Not enough Critters to proceed :(", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Center);
		// Restart goes below msgEverythingDied, which the constructor centred. Example: with
		// msgEverythingDied at y 300, a 50 px Font48 line height and PC's 64 px gap, Restart lands
		// at 414. Quit is then placed at 414 plus Restart's height plus 16.
		msgFailureRestart.Position.y = msgEverythingDied.Position.y + msgEverythingDied.Font.MeasureString(msgEverythingDied.Text).y + (CTMain.IsOnPC ? 64f : 24f);
		msgFailureQuit.Position.y = msgFailureRestart.Position.y + msgFailureRestart.Font.MeasureString(msgFailureRestart.Text).y + 16f;
		// Quit is centred in the title-safe area and shifted 16 px left. With a centre of 640 and
		// a 400 px wide text, x = 640 - 200 - 16 = 424. Restart copies that x, so the two choices
		// share a left edge.
		msgFailureQuit.Position.x = CTMain.TITLESAFEAREA.center.x - msgFailureQuit.Font.MeasureString(msgFailureQuit.Text).x / 2f - 16f;
		msgFailureRestart.Position.x = msgFailureQuit.Position.x;
		// The victory choices are anchored to msgEverythingDied's position and height too, with
		// the same platform-dependent gap as the failure choices.
		msgVictoryNext.Position.y = msgEverythingDied.Position.y + msgEverythingDied.Font.MeasureString(msgEverythingDied.Text).y + (CTMain.IsOnPC ? 64f : 24f);
		msgVictoryMenu.Position.y = msgVictoryNext.Position.y + msgVictoryNext.Font.MeasureString(msgVictoryNext.Text).y + 16f;
		// Next takes its x from msgVictoryMenu, which is centred by its constructor, so Next lines
		// up with Menu's left edge, not its own centre.
		msgVictoryNext.Position.x = msgVictoryMenu.Position.x;
		// Ins shares Next's row, so the two occupy the same place on screen.
		msgVictoryIns.Position.y = msgVictoryNext.Position.y;
		// StoreDimensions is called only after a message's position and outline have been set.
		msgFailureQuit.AddOutline(1f, CTHUD.cBlack);
		msgFailureRestart.AddOutline(1f, CTHUD.cBlack);
		msgFailureQuit.StoreDimensions();
		msgFailureRestart.StoreDimensions();
		msgVictoryNext.AddOutline(1f, CTHUD.cBlack);
		msgVictoryNext.StoreDimensions();
		msgVictoryMenu.AddOutline(1f, CTHUD.cBlack);
		msgVictoryMenu.StoreDimensions();
		msgVictoryIns.AddOutline(1f, CTHUD.cBlack);
		msgVictoryIns.StoreDimensions();
		// The special-level screen repeats the failure layout. It is anchored to
		// msgSpecialComplete, with Quit centred minus 16 px and Retry copying Quit's x.
		msgSpecialComplete = new Message("Special level complete!", CTMain.Font48, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Center);
		msgSpecialRetry = new Message("I can do better! Let me at 'em!", CTMain.Font24, CTHUD.cWhite, 0f, Vector2.zero);
		msgSpecialQuit = new Message("I must quit, to avoid the dreaded onset of ennui.", CTMain.Font24, CTHUD.cWhite, 0f, Vector2.zero);
		msgSpecialRetry.Position.y = msgSpecialComplete.Position.y + msgSpecialComplete.Font.MeasureString(msgSpecialComplete.Text).y + (CTMain.IsOnPC ? 64f : 24f);
		msgSpecialQuit.Position.y = msgSpecialRetry.Position.y + msgSpecialRetry.Font.MeasureString(msgSpecialRetry.Text).y + 16f;
		msgSpecialQuit.Position.x = CTMain.TITLESAFEAREA.center.x - msgSpecialQuit.Font.MeasureString(msgSpecialQuit.Text).x / 2f - 16f;
		msgSpecialRetry.Position.x = msgSpecialQuit.Position.x;
		msgSpecialComplete.AddOutline(2f, CTHUD.cBlack);
		msgSpecialQuit.AddOutline(1f, CTHUD.cBlack);
		msgSpecialRetry.AddOutline(1f, CTHUD.cBlack);
		msgSpecialQuit.StoreDimensions();
		msgSpecialRetry.StoreDimensions();
		// The button tags are prepended after positioning and StoreDimensions. The centring and
		// the stored sizes therefore come from the text without the tag.
		if (!CTMain.IsOnPC)
		{
			msgFailureQuit.Text = "[BB] " + msgFailureQuit.Text;
			msgFailureRestart.Text = "[AB] " + msgFailureRestart.Text;
			msgSpecialRetry.Text = "[AB] " + msgSpecialRetry.Text;
			msgSpecialQuit.Text = "[BB] " + msgSpecialQuit.Text;
			msgVictoryNext.Text = "[AB] " + msgVictoryNext.Text;
			msgVictoryMenu.Text = "[BB] " + msgVictoryMenu.Text;
			msgVictoryIns.Text = "[BB] " + msgVictoryIns.Text;
		}
		// The three sensitivity messages are not constructed in this method, so they must already
		// be non-null when it runs. Here they only get outlines.
		msgSensitivity0.AddOutline(2f, CTHUD.cBlack);
		msgSensitivity1.AddOutline(2f, CTHUD.cBlack);
		msgSensitivity2.AddOutline(2f, CTHUD.cBlack);
		// Fifteen messages are registered with CTHUD, including the three sensitivity messages.
		// Registration happens after all text, positions and outlines are final.
		CTHUD.AddMessage(msgEndLevel);
		CTHUD.AddMessage(msgEverythingDied);
		CTHUD.AddMessage(msgReadMessage);
		CTHUD.AddMessage(msgResetLevel);
		CTHUD.AddMessage(msgFailureRestart);
		CTHUD.AddMessage(msgFailureQuit);
		CTHUD.AddMessage(msgSensitivity0);
		CTHUD.AddMessage(msgSensitivity1);
		CTHUD.AddMessage(msgSensitivity2);
		CTHUD.AddMessage(msgSpecialComplete);
		CTHUD.AddMessage(msgSpecialQuit);
		CTHUD.AddMessage(msgSpecialRetry);
		CTHUD.AddMessage(msgVictoryMenu);
		CTHUD.AddMessage(msgVictoryNext);
		CTHUD.AddMessage(msgVictoryIns);
		// Loops over the pause box's Input array, whatever its length, and calls AddButtons on
		// each entry.
		for (int i = 0; i < mboxPause.Input.Length; i++)
		{
			mboxPause.Input[i].AddButtons();
		}
		// The stored centre is the centre of the title-safe area, not the centre of the full
		// SCREENAREA.
		vecCenterScreen.x = CTMain.TITLESAFEAREA.center.x;
		vecCenterScreen.y = CTMain.TITLESAFEAREA.center.y;
	}
}

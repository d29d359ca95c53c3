/*
 * Runs a two-screen PC options menu: an options list with dropdowns, scroll bars and a Remap
 * button, and a key-remapping list with one button per action. The constructor builds both menus
 * and then places every widget from the laid-out menu entry positions, loading the current choices
 * from CTMain.PlayerOptions. Update and Draw dispatch to whichever menu is Active. The options
 * screen writes most changes to the player's settings as they happen and stores the display
 * choices only on exit. The remap screen's state is readingKeys, which is -1 when idle or the
 * index of the slot waiting for a key.
 */
using UnityEngine;

public class CTOptionsPC
{
	public MenuSystem menuOptions;

	public MenuSystem decoyMenu;

	/// <summary>
	/// One button per remappable action. Index j matches decoyMenu entry j and the slot read and
	/// written by PlayerOptions.GetKey(j) and SetKey(j, ...). The array is static, so every
	/// instance's constructor refills the same eight buttons.
	/// </summary>
	public static MenuButton[] cmdKeys = new MenuButton[8];

	public static PlayerStoredInfo oldPlayerInfo = new PlayerStoredInfo();

	/// <summary>
	/// Latched true the first time a display dropdown changes, so the restart notice is turned on
	/// once; nothing in this class resets it.
	/// </summary>
	internal bool DisplaySettingsChanged;

	public DropDownBox dropAspectRatio;

	/// <summary>
	/// Three resolution lists, one per aspect-ratio entry. dropAspectRatio.CurrentSelection picks
	/// the one that is shown, updated and saved.
	/// </summary>
	public DropDownBox[] dropResolution;

	public DropDownBox dropWindowed;

	public DropDownBox dropCustomCritters;

	public ScrollBar barMouse;

	public ScrollBar barSFX;

	public ScrollBar barMusic;

	public ScrollBar barVoice;

	public DropDownBox dropProfanity;

	public DropDownBox dropFlick;

	private MessageBox mboxDisplayChanged;

	private Message msgDisplayChanged;

	private MenuButton cmdRemap;

	private Message msgBack;

	private Message msgBack2;

	private float arrowL;

	private UnityEngine.Vector2[] vecProfanity;

	private UnityEngine.Vector2[] vecVibration;

	private UnityEngine.Vector2[] vecInvert;

	private UnityEngine.Vector2 vec2;

	private UnityEngine.Vector2 vecVolumeNumber;

	private UnityEngine.Vector2 vecRectPosition;

	private UnityEngine.Rect rectVolumeDraw;

	private string[] strProfanity;

	private string[] strVibration;

	private bool[] bProfanityEnabled;

	private string[] strInvert;

	/// <summary>
	/// Index of the key slot waiting for a key press, or -1 when none is. It switches
	/// UpdateRemapping between its capture path and its idle path.
	/// </summary>
	private int readingKeys;

	/// <summary>
	/// Binding of the waiting slot from before it was clicked. It restores the label on Escape and
	/// is handed to any other slot that ends up sharing the new key.
	/// </summary>
	private UnityEngine.KeyCode oldKey;

	private string test;

	/// <summary>
	/// Set when the music bar moves; this class never clears it.
	/// </summary>
	public static bool MusicVolumeUpdated = false;

	public CTOptionsPC()
	{
		this.dropAspectRatio = new DropDownBox(CTMain.Font18);
		this.dropResolution = new DropDownBox[3];
		this.dropWindowed = new DropDownBox(CTMain.Font18);
		this.dropCustomCritters = new DropDownBox(CTMain.Font18);
		this.dropProfanity = new DropDownBox(CTMain.Font18);
		this.dropFlick = new DropDownBox(CTMain.Font18);
		this.mboxDisplayChanged = new MessageBox("You must restart the game to finalize changes to the display setting. Yes, it\'s a pain in the ass. Sorry.", CTMain.Font36, MessageBoxPrompt.Okay, 640, 480);
		this.msgDisplayChanged = new Message("Restart the game to finalize display setting changes.", CTMain.Font18, CTHUD.cRed, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		this.cmdRemap = new MenuButton(CTMain.Font18, "Remap", CTHUD.cWhite);
		this.msgBack = new Message("[Es] Previous Menu  ", CTMain.Font24, CTHUD.cDarkGray, 0f, HorizontalPosition.Left, VerticalPosition.Bottom);
		this.msgBack2 = new Message("[Es] Previous Menu  ", CTMain.Font24, CTHUD.cDarkGray, 0f, HorizontalPosition.Left, VerticalPosition.Bottom);
		this.vecProfanity = new UnityEngine.Vector2[3];
		this.vecVibration = new UnityEngine.Vector2[2];
		this.vecInvert = new UnityEngine.Vector2[4];
		this.vec2 = new UnityEngine.Vector2(2f, 2f);
		this.vecVolumeNumber = new UnityEngine.Vector2(CTMain.TITLESAFEAREA.xMax - 64f, 0f);
		this.vecRectPosition = new UnityEngine.Vector2(-192f, 0f);
		this.rectVolumeDraw = new UnityEngine.Rect(0f, 0f, 128f, 64f);
		this.strProfanity = new string[3];
		this.strVibration = new string[2];
		this.bProfanityEnabled = new bool[3];
		this.strInvert = new string[4];
		this.readingKeys = -1;
		this.test = string.Empty;
		this.menuOptions = new MenuSystem(11);
		this.menuOptions.MenuEntryList.Add(new MenuEntry("Display Aspect Ratio"));
		this.menuOptions.MenuEntryList.Add(new MenuEntry("Display Resolution"));
		this.menuOptions.MenuEntryList.Add(new MenuEntry("Display Window"));
		this.menuOptions.MenuEntryList.Add(new MenuEntry("Use Custom Critter Art"));
		this.menuOptions.MenuEntryList.Add(new MenuEntry("Mouse Sensitivity"));
		this.menuOptions.MenuEntryList.Add(new MenuEntry("Sound FX Volume"));
		this.menuOptions.MenuEntryList.Add(new MenuEntry("Music Volume"));
		this.menuOptions.MenuEntryList.Add(new MenuEntry("Critter Volume"));
		this.menuOptions.MenuEntryList.Add(new MenuEntry("Profanity Level"));
		this.menuOptions.MenuEntryList.Add(new MenuEntry("Invert Flick Controls?"));
		this.menuOptions.MenuEntryList.Add(new MenuEntry("Controls"));
		this.menuOptions.SpriteFont = CTMain.Font24;
		this.menuOptions.OffsetX = CTMain.TITLESAFEAREA.x + 32f;
		this.menuOptions.TextSpacing = -2f;
		// Entry positions are computed, fitted between the safe-area top plus 128 and the bottom
		// minus 48, then computed again. The rest of the constructor reads these positions to
		// place widgets, so the menu must be laid out first.
		this.menuOptions.UpdateEntryPositions();
		this.menuOptions.FitToVerticalArea(CTMain.TITLESAFEAREA.y + 128f, CTMain.TITLESAFEAREA.yMax - 48f, false);
		this.menuOptions.UpdateEntryPositions();
		this.menuOptions.StaticList = true;
		this.decoyMenu = new MenuSystem(8);
		this.decoyMenu.Active = false;
		this.decoyMenu.SpriteFont = CTMain.Font24;
		this.decoyMenu.MenuEntryList.Add(new MenuEntry("Move Left"));
		this.decoyMenu.MenuEntryList.Add(new MenuEntry("Move Right"));
		this.decoyMenu.MenuEntryList.Add(new MenuEntry("Hold/Drag Objects"));
		this.decoyMenu.MenuEntryList.Add(new MenuEntry("Precision Aiming"));
		this.decoyMenu.MenuEntryList.Add(new MenuEntry("View Preview of Flick"));
		this.decoyMenu.MenuEntryList.Add(new MenuEntry("View Ghost of Last Flick"));
		this.decoyMenu.MenuEntryList.Add(new MenuEntry("Manually End Level"));
		this.decoyMenu.MenuEntryList.Add(new MenuEntry("Manually Restart Level"));
		this.decoyMenu.OffsetX = CTMain.TITLESAFEAREA.x + 32f;
		MenuSystem remapMenu = this.decoyMenu;
		// The remap list's text height comes from the measured height of "Ig" before the list is
		// fitted into its area.
		Vector2 vector = this.decoyMenu.SpriteFont.MeasureString("Ig");
		remapMenu.TextHeight = vector.y;
		this.decoyMenu.TextSpacing = 24f;
		this.decoyMenu.FitToVerticalArea(CTMain.TITLESAFEAREA.y + 64f, CTMain.TITLESAFEAREA.yMax, false);
		this.decoyMenu.UpdateEntryPositions();
		this.decoyMenu.StaticList = true;
		// Left bound of a label column that ends 64 px in from the safe area's right edge; the
		// labels below are centered in it. With xMax 1200 and "Low Sodium." 200 wide, arrowL is
		// 904 and the center is 904 + (1136 - 904) / 2 = 1020, so a 100-wide label starts at 970.
		this.arrowL = CTMain.TITLESAFEAREA.xMax - 96f - CTMain.Font36.MeasureString("Low Sodium.").x;
		this.vecProfanity[0].y = (this.vecProfanity[1].y = (this.vecProfanity[2].y = this.menuOptions.MenuEntryList[3].Position.y));
		this.vecProfanity[0].x = this.arrowL + (CTMain.TITLESAFEAREA.xMax - 64f - this.arrowL) / 2f - CTMain.Font36.MeasureString("No MSG.").x / 2f;
		this.vecProfanity[1].x = this.arrowL + (CTMain.TITLESAFEAREA.xMax - 64f - this.arrowL) / 2f - CTMain.Font36.MeasureString("Low Sodium.").x / 2f;
		this.vecProfanity[2].x = this.arrowL + (CTMain.TITLESAFEAREA.xMax - 64f - this.arrowL) / 2f - CTMain.Font36.MeasureString("Salty.").x / 2f;
		this.strInvert[0] = "Off";
		this.strInvert[1] = "Player 1 Only";
		this.strInvert[2] = "Player 2 Only";
		this.strInvert[3] = "Both Players";
		this.vecInvert[0].y = (this.vecInvert[1].y = (this.vecInvert[2].y = (this.vecInvert[3].y = this.menuOptions.MenuEntryList[4].Position.y)));
		this.vecInvert[0].x = this.arrowL + (CTMain.TITLESAFEAREA.xMax - 64f - this.arrowL) / 2f - CTMain.Font36.MeasureString("Off").x / 2f;
		this.vecInvert[1].x = this.arrowL + (CTMain.TITLESAFEAREA.xMax - 64f - this.arrowL) / 2f - CTMain.Font36.MeasureString("Player 1 Only").x / 2f;
		this.vecInvert[2].x = this.arrowL + (CTMain.TITLESAFEAREA.xMax - 64f - this.arrowL) / 2f - CTMain.Font36.MeasureString("Player 2 Only").x / 2f;
		this.vecInvert[3].x = this.arrowL + (CTMain.TITLESAFEAREA.xMax - 64f - this.arrowL) / 2f - CTMain.Font36.MeasureString("Both Players").x / 2f;
		this.vecVibration[0].y = (this.vecVibration[1].y = this.menuOptions.MenuEntryList[5].Position.y);
		this.vecVibration[1].x = this.arrowL + (CTMain.TITLESAFEAREA.xMax - 64f - this.arrowL) / 2f - CTMain.Font36.MeasureString("On").x / 2f;
		this.vecVibration[0].x = this.arrowL + (CTMain.TITLESAFEAREA.xMax - 64f - this.arrowL) / 2f - CTMain.Font36.MeasureString("Off").x / 2f;
		this.msgBack.MakeClickable(CTHUD.cPink);
		this.msgBack2.MakeClickable(CTHUD.cPink);
		CTHUD.AddMessage(this.msgBack);
		this.msgDisplayChanged.Position.y = this.msgDisplayChanged.Position.y - 48f;
		this.msgDisplayChanged.AddOutline(1f, CTHUD.cBlack);
		CTHUD.AddMessage(this.msgDisplayChanged);
		this.strProfanity[0] = "No MSG.";
		this.strProfanity[1] = "Low Sodium.";
		this.strProfanity[2] = "Salty.";
		this.strVibration[0] = "Off";
		this.strVibration[1] = "On";
		this.dropAspectRatio.AddEntry("4:3 Normal");
		this.dropAspectRatio.AddEntry("16:9 Widescreen");
		this.dropAspectRatio.AddEntry("16:10 Widescreen");
		this.dropAspectRatio.SetWidthToLongestEntry(48);
		this.dropAspectRatio.Position = new Vector2(0f, this.menuOptions.MenuEntryList[0].Position.y);
		this.dropResolution[0] = new DropDownBox(CTMain.Font18);
		this.dropResolution[0].AddEntry("640 x 480");
		this.dropResolution[0].AddEntry("800 x 600");
		this.dropResolution[0].AddEntry("1024 x 768");
		this.dropResolution[0].AddEntry("1152 x 864");
		this.dropResolution[0].AddEntry("1280 x 960 (Native)");
		this.dropResolution[0].AddEntry("1600 x 1200");
		this.dropResolution[1] = new DropDownBox(CTMain.Font18);
		this.dropResolution[1].AddEntry("640 x 360");
		this.dropResolution[1].AddEntry("960 x 540");
		this.dropResolution[1].AddEntry("1024 x 576");
		this.dropResolution[1].AddEntry("1280 x 720 (Native)");
		this.dropResolution[1].AddEntry("1600 x 900");
		this.dropResolution[1].AddEntry("1920 x 1080");
		this.dropResolution[2] = new DropDownBox(CTMain.Font18);
		this.dropResolution[2].AddEntry("768 x 480");
		this.dropResolution[2].AddEntry("1024 x 640");
		this.dropResolution[2].AddEntry("1280 x 800 (Native)");
		this.dropResolution[2].AddEntry("1440 x 900");
		this.dropResolution[2].AddEntry("1680 x 1050");
		this.dropResolution[2].AddEntry("1920 x 1200");
		for (int i = 0; i < 3; i++)
		{
			this.dropResolution[i].SetWidthToLongestEntry(48);
			this.dropResolution[i].Position = new Vector2(0f, this.menuOptions.MenuEntryList[1].Position.y);
		}
		this.dropWindowed.AddEntry("Full Screen");
		this.dropWindowed.AddEntry("Windowed");
		this.dropWindowed.SetWidthToLongestEntry(64);
		this.dropWindowed.Position = new Vector2(0f, this.menuOptions.MenuEntryList[2].Position.y);
		this.dropCustomCritters.AddEntry("Enabled");
		this.dropCustomCritters.AddEntry("Disabled");
		this.dropCustomCritters.Position = new Vector2(0f, this.menuOptions.MenuEntryList[3].Position.y);
		this.dropCustomCritters.SetWidthToLongestEntry(48);
		// Every display dropdown takes the width of the 4:3 resolution list. They then share one x
		// that right-aligns them 32 px inside the safe area: with xMax 1200 and width 300, that x
		// is 868.
		this.dropAspectRatio.Width = (this.dropResolution[2].Width = (this.dropResolution[1].Width = (this.dropWindowed.Width = (this.dropCustomCritters.Width = this.dropResolution[0].Width))));
		this.dropAspectRatio.Position.x = CTMain.TITLESAFEAREA.xMax - (float)this.dropAspectRatio.Width - 32f;
		this.dropResolution[0].Position.x = (this.dropResolution[1].Position.x = (this.dropResolution[2].Position.x = (this.dropWindowed.Position.x = (this.dropCustomCritters.Position.x = this.dropAspectRatio.Position.x))));
		this.dropProfanity.AddEntry("No MSG (Nobody will be offended)");
		this.dropProfanity.AddEntry("Low Sodium (God might get offended)");
		this.dropProfanity.AddEntry("Salty (Your parents will be offended)");
		this.dropProfanity.SetWidthToLongestEntry(48);
		// The profanity box is sized to its own longer entries and right-aligned the same way. It
		// is centered vertically on its row: entry y, plus half a measured text height, minus half
		// the box height.
		this.dropProfanity.Position = new Vector2(CTMain.TITLESAFEAREA.xMax - (float)this.dropProfanity.Width - 32f, this.menuOptions.MenuEntryList[8].Position.y + this.menuOptions.SpriteFont.MeasureString(this.menuOptions.MenuEntryList[7].Text).y / 2f - (float)this.dropProfanity.Height / 2f);
		this.dropFlick.AddEntry("No (Default)");
		this.dropFlick.AddEntry("Yes");
		this.dropFlick.Width = this.dropAspectRatio.Width;
		this.dropFlick.Position.x = this.dropAspectRatio.Position.x;
		this.dropFlick.Position.y = this.menuOptions.MenuEntryList[9].Position.y + this.menuOptions.SpriteFont.MeasureString(this.menuOptions.MenuEntryList[8].Text).y / 2f - (float)this.dropProfanity.Height / 2f;
		// The Remap button sits on the last options row, with its right edge flush with the flick
		// dropdown's right edge.
		this.cmdRemap.Position.y = this.menuOptions.MenuEntryList[this.menuOptions.MenuEntryList.Count - 1].Position.y;
		this.cmdRemap.Position.x = this.dropFlick.Position.x + (float)this.dropFlick.Width - (float)this.cmdRemap.Width;
		// Each key button is right-aligned 64 px inside the safe area, centered vertically on its
		// remap entry, and labelled with the KeyCode name of its current binding. IsSticky
		// together with UnstickManually keeps a clicked button pressed until UpdateRemapping calls
		// Unstick after a key is captured.
		for (int j = 0; j < CTOptionsPC.cmdKeys.Length; j++)
		{
			CTOptionsPC.cmdKeys[j] = new MenuButton(CTMain.Font18, string.Empty, CTHUD.cWhite);
			CTOptionsPC.cmdKeys[j].Position.x = CTMain.TITLESAFEAREA.xMax - (float)CTOptionsPC.cmdKeys[j].Width - 64f;
			CTOptionsPC.cmdKeys[j].Position.y = this.decoyMenu.MenuEntryList[j].Position.y + this.decoyMenu.SpriteFont.MeasureString(this.decoyMenu.MenuEntryList[j].Text).y / 2f - (float)CTOptionsPC.cmdKeys[j].Height / 2f;
			CTOptionsPC.cmdKeys[j].Visible = true;
			CTOptionsPC.cmdKeys[j].IsSticky = (CTOptionsPC.cmdKeys[j].UnstickManually = true);
			CTOptionsPC.cmdKeys[j].Text = CTMain.PlayerOptions.GetKey(j).ToString();
		}
		this.msgBack2.Position.y = this.msgBack2.Position.y + 64f;
		// Resolution.x is the aspect index and Resolution.y the index into that aspect's list. x
		// must therefore be 0 to 2, or the next line indexes past dropResolution. Only the list
		// for the saved aspect gets the saved y.
		this.dropAspectRatio.CurrentSelection = CTMain.PlayerOptions.Resolution.x;
		this.dropResolution[this.dropAspectRatio.CurrentSelection].CurrentSelection = CTMain.PlayerOptions.Resolution.y;
		// Entry 0 is "Enabled", so true maps to 0 and false to 1.
		this.dropCustomCritters.CurrentSelection = ((!CTMain.PlayerOptions.CustomCritters) ? 1 : 0);
		if (CTMain.PlayerOptions.FullScreen)
		{
			this.dropWindowed.CurrentSelection = 0;
		}
		else
		{
			this.dropWindowed.CurrentSelection = 1;
		}
		// Each bar sits inside the dropdown column, inset 4 px, 8 px narrower and shorter, and
		// centered on its entry's text. With the aspect box at x 868 and 300 by 40, the rect is x
		// 872 and 292 by 32. The mouse bar is built with 8 where the three volume bars use 10.
		this.barMouse = new ScrollBar(ScrollBarType.Horizontal, 0, 8, 1, new Rect((float)((int)this.dropAspectRatio.Position.x + 4), (float)((int)(this.menuOptions.MenuEntryList[4].Position.y + this.menuOptions.SpriteFont.MeasureString(this.menuOptions.MenuEntryList[4].Text).y / 2f - ((float)this.dropAspectRatio.Height - 8f) / 2f)), (float)(this.dropAspectRatio.Width - 8), (float)(this.dropAspectRatio.Height - 8)));
		this.barSFX = new ScrollBar(ScrollBarType.Horizontal, 0, 10, 1, new Rect((float)((int)this.dropAspectRatio.Position.x + 4), (float)((int)(this.menuOptions.MenuEntryList[5].Position.y + this.menuOptions.SpriteFont.MeasureString(this.menuOptions.MenuEntryList[5].Text).y / 2f - ((float)this.dropAspectRatio.Height - 8f) / 2f)), (float)(this.dropAspectRatio.Width - 8), (float)(this.dropAspectRatio.Height - 8)));
		this.barMusic = new ScrollBar(ScrollBarType.Horizontal, 0, 10, 1, new Rect((float)((int)this.dropAspectRatio.Position.x + 4), (float)((int)(this.menuOptions.MenuEntryList[6].Position.y + this.menuOptions.SpriteFont.MeasureString(this.menuOptions.MenuEntryList[6].Text).y / 2f - ((float)this.dropAspectRatio.Height - 8f) / 2f)), (float)(this.dropAspectRatio.Width - 8), (float)(this.dropAspectRatio.Height - 8)));
		this.barVoice = new ScrollBar(ScrollBarType.Horizontal, 0, 10, 1, new Rect((float)((int)this.dropAspectRatio.Position.x + 4), (float)((int)(this.menuOptions.MenuEntryList[7].Position.y + this.menuOptions.SpriteFont.MeasureString(this.menuOptions.MenuEntryList[7].Text).y / 2f - ((float)this.dropAspectRatio.Height - 8f) / 2f)), (float)(this.dropAspectRatio.Width - 8), (float)(this.dropAspectRatio.Height - 8)));
	}

	/// <summary>
	/// Key capture through GUIWrapper is switched off at the start of every frame and back on only
	/// while the remap list is active, so key presses are read only on that screen.
	/// </summary>
	public void Update()
	{
		GUIWrapper.bGetKeyPresses = false;
		GUIWrapper.Instance.enabled = false;
		if (this.menuOptions.Active)
		{
			this.UpdateOptions();
		}
		if (this.decoyMenu.Active)
		{
			GUIWrapper.Instance.enabled = true;
			GUIWrapper.bGetKeyPresses = true;
			this.UpdateRemapping();
		}
	}

	/// <summary>
	/// Applies most widget changes to the player's settings on the frame they happen, but holds the
	/// display choices until the screen is left.
	/// </summary>
	private void UpdateOptions()
	{
		if (!this.msgBack.Visible)
		{
			this.msgBack.Visible = true;
		}
		if (this.msgBack2.Visible)
		{
			this.msgBack2.Visible = false;
		}
		this.cmdRemap.Visible = true;
		if (this.menuOptions.Transitioning)
		{
			this.menuOptions.Update();
		}
		// Only the resolution list that matches the current aspect is visible.
		for (int i = 0; i < 3; i++)
		{
			this.dropResolution[i].Visible = false;
			if (i == this.dropAspectRatio.CurrentSelection)
			{
				this.dropResolution[i].Visible = true;
			}
		}
		// While any dropdown is open, the Remap button and the scroll bars are not updated, so
		// only the dropdowns take input.
		if (DropDownBox.OpenBox == null)
		{
			this.cmdRemap.Update();
		}
		// Widgets update in row order from the bottom of the screen to the top: flick, profanity,
		// the four bars, custom art, window, resolution, then aspect.
		this.dropFlick.Update();
		this.dropProfanity.Update();
		if (DropDownBox.OpenBox == null)
		{
			this.barVoice.Update();
			this.barMusic.Update();
			this.barSFX.Update();
			this.barMouse.Update();
		}
		this.dropCustomCritters.Update();
		this.dropWindowed.Update();
		// The resolution list is picked before the aspect box updates, so a new aspect reaches its
		// list on the next frame.
		this.dropResolution[this.dropAspectRatio.CurrentSelection].Update();
		this.dropAspectRatio.Update();
		// Display changes are only flagged here; the selections are written to PlayerOptions when
		// the screen is left.
		if (this.dropResolution[this.dropAspectRatio.CurrentSelection].ValueChanged || this.dropAspectRatio.ValueChanged || this.dropWindowed.ValueChanged)
		{
			if (!this.DisplaySettingsChanged)
			{
				this.msgDisplayChanged.Visible = true;
				this.DisplaySettingsChanged = true;
			}
		}
		if (this.dropCustomCritters.ValueChanged)
		{
			// Selection 0 ("Enabled") stores true, and any other selection stores false.
			CTMain.PlayerOptions.CustomCritters = ((this.dropCustomCritters.CurrentSelection != 0) ? false : true);
		}
		if (this.barMouse.ValueChanged)
		{
			CTMain.PlayerOptions.MouseSensitivity = this.barMouse.CurrentValue;
		}
		if (this.barSFX.ValueChanged)
		{
			CTMain.PlayerInfo.VolumeSoundFX = this.barSFX.CurrentValue;
		}
		if (this.barMusic.ValueChanged)
		{
			CTMain.PlayerInfo.VolumeMusic = this.barMusic.CurrentValue;
			CTOptionsPC.MusicVolumeUpdated = true;
		}
		if (this.barVoice.ValueChanged)
		{
			CTMain.PlayerInfo.VolumeVoice = this.barVoice.CurrentValue;
		}
		if (this.dropProfanity.ValueChanged)
		{
			// Profanity is stored as the selection index, 0 to 2, and the audio manager is then
			// told to reapply it.
			CTMain.PlayerInfo.Profanity = this.dropProfanity.CurrentSelection;
			CTMain.Audio.UpdateProfanitySettings();
		}
		if (this.dropFlick.ValueChanged)
		{
			CTMain.PlayerInfo.Invert = this.dropFlick.CurrentSelection;
		}
		// On leaving by click or Escape, the window and resolution choices are stored, and then
		// the options and progress saves are scheduled.
		if (this.msgBack.WasClicked || Input.GetKeyDown(KeyCode.Escape))
		{
			if (this.dropWindowed.CurrentSelection == 0)
			{
				CTMain.PlayerOptions.FullScreen = true;
			}
			else
			{
				CTMain.PlayerOptions.FullScreen = false;
			}
			// Stored as aspect index and list index. 16:9 with "1280 x 720 (Native)" selected
			// gives Point(1, 3).
			CTMain.PlayerOptions.Resolution = new Point(this.dropAspectRatio.CurrentSelection, this.dropResolution[this.dropAspectRatio.CurrentSelection].CurrentSelection);
			StorageHandler.ScheduleSavePlayerOptions();
			// Blocks until the options save reports done, so the progress save is scheduled only
			// after it.
			while (StorageHandler.SaveInProcess)
			{
			}
			StorageHandler.ScheduleSavePlayerProgress();
			CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
			CTMain.CTMainMenu.MainMenu.ResetPosition();
			this.menuOptions.ResetPosition();
			InputManager.StoreInputStates();
			// The custom art setting is applied only on leaving, although the stored flag changes
			// as soon as the dropdown does.
			CTMain.Instance.SetCustomCritterArt(CTMain.PlayerOptions.CustomCritters);
			CTMain.StartMenuTransition(ref this.menuOptions, ref CTMain.CTMainMenu.MainMenu, GameState.MainMenu);
		}
		if (this.cmdRemap.WasClicked)
		{
			// The click is consumed before switching to the remap list.
			this.cmdRemap.ResetWasClicked();
			CTMain.StartMenuTransition(ref this.menuOptions, ref this.decoyMenu);
		}
	}

	/// <summary>
	/// True for the seven mouse button codes Mouse0 to Mouse6. The capture path ignores these, so a
	/// mouse click never becomes a binding.
	/// </summary>
	private bool IsAMouseKey(KeyCode k)
	{
		return k == KeyCode.Mouse0 || k == KeyCode.Mouse1 || k == KeyCode.Mouse2 || k == KeyCode.Mouse3 || k == KeyCode.Mouse4 || k == KeyCode.Mouse5 || k == KeyCode.Mouse6;
	}

	/// <summary>
	/// When idle (-1), the key buttons are updated and clicking one arms its slot. When armed, the
	/// first non-mouse key that GUIWrapper reports becomes the binding, or cancels if it is Escape.
	/// </summary>
	private void UpdateRemapping()
	{
		this.msgDisplayChanged.Visible = false;
		this.msgBack2.Visible = true;
		this.cmdRemap.Visible = false;
		if (this.readingKeys > -1 && GUIWrapper.LastKeyPressed != KeyCode.None && !this.IsAMouseKey(GUIWrapper.LastKeyPressed))
		{
			if (GUIWrapper.LastKeyPressed != KeyCode.Escape)
			{
				// Binds the slot, then swaps with the first other slot that now holds the same
				// key. With slot 0 = A and slot 1 = D, rebinding 0 to D leaves 0 = D and 1 = A.
				// Only the first match is swapped.
				CTMain.PlayerOptions.SetKey(this.readingKeys, GUIWrapper.LastKeyPressed);
				CTOptionsPC.cmdKeys[this.readingKeys].Text = GUIWrapper.LastKeyPressed.ToString();
				for (int i = 0; i < CTOptionsPC.cmdKeys.Length; i++)
				{
					if (i != this.readingKeys && CTMain.PlayerOptions.GetKey(i) == CTMain.PlayerOptions.GetKey(this.readingKeys))
					{
						CTMain.PlayerOptions.SetKey(i, this.oldKey);
						CTOptionsPC.cmdKeys[i].Text = this.oldKey.ToString();
						break;
					}
				}
			}
			else if (GUIWrapper.LastKeyPressed == KeyCode.Escape)
			{
				// Cancelling restores only the label, since the binding was never changed.
				CTOptionsPC.cmdKeys[this.readingKeys].Text = this.oldKey.ToString();
			}
			if (GUIWrapper.LastKeyPressed != KeyCode.None)
			{
				// Releases the pressed button and disarms the slot.
				CTOptionsPC.cmdKeys[this.readingKeys].Unstick();
				this.readingKeys = -1;
			}
			// Clearing the key stops the same press from being read again on the next frame.
			GUIWrapper.LastKeyPressed = KeyCode.None;
			return;
		}
		else
		{
			if (this.decoyMenu.Transitioning)
			{
				this.decoyMenu.Update();
			}
			// Buttons take clicks only while no slot is armed.
			if (this.readingKeys == -1)
			{
				for (int j = 0; j < CTOptionsPC.cmdKeys.Length; j++)
				{
					CTOptionsPC.cmdKeys[j].Update();
					if (CTOptionsPC.cmdKeys[j].WasClicked)
					{
						this.oldKey = CTMain.PlayerOptions.GetKey(j);
						CTOptionsPC.cmdKeys[j].ResetWasClicked();
						CTOptionsPC.cmdKeys[j].Text = "(Press any key)";
						// Returning here skips this frame's exit check.
						this.readingKeys = j;
						return;
					}
				}
			}
		}
		// This is reached only when no key was just captured. Escape then saves the bindings and
		// returns to the options list, unless a slot is waiting: the capture above cancels it next frame.
		if (this.msgBack.WasClicked || (Input.GetKeyDown(KeyCode.Escape) && this.readingKeys == -1))
		{
			// Bindings are saved on leaving the remap list, apart from the save done when leaving
			// the options screen.
			CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
			StorageHandler.ScheduleSavePlayerOptions();
			CTMain.StartMenuTransition(ref this.decoyMenu, ref this.menuOptions);
		}
	}

	/// <summary>
	/// Draws each active menu, each in its own sprite batch.
	/// </summary>
	public void Draw()
	{
		if (this.menuOptions.Active)
		{
			this.DrawOptionMenu();
		}
		if (this.decoyMenu.Active)
		{
			this.DrawRemapping();
		}
	}

	private void DrawRemapping()
	{
		CTMain.BeginSpriteBatch();
		this.decoyMenu.Draw();
		// The remap title is hidden while the options list transitions out, and the key buttons
		// are drawn only when no menu transition is running.
		if (!this.menuOptions.TransitionOut)
		{
			CTMain.SpriteBatch.Draw(CTHUD.texTitleRemappingControls, CTHUD.vecTitlePos, null, CTHUD.cWhite, 0f, CTHUD.vecTitleOrigin, 1f, SpriteEffects.None, 1f);
		}
		if (!CTMain.MenuTransitioning)
		{
			for (int i = 0; i < CTOptionsPC.cmdKeys.Length; i++)
			{
				CTOptionsPC.cmdKeys[i].Draw();
			}
		}
		CTMain.SpriteBatch.End();
	}

	private void DrawOptionMenu()
	{
		CTMain.BeginSpriteBatch();
		this.menuOptions.Draw();
		// The options title is hidden while the remap list transitions out; the widgets are
		// skipped during any menu transition, and both paths end the batch.
		if (!this.decoyMenu.TransitionOut)
		{
			CTMain.SpriteBatch.Draw(CTHUD.texTitleOptions, CTHUD.vecTitlePos, null, CTHUD.cWhite, 0f, CTHUD.vecTitleOrigin, 1f, SpriteEffects.None, 1f);
		}
		if (CTMain.MenuTransitioning)
		{
			CTMain.SpriteBatch.End();
		}
		else
		{
			this.barMouse.Draw();
			this.barSFX.Draw();
			this.barVoice.Draw();
			this.barMusic.Draw();
			this.dropAspectRatio.Draw();
			this.dropResolution[this.dropAspectRatio.CurrentSelection].Draw();
			this.dropWindowed.Draw();
			this.dropProfanity.Draw();
			this.dropFlick.Draw();
			this.dropCustomCritters.Draw();
			this.cmdRemap.Draw();
			// The open dropdown is drawn again after every other widget in the batch.
			if (DropDownBox.OpenBox != null)
			{
				DropDownBox.OpenBox.Draw();
			}
			CTMain.SpriteBatch.End();
		}
	}
}

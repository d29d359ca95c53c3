/*
 * Runs the in-game level editor as a small state machine driven by the static LevelEditorStatus.
 * In LevelSelect, Update drives the saved-level menu, its delete, share and workshop buttons, and
 * the creation of new levels. In Editing, it turns mouse and key input into placing, dragging,
 * rotating, recolouring, linking, toggling and deleting the objects of LevelCurrent. The
 * constructor builds the palette of template objects, their icon cells and labels, and the help
 * and confirmation boxes; LoadContent must run before Draw, which uses the textures it loads. Draw
 * renders the active state and also sets the page-label visibility that the next Update reads.
 * Typed text passes through a flag handshake (NLwaitingOnText, NLstartingNewLevel) and is
 * sanitised by EvaluateString before it names a level or fills an info point.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Xml.Serialization;
using Extensions;

/// <summary>
/// States that Update and Draw branch on: LevelSelect shows the saved-level menu and Editing edits
/// LevelCurrent. The values are given explicitly, so their numbers do not depend on member order.
/// </summary>
public enum LevelEditorStatus
{
	LevelSelect = 0,
	Editing = 1,
	Startup = 2,
}

/// <summary>
/// Level Editor class
/// Handles input for in-game level editing.
/// </summary>
public class CTLevelEditor
{
	/// <summary>
	/// Welcome box shown once. On the first Editing frame in which
	/// PlayerInfo.Notice_LevelEditorFirstTime is false, Update makes it the current message box,
	/// sets that flag and schedules a progress save, so later sessions skip it.
	/// </summary>
	public MessageBox mboxEditorFirstTime = new MessageBox("Welcome to the Level Editor, where you can make and play custom levels. Hit the Escape key to see a list of Commands you can perform and Tutorials you can access.", CTMain.Font48, MessageBoxPrompt.Okay, 800, 600);
	
	/// <summary>
	/// Shortcut property for the level editor status, which is how the level editor determines input handling and drawing
	/// Effectively a state machine
	/// </summary>
	public static LevelEditorStatus LevelEditorStatus
	{
		get { return levelEditorStatus; }
		set
		{
			// Every state change goes through this setter, including the one in the constructor.
			// As a result, each change also resets the visible non-persistent HUD messages and
			// snapshots the input.
			levelEditorStatus = value;

			// since these level editor menus are non-persistent, we need to reset their visibility if they were visible
			if (CTHUD.MessageList.Count > 0)
			{
				foreach (Message ms in CTHUD.MessageList)
				{
					if (ms != null && ms.Persistent == false)
					{
						// Only messages that are currently visible are flagged; hidden ones keep
						// their state.
						if (ms.Visible == true)
							ms.ResetVisibility = true;
					}
				}
			}

			// need to store input recent change when switching states
			InputManager.StoreInputStates();

		}

	}
	/// <summary>
    /// Message for when you have too many objects (maximum is 120)
	/// </summary>
	private Message msgTooMany = new Message("You cannot place any more than 120 objects in a custom level.",
                                             CTMain.Font24, CTHUD.cWhite, 3f, HorizontalPosition.Center, VerticalPosition.Bottom);

	/// <summary>
	/// Constructor
	/// </summary>
	public CTLevelEditor()
	{
		// Count of palette entries present on every platform (slots 0 to 25). Non-PC builds add
		// numXBoxObj more, so iAvailableObjects is 26 on PC and 29 elsewhere, and it also sets the
		// length of iconLvlObject and iconLvlMsg.
		int modifier = 26;
		int numXBoxObj = 3;
			iAvailableObjects = CTMain.IsOnPC ? modifier : modifier + numXBoxObj;
		 // add xbox and powerups

		iconLvlMsg = new Message[iAvailableObjects];
		iconLvlObject = new LevelObject[iAvailableObjects];

		// On PC builds, '/' is appended to the characters that EvaluateString keeps.
		if (CTMain.IsOnPC)
			strAllowed = strAllowed + "/".ToString();

		// Assigning through the static property means message visibility and input state are reset
		// at startup as well.
		LevelEditorStatus = LevelEditorStatus.LevelSelect;
		
		// The cursor starts at the centre of the title-safe area as a 32 by 32 rectangle. posArrow
		// holds the same point as a vector and later tracks the mouse.
		rectArrow = new Rect(CTMain.TITLESAFEAREA.center.x, CTMain.TITLESAFEAREA.center.y, 32, 32);
		posArrow = new Vector2(rectArrow.x, rectArrow.y);
		
		// Fifty-six icon cells, which is two pages of ObjectsPerPage (28) cells each.
		rectIcon = new Rect[56]; 
		int ii = 0;
		// The outer loop runs twice with identical coordinates, so cells 28 to 55 lie exactly on
		// cells 0 to 27 and page 1 reuses page 0's layout. A page is 4 rows of 7 cells, each 128
		// pixels. Cell 0's corner is at the centre offset by (-448, -256), cell 6 at (+320, -256)
		// and cell 27 at (+320, +128), so a page spans 896 by 512 pixels.
		for (int j = 0; j < 2; j++)
		{
			for (int i = 0; i < rectIcon.Length/(2*7); i++)
			{
				for (int k = 0; k < 7; k++)
				{
					if(ii < rectIcon.Length) rectIcon[ii++] = new Rect(CTMain.TITLESAFEAREA.center.x - (448) + (128)*k, CTMain.TITLESAFEAREA.center.y - (256) + (128)*i,
                                                        128, 128);
				}
			}
		}

		// Palette templates. The array index is the palette slot and need not match the second
		// constructor argument: slot 12 passes 11, and slots 10 and 11 both pass 10.
		iconLvlObject[00] = new LevelSolidObject(new Rect(0,0, 64, 64), 0);
		iconLvlObject[01] = new LevelSolidObject(new Rect(0,0, 128, 128), 1);
		// Draw uses ScaleLevelEditor when drawing templates in the icon window, while placed
		// objects are drawn with Scale. The larger shapes are shrunk to 0.8 here.
		iconLvlObject[01].ScaleLevelEditor = 0.8f;
		iconLvlObject[02] = new LevelSolidObject(new Rect(0,0, 128, 64), 2);
		iconLvlObject[02].ScaleLevelEditor = 0.8f;
		iconLvlObject[03] = new LevelSolidObject(new Rect(0,0, 64, 128), 3);
		iconLvlObject[03].ScaleLevelEditor = 0.8f;
		iconLvlObject[04] = new LevelBreakableObject(new Rect(0,0, 64,64), 4);
		iconLvlObject[05] = new Critter(new Rect(0,0, 50,60), 5);
		iconLvlObject[06] = new Target(new Rect(0,0, 64,64), 6);
		iconLvlObject[07] = new Spikes(new Rect(0,0, 64,64), 7);
		iconLvlObject[08] = new Spring(new Rect(0,0, 64,64), 8);
		// Some templates get a single-frame Animation so that Draw uses animationFrame as the
		// source rectangle instead of the whole texture. This applies to the spring, both
		// buzzsaws, the fan, the fire starter and the boss.
		iconLvlObject[08].AnimationCurrent = new Animation(new Rect(0,0, 64, 128), CTMain.GetTexture(LevelStyle.Debug, 8), 1, 1, 0);
		iconLvlObject[08].AnimationCurrent.animationFrame = new Rect(0,0,64,128);
		iconLvlObject[09] = new BubbleMaker(new Rect(0,0, 64, 64), 9);
		iconLvlObject[10] = new Buzzsaw(new Rect(0,0, 128,128), 10);
		iconLvlObject[10].AnimationCurrent = new Animation(new Rect(0,0, 128, 128), CTMain.GetTexture(LevelStyle.Debug, 10), 1, 1, 0);
		iconLvlObject[10].AnimationCurrent.animationFrame = new Rect(0,0,128,128);
		// The small buzzsaw reuses the large one's 128-pixel frame and halves both Scale and
		// ScaleLevelEditor, so it is drawn at 64 pixels.
		iconLvlObject[11] = new Buzzsaw(new Rect(0,0, 64,64), 10);
		iconLvlObject[11].Scale = 0.5f;
		iconLvlObject[11].ScaleLevelEditor = 0.5f;
		iconLvlObject[11].AnimationCurrent = new Animation(new Rect(0,0, 128, 128), CTMain.GetTexture(LevelStyle.Debug, 10), 1, 1, 0);
		iconLvlObject[11].AnimationCurrent.animationFrame = new Rect(0,0,128,128);
		iconLvlObject[12] = new Oildrum(new Rect(0,0, 64,96), 11);
		iconLvlObject[13] = new Livewire(new Rect(0,0, 32,128), 13);
		iconLvlObject[13].ScaleLevelEditor = 0.65f;
		// Draw adds PositionOffsetLE to the cell centre, so this value of -32 lifts the tall live
		// wire 32 pixels inside its cell.
		iconLvlObject[13].PositionOffsetLE.y = -32;
		iconLvlObject[14] = new Fan(new Rect(0,0, 128, 64), 15);
        iconLvlObject[14].AnimationCurrent = new Animation(new Rect(0, 0, 128, 64), CTMain.GetTexture(LevelStyle.Debug, 15), 1, 1, 0);
		iconLvlObject[14].AnimationCurrent.animationFrame = new Rect(0,0,128,64);
		iconLvlObject[14].PositionOffsetLE = new Vector2(0, 16);
		iconLvlObject[14].ScaleLevelEditor = 0.8f;
		iconLvlObject[15] = new Button(new Rect(0,0, 64, 32), 16);
		iconLvlObject[15].PositionOffsetLE = new Vector2(0, 16);
		iconLvlObject[16] = new Button(new Rect(0,0, 64, 32), 22);
		iconLvlObject[16].PositionOffsetLE = new Vector2(0, 16);
		iconLvlObject[17] = new ButtonLight(new Rect(0,0, 64, 64), 17);
		iconLvlObject[17].Color = Color.red;
		iconLvlObject[18] = new InfoPoint(new Rect(0,0, 128,128), 18);
		iconLvlObject[19] = new Elevator(new Rect(0,0, 132,164), 19);
		iconLvlObject[19].PositionOffsetLE = new Vector2(0, 4);
		iconLvlObject[20] = new LevelColoredObject(new Rect(0,0, 64, 32), 23);
		iconLvlObject[21] = new Bomb(new Rect(0,0, 64, 64), 25);
        iconLvlObject[22] = new FireStarter(new Rect(0, 0, 128, 128), 26);
		iconLvlObject[22].AnimationCurrent = new Animation(new Rect(0,0, 128, 128), CTMain.GetTexture(LevelStyle.Debug, 26), 1, 1, 0);
		iconLvlObject[22].AnimationCurrent.animationFrame = new Rect(0,0,128,128);
		iconLvlObject[22].PositionOffsetLE = new Vector2(0, 32);
        iconLvlObject[23] = new Zapper(new Rect(0, 0, 64, 64), 40);
		iconLvlObject[24] = new BossBot(new Rect(0,0, 256,256), 48);
		iconLvlObject[24].AnimationCurrent = new Animation(new Rect(0,0, 512, 512), CTMain.GetTexture(LevelStyle.Debug, 48), 1, 1, 0);
		iconLvlObject[24].AnimationCurrent.animationFrame = new Rect(0,0,512,512);
		iconLvlObject[24].ScaleLevelEditor = 0.25f;
		iconLvlObject[24].PositionOffsetLE = new Vector2(0,0);
		iconLvlObject[25] = new StopSign(new Rect(0,0, 64, 64), 59);

		// Multiplayer-only objects take slots 26 to 28, after the shared ones. On PC the arrays
		// were sized to 26, so these slots do not exist there.
		if (!CTMain.IsOnPC)
		{
			iconLvlObject[modifier] = new Bullseye(new Rect(0,0, 64,64), 27);
			iconLvlObject[modifier+1] = new AmmoCreator(new Rect(0,0, 64, 64), 28);
			iconLvlObject[modifier+2] = new Powerup(new Rect(0,0, 64, 64), 29);
		}

		// Slots 15 and 16 are both of type Button. OneTouch is what separates them, matching their
		// labels "One-Touch Button" and "Pressure Button".
		Button t = (Button)iconLvlObject[15];
		t.OneTouch = true;
		
		t = (Button)iconLvlObject[16];
		t.OneTouch = false;
		
		// The labels line up index for index with iconLvlObject. Draw shows iconLvlMsg[i] while
		// the cursor is over cell i, and Update hides them all at the start of each editing frame.
		iconLvlMsg[00] = new Message("Solid Object", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[01] = new Message("Solid Object", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[02] = new Message("Solid Object", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[03] = new Message("Solid Object", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[04] = new Message("Breakable Object", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[05] = new Message("Critter", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[06] = new Message("Target", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[07] = new Message("Spikes", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[08] = new Message("Spring", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[09] = new Message("Bubble Maker", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[10] = new Message("Large Buzzsaw", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[11] = new Message("Small Buzzsaw", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[12] = new Message("Oil Drum", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[13] = new Message("Live Wire", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[14] = new Message("Fan", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[15] = new Message("One-Touch Button", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[16] = new Message("Pressure Button", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[17] = new Message("Button Indicator Light", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[18] = new Message("Info Point", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[19] = new Message("Elevator", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[20] = new Message("Toggleable Solid Object", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[21] = new Message("Bomb", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[22] = new Message("Fire", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[23] = new Message("Electrical Zapper", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[24] = new Message("Hate Bot", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg[25] = new Message("Stop Block", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);

		if(!CTMain.IsOnPC)																											 
		{
			iconLvlMsg[26] = new Message("Multiplayer Target", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
			iconLvlMsg[27] = new Message("Multiplayer Ammo Creator", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
			iconLvlMsg[28] = new Message("Multiplayer Powerup", CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		}

		// Each label gets a one-pixel black outline and is registered with the HUD, which draws
		// it. This class only toggles its visibility.
		for(int i = 0; i < iconLvlMsg.Length; ++i)
		{
			iconLvlMsg[i].AddOutline(1, CTHUD.cBlack);
			CTHUD.AddMessage(iconLvlMsg[i]);
		}

		// Tooltip slots reused for whichever object is under the cursor; Draw rewrites their Text
		// every frame, so the text given here is replaced before it is shown. Slot 0 is colour, 1
		// is rotate, 2 is toggle or the per-type action, and 3 is link or critter facing.
		msgTooltip[0] = new Message("[YB] Change Color", CTMain.Font24, CTHUD.cWhite, 0f, Vector2.zero);
		msgTooltip[1] = new Message("[DU] Rotate", CTMain.Font24, CTHUD.cWhite, 0f, Vector2.zero);
		msgTooltip[2] = new Message("[RB] Toggle", CTMain.Font24, CTHUD.cWhite, 0f, Vector2.zero);
		msgTooltip[3] = new Message("[LB] Link to Button", CTMain.Font24, CTHUD.cWhite, 0f, Vector2.zero);
		msgTooltip[4] = new Message("[RB] Mark as Expendable", CTMain.Font24, CTHUD.cWhite, 0f, Vector2.zero);

		for (int z = 0; z < msgTooltip.Length; ++z)
		{
			CTHUD.AddMessage(msgTooltip[z]);
		}

		// Twelve lines for the help box. Index 0 is the title. Index 8 ends in "or " because index
		// 11 is placed on the same row after it. The PC list leaves index 10 empty.
		string[] commandList = new string[12];

		if(!CTMain.IsOnPC)
		{
			commandList[0] = "Level Editor Commands:";
			commandList[1] = "[AB] Place Object / Choose Object / Hold to Drag Object";
			commandList[2] = "[BB] Cancel Object Placement / Open or Close Menu";
			commandList[3] = "[XB] Delete Level Object";
			commandList[4] = "[YB] Change Object Color";
			commandList[5] = "[DU] Rotate Object";
			commandList[6] = "[LB] Hold to Link Object to Button";
			commandList[7] = "[RB] Change Object Properties";
			commandList[8] = "[RT] or ";
			commandList[9] = "[SB] Preview Level (with Autosave)";
			commandList[10] = "[bB] Quit Level Editor from this Screen (with Autosave)";
			commandList[11] = "[LT] Cycle Level Style Up or Down";
		}
		else
		{
			commandList[0] = "Level Editor Commands:";
			commandList[1] = "[LM] Place Object / Choose Object / Hold to Drag Object";
			commandList[2] = "[RM] Cancel Object Placement / Open or Close Menu";
			commandList[3] = "[De] Delete Level Object";
			commandList[4] = "[Ck] Change Object Color";
			commandList[5] = "[Rk] Rotate Object";
			commandList[6] = "[Qk] Hold to Link Object to Button";
			commandList[7] = "[Zk] Change Object Properties";
			commandList[8] = "[PU] or ";
			commandList[9] = "[F5] Preview Level (with Autosave)";
			commandList[10] = "";
			commandList[11] = "[PD] Cycle Level Style Up or Down";
		}
		
		// Page-turn label. Its text names the key for the platform and it is clickable as well.
		if(CTMain.IsOnPC)
			msgNextObjects = new Message("[PD] Next Page", CTMain.Font30, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Center);
		else
			msgNextObjects = new Message("[RT] Next Page", CTMain.Font30, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Center);
		
		// StoreDimensions must run first so that Dimensions.y holds the measured height. The label
		// is then set 16 pixels above the first icon row.
		msgNextObjects.StoreDimensions();
		msgNextObjects.Position.y = rectIcon[0].y - msgNextObjects.Dimensions.y - 16;
		msgNextObjects.MakeClickable(CTHUD.cWhite);
		msgNextObjects.AddOutline(1, CTHUD.cBlack);
		CTHUD.AddMessage(msgNextObjects);
			
		mboxLevelEditorInfo = new MessageBox(commandList, CTMain.Font18, MessageBoxPrompt.OkayAndQuit,
		                                     720, 670);
		mboxLevelEditorInfo.Messages[0].Font = CTMain.Font24;
		mboxLevelEditorInfo.Messages[11].Position.y = mboxLevelEditorInfo.Messages[8].Position.y;
		mboxLevelEditorInfo.Messages[11].Position.x = mboxLevelEditorInfo.Messages[8].Position.x + 96;
        
		// Starts at 1 so the title keeps its place and gets no buttons. Each body line moves by
		// (16, 16) and gets AddButtons.
		for (int i=1; i < mboxLevelEditorInfo.Messages.Length; ++i)
		{
			mboxLevelEditorInfo.Messages[i].Position += new Vector2(16, 16);
			mboxLevelEditorInfo.Messages[i].AddButtons();
		}
		
		// The too-many warning is added hidden. Update shows it for three seconds when a placement
		// is refused.
		msgTooMany.AddOutline(1, CTHUD.cBlack);
		msgTooMany.Visible = false;
		CTHUD.MessageList.Add(msgTooMany);
		
		// Centres each template's bounding rectangle in its icon cell. For example, a 64 by 64
		// solid object in a cell centred at (cx, cy) gets its corner at (cx - 32, cy - 32). The
		// loop walks iconLvlObject, so it covers 26 or 29 cells.
		for(ii = 0; ii < iconLvlObject.Length; ++ii)
		{
			iconLvlObject[ii].BoundingRect.x = rectIcon[ii].center.x - iconLvlObject[ii].BoundingRect.width/2;
			iconLvlObject[ii].BoundingRect.y = rectIcon[ii].center.y - iconLvlObject[ii].BoundingRect.height/2;
		}

		msgBack = new Message("[Es] Previous Menu", CTMain.Font24,
		                      CTHUD.cDarkGray, 0f, HorizontalPosition.Right, VerticalPosition.Bottom);
		msgLoad = new Message("[AB] Load", CTMain.Font24,
		                      CTHUD.cDarkGray, 0f, HorizontalPosition.Left, VerticalPosition.Bottom);
		msgDelete = new Message("[XB] Delete", CTMain.Font24,
                                CTHUD.cDarkGray, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
        msgShare = new Message("[YB] Share/Unshare", CTMain.Font24, CTHUD.cDarkGray, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);

        msgBack.MakeClickable(CTHUD.cPink);
        
		CTHUD.AddMessage(msgBack);
        
        // The load and delete prompts are only registered with the HUD on non-PC builds, where
        // Draw draws no per-row icon buttons. msgShare is measured and placed below but is not
        // registered here.
        if(!CTMain.IsOnPC)
        {
			CTHUD.AddMessage(msgLoad);
			CTHUD.AddMessage(msgDelete);
		}
        
        msgLoad.StoreDimensions();
		msgDelete.StoreDimensions();
		// Chains the bottom prompts from left to right. Delete starts 4 pixels before load's right
		// edge, and share starts 4 pixels before delete's.
		msgDelete.Position.x = msgLoad.Position.x + msgLoad.Dimensions.x - 4;
        msgShare.Position.x = msgDelete.Position.x + msgDelete.Dimensions.x - 4;
        
		// Menu layout. UpdateEntryPositions is called after each offset change so that the entry
		// positions follow every step.
		menuLevelEditor = new MenuSystem(1);
        menuLevelEditor.SpriteFont = CTMain.IsOnPC ? CTMain.Font24b : CTMain.Font36b;
		menuLevelEditor.TextHeight = menuLevelEditor.SpriteFont.MeasureString("Ig").y;
		menuLevelEditor.TextSpacing = 16;
        menuLevelEditor.OffsetX = CTMain.TITLESAFEAREA.x + 32;
        menuLevelEditor.UpdateEntryPositions();
        menuLevelEditor.OffsetY = CTMain.TITLESAFEAREA.y + 32;
        menuLevelEditor.UpdateEntryPositions();

        // Sets the rows that fit in the title-safe height minus 128 pixels, less one. For example,
        // a 720-pixel area with 24-pixel text and 16 spacing gives 592 / 40 = 14 after truncation,
        // so 13 rows. OffsetY then puts the block (13 + 1) * 40 = 560 pixels above the area's
        // bottom edge.
        menuLevelEditor.MaxDisplayEntries = (int)((CTMain.TITLESAFEAREA.height-128) / (menuLevelEditor.TextHeight + menuLevelEditor.TextSpacing)) - 1;
        menuLevelEditor.OffsetY = CTMain.TITLESAFEAREA.yMax - (menuLevelEditor.TextHeight + menuLevelEditor.TextSpacing) * (menuLevelEditor.MaxDisplayEntries + 1);
        menuLevelEditor.UpdateEntryPositions();
		
		menuLevelEditor.ResetPosition();
		
		// Confirmation box opened by the PC delete buttons during level select. Escape closes it
		// in Update.
		mboxDeleteLevel = new MessageBox("Are you sure you wish to delete this level?",
                                         CTMain.Font48, MessageBoxPrompt.OkayAndCancel,
                                         640, 480);

		Initialize();
	}

	/// <summary>
	/// Number of palette slots that hold a template. A page always spans 28 cells, so every loop
	/// over icon cells checks its index against this value.
	/// </summary>
	private int iAvailableObjects;
	private Message msgNextObjects;

	/// <summary>
	/// Works with NLwaitingOnText as the new-level handshake. Once a name has arrived (waiting
	/// false, starting true), the block after the level-select branch creates LevelCurrent, names
	/// it, switches to Editing and clears both flags.
	/// </summary>
	public static bool NLstartingNewLevel = false;		

	/// <summary>
	/// Raw text read by EvaluateString(bool). That overload writes its result to retval.
	/// </summary>
	private string testval;
	/// <summary>
	/// Result string shared by the text callbacks and the new-level block. EvaluateString(bool)
	/// appends to it, so callers must empty it first.
	/// </summary>
	public string retval;
	/// <summary>
	/// New names used in conjunction with Guide level editor modifications
	/// </summary>
	public static bool NLwaitingOnText = false;

	/// <summary>
	/// Info point waiting for text. Once NLwaitingOnText is false, Update writes the sanitised
	/// strTextEntry to it and then clears this field.
	/// </summary>
	public static LevelObject NLinfoPoint;

	private Vector2 backgroundPos;
	private Vector2 backgroundOrigin;

	private static LevelEditorStatus levelEditorStatus;
	/// <summary>
	/// Holds the object that a link line is drawn to; it is set inside Draw's loop.
	/// </summary>
	private LevelObject tempActivator;
	/// <summary>
	/// Scratch flag for Update's check that each Activator still names an existing UniqueID.
	/// </summary>
	private bool linkCheck;

	public static MenuSystem menuLevelEditor;
	private MessageBox mboxDeleteLevel;
	/// <summary>
	/// Per-row delete buttons, indexed by menu entry like IconButtonShare and IconButtonWorkshop.
	/// Update reads the indices from BoundStart to BoundEnd.
	/// </summary>
	public static ExitButton[] IconButtonDelete;
    internal static string strNumSharedLevels;
    private static Vector2 vecSharedLevels;
    internal static Vector2 vecSharedAlert;
    public static IconButton[] IconButtonShare;
    public static ImageButton[] IconButtonWorkshop;
    /// <summary>
    /// Menu index of the last row whose delete button was clicked in Update.
    /// </summary>
    public static int DeleteButtonLastClicked = 0;

	// these are just data inits
	public static Message msgBack;
	private Message msgLoad;
	private Message msgDelete;
    private Message msgShare;

	public static MessageBox mboxLevelEditorInfo;
	public static MessageBox mboxInputLevelName = new MessageBox("Enter level name:", CTMain.Font24, MessageBoxPrompt.OkayAndCancel, 512, 256);
	public static MessageBox mboxInputText = new MessageBox("Enter text:", CTMain.Font24, MessageBoxPrompt.OkayAndCancel, 512, 256);
	/// <summary>
	/// Filled with the typed level name. Update treats any non-empty value as a finished entry,
	/// sanitises it into retval and empties this field again.
	/// </summary>
	public static string strLevelName = string.Empty;
	public static string strTextEntry = string.Empty;

	public static Level LevelCurrent;
	/// <summary>
	/// Template picked from the icon window. It follows the snapped cursor and is placed on left
	/// click; right click or Escape drops it.
	/// </summary>
	private LevelObject lvlActiveObject;
	/// <summary>
	/// Existing object being dragged while the left button is held; null otherwise.
	/// </summary>
	private LevelObject lvlMovingObject;
	/// <summary>
	/// Object whose link is being set while Q is held. On release it is linked to the Button under
	/// the cursor, or unlinked if there is none.
	/// </summary>
	private LevelObject lvlLinkObject;
	/// <summary>
	/// Info point whose text GetTypedChars fills.
	/// </summary>
	private LevelObject lvlTextObject;
	private LevelObject[] iconLvlObject;
	private Message[] iconLvlMsg;

	private float TooltipWidth;
	private float TooltipHeight;
	private LevelObject TooltipObj;
	private Message[] msgTooltip = new Message[5];
	private List<Message> TooltipList = new List<Message>();

	/// <summary>
	/// Rectangle for the single/multiplayer row icon, recomputed for each visible menu row in Draw.
	/// </summary>
	private Rect rectLevelType;
	/// <summary>
	/// When true, a held template snaps to a 16-pixel grid. Dragged objects snap regardless of this
	/// setting.
	/// </summary>
	private bool ExactStep = true;
	/// <summary>
	/// Horizontal and vertical segments of the current link line, reused for every link drawn.
	/// </summary>
	private Rect xRect = default(Rect);
	private Rect yRect = default(Rect);
	/// <summary>
	/// Cached tooltip positions for the delete, share and workshop buttons. A zero vector means the
	/// position has not been computed yet.
	/// </summary>
	private Vector2[] vecButtonTooltip = new Vector2[3];
	private Vector2 iconWindowCenter = Vector2.zero;
	private Color iconWindowColor = Color.white;
	/// <summary>
	/// Anchor for the P1/P2 markers. The (0, 32) origin draws each marker with its left edge at the
	/// anchor and raised 32 pixels.
	/// </summary>
	private Vector2 MP_PlayerPointer = Vector2.zero;
	private Vector2 MP_PlayerPointerOrigin = new Vector2(0, 32);
	private Vector2 vecLinkMod = new Vector2(0, -16);

	/// <summary>
	/// Every character that EvaluateString keeps; any other character becomes '_'.
	/// </summary>
	private string strAllowed = " ~1234567890-=!@#$%^&*()_+qwertyuiop[]asdfghjkl;'zxcvbnm,./QWERTYUIOP{}|ASDFGHJKL:ZXCVBNM<>?";
	/// <summary>
	/// Checked only when EvaluateString gets b true. Level names are therefore filtered by it and
	/// info point text is not.
	/// </summary>
	public static char[] IllegalChars = new char[128];

	public static Texture2D texButtonLinkSelect;
	private Texture2D texTSA_720p;
	private Rect rectTSA_720p;
	public static Texture2D texArrow;
	public static Texture2D texWhite;
	private Rect rectArrow;
	private Vector2 posArrow;
	private Vector2 posArrowTemp = Vector2.zero;
	private Vector2 posArrowOffset = new Vector2(3,2);
	private Rect[] rectIcon;
	private bool IconWindowOpen;
	/// <summary>
	/// Icon-window page, 0 or 1. Cells 28 * Page through 28 * Page + 27 are drawn and clickable.
	/// </summary>
	private int Page = 0;
	public static Texture2D texP1;
	public static Texture2D texP2;
	public static Texture2D texCritterRight;
	public static Texture2D texCritterLeft;
	public static Texture2D texIconSP;
	public static Texture2D texIconMP;
	/// <summary>
	/// Cells per page; rectIcon holds exactly two pages.
	/// </summary>
	private const int ObjectsPerPage = 28;

	/// <summary>
	/// One value per menu entry. 0 opens a file from CustomSP, any other non-negative value opens
	/// one from CustomMP, -1 starts a new singleplayer level and -2 a new multiplayer one.
	/// </summary>
	public static List<int> ListSPorMP = new List<int>();
	private static int sharedLevels = 0;
	/// <summary>
	/// Shared flag per menu entry. IsShared treats any index past the end of this list as not
	/// shared.
	/// </summary>
	public static List<bool> SharedList = new List<bool>();
    /// <summary>
    /// Count of levels shared to the Workshop. While Steam is running, the setter rebuilds the "n /
    /// max Levels Shared" caption. If the font and menu also exist, it centres the caption
    /// horizontally on msgBack's row.
    /// </summary>
    public static int iSharedLevels
    {
        get
        {
            return sharedLevels;
        }
        set
        {
            sharedLevels = value;

            if (SteamMgr.IsRunning)
            {
                strNumSharedLevels = value + " / " + SteamMgr.Instance.MaxSharedLevels + " Levels Shared";

                if (CTMain.Font24 != null && menuLevelEditor != null)
                {
                    float LevelSelectYOffset = menuLevelEditor.BottomFloat + (msgBack.Position.y - menuLevelEditor.BottomFloat) * 0.5f;
                    Vector2 offset = CTMain.Font24.MeasureString(strNumSharedLevels);
                    LevelSelectYOffset -= offset.y * 0.5f;

                    vecSharedLevels = new Vector2(CTMain.SCREENAREA.center.x - offset.x * 0.5f, msgBack.Position.y);
                }
            }
        }
    }

    /// <summary>
    /// True only when num is inside the list and flagged. For example, with 3 entries, IsShared(3)
    /// returns false without indexing past the end.
    /// </summary>
    public static bool IsShared(int num)
    {
        if (SharedList.Count >= num + 1 && SharedList[num] == true)
            return true;

        return false;
    }
	
	/// <summary>
	/// Appends a template and its label by copying both arrays into ones a slot longer, which keeps
	/// the two in step, and raises iAvailableObjects to match. Slots beyond 55 have no icon cell.
	/// </summary>
	private void AddNewObject(LevelObject lo, string name)
	{
		LevelObject[] temp = new LevelObject[iconLvlObject.Length + 1];
		iconLvlObject.CopyTo(temp, 0);
		temp[iconLvlObject.Length] = lo;
		iconLvlObject = temp;
		
		Message[] temp2 = new Message[iconLvlMsg.Length + 1];
		iconLvlMsg.CopyTo(temp2, 0);
		temp2[iconLvlMsg.Length] = new Message(name, CTMain.Font24, CTHUD.cWhite, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		iconLvlMsg = temp2;
		
		iAvailableObjects = iconLvlObject.Length;
	}
	
	/// <summary>
	/// Template in the highest slot, which is 25 on PC and 28 elsewhere.
	/// </summary>
	private LevelObject LastObject
	{
		get
		{
			return iconLvlObject[iconLvlObject.Length-1];
		}
	}

	public void Initialize()
	{
	}
	
	/// <summary>
	/// Loads the editor textures that Draw uses. It also places the 1024 by 576 title-safe overlay
	/// so that its centre matches the title-safe area's centre.
	/// </summary>
	public void LoadContent()
	{
		texButtonLinkSelect = Content.Load<Texture2D>("Textures/HUD/buttonLinkSelect");
		texArrow = Content.Load<Texture2D>("Textures/arrow");
		texWhite = Content.Load<Texture2D>("Textures/white");
		texP1 = Content.Load<Texture2D>("Textures/Buttons/P1");
		texP2 = Content.Load<Texture2D>("Textures/Buttons/P2");
		texCritterLeft = Content.Load<Texture2D>("Textures/HUD/critter_Left");
		texCritterRight = Content.Load<Texture2D>("Textures/HUD/critter_Right");
		texIconMP = Content.Load<Texture2D>("Textures/HUD/MPmenuIcon");
		texIconSP = Content.Load<Texture2D>("Textures/HUD/SPmenuIcon");
		
		texTSA_720p = Content.Load<Texture2D>("Textures/HUD/tsa_720p");
		rectTSA_720p = new Rect(CTMain.TITLESAFEAREA.center.x - 1024/2, CTMain.TITLESAFEAREA.center.y - 576/2, 1024, 576);
	}

	/// <summary>
	/// Updates the state of the game
	/// </summary>
	public void Update()
	{
		// While a visible OK-only message box other than the help box is current, the whole update
		// is skipped.
		if(CTHUD.CurrentMessageBox != null)
			if(CTHUD.CurrentMessageBox != mboxLevelEditorInfo && CTHUD.CurrentMessageBox.Visible && CTHUD.CurrentMessageBox.Prompt == MessageBoxPrompt.Okay) return; // Used to only return if mboxEditorFirstTime, but also catches "new level name" mbox

		// Hack, but none of the "show" functions fire off just in the level select menu
		if (LevelEditorStatus == LevelEditorStatus.LevelSelect)
		{
			msgBack.Visible = true;
			msgLoad.Visible = msgDelete.Visible = msgShare.Visible = true;
		}
		else
		{
			msgBack.Visible = msgLoad.Visible = msgDelete.Visible = msgShare.Visible = false;
		}

		if (LevelEditorStatus == LevelEditorStatus.LevelSelect)
        {
            // Refreshes the custom-level list when an update is flagged and no save is running,
            // then clears the flag so the refresh happens once.
            if (StorageHandler.UpdateCustomLevels && !StorageHandler.SaveInProcess)
            {
                CTMain.UpdateCustomLevels();
                StorageHandler.UpdateCustomLevels = false;
            }

            if (menuLevelEditor.Active)
            {
                menuLevelEditor.Update();
            }

            // Row buttons are only updated for non-local game types, and only while no message box
            // is current.
            if (menuLevelEditor.Active && CTMain.GameType != GameType.Local && CTHUD.CurrentMessageBox == null)
            {
                for (int i = menuLevelEditor.BoundStart; i < menuLevelEditor.BoundEnd; ++i)
                {
                    if (i == 0) // favorite, skip
                        continue;
                    if (i == 1 && !CTMain.IsOnPC) // new, skip on 360
                        continue;

                    IconButtonDelete[i].Update();

                    if (SteamMgr.IsRunning)
                    {
                        IconButtonShare[i].Update();
                        
                        if (IsShared(i))
                            IconButtonWorkshop[i].Update();
                    }

                    // A share click publishes the row's level, or updates it if it is already
                    // shared, while under the share limit. A green wheel appears next to the row;
                    // its position is scaled by ScreenMatrixMultiplier with y counted from the
                    // bottom. The count rises in both cases. At the limit the button is simply
                    // released.
                    if (IconButtonShare[i].WasClicked)
                    {
                        if (iSharedLevels < SteamMgr.Instance.MaxSharedLevels)
                        {
                            Vector3 pos = new Vector3((IconButtonShare[i].Position.x - 64) * CTMain.ScreenMatrixMultiplier.x, (CTMain.SCREENAREA.height - menuLevelEditor.MenuEntryList[i].Position.y - 16) * CTMain.ScreenMatrixMultiplier.y, MainCamera.Instance.Camera.nearClipPlane + 100);
                            LoadingWheel wheel = LoadingWheel.Create(pos, 32 * CTMain.ScreenMatrixMultiplier.y, new Color(0, 1, 0, 1));
                            wheel.StartCoroutine(wheel.TrackSteamFileWriting("levels/" + menuLevelEditor.MenuEntryList[i].Text, false));
                            
                            if (!IsShared(i))
                                SteamMgr.WriteLevelToCloud(StorageHandler.GetLevelPath(menuLevelEditor.MenuEntryList[i].Text, i), menuLevelEditor.MenuEntryList[i].Text, IconButtonShare[i]);
                            else
                                SteamMgr.CreatePublishedLevelUpdate(menuLevelEditor.MenuEntryList[i].Text);
                            iSharedLevels++;
                        }
                        else if (iSharedLevels >= SteamMgr.Instance.MaxSharedLevels)
                        {
                            IconButtonShare[i].IsDown = false;
                        }
                    }
                    // A workshop click removes the level from the cloud by its lower-cased name,
                    // shows a red wheel beside the row and lowers the shared count.
                    if (IconButtonWorkshop[i].WasClicked)
                    {
                        Vector3 pos = new Vector3((IconButtonWorkshop[i].Position.x - 64) * CTMain.ScreenMatrixMultiplier.x, (CTMain.SCREENAREA.height - menuLevelEditor.MenuEntryList[i].Position.y - 16) * CTMain.ScreenMatrixMultiplier.y, MainCamera.Instance.Camera.nearClipPlane + 100);
                        LoadingWheel wheel = LoadingWheel.Create(pos, 32 * CTMain.ScreenMatrixMultiplier.y, new Color(1, 0, 0, 1));
                        wheel.StartCoroutine(wheel.TrackSteamFileWriting("levels/" + menuLevelEditor.MenuEntryList[i].Text, true));
                        SteamMgr.DeleteLevelFromCloud(menuLevelEditor.MenuEntryList[i].Text.ToLower());
                        iSharedLevels--;
                    }

                    if (IconButtonDelete[i].WasClicked)
                    {
                        DeleteButtonLastClicked = i;
                    }
                }
            }
            
            // Menu input is read when the menu is active with no box current, or when the current
            // box is hidden.
            if ((menuLevelEditor.Active && CTHUD.CurrentMessageBox == null) || 
                (CTHUD.CurrentMessageBox != null && !CTHUD.CurrentMessageBox.Visible))
            {
                if (Input.GetKeyDown(KeyCode.KeypadEnter) || menuLevelEditor.Clicked())
                {
                    CTMain.Audio.PlaySound(AudioManager.sndMenuClick);

                    // Non-negative entries are saved levels. The path is ApplicationCustomPath
                    // plus /CustomSP/ for 0 or /CustomMP/ otherwise, then the entry text and
                    // ".xml". For example, entry "Ramp" of type 0 gives .../CustomSP/Ramp.xml.
                    if (ListSPorMP[menuLevelEditor.CurrentSelection] >= 0)
                    {
                        string path = CTMain.Instance.ApplicationCustomPath + (ListSPorMP[menuLevelEditor.CurrentSelection] == 0 ? "/CustomSP/" : "/CustomMP/") + menuLevelEditor.MenuEntryList[menuLevelEditor.CurrentSelection].Text + ".xml";
                        if (System.IO.File.Exists(path))
                        {
                            MonoBehaviour.print("File exists, going for load.");
                            LevelCurrent = StorageHandler.LoadLevel(menuLevelEditor.MenuEntryList[menuLevelEditor.CurrentSelection].Text);
							
                            // Adjusts loaded objects. Critters are forced to be toggleable, and
                            // every object's colour is recomputed: from ColorIndex if it is
                            // colourable, white otherwise.
                            foreach (LevelObject o in LevelCurrent.ListAllObjects)
                            {
                                if (o.GetType() == typeof(Critter) && !o.Toggleable)
                                    o.Toggleable = true;

                                if (o.Colorable)
                                {
                                    o.Color = CTIngame.ColorList[o.ColorIndex];
                                }
                                else
                                {
                                    o.Color = CTHUD.cWhite;
                                }
                            }

							LevelEditorStatus = LevelEditorStatus.Editing;

							// need to store input recent change when switching states
							InputManager.StoreInputStates();

                        } else MonoBehaviour.print("Can't find file upon click.");
                    }
                    else if (ListSPorMP[menuLevelEditor.CurrentSelection] == -1 || ListSPorMP[menuLevelEditor.CurrentSelection] == -2)
                    {
                        // Handles the new-level entries (-1 and -2). On consoles, both flags are
                        // set while the guide is hidden. On PC, a Level of the matching ruleset is
                        // created and the name box is opened, leaving NLwaitingOnText true until
                        // strLevelName arrives.
                        CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
                        
                        if (!GuideLink.GuideIsVisible && !CTMain.IsOnPC)
                        {
                            try
                            {
                                NLstartingNewLevel = true;
                                NLwaitingOnText = true;
                            }
                            catch { }
                        }
                        
                        if (CTMain.IsOnPC)
                        { // Handle textbox properly
                            if (ListSPorMP[menuLevelEditor.CurrentSelection] == -1)
                                LevelCurrent = new Level(RulesetType.Singleplayer);
                            else
                                LevelCurrent = new Level(RulesetType.Multiplayer);

                            CTHUD.CurrentMessageBox = mboxInputLevelName;
                            CTMain.UIShowTextbox();
                            NLstartingNewLevel = false;
                            NLwaitingOnText = true;
                        }
                    }
                }

				// A typed name completes the handshake. It is sanitised into retval with the
				// filename rules and truncation applied, and the flags are flipped so the block
				// below creates the level.
				if(strLevelName != string.Empty)
				{
					retval = strLevelName;
					retval = EvaluateString(retval, true);
					
					NLwaitingOnText = false;
					NLstartingNewLevel = true;
					strLevelName = string.Empty;
				}
                
                // Back or Escape returns to the main menu with a transition. Both menus are reset
                // before the transition starts.
                if (msgBack.WasClicked || Input.GetKeyDown(KeyCode.Escape))
                {
                    menuLevelEditor.ResetPosition();
                    CTMain.CTMainMenu.MainMenu.ResetPosition();
                    CTMain.StartMenuTransition(ref menuLevelEditor, ref CTMain.CTMainMenu.MainMenu, GameState.MainMenu);
                    CTMain.Audio.PlaySound(AudioManager.sndMenuClick);

                }
            }

            // Escape dismisses the delete confirmation without deleting.
            if (CTHUD.MessageBoxOpen && CTHUD.CurrentMessageBox == mboxDeleteLevel)
            {
                if (Input.GetKeyDown(KeyCode.Escape)) // would it be awkward for esc to exit from no = exit from menu?
                {
                    CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
                    mboxDeleteLevel.Visible = false;
                    CTHUD.CurrentMessageBox = null;
                }

            }

            // On PC, a clicked row delete button opens the confirmation box.
            if (CTMain.IsOnPC)
            {
                for (int i = menuLevelEditor.BoundStart; i < menuLevelEditor.BoundEnd; ++i)
                    if (IconButtonDelete[i].WasClicked)
                    {
                        mboxDeleteLevel.Visible = true;
                        CTHUD.CurrentMessageBox = mboxDeleteLevel;
                    }
            }
		}

		// Creates the new level once a name has arrived, making the name unique against the menu
		// entries by appending " (n)". With retval "Foo" and entries "Foo" and "Foo (1)", the
		// first pass gives "Foo (1)", the second gives "Foo (2)", and the third finds no match and
		// stops.
		if (NLwaitingOnText == false && NLstartingNewLevel == true)
		{
            int i = 1;
			bool b = true;
            string addition = retval;

            do
            {
    			foreach(MenuEntry me in menuLevelEditor.MenuEntryList)
    			{
                    if (me.Text == addition)
                    {
                        b = false;
                        addition = retval + " (" + i + ")";
                        i++;
                        break;
                    }
                    else
                        b = true;
    			}
            }
            while (!b);

			// The ruleset follows the selected entry: -1 means singleplayer and anything else
			// multiplayer. This Level replaces any one created earlier for the PC prompt.
			if (ListSPorMP[menuLevelEditor.CurrentSelection] == -1)
				LevelCurrent = new Level(RulesetType.Singleplayer);
			else
				LevelCurrent = new Level(RulesetType.Multiplayer);

            LevelCurrent.Name = addition;
			
			LevelEditorStatus = LevelEditorStatus.Editing;
			NLstartingNewLevel = false;
			NLwaitingOnText = false;
		}

		// Escape closes the help box and ends the frame. Any other open box also stops the editing
		// input below.
		if (CTHUD.MessageBoxOpen && mboxLevelEditorInfo.Visible && Input.GetKeyDown(KeyCode.Escape))
		{
			CTHUD.CurrentMessageBox = null;
			return;
		}

		if (CTHUD.MessageBoxOpen)
			return;


        if (LevelEditorStatus == LevelEditorStatus.Editing)
		{
			if (CTMain.PlayerInfo.Notice_LevelEditorFirstTime == false)
			{
				CTMain.PlayerInfo.Notice_LevelEditorFirstTime = true;
				StorageHandler.ScheduleSavePlayerProgress();
				CTHUD.CurrentMessageBox = mboxEditorFirstTime;
			}
			
			// Clears any Activator whose UniqueID no longer exists, for example after its button
			// was deleted. This keeps links from pointing at missing objects.
			foreach(LevelObject l in LevelCurrent.ListAllObjects)
			{
				if(l.Activator != 0)
				{
					linkCheck = false;
					foreach(LevelObject l2 in LevelCurrent.ListAllObjects)
					{
						if(l2.UniqueID == l.Activator)
						{
							linkCheck = true;
						}
					}
					if(!linkCheck)
					{
						l.Activator = 0;
					}
				}
			}
			
			// Validation to: 
			// 1. Make sure none of the multiplayer targets/elevators or singleplayer activators are pointing to nothing.
			//
			// 2. Make sure a multiplayer target is in the 'player 1' slot when there is no player 2 one.
			//    Vice versa for a multiplayer elevator.
			if(LevelCurrent.MP_TargetPlayer1 >= 0 && !Exists(LevelCurrent.MP_TargetPlayer1))
			{
				// A slot whose object no longer exists is reset to -1, meaning none.
				LevelCurrent.MP_TargetPlayer1 = -1;
			}
			if(LevelCurrent.MP_TargetPlayer2 >= 0 && !Exists(LevelCurrent.MP_TargetPlayer2))
			{
				LevelCurrent.MP_TargetPlayer2 = -1;
			}
			if(LevelCurrent.MP_Elevator1 >= 0 && !Exists(LevelCurrent.MP_Elevator1))
			{
				LevelCurrent.MP_Elevator1 = -1;
			}
			if(LevelCurrent.MP_Elevator2 >= 0 && !Exists(LevelCurrent.MP_Elevator2))
			{
				LevelCurrent.MP_Elevator2 = -1;
			}
			
			if(LevelCurrent.RulesetType == RulesetType.Multiplayer)
			{
				// Slot 1 is filled first: a lone player 2 target or elevator moves into slot 1.
				if(LevelCurrent.MP_TargetPlayer1 < 0 && LevelCurrent.MP_TargetPlayer2 >= 0)
				{
					LevelCurrent.MP_TargetPlayer1 = LevelCurrent.MP_TargetPlayer2;
					LevelCurrent.MP_TargetPlayer2 = -1;
				}
				
				if(LevelCurrent.MP_Elevator1 < 0 && LevelCurrent.MP_Elevator2 >= 0)
				{
					LevelCurrent.MP_Elevator1 = LevelCurrent.MP_Elevator2;
					LevelCurrent.MP_Elevator2 = -1;
				}
			}
        
        	// The name and text boxes block editing input while they are visible.
        	if (mboxInputLevelName.Visible || mboxInputText.Visible)
				return;
			
			// Right click drops the held template if there is one; otherwise it toggles the icon
			// window.
			if (Input.GetMouseButtonDown(1) && !GuideLink.GuideIsVisible)
			{
				if (lvlActiveObject == null)
					IconWindowOpen = !IconWindowOpen;
				else
					lvlActiveObject = null;
			}

			// Escape with a held template only drops it. Without one, Escape falls through and
			// opens the help box near the end of this method.
			if (Input.GetKeyDown(KeyCode.Escape) && lvlActiveObject != null)
			{
				lvlActiveObject = null;
				return;
			}
			
			// All palette labels are hidden each frame; Draw shows only the hovered one again.
			for (int i = 0; i < iconLvlMsg.Length; ++i)
			{
				iconLvlMsg[i].Visible = false;
			}


			#region IconWindowOpen
			// msgNextObjects.Visible is set by Draw on the previous frame, so page turning works
			// only after the window has been drawn with the label showing. Page alternates 0, 1,
			// 0.
			if (IconWindowOpen && msgNextObjects.Visible)
			{
				if(msgNextObjects.WasClicked || Input.GetKeyDown(KeyCode.PageDown))
				{
					Page += 1;
					
					if(Page == 2) Page = 0;
					
					IconWindowOpen = true;
				}
			}

			// A left click in the open window picks the template under the cursor by cloning it at
			// posArrow; cells without a template are skipped. The window then closes unless the
			// click hit the page label. The frame ends so the same click does not also place the
			// object.
			if (IconWindowOpen && Input.GetMouseButtonDown(0))
			{
				for (int i = (ObjectsPerPage*Page); i < ( ObjectsPerPage + (ObjectsPerPage)*Page ); i++)
				{
					if (rectIcon[i].Contains2(CTMain.MousePoint) && i < iAvailableObjects)
					{
						lvlActiveObject = iconLvlObject[i].Clone();
						lvlActiveObject.Position = posArrow;
						Debug.Log("Selected icon window obj " + lvlActiveObject.Type);
					}

				}
				
				if(!(msgNextObjects.WasClicked || msgNextObjects.ClickZone.Contains2(CTMain.MousePoint)))
					IconWindowOpen = false;
				
				return;
			}
			#endregion

			// The cursor is clamped to the screen area. For example, a mouse x of -5 becomes 0,
			// and any x past SCREENAREA.width becomes that width.
			posArrow.x = CTMain.MousePoint.x;
			posArrow.y = CTMain.MousePoint.y;

			if (posArrow.x < 0f)
				posArrow.x = 0f;

			if (posArrow.x > CTMain.SCREENAREA.width)
				posArrow.x = CTMain.SCREENAREA.width;

			if (posArrow.y < 0f)
				posArrow.y = 0f;

			if (posArrow.y > CTMain.SCREENAREA.height)
				posArrow.y = CTMain.SCREENAREA.height;

			rectArrow.x = (int)posArrow.x;
			rectArrow.y = (int)posArrow.y;

			// The grid snap truncates to 16-pixel steps: x 37 gives 32, x 47.9 gives 32 and x 48
			// gives 48.
			if (ExactStep)
			{
				posArrowTemp.x = ((int)(posArrow.x / 16)) * 16;
				posArrowTemp.y = ((int)(posArrow.y / 16)) * 16;
			}
			else
			{
				posArrowTemp.x = posArrow.x;
				posArrowTemp.y = posArrow.y;
			}

			if (lvlActiveObject != null)
				lvlActiveObject.Position = posArrowTemp;

			#region Adding Objects
			// Left click places a copy of the held template through Clone(LevelCurrent). The
			// template stays held, so repeated clicks place more copies. Placement proceeds while
			// the level holds 120 objects or fewer; otherwise the warning appears.
			if (IconWindowOpen == false && lvlActiveObject != null && Input.GetMouseButtonDown(0)) // If currently active object, place it on left click
			{
				if( LevelCurrent.ListAllObjects.Count <= 120)
				{
					lvlActiveObject.Clone(LevelCurrent);
					Debug.Log("Adding obj " + lvlActiveObject.Type);
				}
				else
				{
					msgTooMany.Visible = true;
					msgTooMany.TimerActive = true;
					msgTooMany.DisplayTime = 3.0f;
				}
			}

            // After a state change flagged by InputManager, the rest of the frame's input is
            // dropped once. This always happens on consoles, and on PC unless the left button is
            // held.
            if (InputManager.RecentChange && CTMain.IsOnPC == false)
            {
                InputManager.RecentChange = false;
                return;
            }
            else if (InputManager.RecentChange && CTMain.IsOnPC && !Input.GetKey(KeyCode.Mouse0))
            {
				InputManager.RecentChange = false;
				return;
			}

			// Dragging starts when the left button is held with nothing in hand. The first pick
			// takes, among objects under the cursor, the one with the lowest DrawOrder plus
			// DrawOrderModifier. No new pick happens until release, so the grabbed object stays
			// attached even when the cursor moves off it.
			if (IconWindowOpen == false && lvlActiveObject == null)
			{
                if (Input.GetKey(KeyCode.Mouse0) && !InputManager.RecentChange)
                {
    				List<LevelObject> clickedObjects = new List<LevelObject>();
    
    				foreach(LevelObject lo in LevelCurrent.ListAllObjects)
    				{
    					if(lo.BoundingRect.Contains2(CTMain.MousePoint) && lvlMovingObject == null)
    					{
    						clickedObjects.Add(lo); 
    					}
    				}
    				
    				if(clickedObjects.Count > 0)
    				{
    					clickedObjects.Sort(delegate(LevelObject l1, LevelObject l2) 
    					{
    						return (l1.DrawOrder + l1.DrawOrderModifier).CompareTo(l2.DrawOrder + l2.DrawOrderModifier);
    					});
    					lvlMovingObject = clickedObjects[0];
    				}
                }
                else
    			{
    				lvlMovingObject = null;
    			}
			}
			else
			{
				lvlMovingObject = null;
			}

			// Dragged objects always snap to the 16-pixel grid, whatever ExactStep is.
			if (lvlMovingObject != null)
			{
				posArrowTemp = posArrow;
				posArrowTemp.x = ((int)(posArrow.x / 16)) * 16;
				posArrowTemp.y = ((int)(posArrow.y / 16)) * 16;
				lvlMovingObject.Position = posArrowTemp;
			}
			#endregion

			#region Rotation
			// R acts on every object under the cursor, not just the top one. Rotatable objects
			// turn 90 degrees with their box, wrapping from 360 back to 0; critters flip between
			// facing right and left.
			if (!IconWindowOpen && Input.GetKeyDown(KeyCode.R))
			{
				int j = LevelCurrent.ListAllObjects.Count;
				for (int i = 0; i < j; ++i)
				{
					if(LevelCurrent.ListAllObjects[i].BoundingRect.Contains2(CTMain.MousePoint))
					{
						if(LevelCurrent.ListAllObjects[i].Rotatable)
						{
							LevelCurrent.ListAllObjects[i].RotateBoundingBox();
							LevelCurrent.ListAllObjects[i].Rotation += MathHelper.ToRadians(90);
							if (LevelCurrent.ListAllObjects[i].Rotation >= MathHelper.ToRadians(360f)) // Anti-scum
							{
								LevelCurrent.ListAllObjects[i].Rotation = 0f;
							}
						}
						else if(LevelCurrent.ListAllObjects[i].GetType() == typeof(Critter))
						{
							LevelCurrent.ListAllObjects[i].SpriteEffects = (LevelCurrent.ListAllObjects[i].SpriteEffects == SpriteEffects.None) ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
						}
					}
				}
			}
			#endregion

			#region ButtonLight/Toggleability
			// Z changes the setting of the first matching object. A toggleable object other than a
			// bomb, boss or critter flips Enabled and stops the loop. Bosses step to the next
			// BossType, wrapping to Timebombs at NumberOfTypes. Button lights flip, and an info
			// point opens the text box.
			if (!IconWindowOpen && lvlActiveObject == null && Input.GetKeyDown(KeyCode.Z))
			{
				foreach(LevelObject lo in LevelCurrent.ListAllObjects)
				{
					if (lo.Toggleable && lo.Type != typeof(Bomb) && lo.Type != typeof(BossBot) && lo.Type != typeof(Critter) && lo.BoundingRect.Contains2(CTMain.MousePoint))
					{
						lo.Enabled = !lo.Enabled;
						break;
					}
					
					if (lo.Type == typeof(Critter) && lo.BoundingRect.Contains2(CTMain.MousePoint))
					{
						// Critters cycle through the states the tooltip names: disabled is
						// Save-able, enabled is Expendable, and enabled with Permanent is
						// Permanent.
						if (!lo.Enabled && !lo.Permanent)
							lo.Enabled = true;
						else if (lo.Enabled && !lo.Permanent)
							lo.Permanent = true;
						else if (lo.Permanent && lo.Enabled)
						{
							lo.Enabled = false;
							lo.Permanent = false;
						}
					}
					else if (lo.Type == typeof(BossBot) && lo.BoundingRect.Contains2(CTMain.MousePoint))
					{
						BossBot bb = (BossBot)lo;
						bb.BossType++;
						if ((int)bb.BossType >= BossBot.NumberOfTypes)
							bb.BossType = BossBotType.Timebombs;
					}
					else if (lo.Type == typeof(ButtonLight) && lo.BoundingRect.Contains2(CTMain.MousePoint))
					{
						lo.Enabled = !lo.Enabled;
					}
					else if (lo.Type == typeof(InfoPoint) && lo.BoundingRect.Contains2(CTMain.MousePoint) && !GuideLink.GuideIsVisible)
					{
						try
						{
							lvlTextObject = lo;
							
							string tempString = string.Empty;
							
							InfoPoint ip = (InfoPoint)lo;
							
							// An empty message is seeded with a random string so the box opens
							// with text; otherwise the current message is edited.
							if(ip.Message == string.Empty || ip.Message == null)
								tempString = CTMain.ReturnRandomString();
							else
								tempString = ip.Message;
							
							CTHUD.CurrentMessageBox = mboxInputText;
							CTMain.UIShowTextbox();
							GUIWrapper.TextEntry = tempString;
							NLinfoPoint = lo;
							NLwaitingOnText = true;
						}
						catch { }
					}
				}
			}
			// Applies the entered text once the text box has finished. The text goes through
			// EvaluateString with b false, so it is not truncated to 36 characters and illegal
			// filename characters are kept.
			if(NLinfoPoint != null && NLwaitingOnText == false)
			{
				InfoPoint ip = (InfoPoint)NLinfoPoint;
				ip.Message = EvaluateString(strTextEntry, false);

				NLinfoPoint = null;
			}
			#endregion

			#region Linking
			// Holding Q over a toggleable object grabs it, unless it is a critter, boss or
			// multiplayer target. Releasing Q links it to the Button under the cursor by storing
			// that button's UniqueID in Activator. With no button there, Activator is cleared to
			// 0, meaning unlinked.
			if (!IconWindowOpen && lvlActiveObject == null)
			{
				if (Input.GetKey(KeyCode.Q))
				{
					foreach(LevelObject lo in LevelCurrent.ListAllObjects)
					{
						if (lo.Toggleable && lo.BoundingRect.Contains2(CTMain.MousePoint) && 
						    lvlLinkObject == null && lo.Type != typeof(Critter) &&
						    lo.Type != typeof(BossBot) && lo.Type != typeof(Bullseye))
						{
							lvlLinkObject = lo;
							break;
						}
					}
				}
				else if (lvlLinkObject != null)
				{
					bool flag = false;
					foreach(LevelObject lo in LevelCurrent.ListAllObjects)
					{
						if (lo.Type == typeof(Button) && lo.BoundingRect.Contains2(CTMain.MousePoint))
						{
							lvlLinkObject.Activator = lo.UniqueID; 
							lvlLinkObject = null;
							flag = true;
							break;
						}
					}
					
					if (!flag)
						lvlLinkObject.Activator = 0;
					
					lvlLinkObject = null;
				}
			}
			#endregion
			#region Color
			// C walks the list from the end and acts on every object under the cursor. Colourable
			// objects step ColorIndex, wrapping to 0 at ColorList.Count (with 4 colours, 3 goes to
			// 0), and set Color to match. Water pipes step Amount from 0 up to MaxAmount and back
			// to 0.
			if (!IconWindowOpen && Input.GetKeyDown(KeyCode.C))
			{
				for (int i = LevelCurrent.ListAllObjects.Count - 1; i >= 0; --i)
				{
					if(LevelCurrent.ListAllObjects[i].BoundingRect.Contains2(CTMain.MousePoint))
					{
						if(LevelCurrent.ListAllObjects[i].Colorable)
						{
							LevelCurrent.ListAllObjects[i].ColorIndex += 1;
							if (LevelCurrent.ListAllObjects[i].ColorIndex == CTIngame.ColorList.Count)
							{
								LevelCurrent.ListAllObjects[i].ColorIndex = 0;
							}
							LevelCurrent.ListAllObjects[i].Color = CTIngame.ColorList[LevelCurrent.ListAllObjects[i].ColorIndex];
						}
						else if(LevelCurrent.ListAllObjects[i].GetType() == typeof(WaterPipe))
						{
							WaterPipe wp = (WaterPipe)LevelCurrent.ListAllObjects[i];
							wp.Amount += 1;
							if(wp.Amount > WaterPipe.MaxAmount)
							{
								wp.Amount = 0;
							}
						}
					}
				}
			}
			#endregion
			#region Delete
			// Delete removes only the first object under the cursor, in list order. If it is
			// player 1's target, player 2's target moves into slot 1, so slot 1 stays filled
			// whenever slot 2 was. If it is player 2's target, that slot is cleared.
			if (!IconWindowOpen && Input.GetKeyDown(KeyCode.Delete))
				for (int ii = 0; ii < LevelCurrent.ListAllObjects.Count; ++ii)
						if (LevelCurrent.ListAllObjects[ii].BoundingRect.Contains2(CTMain.MousePoint))
						{
							if (LevelCurrent.ListAllObjects[ii] == LevelCurrent.TargetPlayer1)
								if (LevelCurrent.TargetPlayer2 == null)
									LevelCurrent.TargetPlayer1 = null;
								else
								{
									LevelCurrent.TargetPlayer1 = LevelCurrent.TargetPlayer2;
									LevelCurrent.TargetPlayer2 = null;
								}

							if (LevelCurrent.ListAllObjects[ii] == LevelCurrent.TargetPlayer2)
								LevelCurrent.TargetPlayer2 = null;
							
							LevelCurrent.ListAllObjects.RemoveAt(ii);
							break;
						}
			#endregion

			// Escape with nothing held opens the help box. Escape on an open help box is handled
			// earlier in the frame.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				mboxLevelEditorInfo.Visible = true;
				CTHUD.CurrentMessageBox = mboxLevelEditorInfo;
			}

		    #region Level Style
			// Debug and Forest are not offered; a level in either style is moved to Swamp.
			// PageDown steps up, wrapping from Debug to Swamp. PageUp steps down, wrapping from
			// below 0 to Storm.
			if(LevelCurrent.LevelStyle == LevelStyle.Debug || LevelCurrent.LevelStyle == LevelStyle.Forest)
				LevelCurrent.LevelStyle = LevelStyle.Swamp;

		    if (!IconWindowOpen)
		    {
    	        if (Input.GetKeyDown(KeyCode.PageDown))
    	        {
    	            LevelCurrent.LevelStyle++;
    	            if (LevelCurrent.LevelStyle == LevelStyle.Debug)
    	                LevelCurrent.LevelStyle = LevelStyle.Swamp;
    	        }
    	        if (Input.GetKeyDown(KeyCode.PageUp))
    	        {
    	            LevelCurrent.LevelStyle--;
    	            if (LevelCurrent.LevelStyle == (LevelStyle)(-1))
    	                LevelCurrent.LevelStyle = LevelStyle.Storm;
    	        }
		    }
		    #endregion
			#region Save and Preview
			// F5 prepares each object's bounding rectangle and schedules a save of a clone of the
			// level. It then starts the preview transition on the live level and takes a
			// screenshot under the level's name.
			if (!GuideLink.GuideIsVisible && Input.GetKeyDown(KeyCode.F5))
			{
				foreach(LevelObject lo in LevelCurrent.ListAllObjects)
				{
					lo.PrepBoundingRectangle();
				}

				StorageHandler.ScheduleSaveLevel(LevelCurrent.Clone());

				Transition.Instance.StartCoroutine(Transition.Instance.TransitionLevelEditorPreview(LevelCurrent));
				
				XNAGame.CustomLevelScreenshot(LevelCurrent.Name);
			}
            #endregion
		}
	}

	/// <summary>
	/// Text-box callback for info points. An empty entry keeps the existing message; otherwise
	/// testval is sanitised without filename rules or truncation. retval is emptied first because
	/// EvaluateString(bool) appends to it.
	/// </summary>
	public void GetTypedChars(IAsyncResult result)
	{
		InfoPoint ip = (InfoPoint)lvlTextObject;
	    retval = string.Empty;
		
		if(testval == null || testval == string.Empty)
		{
			if(ip.Message != string.Empty)
		    	retval = ip.Message;
			else
		    	retval = string.Empty;
		}
		else
		{
			EvaluateString(false);
		}
	    
	    ip.Message = retval;
		
		lvlTextObject = null;
	}
	
	/// <summary>
	/// Callback for the new-level name. It sanitises testval into retval with the filename rules
	/// applied, then clears NLwaitingOnText so Update creates the level under that name.
	/// </summary>
	public void GetNewLevelName(IAsyncResult result)
	{
		retval = string.Empty;
		EvaluateString(true);
		
		NLwaitingOnText = false;
	}
	
	/// <summary>
	/// Sanitises testval into retval in up to three passes. First, characters not in strAllowed
	/// become '_'. Next, characters Font24 cannot draw become '_'. When b is true, IllegalChars
	/// also become '_' and the result is cut to 36 characters. Null or empty input gives "Blank".
	/// The first pass appends to retval, so retval must be empty on entry.
	/// </summary>
	public void EvaluateString(bool b)
	{
	    if(testval == null || testval == string.Empty)
			retval = "Blank";
		else
		{
      		bool notAllowed = true;
			for (int i = 0; i < testval.Length; ++i)
			{
				notAllowed = true;
				for (int j = 0; j < strAllowed.Length; ++j)
				{
					if(testval[i].ToString() == strAllowed[j].ToString())
					{
						retval += testval[i];
						notAllowed = false;
						break;
					}
				}
	        	if(notAllowed)
				{
			        retval += '_';
				}	        
			}
			
			// Each pass reads testval and builds a new retval; the result is moved back into
			// testval for the next pass.
			testval = retval;
			retval = string.Empty;
			
			for(int i = 0; i < testval.Length; ++i)
			{
				if(CTMain.Font24.HasChar(testval[i]))
					retval += testval[i];
				else
					retval += '_';
			}
			
			testval = retval;
			retval = string.Empty;
			
			if(b)
			{
				for (int i = 0; i < testval.Length; ++i)
				{
				    bool illegalCharFound = false;
					
				    for (int j = 0; j < IllegalChars.Length; ++j)
				    {
				        if (testval[i] == IllegalChars[j])
				        {
				            retval += '_';
							illegalCharFound = true;
							break;
				        }
				    }
				    
					if(!illegalCharFound)
					{
				        retval += testval[i];
					}
				}
			}
			else
				retval = testval;

			// Level names are capped at 36 characters; a 40-character name keeps characters 0 to
			// 35.
			if(b && retval.Length > 36)
			{
				testval = string.Empty;
				for(int i = 0; i < 36; ++i)
				{
					testval += retval[i];
				}
				retval = testval;
			}
		}
	}
	
	/// <summary>
	/// Runs the same passes as EvaluateString(bool) on the given string and returns the result,
	/// touching no fields. It is used for typed level names (b true) and info point text (b false).
	/// For example, with b false, "Tür" becomes "T_r" provided Font24 can draw T and r, because 'ü'
	/// is not in strAllowed.
	/// </summary>
	public string EvaluateString(string str, bool b)
	{
		string ret = string.Empty;
	    
	    if(str == null || str == string.Empty)
			ret = "Blank";
		else
		{
      		bool notAllowed = true;
			for (int i = 0; i < str.Length; ++i)
			{
				notAllowed = true;
				for (int j = 0; j < strAllowed.Length; ++j)
				{
					if(str[i].ToString() == strAllowed[j].ToString())
					{
						ret += str[i];
						notAllowed = false;
						break;
					}
				}
	        	if(notAllowed)
				{
			        ret += '_';
				}	        
			}
			
			str = ret;
			ret = string.Empty;
			
			for(int i = 0; i < str.Length; ++i)
			{
				if(CTMain.Font24.HasChar(str[i]))
					ret += str[i];
				else
					ret += '_';
			}
			
			str = ret;
			ret = string.Empty;
			
			if(b)
			{
				for (int i = 0; i < str.Length; ++i)
				{
				    bool illegalCharFound = false;
					
				    for (int j = 0; j < IllegalChars.Length; ++j)
				    {
				        if (str[i] == IllegalChars[j])
				        {
				            ret += '_';
							illegalCharFound = true;
							break;
				        }
				    }
				    
					if(!illegalCharFound)
					{
				        ret += str[i];
					}
				}
				
				str = ret;
				ret = string.Empty;
			}

			// Only level names (b true) are truncated; info point text keeps its length.
			if(b && str.Length > 36)
			{
				for(int i = 0; i < 36; ++i)
				{
					ret += str[i];
				}
				str = ret;
			}
						
		}
		
		ret = str;
		return ret;		
	}
	
	/// <summary>
	/// Draws the current graphical state of the game
	/// </summary>
	public void Draw()
	{
		// Level-select frame. It draws the title unless the main menu is transitioning out, then
		// the menu. Outside menu transitions it also draws the share caption, one hover tooltip
		// per button kind, and the per-row buttons.
		CTMain.BeginSpriteBatch();
		if (LevelEditorStatus == LevelEditorStatus.LevelSelect)
		{
			if (CTMain.CTMainMenu.MainMenu.TransitionOut == false)
				CTMain.SpriteBatch.Draw(CTHUD.texTitleLevelEditor, CTHUD.vecTitlePos, null, CTHUD.cWhite, 0.0f, CTHUD.vecTitleOrigin, 1.0f, SpriteEffects.None, 1.0f);
			
			menuLevelEditor.Draw();

			if (CTMain.MenuTransitioning == false)
			{
                // j counts only entries with ListSPorMP >= 0, so shift counts in advance the
                // leading rows visible at the top. When the view starts at entry 0, shift is 1 on
                // PC and 2 elsewhere; when it starts at entry 1, it is 0 and 1; otherwise it is 0.
                int shift = 0;
                if (menuLevelEditor.BoundStart == 0)
                    shift = CTMain.IsOnPC ? 1 : 2;
                else if (menuLevelEditor.BoundStart == 1)
                    shift = CTMain.IsOnPC ? 0 : 1;

                if (SteamMgr.IsRunning)
                {
                    CTMain.CTHUD.DrawOutline(CTMain.Font24, strNumSharedLevels, vecSharedLevels + vecSharedAlert, CTHUD.cWhite, 1f);
                    CTMain.SpriteBatch.DrawString(CTMain.Font24, strNumSharedLevels, vecSharedLevels + vecSharedAlert, CTHUD.cMaroon);
                }
                
                // Only the first highlighted delete button gets a tooltip. Its position, centred
                // and one line height plus 8 pixels above msgBack, is computed on first use and
                // then cached. The share and workshop tooltips work the same way.
                for (int i = 0; i < IconButtonDelete.Length; ++i)
                if (IconButtonDelete[i].Visible && IconButtonDelete[i].IsHighlighted)
                {
                    if (vecButtonTooltip[0].sqrMagnitude == 0f)
                        vecButtonTooltip[0] = new Vector2(CTMain.SCREENAREA.center.x - CTMain.Font24.MeasureString("Delete this level.").x * 0.5f, msgBack.Position.y - 8f - CTMain.Font24.MeasureString("Hi.").y);
    
                    CTMain.CTHUD.DrawOutline(CTMain.Font24, "Delete this level.", vecButtonTooltip[0], CTHUD.cBlack, 1f);
                    CTMain.SpriteBatch.DrawString(CTMain.Font24, "Delete this level.", vecButtonTooltip[0], CTHUD.cRed);
                    break;
                }
                
                for (int i = 0; i < IconButtonShare.Length; ++i)
                if (IconButtonShare[i] != null && IconButtonShare[i].Visible && IconButtonShare[i].IsHighlighted)
                {
                    if (vecButtonTooltip[1].sqrMagnitude == 0f)
                        vecButtonTooltip[1] = new Vector2(CTMain.SCREENAREA.center.x - CTMain.Font24.MeasureString("Publish or Update level on Steam Workshop.").x * 0.5f, msgBack.Position.y - 8f - CTMain.Font24.MeasureString("Hi.").y);
    
                    CTMain.CTHUD.DrawOutline(CTMain.Font24, "Publish or Update level on Steam Workshop.", vecButtonTooltip[1], CTHUD.cBlack, 1f);
                    CTMain.SpriteBatch.DrawString(CTMain.Font24, "Publish or Update level on Steam Workshop.", vecButtonTooltip[1], CTHUD.cRed);
                    break;
                }
                
                for (int i = 0; i < IconButtonWorkshop.Length; ++i)
                if (IconButtonWorkshop[i] != null && IconButtonWorkshop[i].Visible && IconButtonWorkshop[i].IsHighlighted)
                {
                    if (vecButtonTooltip[2].sqrMagnitude == 0f)
                        vecButtonTooltip[2] = new Vector2(CTMain.SCREENAREA.center.x - CTMain.Font24.MeasureString("Remove level from Steam Workshop.").x * 0.5f, msgBack.Position.y - 8f - CTMain.Font24.MeasureString("Hi.").y);

                    CTMain.CTHUD.DrawOutline(CTMain.Font24, "Remove level from Steam Workshop.", vecButtonTooltip[2], CTHUD.cBlack, 1f);
                    CTMain.SpriteBatch.DrawString(CTMain.Font24, "Remove level from Steam Workshop.", vecButtonTooltip[2], CTHUD.cRed);
                    break;
                }
                
				// Row buttons and type icons are skipped while a save is running.
				if (StorageHandler.SaveInProcess == false)
				{
                    int j = shift;
					for (int i = menuLevelEditor.BoundStart; i < menuLevelEditor.BoundEnd; ++i)
					{
                        if (CTMain.IsOnPC && ListSPorMP[i] >= 0)
                        {
                            IconButtonDelete[i].Visible = IconButtonShare[i].Visible = IconButtonWorkshop[i].Visible = true;
                            // The button y is OffsetY + (TextSpacing + TextHeight) * j +
                            // HalfHeight - 32 * Scale. For example, with a 40-pixel row, j = 2 and
                            // Scale 1, it is OffsetY + 80 + HalfHeight - 32.
                            IconButtonDelete[i].Position.y = IconButtonShare[i].Position.y = IconButtonWorkshop[i].Position.y = menuLevelEditor.OffsetY + (menuLevelEditor.TextSpacing + menuLevelEditor.TextHeight) * j + menuLevelEditor.HalfHeight - 32 * IconButtonDelete[i].Scale;
                            IconButtonDelete[i].Draw();
                            if (SteamMgr.IsRunning)
                            {
                                IconButtonShare[i].Draw();
                                if (IsShared(i))
                                {
                                    IconButtonWorkshop[i].Draw();
                                    IconButtonWorkshop[i].Visible = true;
                                }
                                else
                                    IconButtonWorkshop[i].Visible = false;
                            }
                        }
                        if (ListSPorMP[i] >= 0)
                        {
                            rectLevelType.x = CTMain.TITLESAFEAREA.x;
                            rectLevelType.y = (int)(menuLevelEditor.OffsetY + (menuLevelEditor.TextSpacing + menuLevelEditor.TextHeight) * j);
                            rectLevelType.height = rectLevelType.width = (int)(menuLevelEditor.TextHeight + menuLevelEditor.TextSpacing);
                            // The single/multiplayer icon is drawn only on consoles, although the
                            // rectangle is updated on PC as well.
                            if (!CTMain.IsOnPC)
                                CTMain.SpriteBatch.Draw(ListSPorMP[i] == 0 ? texIconSP : texIconMP, rectLevelType, CTHUD.cWhite);
                        }

                        if (ListSPorMP[i] >= 0)
                            j++;
					}	
				}
			}
		}
		CTMain.SpriteBatch.End();// Immediate End 
		
		// Editing frame: first the background and the level objects, then the tooltip layout, then
		// one deferred batch. That batch holds the held template, link markers and lines,
		// multiplayer markers, the icon window, the title-safe overlay and the cursor.
		if(LevelEditorStatus == LevelEditorStatus.Editing)
		{
			CTMain.BeginSpriteBatch(SpriteSortMode.Immediate);
			backgroundPos.x = CTMain.TITLESAFEAREA.center.x;
			backgroundPos.y = CTMain.TITLESAFEAREA.center.y;
			backgroundOrigin.x = 640;
			backgroundOrigin.y = 480;
			// The background of the current style is drawn at the title-safe centre with origin
			// (640, 480) and a gray tint.
			CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, 63), backgroundPos, null, CTHUD.cGray, 0f, backgroundOrigin, 1f, SpriteEffects.None, 0f);
			CTMain.SpriteBatch.End();

            CTMain.BeginSpriteBatch(SpriteSortMode.UnityDeferred);

			foreach(LevelObject lo in LevelCurrent.ListAllObjects)
			{
				// While a link is being made, every object except Buttons is drawn translucent so
				// the possible targets stand out. Only critters pass their SpriteEffects, so their
				// facing shows.
				if (lo.AnimationCurrent != null)
				{
					if (lo.Type != typeof(Critter))
					{
						CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, lo.TextureID), lo.ScreenPosition, lo.AnimationCurrent.animationFrame, (lvlLinkObject != null && lo.GetType() != typeof(Button)? CTHUD.cTranslucent : lo.Color), lo.Rotation, lo.Origin, lo.Scale, SpriteEffects.None, lo.DrawOrder + lo.DrawOrderModifier);
					}
					else
					{
						CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, lo.TextureID), lo.ScreenPosition, lo.AnimationCurrent.animationFrame, (lvlLinkObject != null && lo.GetType() != typeof(Button)? CTHUD.cTranslucent : lo.Color), lo.Rotation, lo.Origin, lo.Scale, lo.SpriteEffects, lo.DrawOrder + lo.DrawOrderModifier);
					}
				}
				else
				{
					CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, lo.TextureID), lo.ScreenPosition, null, (lvlLinkObject != null && lo.GetType() != typeof(Button)? CTHUD.cTranslucent : lo.Color), lo.Rotation, lo.Origin, lo.Scale, SpriteEffects.None, lo.DrawOrder + lo.DrawOrderModifier);
				}
			}
			CTMain.SpriteBatch.End();
			
			// All tooltips are hidden and unbound each frame; only those rebuilt below become
			// visible.
			for(int i = 0; i < msgTooltip.Length; ++i)
			{
				msgTooltip[i].Visible = false;
				msgTooltip[i].ButtonList.Clear();
			}
			
			TooltipList.Clear();
			
			// Builds the tooltip list for the first object under the cursor. Without Q held, it
			// lists colour, rotate and the type's action. With Q held, only a Button under the
			// cursor gets the release hint, and only while a link is in progress.
			if(lvlActiveObject == null && !IconWindowOpen)
			{
				foreach(LevelObject lo in LevelCurrent.ListAllObjects)
				{
					if(lo.BoundingRect.Contains2(CTMain.MousePoint))
					{
						if(!(Input.GetKey(KeyCode.Q)))
						{
							if(lo.Colorable)
							{
								msgTooltip[0].Text = CTMain.IsOnPC ? "[Ck] Change Color" : "[YB] Change Color";
								TooltipList.Add(msgTooltip[0]);
							}
							
							if(lo.Rotatable)
							{
								msgTooltip[1].Text = CTMain.IsOnPC ? "[Rk] Rotate" : "[DU] Rotate";
								TooltipList.Add(msgTooltip[1]);
							}
							
							if(lo.Toggleable || lo.Type == typeof(InfoPoint) || lo.Type == typeof(ButtonLight))
							{
								msgTooltip[3].Text = CTMain.IsOnPC ? "[Qk] Link to Button" : "[LB] Link to Button";
								
								if(lo.Type == typeof(InfoPoint))
								{
									msgTooltip[2].Text = CTMain.IsOnPC ? "[Zk] Enter Text" : "[RB] Enter Text";
									TooltipList.Add(msgTooltip[2]);
								}
								else if(lo.Type == typeof(ButtonLight))
								{
									msgTooltip[2].Text = CTMain.IsOnPC ? "[Zk] Toggle, Currently: " : "[RB] Toggle, Currently: ";
									msgTooltip[2].Text += lo.Enabled ? "On" : "Off";
									TooltipList.Add(msgTooltip[2]);
								}
								else if(lo.Type == typeof(WaterPipe))
								{
									msgTooltip[0].Text = CTMain.IsOnPC ? "[Ck] Flow Rate, Currently: " : "[YB] Flow Rate, Currently :";
									WaterPipe wp = (WaterPipe)lo;
									msgTooltip[0].Text += wp.GetAmount();
									TooltipList.Add(msgTooltip[0]);
									
									msgTooltip[2].Text = CTMain.IsOnPC ? "[Zk] Toggle, Currently: " : "[RB] Toggle, Currently: ";
									msgTooltip[2].Text += lo.Enabled ? "Enabled" : "Disabled";
									TooltipList.Add(msgTooltip[2]); 
								}
								else if(lo.Type == typeof(Critter))
								{
									msgTooltip[2].Text = CTMain.IsOnPC ? "[Zk] Toggle, Currently: " : "[RB] Toggle, Currently: ";
									if (lo.Enabled == false)
									{
										msgTooltip[2].Text += "Save-able";
									}
									else if (lo.Enabled == true && lo.Permanent == false)
									{
										msgTooltip[2].Text += "Expendable";
									}
									else if (lo.Enabled == true && lo.Permanent == true)
									{
										msgTooltip[2].Text += "Permanent";
									}
									
									msgTooltip[3].Text = CTMain.IsOnPC ? "[Rk] Rotate, Currently facing: " : "[DU] Rotate, Currently facing: ";
									msgTooltip[3].Text += lo.SpriteEffects == SpriteEffects.None ? "Right" : "Left";
									
									TooltipList.Add(msgTooltip[2]);
									TooltipList.Add(msgTooltip[3]);
								}
								else if(lo.Type == typeof(BossBot))
								{
									BossBot bb = (BossBot)lo;
									msgTooltip[2].Text = CTMain.IsOnPC ? "[Zk] Toggle Type, Currently: " : "[RB] Toggle Type, Currently: ";
									msgTooltip[2].Text += bb.BossType.ToString();
									TooltipList.Add(msgTooltip[2]);
								}
								else if(lo.Type == typeof(Bullseye) || lo.Type == typeof(AmmoCreator))
								{
									msgTooltip[2].Text = CTMain.IsOnPC ? "[Zk] Toggle, Currently: " : "[RB] Toggle, Currently: ";
									msgTooltip[2].Text += lo.Enabled ? "Player 2" : "Player 1";
									TooltipList.Add(msgTooltip[2]);
								}
                                else if(lo.Type == typeof(Bomb))
								{
									msgTooltip[2].Text = CTMain.IsOnPC ? "[Qk] Link to Button" : "[LB] Link to Button";
									TooltipList.Add(msgTooltip[2]);
								}
								else
								{
									msgTooltip[2].Text = CTMain.IsOnPC ? "[Zk] Toggle, Currently: " : "[RB] Toggle, Currently: ";
									msgTooltip[2].Text += lo.Enabled ? "Enabled" : "Disabled";
									TooltipList.Add(msgTooltip[2]);
									TooltipList.Add(msgTooltip[3]);
								}
							}
							
							TooltipObj = lo;
							break;
						}
						else
						{
							if(lo.Type == typeof(Button) && lvlLinkObject != null)
							{
								msgTooltip[2].Text = CTMain.IsOnPC ? "[Qk] Release to confirm Button link": "[LB] Release to confirm Button link";
								TooltipList.Add(msgTooltip[2]);
							}
							
							TooltipObj = lo;
							break;
						}
					}
				}
				
				// Stacks the tooltips: the width is the widest line, and the height is the sum of
				// each line's height plus 20. Lines are hidden instead while a visible message box
				// is current.
				if(TooltipList.Count > 0)
				{
					TooltipWidth = 0f;
					TooltipHeight = 0f;
					for(int i = 0; i < TooltipList.Count; ++i)
					{
						if(CTHUD.CurrentMessageBox == null || !CTHUD.CurrentMessageBox.Visible)
						{
							TooltipList[i].Visible = true;
							
							if(TooltipList[i].Font.MeasureString(TooltipList[i].Text).x > TooltipWidth)
								TooltipWidth = TooltipList[i].Font.MeasureString(TooltipList[i].Text).x;
							
							TooltipHeight += TooltipList[i].Font.MeasureString(TooltipList[i].Text).y + 20f;
						}
						else
						{
							TooltipList[i].Visible = false;
						}
						
						if(!TooltipList[i].OutlineEnabled) 
							TooltipList[i].AddOutline(1, CTHUD.cBlack);
					}
					
					// Places the stack 8 pixels below the object if it fits on screen, else 8
					// pixels above it; likewise to the right, else to the left. For example, for
					// an object spanning y 600 to 680 with a 120-pixel stack on a 720-pixel
					// screen, 680 + 120 + 8 exceeds 720, so the stack starts at 600 - 8 - 120 =
					// 472.
					float xOff = 0f;
					float yOff = 0f;
					
					// Correct X and Y offset so that message box is (hopefully) visible
					
					if(TooltipObj.BoundingRect.yMax + TooltipHeight + 8f < CTMain.SCREENAREA.height)
					{
						yOff = TooltipObj.BoundingRect.yMax + 8f;
					}
					else
					{
						yOff = TooltipObj.BoundingRect.y - 8f - TooltipHeight;
					}
					
					if(TooltipObj.BoundingRect.xMax + TooltipWidth + 8f < CTMain.SCREENAREA.width)
					{
						xOff = TooltipObj.BoundingRect.xMax + 8f;
					}
					else
					{
						xOff = TooltipObj.BoundingRect.x - 8f - TooltipWidth;
					}
					
					// Lines are spaced evenly, TooltipHeight divided by the line count apart.
					for (int i = 0; i < TooltipList.Count; ++i)
					{
						TooltipList[i].Position.x = xOff;
						TooltipList[i].Position.y = yOff + (i * (TooltipHeight / TooltipList.Count));
						TooltipList[i].ButtonsAdded = false;
					}
					// Clamps x into the title-safe area. Each line is measured first so that the
					// right-edge clamp can subtract its width.
					for(int i = 0; i < TooltipList.Count; ++i)
					{
						TooltipList[i].StoreDimensions();
						
						if(TooltipList[i].Position.x < CTMain.TITLESAFEAREA.x)
						{
							TooltipList[i].Position.x = CTMain.TITLESAFEAREA.x;
						}
						else if(TooltipList[i].Position.x > CTMain.TITLESAFEAREA.xMax)
						{
							TooltipList[i].Position.x = CTMain.TITLESAFEAREA.xMax - TooltipList[i].Dimensions.x;
						}
					}
				}
			}
			
			CTMain.BeginSpriteBatch(SpriteSortMode.Deferred);

			// The held template is drawn translucent, unrotated and on top, at its snapped
			// position.
			if (lvlActiveObject != null)
			{
                if (lvlActiveObject.AnimationCurrent == null)
                    CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, lvlActiveObject.TextureID), lvlActiveObject.Position, null, CTHUD.cTranslucent, 0f, lvlActiveObject.Origin, lvlActiveObject.Scale, SpriteEffects.None, 1f);
                else
                    CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, lvlActiveObject.TextureID), lvlActiveObject.Position, lvlActiveObject.AnimationCurrent.animationFrame, CTHUD.cTranslucent, 0f, lvlActiveObject.Origin, lvlActiveObject.Scale, SpriteEffects.None, 1f);
			}
			
			// While linking with Q held, each Button gets a marker 16 pixels along its rotation
			// minus 90 degrees. At rotation 0 that is (cos -90, sin -90) * 16 = (0, -16), which is
			// 16 pixels up.
			if (lvlLinkObject != null && Input.GetKey(KeyCode.Q))
			{
				foreach(LevelObject lo in LevelCurrent.ListAllObjects)
				{
					if (lo.GetType() == typeof(Button))
					{
						Vector2 shiftVector = Vector2.zero;
						float modAngle = lo.Rotation - MathHelper.ToRadians(90f);
						shiftVector.x = Mathf.Cos(modAngle); shiftVector.y = Mathf.Sin(modAngle); shiftVector *= 16;
						
						CTMain.SpriteBatch.Draw(texButtonLinkSelect, lo.Position + shiftVector, null, CTHUD.cWhite, 0f, CTIngame.vec64, 1f, SpriteEffects.None, 0.9f);
					}
				}
			}
			
			// Link lines form an L from the linked object to its button: a 2-pixel horizontal run
			// at the object's y, then a vertical run at the button's x. For example, for an object
			// at (100, 200) and a button at (300, 50), the horizontal run covers x 100 to 300 at y
			// 200 and the vertical run covers y 50 to 200 at x 300. Equal x values draw a 1-pixel
			// dot instead of the horizontal run.
			foreach(LevelObject lo in LevelCurrent.ListAllObjects)// Draw Link lines from Buttons to their activators
			{
				if (lo.Activator != 0)
				{
					foreach(LevelObject l2 in LevelCurrent.ListAllObjects)
					{
						if(l2.UniqueID == lo.Activator)
						{
							tempActivator = l2;
						}
					}
					
					xRect.width = 0;
					if(lo.Position.x != tempActivator.Position.x)
					{
						int beg = lo.Position.x < tempActivator.Position.x ? (int)lo.Position.x : (int)tempActivator.Position.x;
						xRect.x = beg;
						xRect.y = (int)lo.Position.y;
						xRect.height = 2;
						xRect.width = (int)Mathf.Abs(tempActivator.Position.x - lo.Position.x);
					}
					else
					{
						xRect.x = (int)lo.Position.x;
						xRect.y = (int)lo.Position.y;
						xRect.height = xRect.width = 1;
					}
					if (xRect.width != 0)
					{
						CTMain.SpriteBatch.Draw(texWhite, xRect, CTHUD.cRed);
					}
					
					yRect.height = 0;
					if(lo.Position.y != tempActivator.Position.y)
					{
						yRect.width = 2;
						yRect.height = (int)Mathf.Abs(lo.Position.y - tempActivator.Position.y);
						if(xRect.width != 0)
						{
							int bex = lo.Position.x < tempActivator.Position.x ? (int)xRect.xMax : (int)xRect.x;
							yRect.x = bex;
						}
						int bey = lo.Position.y < tempActivator.Position.y ? (int)lo.Position.y : (int)tempActivator.Position.y;
						yRect.y = bey;
					}
					if (yRect.height != 0)
					{
						CTMain.SpriteBatch.Draw(texWhite, yRect, CTHUD.cRed);
					}
				}
			}
			// Multiplayer markers: P1 or P2 at the right edge of each assigned target and
			// elevator, centred vertically on its box. Bullseyes and ammo creators show P2 when
			// Enabled and P1 otherwise, matching their tooltip.
			if(LevelCurrent.RulesetType == RulesetType.Multiplayer)
				{
				if(LevelCurrent.MP_TargetPlayer1 >= 0 && Fetch(LevelCurrent.MP_TargetPlayer1) != null)
				{
					MP_PlayerPointer.x = Fetch(LevelCurrent.MP_TargetPlayer1).BoundingRect.xMax;
					MP_PlayerPointer.y = Fetch(LevelCurrent.MP_TargetPlayer1).BoundingRect.center.y;
					CTMain.SpriteBatch.Draw(texP1, MP_PlayerPointer, null, CTHUD.cWhite, 0f, MP_PlayerPointerOrigin, 1f, SpriteEffects.None, 1f);
				}
				if(LevelCurrent.MP_TargetPlayer2 >= 0 && Fetch(LevelCurrent.MP_TargetPlayer2) != null)
				{
					MP_PlayerPointer.x = Fetch(LevelCurrent.MP_TargetPlayer2).BoundingRect.xMax;
					MP_PlayerPointer.y = Fetch(LevelCurrent.MP_TargetPlayer2).BoundingRect.center.y;
					CTMain.SpriteBatch.Draw(texP2, MP_PlayerPointer, null, CTHUD.cWhite, 0f, MP_PlayerPointerOrigin, 1f, SpriteEffects.None, 1f);
				}
				if(LevelCurrent.MP_Elevator1 >= 0 && Fetch(LevelCurrent.MP_Elevator1) != null)
				{
					MP_PlayerPointer.x = Fetch(LevelCurrent.MP_Elevator1).BoundingRect.xMax;
					MP_PlayerPointer.y = Fetch(LevelCurrent.MP_Elevator1).BoundingRect.center.y;
					CTMain.SpriteBatch.Draw(texP1, MP_PlayerPointer, null, CTHUD.cWhite, 0f, MP_PlayerPointerOrigin, 1f, SpriteEffects.None, 1f);
				}
				if(LevelCurrent.MP_Elevator2 >= 0 && Fetch(LevelCurrent.MP_Elevator2) != null)
				{
					MP_PlayerPointer.x = Fetch(LevelCurrent.MP_Elevator2).BoundingRect.xMax;
					MP_PlayerPointer.y = Fetch(LevelCurrent.MP_Elevator2).BoundingRect.center.y;
					CTMain.SpriteBatch.Draw(texP2, MP_PlayerPointer, null, CTHUD.cWhite, 0f, MP_PlayerPointerOrigin, 1f, SpriteEffects.None, 1f);
				}
				
				foreach(LevelObject lo in LevelCurrent.ListAllObjects)
				{
					if(lo.Type == typeof(Bullseye) || lo.Type == typeof(AmmoCreator))
					{
						MP_PlayerPointer.x = lo.BoundingRect.xMax;
						MP_PlayerPointer.y = lo.BoundingRect.center.y;
						CTMain.SpriteBatch.Draw(lo.Enabled ? texP2 : texP1, MP_PlayerPointer, null, CTHUD.cWhite, 0f, MP_PlayerPointerOrigin, 1f, SpriteEffects.None, 1f);
					}
				}
			}

			// The page label shows only when the palette fills at least one page. With 26 slots on
			// PC that does not happen; with 29 elsewhere it does.
			if (IconWindowOpen && iAvailableObjects >= ObjectsPerPage)
			{
				msgNextObjects.Visible = true;
			}
			else
			{
				msgNextObjects.Visible = false;
			}
			
			// Draws all 28 cells of the page as frames with a white or gray fill depending on
			// hover, then the templates that exist. The hovered template is opaque and shows its
			// label; the others are translucent.
			if(IconWindowOpen)
			{
	        	for (int i = (ObjectsPerPage*Page); i < (ObjectsPerPage + (ObjectsPerPage)*Page); i++)
	        	{
					Rect r2 = new Rect(rectIcon[i].x + 8, rectIcon[i].y + 8, rectIcon[i].width - 16, rectIcon[i].height - 16);
					
					if (rectIcon[i].Contains2(CTMain.MousePoint))
					{
						CTMain.SpriteBatch.Draw(texWhite, r2, CTHUD.cWhite);
					}
					else
					{
						CTMain.SpriteBatch.Draw(texWhite, r2, CTHUD.cGray);
					}
					
					CTMain.SpriteBatch.Draw(CTMain.texDebugShape, rectIcon[i], CTHUD.cWhite);
	        	}
				
	        	for (int i = (ObjectsPerPage*Page); i < (ObjectsPerPage + (ObjectsPerPage)*Page); i++)
				{
					iconWindowCenter.x = rectIcon[i].center.x;
					iconWindowCenter.y = rectIcon[i].center.y;
					
					if(i < iAvailableObjects)
					{
						if (rectIcon[i].Contains2(CTMain.MousePoint))
						{
							iconWindowColor = CTHUD.cWhite;
							iconLvlMsg[i].Visible = true;
						}
						else
						{
							iconWindowColor = CTHUD.cTranslucent;
						}
					}
					if(i < iAvailableObjects)
					{
						if(iconLvlObject[i].AnimationCurrent == null)
						 	CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, iconLvlObject[i].TextureID), iconWindowCenter + iconLvlObject[i].PositionOffsetLE, null, iconWindowColor, 0f, iconLvlObject[i].Origin, iconLvlObject[i].ScaleLevelEditor, SpriteEffects.None, 1f);
						else
		                	CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelCurrent.LevelStyle, iconLvlObject[i].TextureID), iconWindowCenter + iconLvlObject[i].PositionOffsetLE, iconLvlObject[i].AnimationCurrent.animationFrame, iconWindowColor, 0f, iconLvlObject[i].Origin, iconLvlObject[i].ScaleLevelEditor, SpriteEffects.None, 1f);
					}
				}
			}
			
			// The title-safe overlay is drawn over everything, and the arrow cursor only for the
			// local game type.
			CTMain.SpriteBatch.Draw(texTSA_720p, rectTSA_720p, CTHUD.cWhite);
			
			if (CTMain.GameType == GameType.Local)
            {
				CTMain.SpriteBatch.Draw(texArrow, rectArrow, CTHUD.cWhite);
			}

			CTMain.SpriteBatch.End();
		}
	}

	/// <summary>
	/// True when any object has UniqueID i; the whole list is always scanned.
	/// </summary>
	public bool Exists(int i)
	{
		bool flag = false;
		foreach(LevelObject lo in LevelCurrent.ListAllObjects)
		{
			if (lo.UniqueID == i)
			{
				flag = true;
			}
		}
		
		return flag;
	}
	/// <summary>
	/// Returns the first object with UniqueID i, or null. Draw calls it several times per marker,
	/// and each call is a new linear scan.
	/// </summary>
	public LevelObject Fetch(int i)
	{
		foreach(LevelObject lo in LevelCurrent.ListAllObjects)
		{
			if (lo.UniqueID == i)
			{
				return lo;
			}
		}
		
		return null;
	}

}

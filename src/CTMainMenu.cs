/*
 * Drives the title screen and its level-select lists: it builds the main menu and the campaign,
 * trial, special and custom level menus, works out each frame which levels are unlocked, reacts to
 * clicks and keys, and draws titles, lock icons, scores and hint texts. The constructor creates
 * the HUD messages, registers them with CTHUD and fills the static cost tables. The first Update
 * call then fills and lays out the menus, so the menus are empty until that call. Update and Draw
 * share the menus, the static lists indexed by campaign level, and menuLastActive, which records
 * which level list the Page Up/Down cycle is on. Draw ends by storing the selection it showed, and
 * ReturnLastStoredString compares against that value to reuse its cached text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one title-screen instance, plus static lists and flags that other game code reads, such as
/// the cost tables, the trial-to-campaign index map and the level-of-the-week flag.
/// </summary>
public class CTMainMenu
{
	#region Constructors
	/// <summary>
	/// Instance field initializers run before this body, so the msg fields used below already exist
	/// here. Every Message made or adjusted here is handed to CTHUD; after that, Update and Draw
	/// only switch Visible, Text and positions.
	/// </summary>
	public CTMainMenu()
	{
		// Blurbs 0 to 9 are fixed captions shown under the main menu, keyed by menu label further
		// down; index 10 is built below from the level of the week.
		msgBlurb[0] = new Message("Play with yourself... in a socially acceptable manner.", CTMain.Font24, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		msgBlurb[1] = new Message("Justification for having friends. (Local Multiplay)", CTMain.Font24, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		msgBlurb[2] = new Message("Chores + Validation = Self-Esteem", CTMain.Font24, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		msgBlurb[3] = new Message("Craft your own sad little levels.", CTMain.Font24, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		msgBlurb[4] = new Message("Adjust settings and/or expectations.", CTMain.Font24, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		msgBlurb[5] = new Message("(The developer was born without tact or humility, so please vote!)", CTMain.Font24, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		msgBlurb[6] = new Message("Learn about this game and the handsome person who designed it.", CTMain.Font24, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		msgBlurb[7] = new Message("It costs less than a 30 pack of ramen!", CTMain.Font24, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		msgBlurb[8] = new Message("It's not an addiction if you take breaks.", CTMain.Font24, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		msgBlurb[9] = new Message("Mouth breathers' contributions to society.", CTMain.Font24, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		
		// Fallback caption, used when there is no level of the week or its DateModified was never
		// set.
		string blurb = "Ahhh... the siren call of the Interwebs and its renewable bounty.";
		// A DateModified equal to default(DateTime) counts as having no date, so the fallback text
		// stays.
		if (LevelOfTheWeek != null && LevelOfTheWeek.DateModified != default(DateTime))
		{
			int leftover = 0;
			// Moves the date to a Sunday (DayOfWeek runs 0 for Sunday to 6 for Saturday). Friday
			// (5) and Saturday (6) move forward to the next Sunday, by 7 - 5 = 2 and 7 - 6 = 1
			// days. Any other day moves back to the Sunday of its week: Wednesday (3) gets -3, and
			// Sunday itself gets 0.
			if ((int)LevelOfTheWeek.DateModified.DayOfWeek - 5 >= 0)
				leftover += 7 - (int)LevelOfTheWeek.DateModified.DayOfWeek;
			else
				leftover = (int)LevelOfTheWeek.DateModified.DayOfWeek * -1;
			DateTime dt = LevelOfTheWeek.DateModified.AddDays(leftover);
			
			// Month runs 1 to 12, hence Months[Month - 1]. A date moved to 7 March gives: Week of
			// 7 March: followed by the level name in quotes.
			blurb = "Week of " + dt.Day + " " + Months[dt.Month - 1] + ": " + "\"" + LevelOfTheWeek.Name + "\"";
		}
		
		msgBlurb[10] = new Message(blurb, CTMain.Font24, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		
		// Maps each main-menu label to its caption. Update looks up the selected entry's Text here
		// every frame while the main menu is active, so every label that can appear in MainMenu
		// needs a key. Dictionary.Add throws on a duplicate key, so the keys must stay distinct.
		dictBlurb.Add(strSingleplayer, msgBlurb[0]);
		dictBlurb.Add(strMultiplayer, msgBlurb[1]);
		dictBlurb.Add(strAchievements, msgBlurb[2]);
		dictBlurb.Add(strLevelEditor, msgBlurb[3]);
		dictBlurb.Add(strOptions, msgBlurb[4]);
		dictBlurb.Add(strGreenlight, msgBlurb[5]);
		dictBlurb.Add(strUpdates, msgBlurb[6]);
		dictBlurb.Add(strUnlock, msgBlurb[7]);
		// The console rebuild in Update uses the label "Unlock Full Game" instead of strUnlock, so
		// both labels point at caption 7.
		dictBlurb.Add("Unlock Full Game", msgBlurb[7]);
		dictBlurb.Add(strExit, msgBlurb[8]);
		dictBlurb.Add(strWorkshop, msgBlurb[9]);
		dictBlurb.Add(strLevelOfTheWeek, msgBlurb[10]);
		
		// Draw shows index 0 for a locked special level and 1 for an unlocked one. It shows index
		// 2 instead in trial mode for any special level past the first two.
		msgSpecialLock[0] = new Message("Unlock this level by earning:", CTMain.Font24, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		msgSpecialLock[1] = new Message("You unlocked this level by earning:", CTMain.Font24, CTHUD.cDarkGray, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		msgSpecialLock[2] = new Message("You can only unlock this level in the full game.", CTMain.Font24, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);

		msgSpecialTrialMode = new Message("This level can only be unlocked if you purchase the full game.", CTMain.Font24, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
		
		// Captions start registered but Update hides them all each frame and then shows only the
		// one for the current selection.
		for (int i = 0; i < msgBlurb.Length; i++)
			CTHUD.AddMessage(msgBlurb[i]);
		
		// Moved 64 on y, the same offset the level hint messages get further down, so these
		// bottom-anchored notices share one row.
		msgSpecialTrialMode.Position.y -= 64f;
		CTHUD.AddMessage(msgSpecialTrialMode);
		
		// The back hint is clickable; Update treats a click on it like the Escape key.
		msgBack.MakeClickable(CTHUD.cPink);
		CTHUD.AddMessage(msgBack);
		
		// The RT hints (clicked like Page Down) sit 320 to the right of the LT hints (clicked like
		// Page Up) on the same bottom row. The fast-scroll pair sits 40 further along y.
		msgCampaignRT.Position.x += 320f;
		msgCustomRT.Position.x += 320f;
		msgSpecialRT.Position.x += 320f;
		msgFastL.Position.y += 40f;
		msgFastR.Position.y += 40f;
		// msgFastR starts where msgFastL's measured text ends, so the two read as one line. On PC
		// both texts are empty.
		msgFastR.Position.x = msgFastL.Position.x + msgFastL.Font.MeasureString(msgFastL.Text).x;
		
		msgCampaignLT.MakeClickable(CTHUD.cPink);
		msgCampaignRT.MakeClickable(CTHUD.cPink);
		msgSpecialLT.MakeClickable(CTHUD.cPink);
		msgSpecialRT.MakeClickable(CTHUD.cPink);
		msgCustomLT.MakeClickable(CTHUD.cPink);
		msgCustomRT.MakeClickable(CTHUD.cPink);
		
		CTHUD.AddMessage(msgFastL);
		CTHUD.AddMessage(msgFastR);
		CTHUD.AddMessage(msgCampaignLT);
		CTHUD.AddMessage(msgCampaignRT);
		CTHUD.AddMessage(msgSpecialLT);
		CTHUD.AddMessage(msgSpecialRT);
		CTHUD.AddMessage(msgCustomLT);
		CTHUD.AddMessage(msgCustomRT);
		
		// StoreDimensions must run before Dimensions is read. The blog link moves four text
		// heights toward smaller y, and Twitter and Facebook are then stacked one blog-text height
		// apart after it, giving a column of three links.
		msgLinkBlog.StoreDimensions();
		msgLinkBlog.Position.y -= msgLinkBlog.Dimensions.y * 4f;
		
		msgLinkBlog.MakeClickable(CTHUD.cWhite);
		msgLinkTwitter.Position.y = msgLinkBlog.Position.y + msgLinkBlog.Dimensions.y;
		msgLinkFacebook.Position.y = msgLinkTwitter.Position.y + msgLinkBlog.Dimensions.y;
		msgLinkTwitter.MakeClickable(CTHUD.cWhite);
		msgLinkFacebook.MakeClickable(CTHUD.cWhite);
		
		CTHUD.AddMessage(msgLinkBlog);
		CTHUD.AddMessage(msgLinkFacebook);
		CTHUD.AddMessage(msgLinkTwitter);
		
		// Trial costs in saved Critters: row 0 is free, row 1 needs 1 and every later row needs 2.
		// With ten trial levels the list reads 0,1,2,2,2,2,2,2,2,2. The first two costs are added
		// even if TrialHandoffList is shorter.
		SPTrialCostList.Add(0);
		SPTrialCostList.Add(1);
		
		for (int i = 2; i < Campaign.Instance.TrialHandoffList.Count; i++)
			SPTrialCostList.Add(2);
		
		// Cost texts are formatted once here so the draw code can use ready strings.
		foreach (int i in SPTrialCostList)
			strTrialCostList.Add(i.ToString());
		
		// Six stages of LevelsPerStage levels each, so there are 6 × LevelsPerStage costs in the
		// same order as the campaign entries. The first level of the game is free and the second
		// needs 1. Other levels need 2, and the last level of each stage costs 0 because Update
		// gates it on beating its stage instead. With LevelsPerStage 10, stage one reads
		// 0,1,2,2,2,2,2,2,2,0 and every later stage is nine 2s followed by a 0.
		for (int j = 0; j < 6; j++)
		{
			for (int i = 0; i < Campaign.Instance.LevelsPerStage; i++)		
			{	if (j == 0 && i == 0)
					SPCampaignCostList.Add(0);
				else
				if (j == 0 && i == 1)
					SPCampaignCostList.Add(1);
				else
				if (i < Campaign.Instance.LevelsPerStage - 1)
					SPCampaignCostList.Add(2);
				else
				{
					SPCampaignCostList.Add(0);
				}
			}
		}
		
		foreach (int i in SPCampaignCostList)
			strCampaignCostList.Add(i.ToString());
		
		// Text of each level's best possible count, used as the second half of the best/possible
		// label beside each row.
		foreach (int i in CTMain.PlayerBestPossible)
			strPlayerBestPossible.Add(i.ToString());
		
		// The level hint messages take the same 64 offset as the trial notice. Draw decides each
		// frame which one, if any, is visible.
		msgNotBeaten.Position.y -= 64f;
		CTHUD.AddMessage(msgNotBeaten);
		
		msgUnlockNeeded.Position.y -= 64f;
		CTHUD.AddMessage(msgUnlockNeeded);
		
		msgBeatSpecial.Position.y -= 64f;
		CTHUD.AddMessage(msgBeatSpecial);
		
		msgBeatStage.Position.y -= 64f;
		CTHUD.AddMessage(msgBeatStage);
		
		msgPerfect.Position.y -= 64f;
		CTHUD.AddMessage(msgPerfect);

		msgSomeSaved.Position.y -= 64f;
		CTHUD.AddMessage(msgSomeSaved);
		
		// Subtracted from lock icon positions in Draw, which moves the icons 8 (PC) or 16 (other
		// platforms) toward smaller y. DrawCampaignRoutine adds it back when centring the cost
		// number on the lock.
		vecUnlockOffset = new Vector2(0f, CTMain.IsOnPC ? 8f : 16f);
		
		// The about box is the one Update opens for the strUpdates entry.
		mboxInAbout.AddInstructionTextures(CTHUD.texInAbout);
	}
	#endregion
	
	#region Variables
	/// <summary>
	/// One constant serves as the entry text, the dictBlurb key and the case label in Update's
	/// switch, so a renamed label stays consistent in all three places.
	/// </summary>
	private const string strSingleplayer = "Singleplayer";
	private const string strMultiplayer = "Multiplayer";
	private const string strLevelEditor = "Level Editor";
	private const string strOptions = "Options";
	private const string strUpdates = "Updates and Info";
	private const string strGreenlight = "Steam Greenlight!";
	private const string strUnlock = "Buy the Game";
	private const string strExit = "Exit";
	private const string strAchievements = "Achievements";
	private const string strWorkshop = "Steam Workshop";
	private const string strLevelOfTheWeek = "Level of the Week";
	
	/// <summary>
	/// On consoles Update can replace MainMenu with a fresh MenuSystem, so a reference kept
	/// elsewhere would still point at the old instance.
	/// </summary>
	public MenuSystem MainMenu = new MenuSystem(8);
	public MenuSystem SPCampaignMenu = new MenuSystem(8);
	public MenuSystem menuCustomLevels = new MenuSystem(8);
	public MenuSystem SPTrialMenu = new MenuSystem(8);
	public MenuSystem menuSpecialLevels = new MenuSystem(6);
	
	/// <summary>
	/// When set, campaign and trial entries launch even while disabled.
	/// </summary>
	internal bool bDebugUnlocked;
	/// <summary>
	/// Update compares this flag with GuideLink.IsTrialMode on consoles; any difference triggers a
	/// rebuild of the main menu.
	/// </summary>
	public static bool TrialModeStatus = false;
	public static bool customLevelsUpdated = false;
	
	private int msgIndex;
	private Message msgSpecialTrialMode;
	/// <summary>
	/// Eleven captions: ten fixed ones plus the level-of-the-week caption at index 10.
	/// </summary>
	private Message[] msgBlurb = new Message[11];
	/// <summary>
	/// LT hints are acted on like Page Up and RT hints like Page Down; Update shows, for each level
	/// list, the pair that leads to the other two lists.
	/// </summary>
	private Message msgCampaignRT = new Message("[PD] Campaign", CTMain.Font24, CTHUD.cDarkGray, 0f, HorizontalPosition.Left, VerticalPosition.Bottom);
	private Message msgCampaignLT = new Message("[PU] Campaign", CTMain.Font24, CTHUD.cDarkGray, 0f, HorizontalPosition.Left, VerticalPosition.Bottom);
	internal Message msgSpecialRT = new Message("[PD] Special Levels", CTMain.Font24, CTHUD.cDarkGray, 0f, HorizontalPosition.Left, VerticalPosition.Bottom);
	internal Message msgSpecialLT = new Message("[PU] Special Levels", CTMain.Font24, CTHUD.cDarkGray, 0f, HorizontalPosition.Left, VerticalPosition.Bottom);
	private Message msgCustomRT = new Message("[PD] Custom Levels", CTMain.Font24, CTHUD.cDarkGray, 0f, HorizontalPosition.Left, VerticalPosition.Bottom);
	private Message msgCustomLT = new Message("[PU] Custom Levels", CTMain.Font24, CTHUD.cDarkGray, 0f, HorizontalPosition.Left, VerticalPosition.Bottom);
	/// <summary>
	/// Fast-scroll hints have empty text on PC and appear only while the campaign menu is active.
	/// </summary>
	private Message msgFastL = new Message(CTMain.IsOnPC ? string.Empty : "[LB]   or", CTMain.Font18, CTHUD.cDarkGray, 0f, HorizontalPosition.Left, VerticalPosition.Bottom);
	private Message msgFastR = new Message(CTMain.IsOnPC ? string.Empty : "[RB] Fast Scroll", CTMain.Font18, CTHUD.cDarkGray, 0f, HorizontalPosition.Left, VerticalPosition.Bottom);
	private Message msgLinkBlog = new Message("Blog", CTMain.Font18, CTHUD.cDarkGray, 0f, HorizontalPosition.Right, VerticalPosition.Bottom);
	private Message msgLinkTwitter = new Message("Twitter", CTMain.Font18, CTHUD.cDarkGray, 0f, HorizontalPosition.Right, VerticalPosition.Bottom);
	private Message msgLinkFacebook = new Message("Facebook", CTMain.Font18, CTHUD.cDarkGray, 0f, HorizontalPosition.Right, VerticalPosition.Bottom);
	private Message msgBack = new Message("[Es] Previous Menu  ", CTMain.Font24, CTHUD.cDarkGray, 0f, HorizontalPosition.Right, VerticalPosition.Bottom);
	/// <summary>
	/// Level hints use the smaller font on PC. The X and Y placeholders in the texts below are
	/// replaced in Draw before a message is shown.
	/// </summary>
	private Message msgNotBeaten = new Message("You haven't beaten this level yet.", CTMain.IsOnPC ? CTMain.Font18 : CTMain.Font24, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
	private Message msgUnlockNeeded = new Message("You need X saved Critters to unlock this level.", CTMain.IsOnPC ? CTMain.Font18 : CTMain.Font24, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
	/// <summary>
	/// Built once when the instance is created, from LevelsPerStage - 1 (the ordinary levels before
	/// a stage's special level); with 10 per stage it reads all 9 levels.
	/// </summary>
	private Message msgBeatSpecial = new Message("You must beat all " + (Campaign.Instance.LevelsPerStage - 1) + " levels in this stage to unlock this level.", CTMain.IsOnPC ? CTMain.Font18 : CTMain.Font24, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
	private Message msgBeatStage = new Message("You must beat all levels in the previous stage to unlock this level.", CTMain.IsOnPC ? CTMain.Font18 : CTMain.Font24, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
	private Message msgPerfect = new Message("Perfect! All X Critters saved!", CTMain.IsOnPC ? CTMain.Font18 : CTMain.Font24, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
	private Message msgSomeSaved = new Message("You've saved X out of Y Critters in this level.", CTMain.IsOnPC ? CTMain.Font18 : CTMain.Font24, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Bottom);
	private Message[] msgSpecialLock = new Message[3];
	
	public MessageBox mboxInAbout = new MessageBox(string.Empty, CTMain.Font18, MessageBoxPrompt.Instructions, 800, 600);
	public MessageBox mboxAchievemint = new MessageBox("Oh my! Some Achievements unlock Special Levels, and " +
	                                                   "you've just unlocked your first one! Special Levels are levels " +
	                                                   "that let you test your skills of reflex, timing, and murder. " +
	                                                   "Hit Page Down to go to the Special Levels menu, where you can " +
	                                                   "also see what needs to be done to unlock the others.", CTMain.Font48, MessageBoxPrompt.Okay, 800, 600);
	
	/// <summary>
	/// One delete button per visible row of the custom menu, indexed by row offset from BoundStart,
	/// not by list index. The array must have at least MaxDisplayEntries slots before the custom
	/// menu becomes active; Update fills null slots lazily.
	/// </summary>
	internal ExitButton[] IconButtonDelete;
	internal MessageBox mboxDeleteLevel;
	/// <summary>
	/// Slot index in IconButtonDelete of the clicked delete button, stored when the confirmation
	/// box opens. It is a row offset and not a MenuEntryList index.
	/// </summary>
	internal int iSubscribedFileDeleteIndex;
	
	/// <summary>
	/// vec2 is the drop-shadow offset for the Critter count; vec32 is the origin for the good and
	/// perfect icons.
	/// </summary>
	private Vector2 vec2 = new Vector2(2f, 2f);
	private Vector2 vec32 = new Vector2(32f, 32f);
	/// <summary>
	/// A value of (0,0) means not yet computed; Draw measures the font and sets it on first use.
	/// </summary>
	private Vector2 vecCritterCount;
	/// <summary>
	/// Scratch values reused by the draw code for positions and labels.
	/// </summary>
	private Vector2 tempVec = new Vector2();
	private string tempstring = string.Empty;
	
	/// <summary>
	/// Filled by the constructor; Update looks up the selected main-menu label here each frame.
	/// </summary>
	public Dictionary<string, Message> dictBlurb = new Dictionary<string, Message>();
	private string[] Months = {
		"January", "February", "March", "April", "May", "June", "July", "August", "September",
		"October", "November", "December" };
	
	public static bool SetSpecialRules = false;
	/// <summary>
	/// 0 means the campaign or trial list, 1 the special levels and 2 the custom levels. The Page
	/// Up/Down cycle and IsFirstLevel read it.
	/// </summary>
	public static int menuLastActive = 0;
	public enum MenuState { Select = 2 }
	/// <summary>
	/// Map names in campaign order, so index i matches campaign menu entry i. Trial rows reach it
	/// through SPTrialFetchList.
	/// </summary>
	public static List<string> SPCampaignShadowList = new List<string>();
	/// <summary>
	/// Costs in saved Critters per campaign entry, indexed like SPCampaignShadowList.
	/// </summary>
	public static List<int> SPCampaignCostList = new List<int>();
	public static List<int> SPTrialCostList = new List<int>();
	/// <summary>
	/// Maps a trial row to its campaign index. If TrialHandoffList is 0, 3, 7, then trial row 1
	/// launches campaign level 3 and shows that level's best result.
	/// </summary>
	public static List<int> SPTrialFetchList = new List<int>();
	public static List<Level> SPCampaignLevelList = new List<Level>();
	public static bool NotifySpecialLevelUnlock = false;
	public static bool NotifyUsedAimingTools = false;
	/// <summary>
	/// Set on the first Update when trial mode is on, and cleared by Update once trial mode ends.
	/// </summary>
	public static bool WasTrialMode = false;
	/// <summary>
	/// Set when the level of the week is launched; while true, IsFirstLevel returns false.
	/// </summary>
	public static bool IsLevelOfTheWeek = false;
	/// <summary>
	/// Selection of the campaign or trial list as last read by Draw, or -1 before any such draw;
	/// ReturnLastStoredString compares it with lastMenuNumber.
	/// </summary>
	public static int currentMenuNumber = -1;
	/// <summary>
	/// Counts the visible rows drawn, from 0; row positions come from entry t while lock and score
	/// state come from entry i.
	/// </summary>
	private int t;
	
	/// <summary>
	/// Fixed pieces used to build the hint texts without re-typing them; str10Slash is only
	/// measured, to place the good and perfect icons left of the score column.
	/// </summary>
	private const string str0 = "0";
	private const string strSlash = "/";
	private const string str10Slash = "10/10";
	private const string strSomeSave1 = "You've saved ";
	private const string strSomeSave2 = " out of ";
	private const string strSomeSave3 = " Critters in this level.";
	private const string strPerfect1 = "Perfect! All ";
	private const string strPerfect2 = " Critters saved!";
	private const string strNeed1 = "You need ";
	private const string strNeed2 = " saved Critters to unlock this level.";

	/// <summary>
	/// Formatted once in the constructor; the draw code reads these instead of calling ToString
	/// each frame.
	/// </summary>
	public List<string> strPlayerBestPossible = new List<string>();
	public List<string> strCampaignCostList = new List<string>();
	public List<string> strTrialCostList = new List<string>();
	
	/// <summary>
	/// A value of (0,0) means not placed yet; Draw then starts the title above the screen at y
	/// -256.
	/// </summary>
	private Vector2 vecMainTitlePos;
	
	/// <summary>
	/// Index of the first campaign special level without a best result, or the entry count if there
	/// is none; Draw uses it to choose between the unlock hints and the beat-the-stage hint.
	/// </summary>
	private int progress;
	/// <summary>
	/// Half the height of the text "0" in Font24, measured once on first draw.
	/// </summary>
	private float tempHeight;
	#endregion
	
	#region Properties
	public static bool DrawOutlines { get { return CTMain.DrawOutlines; } }
	/// <summary>
	/// True when the level being started is the first entry of the campaign (or, in trial mode, the
	/// trial) list chosen from that list, or whenever Tutorial.DisallowPreview is set. The preview
	/// and level-of-the-week check comes first, so those cases return false even when
	/// DisallowPreview is on. It reads the menus of CTMain.CTMainMenu, not of this instance.
	/// </summary>
	public static bool IsFirstLevel
	{
		get
		{
			if (CTMain.GameState == GameState.Preview || CTMainMenu.IsLevelOfTheWeek)
				return false;
			
			if (GuideLink.IsTrialMode)
			{	if (menuLastActive == 0 && CTMain.CTMainMenu.SPTrialMenu.CurrentSelection == 0)
					return true;
			}
			else
			{	if (menuLastActive == 0 && CTMain.CTMainMenu.SPCampaignMenu.CurrentSelection == 0)
					return true;
			}
			
			if (Tutorial.DisallowPreview)
				return true;
			
			return false;
		}
	}
	#endregion
	
	#region Functions
	/// <summary>
	/// Called once per frame. The first call builds the menus. Later calls rebuild the console main
	/// menu when needed, update the active menus, recompute unlock states, manage delete buttons
	/// and captions, and then handle selection, Page Up/Down, back and link clicks. The frame's
	/// work stops early for a visible Okay box, a running transition, a delete click or a level
	/// launch.
	/// </summary>
	public void Update()
	{
		// An empty MainMenu signals first-time setup. The block fills it, so the setup runs once
		// per instance.
		if (MainMenu.MenuEntryList.Count == 0)
		{
			// The confirmation box that a delete-button click opens further down.
			mboxDeleteLevel = new MessageBox("Are you sure you wish to delete this level?", CTMain.Font48, MessageBoxPrompt.OkayAndCancel, 640, 480);

			if (GuideLink.IsTrialMode)
				WasTrialMode = true;

			// Entries are added in display order; which ones appear depends on platform, web
			// player, Steam, trial mode and whether a level of the week exists.
			MainMenu.MenuEntryList.Add(new MenuEntry(strSingleplayer));
			if (!CTMain.IsOnPC)
				MainMenu.MenuEntryList.Add(new MenuEntry(strMultiplayer));
			
			if (!CTMain.isWebPlayer && CTMainMenu.LevelOfTheWeek != null)
				MainMenu.MenuEntryList.Add(new MenuEntry(strLevelOfTheWeek));
			MainMenu.MenuEntryList.Add(new MenuEntry(strAchievements));
			if (SteamMgr.IsRunning)
				MainMenu.MenuEntryList.Add(new MenuEntry(strWorkshop));
			MainMenu.MenuEntryList.Add(new MenuEntry(strLevelEditor));
			MainMenu.MenuEntryList.Add(new MenuEntry(strOptions));
			
			if (GuideLink.IsTrialMode)
				MainMenu.MenuEntryList.Add(new MenuEntry(strUnlock));
			if (!CTMain.isWebPlayer)
				MainMenu.MenuEntryList.Add(new MenuEntry(strExit));

			MainMenu.SpriteFont = GuideLink.IsTrialMode ? CTMain.Font30 : CTMain.Font36;
			// The height of "I" in the chosen font becomes the row height; the trial menu uses a
			// smaller font and different spacing.
			MainMenu.TextHeight = MainMenu.SpriteFont.MeasureString("I").y;
			if (CTMain.IsOnPC)
				MainMenu.TextSpacing = GuideLink.IsTrialMode ? 0f : -3f;
			else
				MainMenu.TextSpacing = GuideLink.IsTrialMode ? -3f : -6f;
			// Positions are refreshed after each layout change, so the entry count and row height
			// are final before OffsetY is worked out.
			MainMenu.UpdateEntryPositions();
			// The menu is centred horizontally on the width of the strUpdates label.
			MainMenu.OffsetX = CTMain.TITLESAFEAREA.center.x - MainMenu.SpriteFont.MeasureString(strUpdates).x / 2f;
			// Places the rows so they end at the caption's y. With 7 entries, row height 40 and
			// spacing -3, the menu starts 7 × 37 = 259 above it. The trial term adds 0 in both
			// cases.
			MainMenu.OffsetY = msgBlurb[0].Position.y - (MainMenu.TextHeight + MainMenu.TextSpacing) * (MainMenu.MenuEntryList.Count + (GuideLink.IsTrialMode ? 0f : 0f));
			MainMenu.MaxDisplayEntries = MainMenu.MenuEntryList.Count;
			MainMenu.UpdateEntryPositions();
			
			// Fits the menu into a block of 256 plus its height, centred on screen. The area
			// starts 256 below the block's top, which leaves room for the title that Draw places
			// at that top.
			MainMenu.FitToVerticalArea((CTMain.SCREENAREA.center.y - (256f + MainMenu.VerticalHeightFloat) / 2f + 256f), (CTMain.SCREENAREA.center.y + (256f + MainMenu.VerticalHeightFloat) / 2f), false);
			
			MainMenu.ResetPosition();
			MainMenu.Active = true;
			
			// When a tweet object exists, the menu moves left to 65% of its offset and the tweet
			// is placed relative to the menu's centre.
			if (Tweet.Exists)
			{	MainMenu.OffsetX *= 0.65f;
				MainMenu.UpdateEntryPositions();
				Vector2 screenPoint = new Vector2(MainMenu.OffsetX + MainMenu.SpriteFont.MeasureString(strUpdates).x * 0.5f, MainMenu.OffsetY + MainMenu.VerticalHeightFloat * 0.5f);
				// The menu centre is scaled by ScreenFraction before the camera converts it to a
				// viewport point at depth 100.
				screenPoint *= CTMain.ScreenFraction;
				Vector3 pos = MainCamera.Instance.Camera.ScreenToViewportPoint(new Vector3(screenPoint.x, screenPoint.y, 100f));
				
				// Both viewport coordinates are flipped before converting back to world space, so
				// a menu centre at viewport (0.4, 0.3) becomes (0.6, 0.7).
				pos.x = 1f - pos.x;
				pos.y = 1f - pos.y;
				
				Tweet.Instance.transform.position = MainCamera.Instance.Camera.ViewportToWorldPoint(pos);
				Tweet.Instance.GenerateRect();
				// posDefault keeps the computed spot before the object is moved 2000 world units
				// to the right.
				Tweet.Instance.posDefault = Tweet.Instance.transform.position;
				
				Tweet.Instance.transform.position += Vector3.right * 2000f;
			}
			
			// Every caption sits 1.5 rows below the last main-menu entry.
			for (int i = 0; i < msgBlurb.Length; i++)
				msgBlurb[i].Position.y = MainMenu.MenuEntryList[MainMenu.MenuEntryList.Count - 1].Position.y + (MainMenu.TextHeight + MainMenu.TextSpacing) * 1.5f;
			
			// j is the stage number and i2 the position within the stage; both start at 1.
			int j = 1;
			int i2 = 1;
			
			// With no campaign levels a single "(Empty)" entry is shown, and SPCampaignShadowList
			// and PlayerBestPossible get nothing from this loop.
			if (CTMain.SPCampaignList.Count > 0)
			{
				for (int i = 0; i < Campaign.Instance.LevelList.Length; i++)
				{
					string strMapName = Campaign.Instance.LevelList[i];
					
					SPCampaignShadowList.Add(strMapName);
					// Labels read stage-position followed by the map name, for example 2-3 and
					// then the name.
					SPCampaignMenu.MenuEntryList.Add(new MenuEntry(j + "-" + i2 + "  " + strMapName));
					i2++;
					// Once i2 passes LevelsPerStage, the entry just added (the stage's last) is
					// marked Special and numbering moves to the next stage. With 10 per stage,
					// entry 1-10 is special and the next one is 2-1. The entry is written back
					// into its list slot so the change is stored.
					if (i2 > Campaign.Instance.LevelsPerStage)
					{
						MenuEntry me = SPCampaignMenu.MenuEntryList[SPCampaignMenu.MenuEntryList.Count - 1];
						me.Special = true;
						SPCampaignMenu.MenuEntryList[SPCampaignMenu.MenuEntryList.Count - 1] = me;
						
						i2 = 1;
						j++;
					}
					// One placeholder 0 per campaign level is appended to PlayerBestPossible.
					CTMain.PlayerBestPossible.Add(0);
				}
			}
			else
				SPCampaignMenu.MenuEntryList.Add(new MenuEntry("(Empty)"));
			
			SPCampaignMenu.ContainsUnlockables = true;
			SPCampaignMenu.SpriteFont = CTMain.IsOnPC ? CTMain.Font30 : CTMain.Font36;
			// The height of "|" is the row height for the level lists.
			SPCampaignMenu.TextHeight = SPCampaignMenu.SpriteFont.MeasureString("|").y;
			SPCampaignMenu.TextSpacing = 6f;
			SPCampaignMenu.OffsetX = CTMain.TITLESAFEAREA.x + 96f;
			SPCampaignMenu.UpdateEntryPositions();
			SPCampaignMenu.OffsetY = CTMain.TITLESAFEAREA.y + 32f;
			SPCampaignMenu.UpdateEntryPositions();
			SPCampaignMenu.Active = false;
			// The number of rows that fit in the title-safe height, minus 4. With a height of 640
			// and a 40-unit row, that is 16 - 4 = 12 visible entries.
			SPCampaignMenu.MaxDisplayEntries = (int)(CTMain.TITLESAFEAREA.height / (SPCampaignMenu.TextHeight + SPCampaignMenu.TextSpacing)) - 4;
			SPCampaignMenu.UpdateEntryPositions();
			SPCampaignMenu.FitToVerticalArea(CTMain.TITLESAFEAREA.y + 128f, CTMain.TITLESAFEAREA.yMax - 96f, true);
			SPCampaignMenu.UpdateEntryPositions();
			SPCampaignMenu.ResetPosition();

			SPTrialMenu.ContainsUnlockables = true;
			SPTrialMenu.FilterBestResults = true;
			// Every trial row is labelled as stage 1 (1-1, 1-2 and so on), whatever campaign stage
			// its level comes from. SPTrialFetchList records the campaign index for that row.
			for (int i = 0; i < Campaign.Instance.TrialHandoffList.Count; i++)
			{
				SPTrialMenu.MenuEntryList.Add(new MenuEntry("1-" + (i + 1) + "  " + Campaign.Instance.LevelList[Campaign.Instance.TrialHandoffList[i]]));
				SPTrialFetchList.Add(Campaign.Instance.TrialHandoffList[i]);
			}
			SPTrialMenu.SpriteFont = CTMain.IsOnPC ? CTMain.Font30 : CTMain.Font36;
			SPTrialMenu.TextHeight = SPTrialMenu.SpriteFont.MeasureString("|").y;
			SPTrialMenu.TextSpacing = 6f;
			SPTrialMenu.OffsetX = CTMain.TITLESAFEAREA.x + 96f;
			SPTrialMenu.UpdateEntryPositions();
			SPTrialMenu.OffsetY = CTMain.TITLESAFEAREA.y + 32f;
			SPTrialMenu.UpdateEntryPositions();
			SPTrialMenu.Active = false;
			SPTrialMenu.MaxDisplayEntries = (int)(CTMain.TITLESAFEAREA.height / (SPTrialMenu.TextHeight + SPTrialMenu.TextSpacing)) - 4;
			SPTrialMenu.UpdateEntryPositions();
			SPTrialMenu.FitToVerticalArea(CTMain.TITLESAFEAREA.y + 128f, CTMain.TITLESAFEAREA.yMax - 96f, true);
			SPTrialMenu.UpdateEntryPositions();
			SPTrialMenu.ResetPosition();
			
			// Six fixed special levels. Their order must match the map names at launch,
			// SpecialUnlocked, SpecialScores and achievement textures 12 to 17.
			menuSpecialLevels.MenuEntryList.Add(new MenuEntry("Flay Pigeons"));
			menuSpecialLevels.MenuEntryList.Add(new MenuEntry("Paint Them Red"));
			menuSpecialLevels.MenuEntryList.Add(new MenuEntry("Youth In Asia"));
			menuSpecialLevels.MenuEntryList.Add(new MenuEntry("Mirror Mirror Off The Wall"));
			menuSpecialLevels.MenuEntryList.Add(new MenuEntry("Rain of Terror"));
			menuSpecialLevels.MenuEntryList.Add(new MenuEntry("Boss Rush!"));
			menuSpecialLevels.OffsetX = CTMain.TITLESAFEAREA.x + 96f;
			menuSpecialLevels.SpriteFont = CTMain.Font30;
			menuSpecialLevels.TextHeight = menuSpecialLevels.SpriteFont.MeasureString("|").y;
			menuSpecialLevels.TextSpacing = CTMain.IsOnPC ? 6f : -3f;
			menuSpecialLevels.UpdateEntryPositions();
			menuSpecialLevels.FitToVerticalArea(CTMain.TITLESAFEAREA.y + 80f, CTMain.TITLESAFEAREA.yMax - 144f, false);
			menuSpecialLevels.UpdateEntryPositions();
			menuSpecialLevels.Active = false;
			
			// The lock messages sit at the bottom of the special list; Draw chooses which one is
			// visible.
			for (int i = 0; i < msgSpecialLock.Length; i++)
			{
				msgSpecialLock[i].Position.y = menuSpecialLevels.BottomFloat;
				CTHUD.AddMessage(msgSpecialLock[i]);
			}
		}
		
		// The social links show only while the main menu is active.
		if (MainMenu.Active)
		{	msgLinkBlog.Visible = true;
			msgLinkFacebook.Visible = true;
			msgLinkTwitter.Visible = true;
		}
		else
		{	msgLinkBlog.Visible = false;
			msgLinkFacebook.Visible = false;
			msgLinkTwitter.Visible = false;
		}
		
		// Console-only rebuild. It runs when a non-trial main menu still has 8 entries, or when
		// TrialModeStatus differs from the current trial state. The non-trial rebuild has 7
		// entries (Singleplayer, Multiplayer, Achievements, Level Editor, Options, Updates, Exit),
		// so the count check does not fire again.
		if (!CTMain.IsOnPC)
		{
			if ((!GuideLink.IsTrialMode && MainMenu.MenuEntryList.Count == 8) || TrialModeStatus != GuideLink.IsTrialMode)
			{
				// The old menu's Active state is carried over to the new instance.
				bool b = false;
				if (MainMenu.Active)
					b = true;

				MainMenu = new MenuSystem(7);
				MainMenu.MenuEntryList.Add(new MenuEntry(strSingleplayer));
				if (!CTMain.IsOnPC)
					MainMenu.MenuEntryList.Add(new MenuEntry(strMultiplayer));
				MainMenu.MenuEntryList.Add(new MenuEntry(strAchievements));
				MainMenu.MenuEntryList.Add(new MenuEntry(strLevelEditor));
				MainMenu.MenuEntryList.Add(new MenuEntry(strOptions));
				MainMenu.MenuEntryList.Add(new MenuEntry(strUpdates));
				if (GuideLink.IsTrialMode)
					MainMenu.MenuEntryList.Add(new MenuEntry("Unlock Full Game"));
				MainMenu.MenuEntryList.Add(new MenuEntry(strExit));

				MainMenu.SpriteFont = GuideLink.IsTrialMode ? CTMain.Font30 : CTMain.Font36;
				MainMenu.TextHeight = MainMenu.SpriteFont.MeasureString("I").y;
				if (CTMain.IsOnPC)
					MainMenu.TextSpacing = GuideLink.IsTrialMode ? 0f : -3f;
				else
					MainMenu.TextSpacing = GuideLink.IsTrialMode ? -3f : -6f;
				MainMenu.UpdateEntryPositions();
				// Entry 5 is the Updates label in this order, and the menu is centred on its
				// width.
				MainMenu.OffsetX = CTMain.TITLESAFEAREA.center.x - MainMenu.SpriteFont.MeasureString(MainMenu.MenuEntryList[5].Text).x / 2f;
				// Trial mode adds half a row above the menu for its extra entry.
				MainMenu.OffsetY = msgBlurb[0].Position.y - (MainMenu.TextHeight + MainMenu.TextSpacing) * (MainMenu.MenuEntryList.Count + (GuideLink.IsTrialMode ? 0.5f : 0f));
				MainMenu.MaxDisplayEntries = MainMenu.MenuEntryList.Count;
				MainMenu.UpdateEntryPositions();
				MainMenu.ResetPosition();
				
				if (b)
					MainMenu.Active = true;
				// A trial list that is open is swapped for the campaign list.
				if (SPTrialMenu.Active)
				{
					SPTrialMenu.Active = false;
					SPCampaignMenu.Active = true;
				}
			}
		}
		
		if (!GuideLink.IsTrialMode && WasTrialMode)
			WasTrialMode = false;
		
		// While an Okay-only message box other than the level editor info box is visible, the rest
		// of Update is skipped. Menus do not move, unlocks are not recomputed and input is ignored
		// until the box closes.
		if (CTHUD.CurrentMessageBox != null && CTHUD.CurrentMessageBox != CTLevelEditor.mboxLevelEditorInfo && CTHUD.CurrentMessageBox.Visible && CTHUD.CurrentMessageBox.Prompt == MessageBoxPrompt.Okay)
			return;
		
		// Short local names only for the combined hide below.
		Message msg0 = msgCampaignLT;
		Message msg1 = msgCampaignRT;
		Message msg2 = msgSpecialRT;
		Message msg3 = msgSpecialLT;
		Message msg4 = msgCustomLT;
		Message msg5 = msgCustomRT;
		
		msg0.Visible = msg1.Visible = msg2.Visible = msg3.Visible = msg4.Visible = msg5.Visible = false;
		
		// Each level list shows the two hints that lead to the other lists: from campaign or
		// trial, Page Up goes to custom and Page Down to special.
		if (SPCampaignMenu.Active || SPTrialMenu.Active)
		{
			msgCustomLT.Visible = true;
			msgSpecialRT.Visible = true;
		}
		else
		if (menuSpecialLevels.Active)
		{
			msgCampaignLT.Visible = true;
			msgCustomRT.Visible = true;
		}
		else
		if (menuCustomLevels.Active)
		{
			msgCampaignRT.Visible = true;
			msgSpecialLT.Visible = true;
		}
		
		if (MainMenu.Active)
			MainMenu.Update();
		
		if (menuCustomLevels.Active)
			menuCustomLevels.Update();
		
		// When the special list is not active its lock messages are hidden here; Draw hides them
		// too.
		if (menuSpecialLevels.Active)
			menuSpecialLevels.Update();
		else
		{
			for (int j = 0; j < msgSpecialLock.Length; j++)
				msgSpecialLock[j].Visible = false;
		}
		
		if (!GuideLink.IsTrialMode)
		{
			if (SPCampaignMenu.Active)
			{	SPCampaignMenu.Update();
				// Runs the notice checks after the campaign menu has processed input.
				CheckMessages();
			}
			
			// Reset each frame; the scan below sets it when it meets a special level that has not
			// been beaten.
			reachedDisabledBoss = false;
			// Unlock scan, run only while the timer is not positive. It walks the campaign entries
			// in order, and entries after the first unbeaten special level are forced into the
			// locked branch.
			if (UpdateBounceTimer <= 0f)
			{
				for (int i = 0; i < SPCampaignMenu.MenuEntryList.Count; i++)
				{
					MenuEntry me = SPCampaignMenu.MenuEntryList[i];
					// If saved Critters are below the cost, or an unbeaten special level came
					// earlier, the entry is enabled only if it already has a best result, so
					// beaten levels stay playable. For example, with 5 saved Critters a level
					// costing 2 in stage two stays locked behind an unbeaten stage-one special
					// level unless it was already beaten.
					if (CTMain.PlayerCrittersSaved < SPCampaignCostList[i] || reachedDisabledBoss)
					{
						if (CTMain.PlayerBestResults[i] == 0)
							me.Enabled = false;
						else
							me.Enabled = true;
						
						SPCampaignMenu.MenuEntryList[i] = me;
					}
					else
					{
						// The scan stops at the first ordinary level it newly enables, so at most
						// one level unlocks per frame. FirstUnlock 999 means no first unlock has
						// been recorded yet.
						if (!me.Special)
						{
							if (!me.Enabled  && !reachedDisabledBoss)
							{
								if (SPCampaignMenu.FirstUnlock == 999)
									SPCampaignMenu.FirstUnlock = i;
								
								me.Enabled = true;
								SPCampaignMenu.MenuEntryList[i] = me;
								break;
							}
						}
						else
						if (CTMain.PlayerBestResults[i] == 0)
						{	reachedDisabledBoss = true;
							me.Enabled = true;
							for (int sec = i - (Campaign.Instance.LevelsPerStage - 1); sec < i; sec++)
							{
								if (CTMain.PlayerBestResults[sec] == 0)
								{
									me.Enabled = false;
									break;
								}
							}
							SPCampaignMenu.MenuEntryList[i] = me;
						}
					}
				}
			}
			
			// progress becomes the first unbeaten special index; with stage one's special (index
			// 9) unbeaten, progress is 9.
			progress = SPCampaignMenu.MenuEntryList.Count;
			for (int i = 0; i < SPCampaignMenu.MenuEntryList.Count; i++)
			{
				MenuEntry me = SPCampaignMenu.MenuEntryList[i];
				if (me.Special && CTMain.PlayerBestResults[i] == 0)
				{
					progress = i;
					break;
				}
			}
			
			// Second pass over every tenth entry from index 9, each checking the nine entries
			// before it (i = 19 checks 10 to 18); it enables at most one disabled special level
			// per frame.
			if (UpdateBounceTimer <= 0f)
			{
				for (int i = 9; i < SPCampaignMenu.MenuEntryList.Count; i += 10)
				{
					MenuEntry me = SPCampaignMenu.MenuEntryList[i];
					if (me.Special)
					{
						me = SPCampaignMenu.MenuEntryList[i];
						if (!me.Enabled)
						{
							bool b = true;
							for (int sec = i - 9; sec < i; sec++)
							{
								if (CTMain.PlayerBestResults[sec] == 0)
								{
									b = false;
									break;
								}
							}
							
							if (b)
							{	if (SPCampaignMenu.FirstUnlock == 999)
									SPCampaignMenu.FirstUnlock = i;
								me = SPCampaignMenu.MenuEntryList[i];
								me.Enabled = true;
								SPCampaignMenu.MenuEntryList[i] = me;
								break;
							}
						}
					}
				}
			}
			
			// Counts down scaled by CTMain.GT; the unlock scans resume once it reaches zero or
			// below.
			if (UpdateBounceTimer > 0f)
				UpdateBounceTimer -= Time.deltaTime * CTMain.GT;
		}
		
		if (GuideLink.IsTrialMode)
		{
			if (SPTrialMenu.Active)
			{	SPTrialMenu.Update();
				CheckMessages();
			}
			
			if (UpdateBounceTimer <= 0f)
			{
				// Rows 0 to 9 only, so the trial menu, SPTrialCostList and SPTrialFetchList need
				// at least ten entries. A row whose cost exceeds saved Critters is disabled. Rows
				// 0 to 8 are enabled once affordable, but not during a transition. Row 9 is
				// handled below.
				for (int i = 0; i < 10; i++)
				{
					if (CTMain.PlayerCrittersSaved < SPTrialCostList[i])
					{
						MenuEntry me = SPTrialMenu.MenuEntryList[i];
						me.Enabled = false;
						SPTrialMenu.MenuEntryList[i] = me;
					}
					else
					if (!CTMain.bTransitioning && i < 9)
					{
						MenuEntry me = SPTrialMenu.MenuEntryList[i];
						if (!me.Enabled && !me.Special && UpdateBounceTimer <= 0f)
						{
							if (SPCampaignMenu.FirstUnlock == 999)
								SPCampaignMenu.FirstUnlock = i;
							
							me.Enabled = true;
							SPTrialMenu.MenuEntryList[i] = me;
						}
					}
				}
			}

			// Row 9 is the trial's special level. It stays special and disabled until the nine
			// rows before it all have best results for their campaign levels.
			bool b = true;
			for (int i = 0; i < 9; i++)
			{
				if (CTMain.PlayerBestResults[SPTrialFetchList[i]] <= 0)
				{
					MenuEntry me = SPTrialMenu.MenuEntryList[9];
					me.Special = true;
					me.Enabled = false;
					SPTrialMenu.MenuEntryList[9] = me;
					b = false;
					break;
				}
			}
			
			// Once all nine are beaten, row 9 is enabled on the first frame the timer is not
			// positive, and FirstUnlock records it if nothing was recorded yet.
			if (b && UpdateBounceTimer <= 0f)
			{
				MenuEntry me = SPTrialMenu.MenuEntryList[9];
				if (!me.Enabled)
				{
					if (SPCampaignMenu.FirstUnlock == 999)
						SPCampaignMenu.FirstUnlock = 9;
					me = SPTrialMenu.MenuEntryList[9];
					me.Special = true;
					me.Enabled = true;
					
					SPTrialMenu.MenuEntryList[9] = me;
				}
			}
			
			if (UpdateBounceTimer > 0f)
				UpdateBounceTimer -= Time.deltaTime * CTMain.GT;
		}
		
		// Special entries simply mirror CTMain.PlayerInfo.SpecialUnlocked by index.
		if (menuSpecialLevels.Active)
		{
			for (int i = 0; i < menuSpecialLevels.MenuEntryList.Count; i++)
			{
				if (CTMain.PlayerInfo.SpecialUnlocked[i])
				{
					MenuEntry me = menuSpecialLevels.MenuEntryList[i];
					me.Enabled = true;
					menuSpecialLevels.MenuEntryList[i] = me;
				}
				else
				{
					MenuEntry me = menuSpecialLevels.MenuEntryList[i];
					me.Enabled = false;
					menuSpecialLevels.MenuEntryList[i] = me;
				}
			}
		}
		
		if (menuCustomLevels.Active)
		{
			// Covers the visible rows only. With BoundStart 4, MaxDisplayEntries 8 and 20 levels
			// it visits list entries 4 to 11 and button slots 0 to 7.
			for (int i = menuCustomLevels.BoundStart; i <= menuCustomLevels.BoundStart + Mathf.Min(menuCustomLevels.MaxDisplayEntries, menuCustomLevels.MenuEntryList.Count) - 1; i++)
			{
				if (IconButtonDelete[i - menuCustomLevels.BoundStart] == null)
					IconButtonDelete[i - menuCustomLevels.BoundStart] = new ExitButton();

				// Only workshop items get a visible delete button; other rows hide the button in
				// their slot.
				if (!menuCustomLevels.MenuEntryList[i].WorkshopItem)
					IconButtonDelete[i - menuCustomLevels.BoundStart].Visible = false;

				if (menuCustomLevels.MenuEntryList[i].WorkshopItem)
				{
					if (!IconButtonDelete[i - menuCustomLevels.BoundStart].Visible)
						IconButtonDelete[i - menuCustomLevels.BoundStart].Visible = true;

					// WasClicked is set again after Update, so a click already recorded before
					// this frame's Update is still seen by the check further down.
					if (IconButtonDelete[i - menuCustomLevels.BoundStart].WasClicked)
					{
						IconButtonDelete[i - menuCustomLevels.BoundStart].Update();
						IconButtonDelete[i - menuCustomLevels.BoundStart].WasClicked = true;
					}
					else
						IconButtonDelete[i - menuCustomLevels.BoundStart].Update();

					// The button sits 64 in from the right edge mirrored by the menu's OffsetX, on
					// the row's y.
					IconButtonDelete[i - menuCustomLevels.BoundStart].Position = new Vector2(CTMain.SCREENAREA.width - menuCustomLevels.OffsetX - 64f,
					                                                                         menuCustomLevels.MenuEntryList[i].Position.y);
					if (!CTMain.MenuTransitioning)
						IconButtonDelete[i - menuCustomLevels.BoundStart].Draw();
				}
			}
		}
		
		// All captions are hidden, then only the selected main entry's caption is shown. dictBlurb
		// must hold a key for that entry's Text or the lookup throws.
		for (int i = 0; i < msgBlurb.Length; i++)
			msgBlurb[i].Visible = false;
		
		if (MainMenu.Active)
			dictBlurb[MainMenu.MenuEntryList[MainMenu.CurrentSelection].Text].Visible = true;
			
		// While the screen transitions, state updates above still run but no input is handled.
		if (CTMain.bTransitioning)
			return;
		
		// A delete click opens the confirmation box with the slot index stored, and the frame's
		// input handling ends there.
		if (menuCustomLevels.Active && IconButtonDelete != null && IconButtonDelete.Length > 0)
		{
			for (int i = 0; i < IconButtonDelete.Length; i++)
			{
				if (IconButtonDelete[i] != null && IconButtonDelete[i].WasClicked)
				{
					IconButtonDelete[i].ResetWasClicked();
					iSubscribedFileDeleteIndex = i;
					CTHUD.CurrentMessageBox = mboxDeleteLevel;
					return;
				}
			}
		}
		
		// At most one link opens per frame, in the order blog, Twitter, Facebook.
		if (msgLinkBlog.WasClicked)
		{	PCOperations.OpenWebpage("http://www.studio.example");
			CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
		}
		else
		if (msgLinkTwitter.WasClicked)
		{	PCOperations.OpenWebpage("https://twitter.com/#!/ExampleDev");
			CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
		}
		else
		if (msgLinkFacebook.WasClicked)
		{	PCOperations.OpenWebpage("http://www.facebook.com/ExampleStudio/");
			CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
		}
		
		if (!CTMain.bTransitioning && !Transition.IsTransitioning)
		{
			// The keypad Enter key or a click on any of the menus counts as a selection; the
			// active menu decides what happens.
			if (Input.GetKeyDown(KeyCode.KeypadEnter) ||
			    MainMenu.Clicked() || SPCampaignMenu.Clicked() || SPTrialMenu.Clicked() || menuSpecialLevels.Clicked() || menuCustomLevels.Clicked())
			{	CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
				
				if (MainMenu.Active)
				{	
					switch (MainMenu.MenuEntryList[MainMenu.CurrentSelection].Text)
					{
					case strSingleplayer:
						if (!GuideLink.IsTrialMode)
							CTMain.StartMenuTransition(ref MainMenu, ref SPCampaignMenu);
						else
							CTMain.StartMenuTransition(ref MainMenu, ref SPTrialMenu);
						menuLastActive = 0;
						break;
					// The flag makes IsFirstLevel return false for this level; the level is loaded
					// directly and the menu transition is skipped.
					case strLevelOfTheWeek:
						IsLevelOfTheWeek = true;
						Transition.Instance.StartCoroutine(Transition.Instance.TransitionWaitForLevelLoad(CTMainMenu.LevelOfTheWeek, GameState.Ingame));
						break;
					// In trial mode the buy box is shown unless the platform guide is open;
					// outside trial mode nothing happens here.
					case strMultiplayer:
						if (GuideLink.IsTrialMode)
						{	if (!GuideLink.GuideIsVisible)
								CTHUD.CurrentMessageBox = StorageHandler.mboxBuy_DisabledFeature;
						}
						break;
					case strAchievements:
						CTMain.CTAchieve.Init();
						CTMain.StartMenuTransition(ref MainMenu, ref CTAchievements.decoyMenu, GameState.Achievements);
						break;
					case strWorkshop:
						SteamMgr.ShowWorkshop();
						break;
					case strLevelEditor:
						// In trial mode the level editor is blocked except in the web player.
						if (GuideLink.IsTrialMode && !CTMain.isWebPlayer)
						{	if (!GuideLink.GuideIsVisible)
								CTHUD.CurrentMessageBox = StorageHandler.mboxBuy_DisabledFeature;
							break;
						}
						CTMain.StartMenuTransition(ref MainMenu, ref CTLevelEditor.menuLevelEditor, GameState.LevelEditor);
						break;
					case strOptions:
						// The current PlayerInfo is kept in CTOptions.oldPlayerInfo before the
						// options screen opens.
						CTOptions.oldPlayerInfo = CTMain.PlayerInfo;
						CTMain.StartMenuTransition(ref MainMenu, ref CTMain.CTOptions.menuOptions, GameState.Options);
						break;
					case strUpdates:
						CTHUD.CurrentMessageBox = mboxInAbout;
						break;
					case strGreenlight:
						PCOperations.OpenWebpage("http://steamcommunity.com/sharedfiles/filedetails/?id=92914054");
						break;
					case strUnlock:
						// Opens the purchase page unless the platform guide is already showing.
						if (!GuideLink.GuideIsVisible)
							PCOperations.OpenWebpageForBuying();
						break;
					case strExit:
						CTMain.GameState = GameState.Exiting;
						break;
					}
				}
				else
				if (SPCampaignMenu.Active)
				{	MenuEntry me = SPCampaignMenu.MenuEntryList[SPCampaignMenu.CurrentSelection];
					if (me.Enabled || bDebugUnlocked)
					{	Transition.Instance.StartCoroutine(Transition.Instance.TransitionWaitForLevelLoad("Levels/SP", SPCampaignShadowList[SPCampaignMenu.CurrentSelection], true, GameState.Ingame));
						return;
					}
				}
				else
				if (SPTrialMenu.Active)
				{	MenuEntry me = SPTrialMenu.MenuEntryList[SPTrialMenu.CurrentSelection];
					// Trial rows launch the campaign map that SPTrialFetchList points to.
					if (me.Enabled || bDebugUnlocked)
					{	Transition.Instance.StartCoroutine(Transition.Instance.TransitionWaitForLevelLoad("Levels/SP", SPCampaignShadowList[SPTrialFetchList[SPTrialMenu.CurrentSelection]], true, GameState.Ingame));
						return;
					}
				}
				else
				{
					if (menuCustomLevels.Active)
					{	MenuEntry me = menuCustomLevels.MenuEntryList[menuCustomLevels.CurrentSelection];
						// The "(Empty)" placeholder row loads nothing. Workshop items load from
						// the Subscribed folder and other custom levels from CustomSP.
						if (me.Text != "(Empty)")
						{
							if (!menuCustomLevels.MenuEntryList[menuCustomLevels.CurrentSelection].WorkshopItem)
								Transition.Instance.StartCoroutine(Transition.Instance.TransitionWaitForLevelLoad(CTMain.Instance.ApplicationCustomPath + "/CustomSP/", menuCustomLevels.MenuEntryList[menuCustomLevels.CurrentSelection].Text, false, GameState.Ingame));
							else
								Transition.Instance.StartCoroutine(Transition.Instance.TransitionWaitForLevelLoad(CTMain.Instance.ApplicationCustomPath + "/Subscribed/", menuCustomLevels.MenuEntryList[menuCustomLevels.CurrentSelection].Text, false, GameState.Ingame));
							return;
						}
					}
					
					if (menuSpecialLevels.Active)
					{	
						MenuEntry me = menuSpecialLevels.MenuEntryList[menuSpecialLevels.CurrentSelection];
						if (me.Enabled)
						{	string map = string.Empty;
							
							// Selection index picks the map; this order must match the six names
							// added in the first Update.
							if (menuSpecialLevels.CurrentSelection == 0)
								map = "specialPigeons";
							else
							if (menuSpecialLevels.CurrentSelection == 1)
								map = "specialSaws";
							else
							if (menuSpecialLevels.CurrentSelection == 2)
								map = "specialMassacre";
							else
							if (menuSpecialLevels.CurrentSelection == 3)
								map = "specialLaser";
							else
							if (menuSpecialLevels.CurrentSelection == 4)
								map = "specialArena";
							else
							if (menuSpecialLevels.CurrentSelection == 5)
								map = "specialBoss";
							
							// An empty map name (a selection outside 0 to 5) starts nothing.
							if (map != string.Empty)
							{	Transition.Instance.StartCoroutine(Transition.Instance.TransitionWaitForLevelLoad("Levels/Special", map, true, GameState.Ingame));
								return;
							}
						}
					}
				}
			}
		}
		
		// Page Down and a click on a hint act only when the main menu is not active and no
		// transition runs. The order goes campaign → special → custom → campaign, and trial mode
		// goes trial → special → trial.
		if (!MainMenu.Active && !CTMain.MenuTransitioning && (msgCampaignRT.WasClicked || msgCustomRT.WasClicked || msgSpecialRT.WasClicked || Input.GetKeyDown(KeyCode.PageDown)))
		{
			// From campaign or trial (0) to special (1).
			if (CTMainMenu.menuLastActive == 0)
			{
				CTMainMenu.menuLastActive = 1;
				if (!GuideLink.IsTrialMode)
					CTMain.StartMenuTransition(ref SPCampaignMenu, ref menuSpecialLevels);
				else
					CTMain.StartMenuTransition(ref SPTrialMenu, ref menuSpecialLevels);
			}
			else
			if (CTMainMenu.menuLastActive == 1)
			{	if (!GuideLink.IsTrialMode)
				{	menuLastActive = 2;
					CTMain.StartMenuTransition(ref menuSpecialLevels, ref menuCustomLevels);
				}
				else
				{	menuLastActive = 0;
					CTMain.StartMenuTransition(ref menuSpecialLevels, ref SPTrialMenu);
				}
			}
			else
			if (CTMainMenu.menuLastActive == 2)
			{
				CTMainMenu.menuLastActive = 0;
				CTMain.StartMenuTransition(ref menuCustomLevels, ref SPCampaignMenu);
			}
		}
		
		// Same conditions as Page Down. This walks the cycle backwards: campaign → custom →
		// special → campaign, and trial goes to special and back.
		if (!MainMenu.Active && !CTMain.MenuTransitioning && (msgCampaignLT.WasClicked || msgCustomLT.WasClicked || msgSpecialLT.WasClicked || Input.GetKeyDown(KeyCode.PageUp)))
		{
			// Page Up from campaign goes to custom (2); trial mode has no custom step and goes to
			// special (1).
			if (CTMainMenu.menuLastActive == 0)
			{	if (!GuideLink.IsTrialMode)
				{	menuLastActive = 2;
					CTMain.StartMenuTransition(ref SPCampaignMenu, ref menuCustomLevels);
				}
				else
				{	menuLastActive = 1;
					CTMain.StartMenuTransition(ref SPTrialMenu, ref menuSpecialLevels);
				}
			}
			else
			if (CTMainMenu.menuLastActive == 1)
			{
				CTMainMenu.menuLastActive = 0;
				if (!GuideLink.IsTrialMode)
					CTMain.StartMenuTransition(ref menuSpecialLevels, ref SPCampaignMenu);
				else
					CTMain.StartMenuTransition(ref menuSpecialLevels, ref SPTrialMenu);
			}
			else
			if (CTMainMenu.menuLastActive == 2)
			{
				CTMainMenu.menuLastActive = 1;
				CTMain.StartMenuTransition(ref menuCustomLevels, ref menuSpecialLevels);
			}
		}
		
		// Back works only from a level list, and only while neither campaign menu is running an
		// unlock sequence. The main menu's position is reset before it slides back in.
		if (msgBack.WasClicked || Input.GetKeyDown(KeyCode.Escape))
		{	if (!MainMenu.Active && SPCampaignMenu.UnlockStatus == UnlockStatus.NotUnlocking && SPTrialMenu.UnlockStatus == UnlockStatus.NotUnlocking)
			{	MainMenu.ResetPosition();
				
				if (SPCampaignMenu.Active)
					CTMain.StartMenuTransition(ref SPCampaignMenu, ref MainMenu);
				else
				if (SPTrialMenu.Active)
					CTMain.StartMenuTransition(ref SPTrialMenu, ref MainMenu);
				else
				if (menuCustomLevels.Active)
					CTMain.StartMenuTransition(ref menuCustomLevels, ref MainMenu);
				else
				if (menuSpecialLevels.Active)
					CTMain.StartMenuTransition(ref menuSpecialLevels, ref MainMenu);
				
				// Hidden right away so the beat-the-stage hint does not stay on screen during the
				// slide back.
				msgBeatStage.Visible = false;
				CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
			}
		}
		
		// Hint clicks get the click sound here; the Page Up/Down keys do not play it in this
		// block.
		if (msgSpecialLT.WasClicked || msgSpecialRT.WasClicked || msgCustomLT.WasClicked || msgCustomRT.WasClicked || msgCampaignLT.WasClicked || msgCampaignRT.WasClicked)
			CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
	}
	
	private bool reachedDisabledBoss = false;
	/// <summary>
	/// While positive, the unlock scans in Update are skipped. Update counts it down by
	/// Time.deltaTime × CTMain.GT.
	/// </summary>
	private float UpdateBounceTimer;
	/// <summary>
	/// Set once in the constructor.
	/// </summary>
	private Vector2 vecUnlockOffset;
	/// <summary>
	/// Shared across instances. It must be set before construction for the caption and before the
	/// first Update for the menu entry.
	/// </summary>
	public static Level LevelOfTheWeek;
	
	/// <summary>
	/// Runs after the campaign or trial menu updates. It sets notice flags in PlayerInfo and
	/// schedules a progress save, and only when no message box is visible and no menu transition
	/// runs.
	/// </summary>
	public void CheckMessages()
	{
		if (CTHUD.CurrentMessageBox != null && CTHUD.CurrentMessageBox.Visible)
			return;
		
		// && binds tighter than ||, so this returns during any menu transition, or during a screen
		// transition once the timer is not positive.
		if (CTMain.bTransitioning && UpdateBounceTimer <= 0f || CTMain.MenuTransitioning)
			return;
		
		// On consoles a saved GameVersion below the current one sets the patch notice flag, stores
		// the new version and schedules a save, once per version change.
		if (!CTMain.IsOnPC && CTMain.PlayerInfo.GameVersion < CTMain.GameVersion)
		{	CTMain.PlayerInfo.PatchNotice_Version12 = true;
			CTMain.PlayerInfo.GameVersion = CTMain.GameVersion;
			StorageHandler.ScheduleSavePlayerProgress();
		}
		
		// Sets NotifySpecialLevelUnlock the first time PlayerInfo has the achievement notice flag;
		// after that the check no longer passes.
		if (!NotifySpecialLevelUnlock && CTMain.PlayerInfo.Notice_AchievemintFirstTime && !CTMain.bTransitioning && UpdateBounceTimer <= 0f)
		{	NotifySpecialLevelUnlock = true;
			StorageHandler.ScheduleSavePlayerProgress();
		}
		
		if (CTHUD.CurrentMessageBox == null || !CTHUD.CurrentMessageBox.Visible)
		{
			// Turns the aiming-tools flag into a stored PlayerInfo notice and clears it so the
			// save happens once.
			if (NotifyUsedAimingTools)
			{	CTMain.PlayerInfo.PatchNotice_AimingToolsFirstUseIngame = true;
				NotifyUsedAimingTools = false;
				StorageHandler.ScheduleSavePlayerProgress();
			}
		}
	}
	
	/// <summary>
	/// Draws the title and whichever menu is active, plus that menu's extra icons, scores and hint
	/// messages. It opens one sprite batch and must end it on every path; the trial and campaign
	/// blocks end it and return early while their menu transitions.
	/// </summary>
	public void Draw()
	{
		// The first Draw places the title centred horizontally, 256 above the top edge.
		if (vecMainTitlePos.x == 0f && vecMainTitlePos.y == 0f)
		{
			vecMainTitlePos.x = CTMain.TITLESAFEAREA.center.x;
			vecMainTitlePos.y = -256f;
		}
		
		CTMain.BeginSpriteBatch(SpriteSortMode.Immediate);
		
		// The title sits at the top of the block that FitToVerticalArea reserved in Update and
		// rises by up to 512 as the menu slides. The ratio is TransitionOffset.x over the distance
		// from OffsetX to 16 past the right edge. With a centre y of 360 and a menu height of 300
		// it sits at 360 - 278 = 82; at half the slide it sits 256 higher, at -174.
		if (MainMenu.Active)
		{	vecMainTitlePos.y = CTMain.SCREENAREA.center.y - (256f + MainMenu.VerticalHeightFloat) / 2f - 512f *
				(MainMenu.TransitionOffset.x / (CTMain.SCREENAREA.xMax + 16f - MainMenu.OffsetX));
			
			// The main title is skipped while any level list slides out, so two titles do not
			// overlap.
			if (!menuCustomLevels.TransitionOut && !menuSpecialLevels.TransitionOut && !SPTrialMenu.TransitionOut && !SPCampaignMenu.TransitionOut)
				CTMain.SpriteBatch.Draw(CTMain.texTitleMain, vecMainTitlePos, null, CTHUD.cWhite, 0f, CTMain.texTitleMainOrigin, 1f, SpriteEffects.None, 1f);
		}
		
		// All level hints start hidden each frame; only the block for the active list turns any
		// on.
		msgNotBeaten.Visible = false;
		msgUnlockNeeded.Visible = false;
		msgBeatSpecial.Visible = false;
		msgBeatStage.Visible = false;
		msgPerfect.Visible = false;
		msgSomeSaved.Visible = false;
		
		if (MainMenu.Active)
		{	msgPerfect.Visible = false;
			msgNotBeaten.Visible = false; msgSomeSaved.Visible = false; msgUnlockNeeded.Visible = false; msgBeatSpecial.Visible = false;
			MainMenu.Draw();
		}

		// The back hint appears only once a level list has drawn without transitioning.
		msgBack.Visible = false;
		if (menuCustomLevels.Active)
		{	msgPerfect.Visible = false;
			msgNotBeaten.Visible = false; msgSomeSaved.Visible = false; msgUnlockNeeded.Visible = false; msgBeatStage.Visible = false;
			if (!menuSpecialLevels.TransitionOut && !SPCampaignMenu.TransitionOut && !SPTrialMenu.TransitionOut)
				CTMain.SpriteBatch.Draw(CTHUD.texTitleCustomSP, CTHUD.vecTitlePos, null, CTHUD.cWhite, 0f, CTHUD.vecTitleOrigin, 1f, SpriteEffects.None, 1f);
			menuCustomLevels.Draw();
			msgBack.Visible = true;
		}
		
		if (menuSpecialLevels.Active)
		{	msgPerfect.Visible = false;
			msgNotBeaten.Visible = false; msgSomeSaved.Visible = false; msgUnlockNeeded.Visible = false; msgBeatStage.Visible = false;
			if (!menuCustomLevels.TransitionOut && !SPCampaignMenu.TransitionOut && !SPTrialMenu.TransitionOut)
				CTMain.SpriteBatch.Draw(CTHUD.texTitleSpecial, CTHUD.vecTitlePos, null, CTHUD.cWhite, 0f, CTHUD.vecTitleOrigin, 1f, SpriteEffects.None, 1f);
			menuSpecialLevels.Draw();
			
			if (!menuSpecialLevels.Transitioning)
			{	msgBack.Visible = true;

				// One score per SpecialScores item, in the right column on its row, so the menu
				// and SpecialUnlocked need at least that many entries. Locked levels also get a
				// black lock at the left.
				for (int i = 0; i < CTMain.PlayerInfo.SpecialScores.Count; i++)
				{
					if (DrawOutlines)
						CTMain.CTHUD.DrawOutline(CTMain.Font24, CTMain.PlayerInfo.SpecialScores[i], new Vector2(CTMain.TITLESAFEAREA.xMax - 64f, menuSpecialLevels.MenuEntryList[i].Position.y), CTHUD.cWhite);
					CTMain.SpriteBatch.DrawString(CTMain.Font24, CTMain.PlayerInfo.SpecialScores[i], new Vector2(CTMain.TITLESAFEAREA.xMax - 64f, menuSpecialLevels.MenuEntryList[i].Position.y), CTHUD.cBlack);

					if (!CTMain.PlayerInfo.SpecialUnlocked[i])
					{
						tempVec.x = CTMain.TITLESAFEAREA.x + 64f;
						tempVec.y = menuSpecialLevels.MenuEntryList[i].Position.y + menuSpecialLevels.TextHeight / 2f;
						if (CTMain.IsOnPC)
							tempVec -= vecUnlockOffset;
						CTMain.SpriteBatch.Draw(CTHUD.texLock, tempVec, null, CTHUD.cBlack, 0f, CTIngame.vec32, CTMain.IsOnPC ? 0.75f : 0.66f, SpriteEffects.None, 1f);
					}
				}
				
				for (int i = 0; i < msgSpecialLock.Length; i++)
					msgSpecialLock[i].Visible = false;
				
				// Chooses between the locked and unlocked captions for the selection; trial mode
				// overrides both for selections past index 1.
				if (!CTMain.PlayerInfo.SpecialUnlocked[menuSpecialLevels.CurrentSelection])
					msgSpecialLock[0].Visible = true;
				else
					msgSpecialLock[1].Visible = true;
				
				msgSpecialLock[2].Visible = false;
				if (GuideLink.IsTrialMode && menuSpecialLevels.CurrentSelection > 1)
				{	msgSpecialLock[0].Visible = msgSpecialLock[1].Visible = false;
					msgSpecialLock[2].Visible = true;
				}
				
				// Special level n pairs with achievement index 12 + n, so selection 3 uses texture
				// 15. It shows the unavailable texture when that achievement is not in the demo.
				// The origin x of 256 shifts the picture 256 to the left of the screen centre.
				CTMain.SpriteBatch.Draw(CTAchievements.IsAchievementInDemo(12 + menuSpecialLevels.CurrentSelection) ? CTHUD.texAchievement[12 + menuSpecialLevels.CurrentSelection] : CTHUD.texUnavailable,
				                        new Vector2(CTMain.SCREENAREA.center.x, msgSpecialLock[0].Position.y + 24f), null, CTHUD.cWhite, 0f, new Vector2(256f, 0f), 1f, SpriteEffects.None, 0f);
			}
		}
		else
		{	msgSpecialTrialMode.Visible = false;
			msgSpecialLock[0].Visible = false;
			msgSpecialLock[1].Visible = false;
			msgSpecialLock[2].Visible = false;
		}
		
		if (SPTrialMenu.Active)
		{	currentMenuNumber = SPTrialMenu.CurrentSelection;
			msgPerfect.Visible = false;
			msgNotBeaten.Visible = false; msgSomeSaved.Visible = false; msgUnlockNeeded.Visible = false; msgBeatStage.Visible = false;
			if (!menuSpecialLevels.TransitionOut && !SPCampaignMenu.TransitionOut && !menuCustomLevels.TransitionOut && !MainMenu.TransitionOut)
				CTMain.SpriteBatch.Draw(CTHUD.texTitleCampaign, CTHUD.vecTitlePos, null, CTHUD.cWhite, 0f, CTHUD.vecTitleOrigin, 1f, SpriteEffects.None, 1f);
			SPTrialMenu.Draw();
			
			// Stops after drawing the list while it slides, skipping scores and hints;
			// lastMenuNumber is then left unchanged for this frame.
			if (SPTrialMenu.Transitioning)
			{	CTMain.SpriteBatch.End();
				return;
			}
			
			msgBack.Visible = true;
			t = 0;
			
			int helper = 0;
			// Visible rows only, from BoundStart to BoundEnd, skipping indexes past the list end.
			for (int i = SPTrialMenu.BoundStart; i < SPTrialMenu.BoundEnd; i++)
			{
				if (i < SPTrialMenu.MenuEntryList.Count)
				{
					if (tempHeight == 0f)
						tempHeight = CTMain.Font24.MeasureString(str0).y / 2f;
					
					tempVec.x = CTMain.TITLESAFEAREA.x + 64f;
					tempVec.y = SPTrialMenu.MenuEntryList[t].Position.y + SPTrialMenu.TextHeight / 2f;
					tempVec -= vecUnlockOffset;
					
					// A lock is drawn only for a disabled row whose campaign level has no best
					// result: black for ordinary rows, maroon for the special row.
					if (!SPTrialMenu.MenuEntryList[i].Enabled && CTMain.PlayerBestResults[SPTrialFetchList[i]] <= 0)
					{	if (!SPTrialMenu.MenuEntryList[i].Special)
							CTMain.SpriteBatch.Draw(CTHUD.texLock, tempVec, null, CTHUD.cBlack, 0f, CTIngame.vec32, CTMain.IsOnPC ? 0.75f : 0.9f, SpriteEffects.None, 1f);
						else
							CTMain.SpriteBatch.Draw(CTHUD.texLock, tempVec, null, CTHUD.cMaroon, 0f, CTIngame.vec32, CTMain.IsOnPC ? 0.75f : 0.9f, SpriteEffects.None, 1f);
					}
					
					// All score data is read through the campaign index, not the trial row.
					helper = SPTrialFetchList[i];
					
					tempstring = CTMain.strPlayerBestResults[helper] + strSlash + strPlayerBestPossible[helper];
					tempVec.x = CTMain.TITLESAFEAREA.xMax - 64f;
					tempVec.y = SPTrialMenu.MenuEntryList[t].Position.y + tempHeight;
					
					// The score text is raised by a quarter of its own height from the half-line
					// position.
					tempVec.y -= CTMain.Font24.MeasureString(tempstring).y / 4f;
					
					if (DrawOutlines)
						CTMain.CTHUD.DrawOutline(CTMain.Font24, tempstring, tempVec, CTHUD.cWhite);
					CTMain.SpriteBatch.DrawString(CTMain.Font24, tempstring, tempVec, CTHUD.cBlack);
					
					t++;
					
					// Beaten but below the best possible shows the good icon, and reaching it
					// shows the perfect icon. Best 7 of 10 gives good, 10 of 10 gives perfect, and
					// 0 gives neither.
					if (CTMain.PlayerBestResults[helper] > 0 && CTMain.PlayerBestResults[helper] < CTMain.PlayerBestPossible[helper])
					{	tempVec.x = CTMain.TITLESAFEAREA.xMax - CTMain.Font24.MeasureString(str10Slash).x - 32f;
						tempVec.y += tempHeight;
						CTMain.SpriteBatch.Draw(CTHUD.texGood, tempVec, null, CTHUD.cWhite, 0f, vec32, 0.75f, SpriteEffects.None, 1f);
					}
					else
					if (CTMain.PlayerBestResults[helper] > 0 && CTMain.PlayerBestResults[helper] >= CTMain.PlayerBestPossible[helper])
					{	tempVec.x = CTMain.TITLESAFEAREA.xMax - CTMain.Font24.MeasureString(str10Slash).x - 32f;
						tempVec.y += tempHeight;
						CTMain.SpriteBatch.Draw(CTHUD.texPerfect, tempVec, null, CTHUD.cWhite, 0f, vec32, 0.75f, SpriteEffects.None, 1f);
					}
				}
			}
			
			// Placed on first use at the top-left, vertically centred on y + 64.
			if (vecCritterCount.x == 0f && vecCritterCount.y == 0f)
				vecCritterCount = new Vector2(CTMain.TITLESAFEAREA.x + 128f, CTMain.TITLESAFEAREA.y + 64f - CTMain.Font48.MeasureString(CTMain.strPlayerCrittersSaved).y / 2f);

			// Drop shadow offset by (2,2) normally, or an outline when outlines are on, then the
			// maroon text on top.
			if (!DrawOutlines)
				CTMain.SpriteBatch.DrawString(CTMain.Font48, CTMain.strPlayerCrittersSaved, vecCritterCount + vec2, CTHUD.ColorDropShadow);
			else
				CTMain.CTHUD.DrawOutline(CTMain.Font48, CTMain.strPlayerCrittersSaved, vecCritterCount, CTHUD.cBlack);
			CTMain.SpriteBatch.DrawString(CTMain.Font48, CTMain.strPlayerCrittersSaved, vecCritterCount, CTHUD.cMaroon);
			
			tempVec.x = CTMain.TITLESAFEAREA.x + 32f;
			tempVec.y = CTMain.TITLESAFEAREA.y + 32f;
			CTMain.SpriteBatch.Draw(CTHUD.texIconSP, tempVec, CTHUD.cWhite);
			
			// The not-beaten hint shows only for an enabled row without a best result.
			if (CTMain.PlayerBestResults[SPTrialFetchList[SPTrialMenu.CurrentSelection]] == 0 && SPTrialMenu.MenuEntryList[SPTrialMenu.CurrentSelection].Enabled)
				msgNotBeaten.Visible = true;
			else
				msgNotBeaten.Visible = false;

			// A locked ordinary row shows the Critter cost, and a locked special row shows the
			// beat-the-stage text. The number text is cached through ReturnLastStoredString.
			if (!SPTrialMenu.MenuEntryList[SPTrialMenu.CurrentSelection].Enabled && !SPTrialMenu.MenuEntryList[SPTrialMenu.CurrentSelection].Special)
			{	msgUnlockNeeded.Text = strNeed1 + ReturnLastStoredString(SPTrialCostList[SPTrialMenu.CurrentSelection]) + strNeed2;
				msgUnlockNeeded.Visible = true;
				msgBeatSpecial.Visible = false;
				msgBeatStage.Visible = false;
			}
			else
			if (!SPTrialMenu.MenuEntryList[SPTrialMenu.CurrentSelection].Enabled && SPTrialMenu.MenuEntryList[SPTrialMenu.CurrentSelection].Special)
			{	msgBeatSpecial.Visible = true;
				msgUnlockNeeded.Visible = false;
				msgBeatStage.Visible = false;
			}
			else
			{	msgUnlockNeeded.Visible = false;
				msgBeatSpecial.Visible = false;
				msgBeatStage.Visible = false;
			}
			
			// A partial best shows the some-saved text and a best at or above the possible count
			// shows the perfect text; the two cannot both be true.
			if (CTMain.PlayerBestResults[SPTrialFetchList[SPTrialMenu.CurrentSelection]] > 0 && CTMain.PlayerBestResults[SPTrialFetchList[SPTrialMenu.CurrentSelection]] < CTMain.PlayerBestPossible[SPTrialFetchList[SPTrialMenu.CurrentSelection]])
			{	msgSomeSaved.Text = strSomeSave1 + ReturnLastStoredString(CTMain.PlayerBestResults[SPTrialFetchList[SPTrialMenu.CurrentSelection]]) + strSomeSave2 + strPlayerBestPossible[SPTrialFetchList[SPTrialMenu.CurrentSelection]] + strSomeSave3;
				msgSomeSaved.Visible = true;
			}
			else
				msgSomeSaved.Visible = false;

			if (CTMain.PlayerBestResults[SPTrialFetchList[SPTrialMenu.CurrentSelection]] > 0 && CTMain.PlayerBestResults[SPTrialFetchList[SPTrialMenu.CurrentSelection]] >= CTMain.PlayerBestPossible[SPTrialFetchList[SPTrialMenu.CurrentSelection]])
			{	msgPerfect.Text = strPerfect1 + ReturnLastStoredString(CTMain.PlayerBestResults[SPTrialFetchList[SPTrialMenu.CurrentSelection]]) + strPerfect2;
				msgPerfect.Visible = true;
			}
			else
				msgPerfect.Visible = false;
		}
		
		// The fast-scroll hints show only on the campaign list and are turned on again below if it
		// is active.
		msgFastL.Visible = false;
		msgFastR.Visible = false;
		
		if (SPCampaignMenu.Active)
		{	currentMenuNumber = SPCampaignMenu.CurrentSelection;
			msgPerfect.Visible = false;
			msgNotBeaten.Visible = false; msgSomeSaved.Visible = false; msgUnlockNeeded.Visible = false; msgBeatStage.Visible = false;
			msgFastL.Visible = true; msgFastR.Visible = true;
			if (!menuSpecialLevels.TransitionOut && !menuCustomLevels.TransitionOut && !SPTrialMenu.TransitionOut && !MainMenu.TransitionOut)
				CTMain.SpriteBatch.Draw(CTHUD.texTitleCampaign, CTHUD.vecTitlePos, null, CTHUD.cWhite, 0f, CTHUD.vecTitleOrigin, 1f, SpriteEffects.None, 1f);
			SPCampaignMenu.Draw();
			
			if (SPCampaignMenu.Transitioning)
			{	CTMain.SpriteBatch.End();
				return;
			}
			
			msgBack.Visible = true;
			t = 0;
			
			for (int i = SPCampaignMenu.BoundStart; i < SPCampaignMenu.BoundEnd; i++)
			{
				if (i < SPCampaignMenu.MenuEntryList.Count)
				{
					if (tempHeight == 0f)
						tempHeight = CTMain.Font24.MeasureString(str0).y / 2f;
					
					tempVec.x = CTMain.TITLESAFEAREA.x + 64f;
					tempVec.y = SPCampaignMenu.MenuEntryList[t].Position.y + SPCampaignMenu.TextHeight / 2f;
					tempVec -= vecUnlockOffset;
					
					// Same lock rule as the trial list, using the campaign index directly.
					if (!SPCampaignMenu.MenuEntryList[i].Enabled && CTMain.PlayerBestResults[i] <= 0)
					{	if (!SPCampaignMenu.MenuEntryList[i].Special)
							CTMain.SpriteBatch.Draw(CTHUD.texLock, tempVec, null, CTHUD.cBlack, 0f, CTIngame.vec32, CTMain.IsOnPC ? 0.75f : 0.9f, SpriteEffects.None, 1f);
						else
							CTMain.SpriteBatch.Draw(CTHUD.texLock, tempVec, null, CTHUD.cMaroon, 0f, CTIngame.vec32, CTMain.IsOnPC ? 0.75f : 0.9f, SpriteEffects.None, 1f);
					}

					tempstring = CTMain.strPlayerBestResults[i] + strSlash + strPlayerBestPossible[i];
					tempVec.x = CTMain.TITLESAFEAREA.xMax - 64f;
					tempVec.y = SPCampaignMenu.MenuEntryList[t].Position.y + tempHeight;
					
					tempVec.y -= CTMain.Font24.MeasureString(tempstring).y / 4f;

					if (DrawOutlines)
						CTMain.CTHUD.DrawOutline(CTMain.Font24, tempstring, tempVec, CTHUD.cWhite);
					CTMain.SpriteBatch.DrawString(CTMain.Font24, tempstring, tempVec, CTHUD.cBlack);
					
					
					t++;
					
					if (CTMain.PlayerBestResults[i] > 0 && CTMain.PlayerBestResults[i] < CTMain.PlayerBestPossible[i])
					{	tempVec.x = CTMain.TITLESAFEAREA.xMax - CTMain.Font24.MeasureString(str10Slash).x - 48f;
						tempVec.y += tempHeight;
						CTMain.SpriteBatch.Draw(CTHUD.texGood, tempVec, null, CTHUD.cWhite, 0f, vec32, 0.75f, SpriteEffects.None, 1f);
					}
					else
					if (CTMain.PlayerBestResults[i] > 0 && CTMain.PlayerBestResults[i] >= CTMain.PlayerBestPossible[i])
					{	tempVec.x = CTMain.TITLESAFEAREA.xMax - CTMain.Font24.MeasureString(str10Slash).x - 48f;
						tempVec.y += tempHeight;
						CTMain.SpriteBatch.Draw(CTHUD.texPerfect, tempVec, null, CTHUD.cWhite, 0f, vec32, 0.75f, SpriteEffects.None, 1f);
					}
				}
			}
			
			tempVec.x = CTMain.TITLESAFEAREA.x + 32f;
			tempVec.y = CTMain.TITLESAFEAREA.y + 32f;
			CTMain.SpriteBatch.Draw(CTHUD.texIconSP, tempVec, CTHUD.cWhite);
			
			if (vecCritterCount.x == 0f && vecCritterCount.y == 0f)
				vecCritterCount = new Vector2(CTMain.TITLESAFEAREA.x + 128f, CTMain.TITLESAFEAREA.y + 64f - CTMain.Font48.MeasureString(CTMain.strPlayerCrittersSaved).y / 2f);

			if (!DrawOutlines)
				CTMain.SpriteBatch.DrawString(CTMain.Font48, CTMain.strPlayerCrittersSaved, vecCritterCount + vec2, CTHUD.ColorDropShadow);
			else
				CTMain.CTHUD.DrawOutline(CTMain.Font48, CTMain.strPlayerCrittersSaved, vecCritterCount, CTHUD.cBlack);
			CTMain.SpriteBatch.DrawString(CTMain.Font48, CTMain.strPlayerCrittersSaved, vecCritterCount, CTHUD.cMaroon);
			
			if (CTMain.PlayerBestResults[SPCampaignMenu.CurrentSelection] == 0 && SPCampaignMenu.MenuEntryList[SPCampaignMenu.CurrentSelection].Enabled)
				msgNotBeaten.Visible = true;
			else
				msgNotBeaten.Visible = false;

			msgUnlockNeeded.Visible = false;
			msgBeatSpecial.Visible = false;
			msgBeatStage.Visible = false;
			// Unlock hints apply only up to the first unbeaten special level. Past it, an unbeaten
			// level shows the previous-stage text instead: with progress 9, selecting entry 12
			// unbeaten shows that text.
			if (SPCampaignMenu.CurrentSelection <= progress && CTMain.PlayerBestResults[SPCampaignMenu.CurrentSelection] <= 0)
			{
				if (!SPCampaignMenu.MenuEntryList[SPCampaignMenu.CurrentSelection].Enabled && !SPCampaignMenu.MenuEntryList[SPCampaignMenu.CurrentSelection].Special)
				{	msgUnlockNeeded.Text = strNeed1 + ReturnLastStoredString(SPCampaignCostList[SPCampaignMenu.CurrentSelection]) + strNeed2;
					msgUnlockNeeded.Visible = true;
					msgBeatSpecial.Visible = false;
					msgBeatStage.Visible = false;
				}
				else
				if (!SPCampaignMenu.MenuEntryList[SPCampaignMenu.CurrentSelection].Enabled && SPCampaignMenu.MenuEntryList[SPCampaignMenu.CurrentSelection].Special)
				{	msgBeatSpecial.Visible = true;
					msgUnlockNeeded.Visible = false;
					msgBeatStage.Visible = false;
				}
				else
				{	msgUnlockNeeded.Visible = false;
					msgBeatSpecial.Visible = false;
					msgBeatStage.Visible = false;
				}
			}
			else
			{	msgUnlockNeeded.Visible = false;
				msgBeatSpecial.Visible = false;
				if (CTMain.PlayerBestResults[SPCampaignMenu.CurrentSelection] <= 0)
					msgBeatStage.Visible = true;
			}
			
			if (CTMain.PlayerBestResults[SPCampaignMenu.CurrentSelection] > 0 && CTMain.PlayerBestResults[SPCampaignMenu.CurrentSelection] < CTMain.PlayerBestPossible[SPCampaignMenu.CurrentSelection])
			{	msgSomeSaved.Text = strSomeSave1 + CTMain.strPlayerBestResults[SPCampaignMenu.CurrentSelection] + strSomeSave2 + strPlayerBestPossible[SPCampaignMenu.CurrentSelection] + strSomeSave3;
				msgSomeSaved.Visible = true;
			}
			else
				msgSomeSaved.Visible = false;

			if (CTMain.PlayerBestResults[SPCampaignMenu.CurrentSelection] > 0 && CTMain.PlayerBestResults[SPCampaignMenu.CurrentSelection] >= CTMain.PlayerBestPossible[SPCampaignMenu.CurrentSelection])
			{	msgPerfect.Text = strPerfect1 + CTMain.strPlayerBestResults[SPCampaignMenu.CurrentSelection] + strPerfect2;
				msgPerfect.Visible = true;
			}
			else
				msgPerfect.Visible = false;
		}
		
		// Ends the batch opened at the start of Draw.
		CTMain.SpriteBatch.End();
		// Saved after drawing so ReturnLastStoredString refreshes its text on the next selection
		// change only.
		lastMenuNumber = currentMenuNumber;
	}
	
	/// <summary>
	/// Draws the campaign screen for any menu passed in, with alt as the other campaign-style list
	/// whose slide-out hides the title. Unlike the block in Draw, it draws white or gold locks and
	/// prints each ordinary level's cost on its lock, and it has no outline option. It neither
	/// begins the sprite batch nor stores lastMenuNumber, yet ends the batch when the menu
	/// transitions, so the caller must already have begun the batch.
	/// </summary>
	private void DrawCampaignRoutine(ref MenuSystem menu, ref MenuSystem alt)
	{
		if (menu.Active)
		{	currentMenuNumber = menu.CurrentSelection;
			msgPerfect.Visible = false;
			msgNotBeaten.Visible = false; msgSomeSaved.Visible = false; msgUnlockNeeded.Visible = false; msgBeatStage.Visible = false;
			msgFastL.Visible = true; msgFastR.Visible = true;
			if (!menuSpecialLevels.TransitionOut && !menuCustomLevels.TransitionOut && !alt.TransitionOut && !MainMenu.TransitionOut)
				CTMain.SpriteBatch.Draw(CTHUD.texTitleCampaign, CTHUD.vecTitlePos, null, CTHUD.cWhite, 0f, CTHUD.vecTitleOrigin, 1f, SpriteEffects.None, 1f);
			menu.Draw();
			
			if (menu.Transitioning)
			{	CTMain.SpriteBatch.End();
				return;
			}
			
			msgBack.Visible = true;
			t = 0;
			
			for (int i = menu.BoundStart; i < menu.BoundEnd; i++)
			{
				if (i < menu.MenuEntryList.Count)
				{
					if (tempHeight == 0f)
						tempHeight = CTMain.Font24.MeasureString(str0).y / 2f;
					
					tempVec.x = CTMain.TITLESAFEAREA.x + 64f;
					tempVec.y = menu.MenuEntryList[t].Position.y + menu.TextHeight / 2f;
					tempVec -= vecUnlockOffset;
					
					if (!menu.MenuEntryList[i].Enabled && CTMain.PlayerBestResults[i] <= 0)
					{	if (!menu.MenuEntryList[i].Special)
						{	CTMain.SpriteBatch.Draw(CTHUD.texLock, tempVec, null, CTHUD.cWhite, 0f, CTIngame.vec32, CTMain.IsOnPC ? 0.75f : 1f, SpriteEffects.None, 1f);
							// Adding vecUnlockOffset back gives the unshifted lock point, and
							// subtracting half the text size centres the cost there. A 20×24 text
							// is moved back by (10,12).
							CTMain.SpriteBatch.DrawString(CTMain.IsOnPC ? CTMain.Font18 : CTMain.Font24, strCampaignCostList[i], tempVec + vecUnlockOffset - (CTMain.IsOnPC ? CTMain.Font18 : CTMain.Font24).MeasureString(strCampaignCostList[i]) / 2f, CTHUD.cWhite);
						}
						else
							CTMain.SpriteBatch.Draw(CTHUD.texLock, tempVec, null, CTHUD.cGold, 0f, CTIngame.vec32, CTMain.IsOnPC ? 0.75f : 1f, SpriteEffects.None, 1f);
					}
					
					tempstring = CTMain.strPlayerBestResults[i] + strSlash + strPlayerBestPossible[i];
					tempVec.x = CTMain.TITLESAFEAREA.xMax - 64f;
					tempVec.y = menu.MenuEntryList[t].Position.y + tempHeight;
					
					tempVec.y -= CTMain.Font24.MeasureString(tempstring).y / 4f;
					
					CTMain.SpriteBatch.DrawString(CTMain.Font24, tempstring, tempVec, CTHUD.cBlack);
					
					
					t++;
					
					if (CTMain.PlayerBestResults[i] > 0 && CTMain.PlayerBestResults[i] < CTMain.PlayerBestPossible[i])
					{	tempVec.x = CTMain.TITLESAFEAREA.xMax - CTMain.Font24.MeasureString(str10Slash).x - 32f;
						tempVec.y += tempHeight;
						CTMain.SpriteBatch.Draw(CTHUD.texGood, tempVec, null, CTHUD.cWhite, 0f, vec32, 0.75f, SpriteEffects.None, 1f);
					}
					else
					if (CTMain.PlayerBestResults[i] > 0 && CTMain.PlayerBestResults[i] >= CTMain.PlayerBestPossible[i])
					{	tempVec.x = CTMain.TITLESAFEAREA.xMax - CTMain.Font24.MeasureString(str10Slash).x - 32f;
						tempVec.y += tempHeight;
						CTMain.SpriteBatch.Draw(CTHUD.texPerfect, tempVec, null, CTHUD.cWhite, 0f, vec32, 0.75f, SpriteEffects.None, 1f);
					}
				}
			}
			
			tempVec.x = CTMain.TITLESAFEAREA.x + 32f;
			tempVec.y = CTMain.TITLESAFEAREA.y + 32f;
			CTMain.SpriteBatch.Draw(CTHUD.texIconSP, tempVec, CTHUD.cWhite);
			
			if (vecCritterCount.x == 0f && vecCritterCount.y == 0f)
				vecCritterCount = new Vector2(CTMain.TITLESAFEAREA.x + 128f, CTMain.TITLESAFEAREA.y + 64f - CTMain.Font48.MeasureString(CTMain.strPlayerCrittersSaved).y / 2f);

			CTMain.SpriteBatch.DrawString(CTMain.Font48, CTMain.strPlayerCrittersSaved, vecCritterCount + vec2, CTHUD.ColorDropShadow);
			CTMain.SpriteBatch.DrawString(CTMain.Font48, CTMain.strPlayerCrittersSaved, vecCritterCount, CTHUD.cMaroon);
			
			if (CTMain.PlayerBestResults[SPCampaignMenu.CurrentSelection] == 0 && menu.MenuEntryList[menu.CurrentSelection].Enabled)
				msgNotBeaten.Visible = true;
			else
				msgNotBeaten.Visible = false;

			msgUnlockNeeded.Visible = false;
			msgBeatSpecial.Visible = false;
			msgBeatStage.Visible = false;
			// Same progress rule as Draw: up to the first unbeaten special level the unlock hints
			// apply, and past it the previous-stage hint does.
			if (menu.CurrentSelection <= progress && CTMain.PlayerBestResults[menu.CurrentSelection] <= 0)
			{
				if (!menu.MenuEntryList[menu.CurrentSelection].Enabled && !menu.MenuEntryList[menu.CurrentSelection].Special)
				{	msgUnlockNeeded.Text = strNeed1 + ReturnLastStoredString(SPCampaignCostList[menu.CurrentSelection]) + strNeed2;
					msgUnlockNeeded.Visible = true;
					msgBeatSpecial.Visible = false;
					msgBeatStage.Visible = false;
				}
				else
				if (!menu.MenuEntryList[menu.CurrentSelection].Enabled && menu.MenuEntryList[menu.CurrentSelection].Special)
				{	msgBeatSpecial.Visible = true;
					msgUnlockNeeded.Visible = false;
					msgBeatStage.Visible = false;
				}
				else
				{	msgUnlockNeeded.Visible = false;
					msgBeatSpecial.Visible = false;
					msgBeatStage.Visible = false;
				}
			}
			else
			{	msgUnlockNeeded.Visible = false;
				msgBeatSpecial.Visible = false;
				if (CTMain.PlayerBestResults[menu.CurrentSelection] <= 0)
					msgBeatStage.Visible = true;
			}
			
			if (CTMain.PlayerBestResults[menu.CurrentSelection] > 0 && CTMain.PlayerBestResults[menu.CurrentSelection] < CTMain.PlayerBestPossible[menu.CurrentSelection])
			{	msgSomeSaved.Text = strSomeSave1 + CTMain.strPlayerBestResults[menu.CurrentSelection] + strSomeSave2 + strPlayerBestPossible[menu.CurrentSelection] + strSomeSave3;
				msgSomeSaved.Visible = true;
			}
			else
				msgSomeSaved.Visible = false;

			if (CTMain.PlayerBestResults[menu.CurrentSelection] > 0 && CTMain.PlayerBestResults[menu.CurrentSelection] >= CTMain.PlayerBestPossible[menu.CurrentSelection])
			{	msgPerfect.Text = strPerfect1 + CTMain.strPlayerBestResults[menu.CurrentSelection] + strPerfect2;
				msgPerfect.Visible = true;
			}
			else
				msgPerfect.Visible = false;
		}
	}
	
    /// <summary>
    /// Returns a cached string and reformats only when the selection Draw is showing differs from
    /// the one stored at the end of the last Draw. When the selection moves from 3 to 4, calls in
    /// that frame format their value. Later frames return the cached text even if i differs, which
    /// saves a ToString each frame.
    /// </summary>
    public string ReturnLastStoredString(int i)
    {
        if (currentMenuNumber != lastMenuNumber)
            laststring = i.ToString();

        return laststring;
    }

    /// <summary>
    /// Starts empty; the first reformat happens once currentMenuNumber differs from lastMenuNumber.
    /// </summary>
    string laststring = string.Empty;
	/// <summary>
	/// Written at the end of each full Draw from currentMenuNumber.
	/// </summary>
	int lastMenuNumber = 0;
	#endregion
}

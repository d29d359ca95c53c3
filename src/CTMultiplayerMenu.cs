/*
 * Builds and runs the multiplayer setup screens: a settings menu, official and custom level lists,
 * and a power-up menu, each shown by its own Active flag. The constructor fills and lays out the
 * menus and registers the choice labels with CTHUD. Update, run once per frame, first makes the
 * labels match whichever menu is active. Unless a message box or a transition blocks input, it
 * then reads keys to move between menus, cycle settings, pick a level and schedule the level load.
 * Draw renders titles, icons, selection marks and power-up rows, and the public static fields hold
 * the chosen settings.
 */
using UnityEngine;

public class CTMultiplayerMenu
{
	/// <summary>
	/// Settings menu with seven entries: 0 Players, 1 Game Type, 2 Score/Time Limit, 3 Game Speed,
	/// 4 Choose Level, 5 Power-ups, 6 Start Game. Update compares CurrentSelection with these
	/// numbers, so reordering the constructor's list means changing those checks too.
	/// </summary>
	public static MenuSystem menuMultiplayer;
	
    /// <summary>
    /// Eight placeholder entries are added to this list in the constructor.
    /// </summary>
    public static MenuSystem menuOfficialLevels = new MenuSystem(8);
    /// <summary>
    /// This class gives the custom list no entries and no layout, yet Update and Draw index its
    /// MenuEntryList by CurrentSelection and selectedLevel.
    /// </summary>
    public static MenuSystem menuCustomLevels = new MenuSystem(8);
	public static MenuSystem menuPowerups;

	public static bool customLevelsUpdated = false;
	
	// Menu variables
	public static int selectedSource = 0;
	/// <summary>
	/// Entry index into the list named by selectedSource (0 official, 1 custom). Both are set only
	/// when a non-empty entry is confirmed, and the defaults point at the first official entry.
	/// Draw reads them for the check mark, and Start Game reads them for the level name.
	/// </summary>
	public static int selectedLevel = 0;
	
	/// <summary>
	/// Shown when the Players entry is confirmed. While it is visible, Update still refreshes the
	/// labels but skips all key handling.
	/// </summary>
	public MessageBox mboxInMP = new MessageBox(string.Empty,CTMain.Font18,MessageBoxPrompt.Instructions,800,600);
		
	/// <summary>
	/// Draw recomputes both name positions every frame from the player icon layout, so the empty
	/// vectors here are only starting values.
	/// </summary>
	public static Message msgPlayer1Name = new Message("Snugglebear",CTMain.Font36,CTHUD.cMaroon,0,new Vector2());
	public static Message msgPlayer2Name = new Message("(Press START)",CTMain.Font36,CTHUD.cMaroon,0,new Vector2());
	/// <summary>
	/// In each row, maroon marks the current choice and black the others. These starting colours
	/// match the zero defaults of the selection fields below.
	/// </summary>
	private Message msgGametype1 = new Message("Score",CTMain.Font36,CTHUD.cMaroon,0,new Vector2());
	private Message msgGametype2 = new Message("Timer",CTMain.Font36,CTHUD.cBlack,0,new Vector2());
	private Message msgScoretype1 = new Message("25",CTMain.Font36,CTHUD.cMaroon,0,new Vector2());
	private Message msgScoretype2 = new Message("50",CTMain.Font36,CTHUD.cBlack,0,new Vector2());
	private Message msgScoretype3 = new Message("75",CTMain.Font36,CTHUD.cBlack,0,new Vector2());
	private Message msgScoretype4 = new Message("100",CTMain.Font36,CTHUD.cBlack,0,new Vector2());
	private Message msgTimetype1 = new Message("2 min.",CTMain.Font36,CTHUD.cMaroon,0,new Vector2());
	private Message msgTimetype2 = new Message("4 min.",CTMain.Font36,CTHUD.cBlack,0,new Vector2());
	private Message msgTimetype3 = new Message("6 min.",CTMain.Font36,CTHUD.cBlack,0,new Vector2());
	private Message msgGamespeed1 = new Message("1x",CTMain.Font36,CTHUD.cMaroon,0,new Vector2());
	private Message msgGamespeed2 = new Message("1.25x",CTMain.Font36,CTHUD.cBlack,0,new Vector2());
	private Message msgGamespeed3 = new Message("1.5x",CTMain.Font36,CTHUD.cBlack,0,new Vector2());
	
	private Message msgBack = new Message("[BB] Previous Menu  ",CTMain.Font24,CTHUD.cDarkGray,0,HorizontalPosition.Right,VerticalPosition.Bottom);
    /// <summary>
    /// Only one of the two footer hints is shown at a time. It names the level list that PageDown
    /// would switch to.
    /// </summary>
    private Message msgChangeLevelViewCL = new Message("[RT] Show Custom Multiplayer Levels",CTMain.Font24,CTHUD.cDarkGray,0,HorizontalPosition.Left,VerticalPosition.Bottom);
    private Message msgChangeLevelViewOL = new Message("[RT] Show Official Multiplayer Levels",CTMain.Font24,CTHUD.cDarkGray,0,HorizontalPosition.Left,VerticalPosition.Bottom);
	
	/// <summary>
	/// Chooses whether entry 2 edits the score row or the time row. ScoreSelection (0–3) picks
	/// 25/50/75/100, TimerSelection (0–2) picks 2/4/6 min., and SpeedSelection (0–2) picks
	/// 1x/1.25x/1.5x. All of them wrap around at both ends.
	/// </summary>
	public static bool bTimerNotScore = false;
	public static int ScoreSelection = 0;
	public static int TimerSelection = 0;
	public static int SpeedSelection = 0;

    /// <summary>
    /// Recomputed from the arrow keys on every pass of the input loop.
    /// </summary>
    private bool bLeftPressed;
    private bool bRightPressed;
    private Rect rectPowerupFrame;
    /// <summary>
    /// Scratch position reused by each draw call in Draw.
    /// </summary>
    private Vector2 tempVec;
	private MenuEntry me;
	
	/// <summary>
	/// Display words for power-up levels 0–3. The constructor replaces both arrays, and Draw
	/// indexes them by the stored level.
	/// </summary>
	private string[] strPUfrequency = new string[4];
	private string[] strPUrarity = new string[4];
	
	public CTMultiplayerMenu ()
	{
		CTHUD.AddMessage(msgChangeLevelViewCL);
		CTHUD.AddMessage(msgChangeLevelViewOL);
		
		menuMultiplayer = new MenuSystem(7);
		foreach (string entry in new string[] { "Players", "Game Type", "Score Limit", "Game Speed", "Choose Level", "Power-ups", "Start Game" })
			menuMultiplayer.MenuEntryList.Add(new MenuEntry(entry));
		menuPowerups = new MenuSystem(8);
		foreach (string entry in new string[] { "Frequency", "Fireball", "Laser", "Gravity", "Bomb", "Oil", "Shockwave", "Water" })
			menuPowerups.MenuEntryList.Add(new MenuEntry(entry));
		// Confirming a level skips entries whose text is "(Empty)", so these placeholders cannot
		// be picked.
		for (int i = 0; i < 8; i++)
			menuOfficialLevels.MenuEntryList.Add(new MenuEntry("(Empty)"));
		// Shared layout for three menus; menuCustomLevels is not in this list.
		foreach (MenuSystem menu in new MenuSystem[] { menuMultiplayer, menuPowerups, menuOfficialLevels })
		{
			menu.OffsetX = CTMain.TITLESAFEAREA.x + 64;
			menu.SpriteFont = CTMain.Font36b;
			menu.TextHeight = CTMain.Font36b.MeasureString("|").y;
			menu.TextSpacing = 0f;
			// Spreads the entries between 128 pixels below the safe area's top and 96 above its
			// bottom. UpdateEntryPositions then sets the entry positions that the label rows below
			// copy.
			menu.FitToVerticalArea(CTMain.TITLESAFEAREA.y + 128, CTMain.TITLESAFEAREA.yMax - 96, false);
			menu.Active = false;
			menu.UpdateEntryPositions();
		}
		strPUfrequency = new string[] { "Never", "Sometimes", "Often", "Always" };
		strPUrarity = new string[] { "Off", "Rare", "Normal", "Common" };

		// Each setting's choices sit in a row to the right of its entry, 128 pixels apart.
		Message[][] rows = { new Message[] { msgGametype1, msgGametype2 }, new Message[] { msgScoretype1, msgScoretype2, msgScoretype3, msgScoretype4 },
			new Message[] { msgTimetype1, msgTimetype2, msgTimetype3 }, new Message[] { msgGamespeed1, msgGamespeed2, msgGamespeed3 } };
		// Links each row to the menu entry it sits beside. The score row and the time row both use
		// entry 2, and Update shows only one of them.
		int[] rowEntry = { 1, 2, 2, 3 };
		for (int r = 0; r < rows.Length; r++)
			for (int i = 0; i < rows[r].Length; i++)
			{
				// Choices start 512 pixels left of the safe area's right edge. For example, the
				// third score choice (i = 2) lands at xMax − 512 + 256 = xMax − 256, on the y of
				// entry 2.
				rows[r][i].Position = new Vector2(CTMain.TITLESAFEAREA.xMax - 512 + i * 128, menuMultiplayer.MenuEntryList[rowEntry[r]].Position.y);
				CTHUD.AddMessage(rows[r][i]);
			}
		CTHUD.AddMessage(msgPlayer1Name);
		CTHUD.AddMessage(msgPlayer2Name);
		CTHUD.AddMessage(msgBack);
		mboxInMP.AddInstructionTextures(CTHUD.texInMP);
	}
	
	public void Update()
	{
		// While a level list shows, the footer hint offers the other list.
		if(menuCustomLevels.Active){
			menuCustomLevels.Update();
            msgChangeLevelViewOL.Visible = true;
            msgChangeLevelViewCL.Visible = false;
		}
		if(menuOfficialLevels.Active){
			menuOfficialLevels.Update();
            msgChangeLevelViewCL.Visible = true;
            msgChangeLevelViewOL.Visible = false;
		}
		if(!menuCustomLevels.Active && !menuOfficialLevels.Active)
		{
			msgChangeLevelViewCL.Visible = false;
            msgChangeLevelViewOL.Visible = false;
		}
		if(menuPowerups.Active){
			menuPowerups.Update();
			msgBack.Visible = true;
		}
		if(menuMultiplayer.Active){
			menuMultiplayer.Update();
			msgPlayer1Name.Visible = true;
			msgPlayer2Name.Visible = true;
			msgBack.Visible = true;
			msgGametype1.Visible = msgGametype2.Visible = true;
			if(bTimerNotScore == false){
				msgScoretype1.Visible = msgScoretype2.Visible = msgScoretype3.Visible = msgScoretype4.Visible = true;
				msgTimetype1.Visible = msgTimetype2.Visible = msgTimetype3.Visible = false;
			}
			else
			{
				msgScoretype1.Visible = msgScoretype2.Visible = msgScoretype3.Visible = msgScoretype4.Visible = false;
				msgTimetype1.Visible = msgTimetype2.Visible = msgTimetype3.Visible = true;
			}
			msgGamespeed1.Visible = msgGamespeed2.Visible = msgGamespeed3.Visible = true;
		}
		else
		{
			msgPlayer1Name.Visible = false;
			msgPlayer2Name.Visible = false;
			msgGametype1.Visible = msgGametype2.Visible = false;
			msgScoretype1.Visible = msgScoretype2.Visible = msgScoretype3.Visible = msgScoretype4.Visible = false;
			msgTimetype1.Visible = msgTimetype2.Visible = msgTimetype3.Visible = false;
			msgGamespeed1.Visible = msgGamespeed2.Visible = msgGamespeed3.Visible = false;
		}
		
		// Any visible message box other than the level editor info box blocks the key handling
		// below. The visibility updates above still run.
		if((CTHUD.CurrentMessageBox != null) && (CTHUD.CurrentMessageBox != CTLevelEditor.mboxLevelEditorInfo) && CTHUD.CurrentMessageBox.Visible)
		return;	
		
		// No input is taken while a menu transition is running, which also covers the frames after
		// Start Game sets this flag.
		if(CTMain.bTransitioning)
		return;		
		
		// Runs the checks once when IsOnPC and twice otherwise. The break after Start Game ends
		// the loop early.
		for(int i=0;i< (CTMain.IsOnPC ? 1 : 2);i++)
		{
			// Escape steps back one screen: the settings menu returns to the main menu, and the
			// level lists and power-ups return to the settings menu. Leaving power-ups also
			// schedules a progress save, since its values live in CTMain.PlayerInfo.
			if (Input.GetKeyDown(KeyCode.Escape)) {
                if (menuMultiplayer.Active)
                {
					CTMain.CTMainMenu.MainMenu.ResetPosition();
					CTMain.StartMenuTransition(ref menuMultiplayer,ref CTMain.CTMainMenu.MainMenu,GameState.MainMenu);
					CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
					InputManager.StoreInputStates();
				}
                else if (menuCustomLevels.Active) {
					CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
					CTMain.StartMenuTransition(ref menuCustomLevels,ref menuMultiplayer);
					InputManager.StoreInputStates();
				}
				else if (menuOfficialLevels.Active) {
					CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
					CTMain.StartMenuTransition(ref menuOfficialLevels,ref menuMultiplayer);
					InputManager.StoreInputStates();
				}
				else if (menuPowerups.Active)
				{
					CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
					menuPowerups.ResetPosition();
					CTMain.StartMenuTransition(ref menuPowerups,ref menuMultiplayer);
					StorageHandler.ScheduleSavePlayerProgress();
					InputManager.StoreInputStates();
				}
			}
			
			bLeftPressed = bRightPressed = false;
			if(Input.GetKeyDown(KeyCode.LeftArrow))
			bLeftPressed = true;
			if(Input.GetKeyDown(KeyCode.RightArrow))
			bRightPressed = true;
			
			if(bLeftPressed || bRightPressed)
			{
				if(menuMultiplayer.Active)
				{
					// Entries 0, 4 and 5 have no left/right setting, so they stay silent.
					if(menuMultiplayer.CurrentSelection != 0 && menuMultiplayer.CurrentSelection != 4 && menuMultiplayer.CurrentSelection != 5){
						CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
					}
					if(menuMultiplayer.CurrentSelection == 1)
					{
						// Either arrow toggles the game type. The entry's text is copied out,
						// changed to the new label and stored back at index 2. ScoreSelection and
						// TimerSelection keep their values across toggles.
						bTimerNotScore = !bTimerNotScore;
						me = menuMultiplayer.MenuEntryList[2];
						me.Text = bTimerNotScore ? "Time Limit" : "Score Limit";
						menuMultiplayer.MenuEntryList[2] = me;
						
						if(bTimerNotScore)
						{
							msgGametype2.Color = CTHUD.cMaroon;
							msgGametype1.Color = CTHUD.cBlack;
						}
						else
						{
							msgGametype1.Color = CTHUD.cMaroon;
							msgGametype2.Color = CTHUD.cBlack;
						}
					}
					if(menuMultiplayer.CurrentSelection == 2 && (bTimerNotScore == false))
					{
						// Worked wrap: ScoreSelection 3 plus Right becomes 4, then 0 (25 points).
						// ScoreSelection 0 plus Left becomes −1, then 3 (100 points).
						if(bLeftPressed) ScoreSelection--;
						if(bRightPressed) ScoreSelection++;
						if(ScoreSelection > 3) ScoreSelection = 0;
						if(ScoreSelection < 0) ScoreSelection = 3;
						msgScoretype1.Color = ScoreSelection == 0 ? CTHUD.cMaroon : CTHUD.cBlack;
						msgScoretype2.Color = ScoreSelection == 1 ? CTHUD.cMaroon : CTHUD.cBlack;
						msgScoretype3.Color = ScoreSelection == 2 ? CTHUD.cMaroon : CTHUD.cBlack;
						msgScoretype4.Color = ScoreSelection == 3 ? CTHUD.cMaroon : CTHUD.cBlack;
					}
					if(menuMultiplayer.CurrentSelection == 2 && bTimerNotScore)
					{
						if(bLeftPressed) TimerSelection--;
						if(bRightPressed) TimerSelection++;
						if(TimerSelection > 2) TimerSelection = 0;
						if(TimerSelection < 0) TimerSelection = 2;
						msgTimetype1.Color = TimerSelection == 0 ? CTHUD.cMaroon : CTHUD.cBlack;
						msgTimetype2.Color = TimerSelection == 1 ? CTHUD.cMaroon : CTHUD.cBlack;
						msgTimetype3.Color = TimerSelection == 2 ? CTHUD.cMaroon : CTHUD.cBlack;
					}
					if(menuMultiplayer.CurrentSelection == 3)
					{
						if(bLeftPressed) SpeedSelection--;
						if(bRightPressed) SpeedSelection++;
						if(SpeedSelection > 2) SpeedSelection = 0;
						if(SpeedSelection < 0) SpeedSelection = 2;
						msgGamespeed1.Color = SpeedSelection == 0 ? CTHUD.cMaroon : CTHUD.cBlack;
						msgGamespeed2.Color = SpeedSelection == 1 ? CTHUD.cMaroon : CTHUD.cBlack;
						msgGamespeed3.Color = SpeedSelection == 2 ? CTHUD.cMaroon : CTHUD.cBlack;
					}
				}
				else if(menuPowerups.Active)
				{
					if(bLeftPressed)
					{
						// Power-up levels stay between 0 and 3 without wrapping, and a click plays
						// only when a level changes. Draw uses the value to index four-word
						// arrays, so that range must hold.
						if(CTMain.PlayerInfo.MP_Powerups[menuPowerups.CurrentSelection] > 0){
							CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
							CTMain.PlayerInfo.MP_Powerups[menuPowerups.CurrentSelection]--;
						}
					}
					if(bRightPressed)
					{
						if(CTMain.PlayerInfo.MP_Powerups[menuPowerups.CurrentSelection] < 3){
							CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
							CTMain.PlayerInfo.MP_Powerups[menuPowerups.CurrentSelection]++;
						}
					}
				}
				else
				{
					bLeftPressed = bRightPressed = false;
				}
			} else
			{
				bLeftPressed = bRightPressed = false;
			}
			
			// switch between official / custom level menu
			if(menuOfficialLevels.Active || menuCustomLevels.Active)
			{
				// PageDown swaps between the official and custom lists directly, without going
				// back through the settings menu.
				if (Input.GetKeyDown(KeyCode.PageDown))
				{
					if(menuOfficialLevels.Active)
					{
						CTMain.StartMenuTransition(ref menuOfficialLevels,ref menuCustomLevels);
					} else
					{
						CTMain.StartMenuTransition(ref menuCustomLevels,ref menuOfficialLevels);
					}
					InputManager.StoreInputStates();
				}
			}
			
			if(Input.GetKeyDown(KeyCode.KeypadEnter))
			{
				// Choose Level opens the list that last supplied the selected level.
				if(menuMultiplayer.Active && (menuMultiplayer.CurrentSelection == 4))
				{
					if(selectedSource == 1)
					{
						CTMain.StartMenuTransition(ref menuMultiplayer,ref menuCustomLevels);
					} else
					{
						CTMain.StartMenuTransition(ref menuMultiplayer,ref menuOfficialLevels);
					}
					InputManager.StoreInputStates();                    
				}
				if(menuMultiplayer.Active && (menuMultiplayer.CurrentSelection == 5))
				{
					CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
					CTMain.StartMenuTransition(ref menuMultiplayer,ref menuPowerups);
					InputManager.StoreInputStates();
				}

				if(menuCustomLevels.Active)
				{
					// Confirming a level stores its source and index but stays in the list. Escape
					// is what returns to the settings menu.
					if(menuCustomLevels.MenuEntryList[menuCustomLevels.CurrentSelection].Text != "(Empty)")
					{
						CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
						selectedSource = 1;
						selectedLevel = menuCustomLevels.CurrentSelection;
						InputManager.StoreInputStates();
					}
				}
				if(menuOfficialLevels.Active)
				{
					if(menuOfficialLevels.MenuEntryList[menuOfficialLevels.CurrentSelection].Text != "(Empty)")
					{
						CTMain.Audio.PlaySound(AudioManager.sndMenuClick);	
						selectedSource = 0;
						selectedLevel = menuOfficialLevels.CurrentSelection;
						InputManager.StoreInputStates();
					}
				}
				if(menuMultiplayer.Active && (menuMultiplayer.CurrentSelection == 0))
				{
					CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
					CTHUD.CurrentMessageBox = mboxInMP;
				}
				
				if(menuMultiplayer.Active && (menuMultiplayer.CurrentSelection == 6))
				{
					// Start Game acts only while its entry is enabled. For a custom level, it
					// first checks that the named file exists and returns without loading if not,
					// after the click has played.
					if(menuMultiplayer.MenuEntryList[menuMultiplayer.CurrentSelection].Enabled) {
						CTMain.Audio.PlaySound(AudioManager.sndMenuClick);						
						if(selectedSource == 1) {
							bool tempexists = StorageHandler.FileExists(menuCustomLevels.MenuEntryList[selectedLevel].Text, true);
							if(!tempexists) {
								return;
							}
						}
						
						// The entry's text is passed as the level name. A selectedSource other
						// than 0 or 1 loads the first official entry.
						if(selectedSource == 1) {
							StorageHandler.ScheduleLoadLevel(menuCustomLevels.MenuEntryList[selectedLevel].Text, LoadLevelType.Custom, true);
						} else if(selectedSource == 0) {
							StorageHandler.ScheduleLoadLevel(menuOfficialLevels.MenuEntryList[selectedLevel].Text, LoadLevelType.Campaign, true);
						} else {
							StorageHandler.ScheduleLoadLevel(menuOfficialLevels.MenuEntryList[0].Text, LoadLevelType.Campaign, true);
						}
						// Setting bTransitioning blocks input on later frames, and break leaves
						// the input loop for this frame.
						CTMain.bTransitioning=true;
						break;
					}
				}
			}
		}
    }
    
    public void Draw() {
        // One immediate-mode sprite batch wraps all of this screen's drawing, and it is closed at
        // the end of Draw.
        CTMain.BeginSpriteBatch(SpriteSortMode.Immediate);
     	
		if(menuMultiplayer.Active)
		{
			menuMultiplayer.Draw();
			// The title is drawn only while none of the menus this screen can lead to or from is
			// transitioning out.
			if(!CTMain.CTMainMenu.MainMenu.TransitionOut 
			&& !menuCustomLevels.TransitionOut 
			&& !menuOfficialLevels.TransitionOut 
			&& !menuPowerups.TransitionOut)
			{
				tempVec.y = 0;
				tempVec.x = 256;
				CTMain.SpriteBatch.Draw(CTHUD.texTitleMultiplayer, CTHUD.vecTitlePos, null, CTHUD.cWhite,0,CTHUD.vecTitleOrigin,1,SpriteEffects.None,1);
			}
			
			// Player icons sit 56 pixels apart at the left edge. Each name label moves to 96
			// pixels right of and 8 pixels below its icon, so label positions follow this layout
			// every frame.
			if(!menuMultiplayer.Transitioning)
			{
				tempVec.x = CTMain.TITLESAFEAREA.x + 16;
				tempVec.y = CTMain.TITLESAFEAREA.y + 112;
				CTMain.SpriteBatch.Draw(CTHUD.texIconP1mp, tempVec, CTHUD.cWhite);
                msgPlayer1Name.Position.x = tempVec.x + 96;
                msgPlayer1Name.Position.y = tempVec.y + 8;
				tempVec.y += 56;
				CTMain.SpriteBatch.Draw(CTHUD.texIconP2mp, tempVec, CTHUD.cWhite);
                msgPlayer2Name.Position.x = tempVec.x + 96;
                msgPlayer2Name.Position.y = tempVec.y + 8;
			}
		}
		
		if(menuCustomLevels.Active)
		{
			if(!menuOfficialLevels.TransitionOut && !menuMultiplayer.TransitionOut)
			{
				CTMain.SpriteBatch.Draw(CTHUD.texTitleMPcustom, CTHUD.vecTitlePos, null, CTHUD.cWhite,0,CTHUD.vecTitleOrigin,1,SpriteEffects.None,1);
			}
			menuCustomLevels.Draw();
			// The check mark appears only in the list that selectedSource names, on the row at
			// selectedLevel.
			if(selectedSource == 1)
			if(!menuCustomLevels.Transitioning)
			{
				tempVec.x = CTMain.TITLESAFEAREA.xMax - 64;
				tempVec.y = menuCustomLevels.MenuEntryList[selectedLevel].Position.y;
				CTMain.SpriteBatch.Draw(CTHUD.texGood, tempVec, CTHUD.cWhite);
			}
		}
		
		if(menuOfficialLevels.Active)
		{
			if(!menuCustomLevels.TransitionOut && !menuMultiplayer.TransitionOut)
			{
				CTMain.SpriteBatch.Draw(CTHUD.texTitleMPofficial, CTHUD.vecTitlePos, null, CTHUD.cWhite,0,CTHUD.vecTitleOrigin,1,SpriteEffects.None,1);
			}
			menuOfficialLevels.Draw();
			if(selectedSource == 0)
			if(!menuOfficialLevels.Transitioning)
			{
				tempVec.x = CTMain.TITLESAFEAREA.xMax - 64;
				tempVec.y = menuOfficialLevels.MenuEntryList[selectedLevel].Position.y;
				CTMain.SpriteBatch.Draw(CTHUD.texGood, tempVec, CTHUD.cWhite);
			}
		}
		
		if(menuPowerups.Active)
		{
			if(!menuMultiplayer.TransitionOut)
			{
				CTMain.SpriteBatch.Draw(CTHUD.texTitlePowerups, CTHUD.vecTitlePos, null, CTHUD.cWhite,0,CTHUD.vecTitleOrigin,1,SpriteEffects.None,1);
			}
			menuPowerups.Draw();
			if(!menuPowerups.Transitioning)
			{
				// For each of the eight power-up rows, an arrow is shown only where a step
				// remains: the right arrow below level 3 and the left arrow above 0. The value
				// text sits between them.
				for(int i=0; i<8; i++)
				{
							
					tempVec.y = menuPowerups.MenuEntryList[i].Position.y + 8;
					tempVec.x = CTMain.TITLESAFEAREA.xMax - 64;
					if(CTMain.PlayerInfo.MP_Powerups[i] < 3)
					CTMain.SpriteBatch.Draw(CTHUD.texArrowRight, tempVec,CTHUD.cWhite);
					tempVec.x = CTMain.TITLESAFEAREA.xMax - 336;
					if(CTMain.PlayerInfo.MP_Powerups[i] > 0)
					CTMain.SpriteBatch.Draw(CTHUD.texArrowLeft, tempVec,CTHUD.cWhite);
					
					tempVec.x = CTMain.TITLESAFEAREA.xMax - 272;
					tempVec.y = menuPowerups.MenuEntryList[i].Position.y + 8;
					// Row 0 (Frequency) uses the frequency words and the other rows use the rarity
					// words. The text is maroon on the selected row.
					CTMain.SpriteBatch.DrawString(CTMain.Font24
						,(i == 0 ? strPUfrequency[CTMain.PlayerInfo.MP_Powerups[i]] : strPUrarity[CTMain.PlayerInfo.MP_Powerups[i]])
						,tempVec,(i == menuPowerups.CurrentSelection ? CTHUD.cMaroon : CTHUD.cBlack));
					// Picks the icon's source rectangle for rows 1–7. Row 0 has no case here, and
					// the i > 0 check below keeps it from drawing an icon.
					if(i == 1) rectPowerupFrame = CTIngame.rectPU_Fireball;
					if(i == 2) rectPowerupFrame = CTIngame.rectPU_Laser;
					if(i == 3) rectPowerupFrame = CTIngame.rectPU_Gravity;
					if(i == 4) rectPowerupFrame = CTIngame.rectPU_Bomb;
					if(i == 5) rectPowerupFrame = CTIngame.rectPU_Oil;
					if(i == 6) rectPowerupFrame = CTIngame.rectPU_Shockwave;
					if(i == 7) rectPowerupFrame = CTIngame.rectPU_Water;
					
					if(i > 0)
					{
						tempVec.x = CTMain.TITLESAFEAREA.x + 16;
						tempVec.y = menuPowerups.MenuEntryList[i].Position.y + 24f;
						// Drawn at half scale around CTIngame.vec64 as origin, 24 pixels below the
						// entry's top.
						CTMain.SpriteBatch.Draw(CTMain.GetTexture(LevelStyle.Debug,56), tempVec,rectPowerupFrame,CTHUD.cWhite,0,CTIngame.vec64,0.5f,SpriteEffects.None,0);							
					}
				}
			}
		}
				
		CTMain.SpriteBatch.End();
    }
    
    /// <summary>
    /// Returns a copy of testval where every character Font24 cannot draw becomes "-". For example,
    /// "Zoë" becomes "Zo-" if the font lacks "ë", and an empty input returns an empty string.
    /// </summary>
    private string CheckSupportedChars(string testval)
    {
    	string Returnval = string.Empty;
    	for(int i=0;i<testval.Length;i++)
    	{
    		if(CTMain.Font24.HasChar(testval[i])){
    			Returnval += testval[i];
    		} else {
    			Returnval += "-";
    		}
    	}
    	return Returnval;
    }
}

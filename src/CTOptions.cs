/*
 * Runs the options screen, where players cycle sound, music and critter volume, profanity level,
 * right-thumbstick inversion and critter-death vibration. The constructor lays out a seven-entry
 * menu and works out once where each value label sits so it is centred between a left and a right
 * arrow. Update is polled each frame: the arrow keys step the selected value in the shared
 * CTMain.PlayerInfo, wrapping at each end, and Escape schedules a save and starts the transition
 * back to the main menu. Draw reads the same PlayerInfo fields and menuOptions.CurrentSelection to
 * render numbers, bars, arrows and labels, with the selected row drawn in maroon.
 */
using UnityEngine;

public class CTOptions
{
    public static PlayerStoredInfo oldPlayerInfo = new PlayerStoredInfo();

    public static bool MusicVolumeUpdated = false;

    /// <summary>
    /// Scratch position reused for all six arrow sprites in Draw; each use sets both x and y first.
    /// </summary>
    private Vector2 tempVec;

    /// <summary>
    /// X of the left arrows' reference point, shared by the profanity, invert and vibration rows.
    /// </summary>
    private float arrowL;

    /// <summary>
    /// Registered with the HUD in the constructor; Update turns it back on whenever it is hidden.
    /// </summary>
    private Message msgBack = new Message("[BB] Previous Menu  ", CTMain.Font24, CTHUD.cDarkGray, 0f, HorizontalPosition.Right, VerticalPosition.Bottom);

    /// <summary>
    /// Indexed by PlayerInfo.Profanity (0 to 2); each x centres the matching strProfanity label.
    /// </summary>
    private Vector2[] vecProfanity = new Vector2[3];

    private Vector2[] vecVibration = new Vector2[2];

    private Vector2[] vecInvert = new Vector2[4];

    private Vector2 vec2 = new Vector2(2f, 2f);

    /// <summary>
    /// X stays at the safe area's right edge minus 64; Draw sets y per volume row each frame.
    /// </summary>
    private Vector2 vecVolumeNumber = new Vector2(CTMain.TITLESAFEAREA.xMax - 64f, 0f);

    /// <summary>
    /// Places each volume bar 192 pixels left of its number.
    /// </summary>
    private Vector2 vecRectPosition = new Vector2(-192f, 0f);

    /// <summary>
    /// Source rectangle cropped from texVolume; Draw scales its width with the volume.
    /// </summary>
    private Rect rectVolumeDraw = new Rect(0f, 0f, 128f, 64f);

    private string volumeText = string.Empty;

    private string[] strProfanity = new string[3];

    private string[] strVibration = new string[2];

    private bool[] bProfanityEnabled = new bool[3];

    private string[] strInvert = new string[4];

    public MenuSystem menuOptions;

    public CTOptions()
    {
        menuOptions = new MenuSystem(7);
        menuOptions.MenuEntryList.Add(new MenuEntry("Sound FX Volume"));
        menuOptions.MenuEntryList.Add(new MenuEntry("Music Volume"));
        menuOptions.MenuEntryList.Add(new MenuEntry("Critter Volume"));
        menuOptions.MenuEntryList.Add(new MenuEntry("Profanity Level"));
        menuOptions.MenuEntryList.Add(new MenuEntry("Invert Right Thumbstick"));
        menuOptions.MenuEntryList.Add(new MenuEntry("Vibrate on Critter Death"));
        menuOptions.MenuEntryList.Add(new MenuEntry("Change Storage Device"));
        menuOptions.SpriteFont = CTMain.Font36;
        menuOptions.OffsetX = CTMain.TITLESAFEAREA.x + 32f;
        menuOptions.TextSpacing = -2f;
        menuOptions.UpdateEntryPositions();
        // Entries are positioned, squeezed into the band between 128 below the safe area's top and
        // 48 above its bottom, then positioned again so the Y values read below reflect the fitted
        // layout.
        menuOptions.FitToVerticalArea(CTMain.TITLESAFEAREA.y + 128f, CTMain.TITLESAFEAREA.yMax - 48f, false);
        menuOptions.UpdateEntryPositions();
        // Uses "Low Sodium.", the longest value label, so the widest text still fits between the
        // arrows. For example, with xMax 1200 and a width of 200, arrowL is 904.
        arrowL = CTMain.TITLESAFEAREA.xMax - 96f - CTMain.Font36.MeasureString("Low Sodium.").x;
        // Midpoint between arrowL and the right arrow's x (xMax - 64). In the example above, 904 +
        // (1136 - 904) / 2 = 1020.
        float centerX = arrowL + (CTMain.TITLESAFEAREA.xMax - 64f - arrowL) / 2f;

        // Row Y values are cached once here; Draw reuses them rather than re-reading the entries,
        // unlike the volume rows.
        MenuEntry profanityEntry = menuOptions.MenuEntryList[3];
        float profanityY = profanityEntry.Position.y;
        vecProfanity[2].y = profanityY;
        vecProfanity[1].y = profanityY;
        vecProfanity[0].y = profanityY;
        // Each label's x is the centre minus half its own width, so labels of different lengths
        // share one centre.
        vecProfanity[0].x = centerX - CTMain.Font36.MeasureString("No MSG.").x / 2f;
        vecProfanity[1].x = centerX - CTMain.Font36.MeasureString("Low Sodium.").x / 2f;
        vecProfanity[2].x = centerX - CTMain.Font36.MeasureString("Salty.").x / 2f;

        strInvert[0] = "Off";
        strInvert[1] = "Player 1 Only";
        strInvert[2] = "Player 2 Only";
        strInvert[3] = "Both Players";
        MenuEntry invertEntry = menuOptions.MenuEntryList[4];
        float invertY = invertEntry.Position.y;
        vecInvert[3].y = invertY;
        vecInvert[2].y = invertY;
        vecInvert[1].y = invertY;
        vecInvert[0].y = invertY;
        vecInvert[0].x = centerX - CTMain.Font36.MeasureString("Off").x / 2f;
        vecInvert[1].x = centerX - CTMain.Font36.MeasureString("Player 1 Only").x / 2f;
        vecInvert[2].x = centerX - CTMain.Font36.MeasureString("Player 2 Only").x / 2f;
        vecInvert[3].x = centerX - CTMain.Font36.MeasureString("Both Players").x / 2f;

        MenuEntry vibrationEntry = menuOptions.MenuEntryList[5];
        float vibrationY = vibrationEntry.Position.y;
        vecVibration[1].y = vibrationY;
        vecVibration[0].y = vibrationY;
        vecVibration[1].x = centerX - CTMain.Font36.MeasureString("On").x / 2f;
        vecVibration[0].x = centerX - CTMain.Font36.MeasureString("Off").x / 2f;

        // Adds the back prompt once; it stays registered for as long as the HUD keeps it.
        CTHUD.AddMessage(msgBack);
        strProfanity[0] = "No MSG.";
        strProfanity[1] = "Low Sodium.";
        strProfanity[2] = "Salty.";
        strVibration[0] = "Off";
        strVibration[1] = "On";
    }

    public void Update()
    {
        if (!msgBack.Visible)
        {
            msgBack.Visible = true;
        }
        menuOptions.Update();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Progress is scheduled for saving only while TriedNewDetectStorage is false.
            if (!StorageHandler.TriedNewDetectStorage)
            {
                StorageHandler.ScheduleSavePlayerProgress();
            }
            CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
            // Both menus are reset before the transition so each starts from its reset position
            // when shown.
            CTMain.CTMainMenu.MainMenu.ResetPosition();
            menuOptions.ResetPosition();
            InputManager.StoreInputStates();
            // Update does not return here, so arrow keys pressed in the same frame are still
            // applied below.
            CTMain.StartMenuTransition(ref menuOptions, ref CTMain.CTMainMenu.MainMenu, GameState.MainMenu);
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            // Right steps each value up and wraps past its maximum to 0. Volumes run 0 to 10,
            // profanity 0 to 2 and invert 0 to 3; Draw relies on these ranges to index its label
            // arrays.
            switch (menuOptions.CurrentSelection)
            {
                case 0:
                    CTMain.PlayerInfo.VolumeSoundFX++;
                    if (CTMain.PlayerInfo.VolumeSoundFX > 10)
                    {
                        CTMain.PlayerInfo.VolumeSoundFX = 0;
                    }
                    break;
                case 1:
                    CTMain.PlayerInfo.VolumeMusic++;
                    // Raised on any change to music volume; this class only sets the flag and
                    // never clears it.
                    MusicVolumeUpdated = true;
                    if (CTMain.PlayerInfo.VolumeMusic > 10)
                    {
                        CTMain.PlayerInfo.VolumeMusic = 0;
                    }
                    break;
                case 2:
                    CTMain.PlayerInfo.VolumeVoice++;
                    if (CTMain.PlayerInfo.VolumeVoice > 10)
                    {
                        CTMain.PlayerInfo.VolumeVoice = 0;
                    }
                    break;
                case 3:
                    CTMain.PlayerInfo.Profanity++;
                    if (CTMain.PlayerInfo.Profanity > 2)
                    {
                        CTMain.PlayerInfo.Profanity = 0;
                    }
                    // Audio is told straight away so the new profanity level takes effect without
                    // leaving the menu.
                    CTMain.Audio.UpdateProfanitySettings();
                    break;
                case 4:
                    CTMain.PlayerInfo.Invert++;
                    if (CTMain.PlayerInfo.Invert > 3)
                    {
                        CTMain.PlayerInfo.Invert = 0;
                    }
                    break;
                case 5:
                    // A bool has two states, so right and left both just flip it.
                    CTMain.PlayerInfo.DeathRumble = !CTMain.PlayerInfo.DeathRumble;
                    break;
            }
            // Plays for any selection, including entry 6, which has no case and changes nothing.
            CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            // Mirrors the right-arrow branch: steps down and wraps below 0 to each setting's
            // maximum.
            switch (menuOptions.CurrentSelection)
            {
                case 0:
                    CTMain.PlayerInfo.VolumeSoundFX--;
                    if (CTMain.PlayerInfo.VolumeSoundFX < 0)
                    {
                        CTMain.PlayerInfo.VolumeSoundFX = 10;
                    }
                    break;
                case 1:
                    CTMain.PlayerInfo.VolumeMusic--;
                    MusicVolumeUpdated = true;
                    if (CTMain.PlayerInfo.VolumeMusic < 0)
                    {
                        CTMain.PlayerInfo.VolumeMusic = 10;
                    }
                    break;
                case 2:
                    CTMain.PlayerInfo.VolumeVoice--;
                    if (CTMain.PlayerInfo.VolumeVoice < 0)
                    {
                        CTMain.PlayerInfo.VolumeVoice = 10;
                    }
                    break;
                case 3:
                    CTMain.PlayerInfo.Profanity--;
                    if (CTMain.PlayerInfo.Profanity < 0)
                    {
                        CTMain.PlayerInfo.Profanity = 2;
                    }
                    CTMain.Audio.UpdateProfanitySettings();
                    break;
                case 4:
                    CTMain.PlayerInfo.Invert--;
                    if (CTMain.PlayerInfo.Invert < 0)
                    {
                        CTMain.PlayerInfo.Invert = 3;
                    }
                    break;
                case 5:
                    CTMain.PlayerInfo.DeathRumble = !CTMain.PlayerInfo.DeathRumble;
                    break;
            }
            CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
        }
    }

    public void Draw()
    {
        CTMain.BeginSpriteBatch();
        menuOptions.Draw();
        CTMain.SpriteBatch.Draw(CTHUD.texTitleOptions, CTHUD.vecTitlePos, null, CTHUD.cWhite, 0f, CTHUD.vecTitleOrigin, 1f, SpriteEffects.None, 1f);
        // While menus are transitioning, only the menu and title are drawn, and the batch opened
        // above is still ended before returning.
        if (CTMain.MenuTransitioning)
        {
            CTMain.SpriteBatch.End();
            return;
        }
        // Rows 0 to 2 are the three volumes; each gets a number and a bar at the entry's Y.
        for (int i = 0; i < 3; i++)
        {
            if (i == 0)
            {
                volumeText = CTMain.PlayerInfo.VolumeSoundFX.ToString();
                // Bar width is 128 scaled by volume / 10 and truncated. Volume 7 gives 89.6, so 89
                // pixels; volume 0 gives 0 and 10 gives the full 128.
                rectVolumeDraw.width = (int)(128f * ((float)CTMain.PlayerInfo.VolumeSoundFX / 10f));
            }
            if (i == 1)
            {
                volumeText = CTMain.PlayerInfo.VolumeMusic.ToString();
                rectVolumeDraw.width = (int)(128f * ((float)CTMain.PlayerInfo.VolumeMusic / 10f));
            }
            if (i == 2)
            {
                volumeText = CTMain.PlayerInfo.VolumeVoice.ToString();
                rectVolumeDraw.width = (int)(128f * ((float)CTMain.PlayerInfo.VolumeVoice / 10f));
            }
            MenuEntry volumeEntry = menuOptions.MenuEntryList[i];
            vecVolumeNumber.y = volumeEntry.Position.y;
            // The white outline is drawn first so the coloured text lands on top of it.
            CTMain.CTHUD.DrawOutline(CTMain.Font36, volumeText, vecVolumeNumber, CTHUD.cWhite, 1f);
            CTMain.SpriteBatch.DrawString(CTMain.Font36, volumeText, vecVolumeNumber, (i == menuOptions.CurrentSelection) ? CTHUD.cMaroon : CTHUD.cBlack);
            // Raises the bar 8 pixels above the number's Y. The shift does not build up because y
            // is reset from the entry on the next pass.
            vecVolumeNumber.y -= 8f;
            // Drop shadow offset by (2, 2) is drawn before the bar so the bar covers it.
            CTMain.SpriteBatch.Draw(CTHUD.texVolume, vecVolumeNumber + vecRectPosition + vec2, rectVolumeDraw, CTHUD.ColorDropShadow);
            CTMain.SpriteBatch.Draw(CTHUD.texVolume, vecVolumeNumber + vecRectPosition, rectVolumeDraw, (i == menuOptions.CurrentSelection) ? CTHUD.cMaroon : CTHUD.cBlack);
        }
        // Right arrows sit at xMax - 64 and left arrows 32 left of arrowL, each 8 below its row's
        // Y.
        tempVec.x = CTMain.TITLESAFEAREA.xMax - 64f;
        MenuEntry profanityEntry = menuOptions.MenuEntryList[3];
        tempVec.y = profanityEntry.Position.y + 8f;
        CTMain.SpriteBatch.Draw(CTHUD.texArrowRight, tempVec, CTHUD.cWhite);
        tempVec.x = arrowL - 32f;
        CTMain.SpriteBatch.Draw(CTHUD.texArrowLeft, tempVec, CTHUD.cWhite);
        tempVec.x = CTMain.TITLESAFEAREA.xMax - 64f;
        MenuEntry invertEntry = menuOptions.MenuEntryList[4];
        tempVec.y = invertEntry.Position.y + 8f;
        CTMain.SpriteBatch.Draw(CTHUD.texArrowRight, tempVec, CTHUD.cWhite);
        tempVec.x = arrowL - 32f;
        CTMain.SpriteBatch.Draw(CTHUD.texArrowLeft, tempVec, CTHUD.cWhite);
        tempVec.x = CTMain.TITLESAFEAREA.xMax - 64f;
        MenuEntry vibrationEntry = menuOptions.MenuEntryList[5];
        tempVec.y = vibrationEntry.Position.y + 8f;
        CTMain.SpriteBatch.Draw(CTHUD.texArrowRight, tempVec, CTHUD.cWhite);
        tempVec.x = arrowL - 32f;
        CTMain.SpriteBatch.Draw(CTHUD.texArrowLeft, tempVec, CTHUD.cWhite);
        bProfanityEnabled[0] = (bProfanityEnabled[1] = (bProfanityEnabled[2] = false));
        bProfanityEnabled[CTMain.PlayerInfo.Profanity] = true;
        // PlayerInfo.Profanity picks both the text and its precomputed centred position, so it
        // must stay between 0 and 2.
        CTMain.CTHUD.DrawOutline(CTMain.Font36, strProfanity[CTMain.PlayerInfo.Profanity], vecProfanity[CTMain.PlayerInfo.Profanity], CTHUD.cWhite, 1f);
        CTMain.SpriteBatch.DrawString(CTMain.Font36, strProfanity[CTMain.PlayerInfo.Profanity], vecProfanity[CTMain.PlayerInfo.Profanity], (menuOptions.CurrentSelection == 3) ? CTHUD.cMaroon : CTHUD.cBlack);
        // Invert is 0 to 3, matching the four entries in strInvert and vecInvert.
        CTMain.CTHUD.DrawOutline(CTMain.Font36, strInvert[CTMain.PlayerInfo.Invert], vecInvert[CTMain.PlayerInfo.Invert], CTHUD.cWhite, 1f);
        CTMain.SpriteBatch.DrawString(CTMain.Font36, strInvert[CTMain.PlayerInfo.Invert], vecInvert[CTMain.PlayerInfo.Invert], (menuOptions.CurrentSelection == 4) ? CTHUD.cMaroon : CTHUD.cBlack);
        // DeathRumble maps false to index 0 ("Off") and true to 1 ("On").
        CTMain.CTHUD.DrawOutline(CTMain.Font36, strVibration[CTMain.PlayerInfo.DeathRumble ? 1 : 0], vecVibration[CTMain.PlayerInfo.DeathRumble ? 1 : 0], CTHUD.cWhite, 1f);
        CTMain.SpriteBatch.DrawString(CTMain.Font36, strVibration[CTMain.PlayerInfo.DeathRumble ? 1 : 0], vecVibration[CTMain.PlayerInfo.DeathRumble ? 1 : 0], (menuOptions.CurrentSelection == 5) ? CTHUD.cMaroon : CTHUD.cBlack);
        CTMain.SpriteBatch.End();
    }
}

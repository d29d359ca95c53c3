using UnityEngine;
using System.Collections.Generic;
using Extensions;

public class CTHUD : MonoBehaviour
{
    //more MP stuff
    private static string strPlusOne = "+1";
    /// <summary>
    /// Gates the FPS and particle readout drawn near the end of Draw.
    /// </summary>
    private bool ShowFPS;
    /// <summary>
    /// Frames drawn since the last once-a-second refresh; ShowFPStimer collects game-scaled seconds
    /// and triggers that refresh when it passes 1.
    /// </summary>
    private int ShowFPSframes;
    private int ShowFPSframesDisplay;
    private float ShowFPStimer;
    /// <summary>
    /// When true, Draw tints the TITLESAFEAREA rectangle with a half-transparent overlay for layout
    /// checks.
    /// </summary>
    public static bool ShowTitleSafeArea = false;
    /// <summary>
    /// When true, Draw outlines every level object's BoundingRect in pink and the mouse movement
    /// collider in black.
    /// </summary>
    public static bool ShowBoundingBoxes = false;
    /// <summary>
    /// Update zeroes this whenever the game is in neither Ingame nor Preview.
    /// </summary>
    private int PeakParticles;
    /// <summary>
    /// Update compares CTMain.GameState with this and hides every message in MessageList when they
    /// differ.
    /// </summary>
    public static GameState OldState;
    /// <summary>
    /// InfoPoint whose message box offers Delete; when DeleteButton is clicked, Update removes the
    /// level object with the same UniqueID and clears this.
    /// </summary>
    public static InfoPoint MessageBoxIndex = null;
    /// <summary>
    /// msgLoading and msgSaving are built once in the constructor as red bottom-left messages; Draw
    /// shows them through StorageHandler's timers in their own sprite batches.
    /// </summary>
    public static Message msgLoading;
    public static Message msgSaving;
    /// <summary>
    /// Floating +1 notices; Update moves and fades each one for two game-scaled seconds and then
    /// removes it, and Draw renders them only while no message box is open.
    /// </summary>
    public static System.Collections.Generic.List<PlusOneNotice> PlusOneList = new System.Collections.Generic.List<PlusOneNotice>();
    /// <summary>
    /// Kept in step by the CurrentMessageBox setter and forced false by Update whenever no box is
    /// visible or the reset bar is showing; Draw hides +1 notices while it is true.
    /// </summary>
    public static bool MessageBoxOpen = false;
    /// <summary>
    /// Backing field for ShowControls; the controls chart is drawn full-screen while it is true.
    /// </summary>
    private static bool showControls = false;
    /// <summary>
    /// Backing field for CurrentMessageBox; assign through the property so the old box is hidden
    /// and MessageBoxOpen is updated.
    /// </summary>
    private static MessageBox currentMessageBox;
    /// <summary>
    /// Every registered HUD message; Draw renders the visible ones when no message box is showing
    /// and counts down their display timers.
    /// </summary>
    public static System.Collections.Generic.List<Message> MessageList = new System.Collections.Generic.List<Message>();
    /// <summary>
    /// Scroll origin of the credits; the constructor puts y at the screen bottom and Update moves
    /// it up 48 pixels a second while in the Credits state.
    /// </summary>
    public UnityEngine.Vector2 CreditsPos = UnityEngine.Vector2.zero;
    /// <summary>
    /// Vertical step between credit rows: row i is drawn 28 × (i + PosMod) pixels below CreditsPos.
    /// </summary>
    private UnityEngine.Vector2 CreditsOffset = new UnityEngine.Vector2(0f, 28f);

    /// <summary>
    /// Top-left and top-right corners of TITLESAFEAREA, set in Initialize and used to anchor the
    /// score icons.
    /// </summary>
    private Vector2 vecUpperLeft;
    private Vector2 vecUpperRight;
    /// <summary>
    /// Measured size of player two's save count, recomputed each Update so the right-hand score
    /// stays right-aligned as its digit count changes.
    /// </summary>
    private Vector2 vecCheckSize;

    /// <summary>
    /// These colours get their values in the constructor, not at declaration, so they stay at the
    /// default all-zero colour until a CTHUD has been constructed.
    /// </summary>
    public static Color cWhite;
    public static Color cBlack;
    public static Color cBlue;
    public static Color cRed;
    public static Color cDarkGray;
    public static Color cTranslucentDim;
    public static Color cTranslucent;
    public static Color cTransparentBlack;
    public static Color cInvisible;
    public static Color cGold;
    public static Color cSalmon;
    public static Color cLilac;
    public static Color cGoldenrod;
    public static Color cMaroon;
    public static Color cMaroonA0;
    public static Color cObscure;
    public static Color cPink;
    public static Color cGrayMedium;

    /// <summary>
    /// Controller button and keyboard/mouse glyph textures, all loaded in LoadContent.
    /// </summary>
    public static Texture2D btnA;
    public static Texture2D btnB;
    public static Texture2D btnX;
    public static Texture2D btnY;
    public static Texture2D btnStart;
    public static Texture2D btnBack;
    public static Texture2D btnLShoulder;
    public static Texture2D btnRShoulder;
    public static Texture2D btnLStick;
    public static Texture2D btnRStick;
    public static Texture2D btnRTrig;
    public static Texture2D btnLTrig;
    public static Texture2D btnDUp;
    public static Texture2D btnDDown;
    public static Texture2D btnDLeft;
    public static Texture2D btnDRight;
    public static Texture2D keyEscape;
    public static Texture2D keyF5;
    public static Texture2D keyPageUp;
    public static Texture2D keyPageDown;
    public static Texture2D keyQ;
    public static Texture2D keyZ;
    public static Texture2D keyC;
    public static Texture2D keyR;
    public static Texture2D keyDelete;
    public static Texture2D mouseL;
    public static Texture2D mouseR;
    /// <summary>
    /// Menu title images loaded in LoadContent; texTitleAchievements uses an _alt variant on PC.
    /// </summary>
    public static Texture2D texTitleCampaign;
    public static Texture2D texTitleCustomMP;
    public static Texture2D texTitleCustomSP;
    public static Texture2D texTitleDeleteLevel;
    public static Texture2D texTitleLevelEditor;
    public static Texture2D texTitleCreateLevel;
    public static Texture2D texTitleLoadLevel;
    public static Texture2D texTitleNewLevel;
    public static Texture2D texTitleOptions;
    public static Texture2D texTitleSpecial;
    public static Texture2D texTitlePowerups;
    public static Texture2D texTitleMPcustom;
    public static Texture2D texTitleMPofficial;
    public static Texture2D texTitleMultiplayer;
    public static Texture2D texTitleRemappingControls;
    public static Texture2D texTitleAchievements;
    /// <summary>
    /// Controls chart shown full-screen while ShowControls is true; LoadContent picks the _alt
    /// asset on PC. Unlike its neighbours this one is an instance field.
    /// </summary>
    public Texture2D texControls;
    public static Texture2D texDropdownClick;
    public static Texture2D texButtonClick;
    public static Texture2D texButtonLight;
    public static Texture2D texExitClick;
    public static Texture2D texExitLight;
    /// <summary>
    /// Message-box artwork: rectBorder cuts the border atlas into eight pieces, the background
    /// fills DrawRectFront and the shadow fills DrawRectBack at half alpha.
    /// </summary>
    public static Texture2D texMboxBackgroundBorder;
    public static Texture2D texMboxBackground;
    public static Texture2D texMboxBackShadow;
    public static Texture2D texIconSP;
    public static Texture2D texIconP1;
    public static Texture2D texIconP2;
    public static Texture2D texIconP1mp;
    public static Texture2D texIconP2mp;
    public static Texture2D texGood;
    public static Texture2D texPerfect;
    public static Texture2D texLock;
    public static Texture2D texSteamWorkshopIcon;
    public static Texture2D texArrowUp;
    public static Texture2D texArrowDown;
    public static Texture2D texArrowLeft;
    public static Texture2D texArrowRight;
    public static Texture2D texResetBar;
    public static Texture2D texAchieve_Flay;
    public static Texture2D texAchieve_Rain;
    public static Texture2D texAchieve_Mirror;
    public static Texture2D texAchieve_Paint;
    public static Texture2D texAchieve_Youth;
    public static Texture2D texAchieve_Boss;
    public static Texture2D texAchievementGlow;
    public static Texture2D texUnavailable;
    public static Texture2D texDefault;
    public static Texture2D texDefaultGlow;
    public static Texture2D texAchievementLock;
    public static Texture2D texVolume;
    public static Texture2D texPurple;
    public static Texture2D texFace;

    /// <summary>
    /// Scratch vector reused by the outline loops and the instructions header, so those draws build
    /// no new Vector2 per copy.
    /// </summary>
    private Vector2 tempVec;

    /// <summary>
    /// Shared command buttons created in Initialize; every message box uses these same instances,
    /// so Draw rewrites their Visible flags and positions for whichever box is current.
    /// </summary>
    public static ExitButton CloseButton;
    public static MenuButton OkayButton;
    public static MenuButton CancelButton;
    public static MenuButton DeleteButton;
    public static MenuButton RestartButton;
    public static MenuButton QuitButton;
    public static MenuButton QuitSaveButton;
    public static MenuButton TutorialButton;
    public static MenuButton ControlsButton;
    public static MenuButton NextButton;
    public static MenuButton PrevButton;
    public static MenuButton BuyButton;

    public static Texture2D texIconButtonUp;
    public static Texture2D texIconButtonDown;
    public static Texture2D texIconButtonHighlight;
    public static Texture2D texIconButtonDelete;
    public static Texture2D texIconButtonShare;
    public static Texture2D texWorkshopButtonUp;
    public static Texture2D texWorkshopButtonDown;
    public static Texture2D texWorkshopButtonHighlight;

    internal int p;
    /// <summary>
    /// Stage of the achievement pop-up for the head of AchievementQueue: 0 picks it, 1 grows it, 2
    /// holds it, 3 shrinks it.
    /// </summary>
    private int stage;
    /// <summary>
    /// Last button passed to MoveMouseToButton.
    /// </summary>
    public static CommandButton RefButton;

    /// <summary>
    /// Text shown after the FPS label; refreshed once per second in Draw.
    /// </summary>
    private string ShowFPSFramesString = string.Empty;
    /// <summary>
    /// Two-pixel offset used for drop shadows under message and input text.
    /// </summary>
    private Vector2 vec2 = new Vector2(2f, 2f);
    private Vector2 vec4 = new Vector2(4f, 4f);
    /// <summary>
    /// vecMPIcon1 is added to vecUpperLeft for the left icon and vecMPIcon2 to vecUpperRight for
    /// the right icon, so the right icon sits 96 pixels in from the right edge and 32 down.
    /// </summary>
    private Vector2 vecMPIcon1 = new Vector2(32f, 32f);
    private Vector2 vecMPIcon2 = new Vector2(-96f, 32f);
    /// <summary>
    /// Score text positions for players one and two, recomputed each Update during multiplayer
    /// play.
    /// </summary>
    private Vector2 vecMPScore1 = Vector2.zero;
    private Vector2 vecMPScore2 = Vector2.zero;
    /// <summary>
    /// 2 when a multiplayer level or the multiplayer menu is active, otherwise 1; sets how many
    /// passes the pause check in Update makes.
    /// </summary>
    private int players = 1;
    /// <summary>
    /// Centre point of the achievement pop-up: the horizontal middle of TITLESAFEAREA, 80 pixels
    /// above its bottom; vecAchievementOrigin is the texture point placed there.
    /// </summary>
    private Vector2 vecDisplayPos = new Vector2(CTMain.TITLESAFEAREA.center.x, CTMain.TITLESAFEAREA.yMax - 80f);
    private Vector2 vecAchievementOrigin = new Vector2(256f, 64f);
    /// <summary>
    /// Seconds the achievement pop-up takes to grow to full size and later to shrink; displayTime
    /// is how long it holds at full size in between. Both run on unscaled deltaTime.
    /// </summary>
    private float appearTime = 0.25f;
    private float displayTime = 4f;

    //drop shadow
    public static bool MessageDropShadowsEnabled = true;
    public static Color ColorDropShadow = new Color(0f, 0f, 0f, 48f);

    //important Layout Vector2s
    public static Vector2 vecSPScore = Vector2.zero;
    /// <summary>
    /// Shared title placement: x 640 and 128 pixels below the top of TITLESAFEAREA, with the title
    /// image's origin at (256, 64).
    /// </summary>
    public static Vector2 vecTitlePos = new Vector2(640f, CTMain.TITLESAFEAREA.y + 128f);
    public static Vector2 vecTitleOrigin = new Vector2(256f, 64.0f);

    /// <summary>
    /// Maroon bar drawn under the reset message while a restart loads; Update grows its width from
    /// 0 to ResetWidth over one game-scaled second, timed by ResetTimer.
    /// </summary>
    public static Rect rectReset = new Rect(0f, 0f, 0f, 0f);
    public static float ResetTimer = 0f;
    public static int ResetWidth = 0;
    public static Vector3 cWhite3 = new Vector3(1f, 1f, 1f);
    /// <summary>
    /// Adding cOnlyAlpha × f to cWhiteA0 or cBlackA0 gives white or black at full colour with alpha
    /// f, whereas multiplying cWhite by f also darkens the colour channels.
    /// </summary>
    public static Color cOnlyAlpha = new Color(0f, 0f, 0f, 1f);
    public static Color cWhiteA0 = new Color(1f, 1f, 1f, 0.0f);
    public static Color cBlackA0 = new Color(0.0f, 0.0f, 0.0f, 0.0f);

    //new color stuff
    public static Color cGray = new Color(0.66f, 0.66f, 0.66f, 1f);
    public static Color cSkyBlue = new Color(0.5f, 1f, 1f, 1f);
    public static Color cOrange = new Color(1.0f, 0.627451f, 0f, 1f);
    public static Color cYellow = Color.yellow;

    //MP texs
    public static Texture2D[] texInAbout = new Texture2D[3];
    /// <summary>
    /// LoadContent stores the iMP06 asset at index 4 and the iMP05 asset at index 5.
    /// </summary>
    public static Texture2D[] texInMP = new Texture2D[6];

    //borders
    public static Rect[] rectBorderPlacement = new Rect[8];
    public static Rect[] rectBorder = new Rect[8]; //hardcoded

    /// <summary>
    /// Artwork and icons for 24 achievements, indexed from 0; LoadContent first fills every icon
    /// slot with a placeholder and then overwrites all 24.
    /// </summary>
    public static Texture2D[] texAchievement = new Texture2D[24];
    public static Texture2D[] texAchievementIcon = new Texture2D[24];

    /// <summary>
    /// Debug lines gathered by DebugLine during a frame; Draw prints them at the top-left and then
    /// clears them, so a line stays on screen only if it is added every frame.
    /// </summary>
    private static string strDebugText = string.Empty;
    private static string strEmpty = string.Empty;

    /// <summary>
    /// Achievement textures waiting to pop up when SteamMgr is not running; UpdateAchievementQueue
    /// animates the head entry and removes it when its cycle ends.
    /// </summary>
    private static System.Collections.Generic.List<Texture2D> AchievementQueue = new System.Collections.Generic.List<Texture2D>();
    public static int t = 0;
    /// <summary>
    /// Cached text of the particle count, refreshed together with the FPS text once per second.
    /// </summary>
    private static string strParticlesActive = "0";
    private static string strParticlesMsg = "\nParticles Active: ";
    private static string strFPS = "FPS: ";
    /// <summary>
    /// Plays the menu click only when the value actually changes, so repeated assignments of the
    /// same value are silent.
    /// </summary>
    public static bool ShowControls
    {
        get
        {
            return showControls;
        }
        set
        {
            if (showControls != value)
            {
                CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
            }

            showControls = value;
        }
    }

    /// <summary>
    /// Setting this is the one step that switches message boxes: it hides the previous box, records
    /// the new one, updates MessageBoxOpen and, for a non-null box, makes it visible, adds the
    /// button glyphs of its inputs and records a default button.
    /// </summary>
    public static MessageBox CurrentMessageBox
    {
        get
        {
            return currentMessageBox;
        }
        set
        {
            // The old box is hidden first, so assigning null closes whatever is open, and
            // assigning the same box again ends with it visible through the else branch.
            if (currentMessageBox != null)
            {
                currentMessageBox.Visible = false;
            }

            currentMessageBox = value;

            if (currentMessageBox == null)
            {
                MessageBoxOpen = false;
            }
            else
            {
                MessageBoxOpen = true;
                currentMessageBox.Visible = true;
                // Inputs get their button glyphs each time the box is shown; Draw also adds them
                // lazily off PC when ButtonsAdded is still false.
                for (int i = 0; i < currentMessageBox.Input.Length; i++)
                {
                    currentMessageBox.Input[i].AddButtons();
                }

                // Okay and BuyAndCancel boxes record a default button only on PC; the other listed
                // prompt types record one on every platform, with Cancel as the default for
                // OkayAndCancel and Restart for Paused.
                if (currentMessageBox.Prompt == MessageBoxPrompt.Okay && CTMain.IsOnPC)
                {
                    MoveMouseToButton(OkayButton);
                }
                else if (currentMessageBox.Prompt == MessageBoxPrompt.BuyAndCancel && CTMain.IsOnPC)
                {
                    MoveMouseToButton(BuyButton);
                }
                else if (currentMessageBox.Prompt == MessageBoxPrompt.OkayAndQuit)
                {
                    MoveMouseToButton(QuitSaveButton);
                }
                else if (currentMessageBox.Prompt == MessageBoxPrompt.Instructions)
                {
                    MoveMouseToButton(NextButton);
                }
                else if (currentMessageBox.Prompt == MessageBoxPrompt.OkayAndCancel)
                {
                    MoveMouseToButton(CancelButton);
                }
                else if (currentMessageBox.Prompt == MessageBoxPrompt.Paused)
                {
                    MoveMouseToButton(RestartButton);
                }
            }
        }
    }

    /// <summary>
    /// Seconds left before msgSaving or msgLoading is hidden; Update counts each down with game
    /// time and hides the message once it drops below zero. A value of 0 means inactive.
    /// </summary>
    public static float msgSavingTimer = 0f;
    public static float msgLoadingTimer = 0f;
    /// <summary>
    /// Runs when the component is built: fills the colour table, registers the saving and loading
    /// messages, builds the credits rows and finally calls Initialize.
    /// </summary>
    public CTHUD()
    {
        cWhite = new Color(1f, 1f, 1f, 1f);
        cBlack = new Color(0f, 0f, 0f, 1f);
        cBlue = Color.blue;
        cRed = Color.red;
        // Replaces the 0.66 grey from cGray's field initializer with Color.gray, so code running
        // after construction sees Color.gray.
        cGray = Color.gray;
        cDarkGray = new Color(48 / 255f, 48 / 255f, 48 / 255f, 1f);
        cTranslucentDim = new Color(1f, 1f, 1f, 0.25f);
        cTranslucent = new Color(1f, 1f, 1f, 0.5f);
        cTransparentBlack = new Color(0f, 0f, 0f, 0f);
        cLilac = new Color(255f, 102f, 251f, 255f);
        cMaroon = new Color(0.5f, 0f, 0f, 1f);
        cMaroonA0 = new Color(0.5f, 0f, 0f, 0f);
        cObscure = new Color(0f, 0f, 0f, 0.7529412f);
        cPink = new Color(0.60784316f, 0.12941177f, 0.12941177f, 1f);
        cGrayMedium = new Color(0.69411767f, 0.69411767f, 0.69411767f, 1f);

        // Both messages are marked Persistent and added to MessageList, so they live alongside the
        // ordinary HUD messages and are hidden by the same state-change rule.
        msgSaving = new Message("Saving...", CTMain.Font36,
            CTHUD.cRed, 1f, HorizontalPosition.Left, VerticalPosition.Bottom);
        msgSaving.Persistent = true;
        AddMessage(msgSaving);

        msgLoading = new Message("Loading...", CTMain.Font36,
            CTHUD.cRed, 1f, HorizontalPosition.Left, VerticalPosition.Bottom);
        msgLoading.Persistent = true;
        AddMessage(msgLoading);

        // The left indent is fixed at 320, and the right indent leaves the same margin on the
        // right after subtracting the measured width of one of the name strings, so right-aligned
        // names of that width end at the mirrored margin.
        CreditsText.LeftIndent = 320f;
        CreditsText.RightIndent = CTMain.SCREENAREA.xMax - CreditsText.LeftIndent - CTMain.Font24.MeasureString("Sam Rivers").x;
        // Draw places each credits row by its index in CreditsText.CreditsList, so the order of
        // these constructions sets the scroll order; reordering the lines reorders the scroll.
        new CreditsText("Cute Things Dying Violently", HorizontalPosition.Center, CTMain.Font24);
        new CreditsText("Copyright 2014 Samuel Rivers", HorizontalPosition.Center, CTMain.Font24);
        new CreditsText("www.studio.example", HorizontalPosition.Center, CTMain.Font24);
        // Rows are spaced by list index, not by text, so each bool-only entry in the list spends
        // one 28-pixel row.
        new CreditsText(true);
        // The seven left-aligned headings fill list indexes 4 to 10.
        new CreditsText("Concept and Writing", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Programming", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Critter Design", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Backgrounds and Tile Art", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Object Art", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Voices", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Box Art", HorizontalPosition.Left, CTMain.Font24);
        // PosMod -7 pulls each right-aligned entry up seven rows: the entry at index 11 draws on
        // row 4 and the one at index 17 on row 10, so each sits beside the heading seven places
        // before it.
        new CreditsText("Sam Rivers", HorizontalPosition.Right, CTMain.Font24, -7);
        new CreditsText("Sam Rivers", HorizontalPosition.Right, CTMain.Font24, -7);
        new CreditsText("Sam Rivers", HorizontalPosition.Right, CTMain.Font24, -7);
        new CreditsText("Nadia Fontaine", HorizontalPosition.Right, CTMain.Font24, -7);
        new CreditsText("Sam Rivers", HorizontalPosition.Right, CTMain.Font24, -7);
        new CreditsText("Sam Rivers", HorizontalPosition.Right, CTMain.Font24, -7);
        new CreditsText("Ben Rivers", HorizontalPosition.Right, CTMain.Font24, -7);

        new CreditsText("Featuring music by Max Holloway of Moonwell Games", HorizontalPosition.Center, CTMain.Font24);
        new CreditsText("Copyright 2011 Maxwell Holloway", HorizontalPosition.Center, CTMain.Font24);
        new CreditsText("Check out the rest of his work at: music.example/max-holloway", HorizontalPosition.Center, CTMain.Font24);
        new CreditsText(true);

        new CreditsText(true);
        new CreditsText(true);
        new CreditsText(true);
        new CreditsText(true);

        new CreditsText("Sound Effects purchased from", HorizontalPosition.Center, CTMain.Font24);
        new CreditsText("Sound-Effect.com and SoundDogs.com", HorizontalPosition.Center, CTMain.Font24);

        new CreditsText(true);
        new CreditsText(true);

        new CreditsText("Additional Sound Effects courtesy of:", HorizontalPosition.Center, CTMain.Font24);
        new CreditsText(true);
        new CreditsText("Agent Ember", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Oleg", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("zTone Inc.", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("GryphonK", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Tobi Reed", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Jalen Marsh", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Corvino", HorizontalPosition.Left, CTMain.Font24);

        new CreditsText(true);
        new CreditsText(true);
        new CreditsText(true);
        new CreditsText(true);

        new CreditsText("Xbox 360 Controller and Button imagery is courtesy of", HorizontalPosition.Center, CTMain.Font24);
        new CreditsText("Pat/Gravlox at padart.example", HorizontalPosition.Center, CTMain.Font24);

        new CreditsText(true);

        new CreditsText("Royalty free fonts courtesy of Fontmaster.com", HorizontalPosition.Center, CTMain.Font24);

        new CreditsText(true);

        new CreditsText("UI text input tools courtesy of Neosoft", HorizontalPosition.Center, CTMain.Font24);

        new CreditsText(true);

        new CreditsText("Promo and UI blood designs are thanks to the work of", HorizontalPosition.Center, CTMain.Font24);
        new CreditsText("Robin T. Hale at hale-design.example", HorizontalPosition.Center, CTMain.Font24);

        new CreditsText(true);
        new CreditsText(true);
        new CreditsText(true);
        new CreditsText(true);

        new CreditsText("PC installer courtesy of Casey Lund of", HorizontalPosition.Center, CTMain.Font24);
        new CreditsText("LundArts Software", HorizontalPosition.Center, CTMain.Font24);

        new CreditsText(true);
        new CreditsText(true);
        new CreditsText(true);
        new CreditsText(true);

        new CreditsText("Thank you to all my alpha and beta testers on both the PC and Xbox!", HorizontalPosition.Center, CTMain.Font24);

        new CreditsText(true); 
        new CreditsText(true);
        new CreditsText(true);
        new CreditsText(true);

        new CreditsText("Special thanks to Drew Fenn and Kim Sato", HorizontalPosition.Center, CTMain.Font24);
        new CreditsText("for organizing the Indie Games Summer Uprising!", HorizontalPosition.Center, CTMain.Font24);

        new CreditsText(true); 

        new CreditsText("A huge shout out to Noel Park at reviews.example", HorizontalPosition.Center, CTMain.Font24);
        new CreditsText("for advice, testing, and the idea to make the Special Levels!", HorizontalPosition.Center, CTMain.Font24);

        new CreditsText(true);

        new CreditsText("A ton of thanks to Erin Vale and Tobias Brandt", HorizontalPosition.Center, CTMain.Font24);
        new CreditsText("for some last minute language and translation assistance!", HorizontalPosition.Center, CTMain.Font24);

        new CreditsText(true);
        new CreditsText(true);
        new CreditsText(true);
        new CreditsText(true);

        new CreditsText("Special mention:", HorizontalPosition.Center, CTMain.Font24);
        new CreditsText(true);
        new CreditsText("Eenie", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Meenie", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Minie", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Moe", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Ray", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Peter", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Egon", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Winston", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Billy Joe", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Mike", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Tre", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Picker", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Grinner", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Lover", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Sinner", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Joker", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Smoker", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Midnight Toker", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("hodor", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Hodor", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("HODOR", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("HODOR!!!", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Frank", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Joe", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Hank", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Dean", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Rosencrantz", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Guildenstern", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Vladimir", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Estragon", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Paul", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("John", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("George", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Ringo", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("d'Artagnan", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Athos", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Porthos", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Aramis", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Leonardo", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Donatello", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Raphael", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Michelangelo", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Jeremy", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("Richard", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText("James", HorizontalPosition.Left, CTMain.Font24);
        new CreditsText(true);
        new CreditsText(true);
        new CreditsText(true);
        new CreditsText(true);

        new CreditsText("Thanks for playing!", HorizontalPosition.Center, CTMain.Font24);

        // Credits start one full screen height down, so the first row enters from the bottom edge
        // when the scroll begins.
        CreditsPos.x = 0f;
        CreditsPos.y = CTMain.SCREENAREA.height;

        // Initialize comes last and creates the shared buttons; Update calls their Update methods
        // without null checks, so it must have run before the first frame.
        Initialize();
    }

    /// <summary>
    /// Builds the TITLESAFEAREA anchors, the single-player score position and all twelve command
    /// buttons; calling it again creates new button instances, and RefButton keeps pointing at
    /// whichever instance it recorded.
    /// </summary>
    public void Initialize()
    {
        vecUpperLeft = new Vector2(CTMain.TITLESAFEAREA.x, CTMain.TITLESAFEAREA.y);
        vecUpperRight = new Vector2(CTMain.TITLESAFEAREA.xMax, CTMain.TITLESAFEAREA.y);

        // The score sits 96 pixels right of the icon with its vertical centre at the icon's y +
        // 32. Example: with the top-left at (64, 36), x = 64 + 32 + 96 = 192 and y = 36 + 32 + 32
        // = 100, minus half the Font36 height of "0".
        float x = vecUpperLeft.x + vecMPIcon1.x + 96f;
        float y = vecUpperLeft.y + vecMPIcon1.y + 32;
        Vector2 vec = CTMain.Font36.MeasureString("0");
        vecSPScore = new Vector2(x,  y- vec.y / 2);

        CloseButton = new ExitButton();
        // Close starts hidden; Draw shows it on PC once a box is visible.
        CloseButton.Visible = false;

        OkayButton = new MenuButton(CTMain.Font18, "Okay", cWhite);
        CancelButton = new MenuButton(CTMain.Font18, "Cancel", cWhite);
        DeleteButton = new MenuButton(CTMain.Font18, "Remove This", cWhite);
        RestartButton = new MenuButton(CTMain.Font18, "Restart Level", cWhite);
        QuitButton = new MenuButton(CTMain.Font18, "Quit to Menu", cWhite);
        ControlsButton = new MenuButton(CTMain.Font18, "View Controls", cWhite);
        // Sticky with manual unstick: the button stays pressed while the controls chart is up, and
        // Update calls Unstick when a key dismisses it.
        ControlsButton.IsSticky = true;
        ControlsButton.UnstickManually = true;

        NextButton = new MenuButton(CTMain.Font18, "Next Page", cWhite);
        PrevButton = new MenuButton(CTMain.Font18, "Previous Page", cWhite);
        QuitSaveButton = new MenuButton(CTMain.Font18, "Save and Quit", cWhite);
        TutorialButton = new MenuButton(CTMain.Font18, "Tutorials", cWhite);
        BuyButton = new MenuButton(CTMain.Font18, "Buy Page", cWhite);

        // Every command button is flagged as belonging to a message box.
        CloseButton.MessageBoxButton =
            OkayButton.MessageBoxButton =
            CancelButton.MessageBoxButton =
            DeleteButton.MessageBoxButton =
            RestartButton.MessageBoxButton =
            QuitButton.MessageBoxButton =
            ControlsButton.MessageBoxButton =
            NextButton.MessageBoxButton =
            PrevButton.MessageBoxButton =
            QuitSaveButton.MessageBoxButton =
            TutorialButton.MessageBoxButton =
            BuyButton.MessageBoxButton =
                true;
    }

    /// <summary>
    /// Loads every HUD texture through Content.Load and fills the border source rectangles; Draw
    /// and the glyph code read these fields, so this must run before the first Draw.
    /// </summary>
    public void LoadContent()
    {
        // Several assets have a PC and a non-PC variant chosen by CTMain.IsOnPC; the about pages
        // take the _alt file off PC, while the other switched assets take _alt on PC.
        texControls = Content.Load<Texture2D>("Textures/HUD/controls" + (CTMain.IsOnPC ? "_alt" : string.Empty));

        btnA = Content.Load<Texture2D>("Textures/Buttons/button_a");
        btnB = Content.Load<Texture2D>("Textures/Buttons/button_b");
        btnX = Content.Load<Texture2D>("Textures/Buttons/button_x");
        btnY = Content.Load<Texture2D>("Textures/Buttons/button_y");
        btnStart = Content.Load<Texture2D>("Textures/Buttons/button_start");
        btnBack = Content.Load<Texture2D>("Textures/Buttons/button_back");
        btnLShoulder = Content.Load<Texture2D>("Textures/Buttons/bumper_left");
        btnRShoulder = Content.Load<Texture2D>("Textures/Buttons/bumper_right");
        btnLStick = Content.Load<Texture2D>("Textures/Buttons/stick_left");
        btnRStick = Content.Load<Texture2D>("Textures/Buttons/stick_right");
        btnRTrig = Content.Load<Texture2D>("Textures/Buttons/trigger_right");
        btnLTrig = Content.Load<Texture2D>("Textures/Buttons/trigger_left");
        btnDUp = Content.Load<Texture2D>("Textures/Buttons/dpad_up");
        btnDDown = Content.Load<Texture2D>("Textures/Buttons/dpad_down");
        btnDLeft = Content.Load<Texture2D>("Textures/Buttons/dpad_left");
        btnDRight = Content.Load<Texture2D>("Textures/Buttons/dpad_right");

        keyEscape = Content.Load<Texture2D>("Textures/HUD/kEscape");
        keyF5 = Content.Load<Texture2D>("Textures/HUD/kF5");
        keyPageUp = Content.Load<Texture2D>("Textures/HUD/kPageUp");
        keyPageDown = Content.Load<Texture2D>("Textures/HUD/kPageDown");
        keyQ = Content.Load<Texture2D>("Textures/HUD/kQ");
        keyZ = Content.Load<Texture2D>("Textures/HUD/kZ");
        keyC = Content.Load<Texture2D>("Textures/HUD/kC");
        keyR = Content.Load<Texture2D>("Textures/HUD/kR");
        keyDelete = Content.Load<Texture2D>("Textures/HUD/kDelete");
        mouseL = Content.Load<Texture2D>("Textures/HUD/mouseL");
        mouseR = Content.Load<Texture2D>("Textures/HUD/mouseR");

        texTitleCampaign = Content.Load<Texture2D>("Textures/HUD/titleCampaign");
        texTitleCustomMP = Content.Load<Texture2D>("Textures/HUD/titleCustomMP");
        texTitleCustomSP = Content.Load<Texture2D>("Textures/HUD/titleCustomSP");
        texTitleCreateLevel = Content.Load<Texture2D>("Textures/HUD/titleCreateLevel");
        texTitleDeleteLevel = Content.Load<Texture2D>("Textures/HUD/titleDeleteLevel");
        texTitleLevelEditor = Content.Load<Texture2D>("Textures/HUD/titleLevelEditor");
        texTitleLoadLevel = Content.Load<Texture2D>("Textures/HUD/titleLoadLevel");
        texTitleNewLevel = Content.Load<Texture2D>("Textures/HUD/titleNewLevel");
        texTitleOptions = Content.Load<Texture2D>("Textures/HUD/titleOptions");
        texTitleSpecial = Content.Load<Texture2D>("Textures/HUD/titleSpecial");
        texTitlePowerups = Content.Load<Texture2D>("Textures/HUD/titlePowerups");
        texTitleMPcustom = Content.Load<Texture2D>("Textures/HUD/titleMPcustom");
        texTitleMPofficial = Content.Load<Texture2D>("Textures/HUD/titleMPofficialLevels");
        texTitleMultiplayer = Content.Load<Texture2D>("Textures/HUD/titleMultiplayer");
        texTitleRemappingControls = Content.Load<Texture2D>("Textures/HUD/titleRemapControls");
        texTitleAchievements = Content.Load<Texture2D>("Textures/HUD/titleAchievements" + (CTMain.IsOnPC ? "_alt" : string.Empty));

        texResetBar = Content.Load<Texture2D>("Textures/HUD/resetBar");
        texInAbout[0] = Content.Load<Texture2D>(CTMain.IsOnPC ? "Textures/HUD/iAbout01" : "Textures/HUD/iAbout01_alt");
        texInAbout[1] = Content.Load<Texture2D>("Textures/HUD/iAbout02");
        texInAbout[2] = Content.Load<Texture2D>(CTMain.IsOnPC ? "Textures/HUD/iAbout03" : "Textures/HUD/iAbout03_alt");

        texInMP[0] = Content.Load<Texture2D>("Textures/HUD/iMP");
        texInMP[1] = Content.Load<Texture2D>("Textures/HUD/iMP02");
        texInMP[2] = Content.Load<Texture2D>("Textures/HUD/iMP03");
        texInMP[3] = Content.Load<Texture2D>("Textures/HUD/iMP04");
        texInMP[5] = Content.Load<Texture2D>("Textures/HUD/iMP05");
        texInMP[4] = Content.Load<Texture2D>("Textures/HUD/iMP06");

        texMboxBackgroundBorder = Content.Load<Texture2D>("Textures/HUD/borders");
        // Source rectangles in the border atlas, clockwise from the top-left corner: corners at 0,
        // 2, 4, 6 and edges at 1, 3, 5, 7, each 24 pixels square; Draw stretches the edge pieces
        // along the box sides.
        rectBorder[0] = new Rect(0, 0, 24, 24);
        rectBorder[1] = new Rect(24, 0, 24, 24);
        rectBorder[2] = new Rect(56, 0, 24, 24);
        rectBorder[3] = new Rect(56, 24, 24, 24);
        rectBorder[4] = new Rect(56, 56, 24, 24);
        rectBorder[5] = new Rect(24, 56, 24, 24);
        rectBorder[6] = new Rect(0, 56, 24, 24);
        rectBorder[7] = new Rect(0, 24, 24, 24);

        texMboxBackground = Content.Load<Texture2D>("Textures/HUD/mboxBackground");
        texMboxBackShadow = Content.Load<Texture2D>("Textures/HUD/mboxBackgroundShadow");
        texIconSP = Content.Load<Texture2D>("Textures/HUD/sp_p1icon");
        texIconP1 = Content.Load<Texture2D>("Textures/HUD/mp_p1icon");
        texIconP2 = Content.Load<Texture2D>("Textures/HUD/mp_p2icon");
        texIconP1mp = Content.Load<Texture2D>("Textures/HUD/p1icon");
        texIconP2mp = Content.Load<Texture2D>("Textures/HUD/p2icon");
        texGood = Content.Load<Texture2D>("Textures/HUD/sp_Complete");
        texPerfect = Content.Load<Texture2D>("Textures/HUD/sp_Perfect");
        texLock = Content.Load<Texture2D>("Textures/HUD/sp_Lock");

        texSteamWorkshopIcon = Content.Load<Texture2D>("Textures/HUD/steamWorkshop");

        texArrowUp = Content.Load<Texture2D>("Textures/HUD/arrowUp");
        texArrowDown = Content.Load<Texture2D>("Textures/HUD/arrowDown");
        texArrowLeft = Content.Load<Texture2D>("Textures/HUD/arrowLeft");
        texArrowRight = Content.Load<Texture2D>("Textures/HUD/arrowRight");

        texAchieve_Boss = Content.Load<Texture2D>("Textures/HUD/achieve_Boss");
        texAchieve_Flay = Content.Load<Texture2D>("Textures/HUD/achieve_Flay");
        texAchieve_Rain = Content.Load<Texture2D>("Textures/HUD/achieve_Rain");
        texAchieve_Youth = Content.Load<Texture2D>("Textures/HUD/achieve_Youth");
        texAchieve_Mirror = Content.Load<Texture2D>("Textures/HUD/achieve_Mirror");
        texAchieve_Paint = Content.Load<Texture2D>("Textures/HUD/achieve_Paint");

        for (int i = 0; i < texAchievement.Length; i++)
        {
            // Asset names are 1-based with two digits: i = 0 loads achieve01, i = 14 loads
            // achieve15 (the _alt file on PC), i = 23 loads achieve24.
            texAchievement[i] = Content.Load<Texture2D>("Textures/HUD/achieve" + (i < 9 ? "0" : string.Empty) + (i + 1).ToString() + ((i == 14 && CTMain.IsOnPC) ? "_alt" : string.Empty));
            // Every icon slot first gets the placeholder texture; the 24 explicit loads below then
            // replace each one.
            texAchievementIcon[i] = Content.Load<Texture2D>("Textures/HUD/tempIcon");
        }
        texAchievementIcon[0] =  Content.Load<Texture2D>("Textures/HUD/achieveIcon01");
        texAchievementIcon[1] =  Content.Load<Texture2D>("Textures/HUD/achieveIcon02");
        texAchievementIcon[2] =  Content.Load<Texture2D>("Textures/HUD/achieveIcon03");
        texAchievementIcon[3] =  Content.Load<Texture2D>("Textures/HUD/achieveIcon04");
        texAchievementIcon[4] =  Content.Load<Texture2D>("Textures/HUD/achieveIcon05");
        texAchievementIcon[5] =  Content.Load<Texture2D>("Textures/HUD/achieveIcon06");
        texAchievementIcon[6] =  Content.Load<Texture2D>("Textures/HUD/achieveIcon07");
        texAchievementIcon[7] =  Content.Load<Texture2D>("Textures/HUD/achieveIcon08");
        texAchievementIcon[8] =  Content.Load<Texture2D>("Textures/HUD/achieveIcon09");
        texAchievementIcon[9] =  Content.Load<Texture2D>("Textures/HUD/achieveIcon10");
        texAchievementIcon[10] = Content.Load<Texture2D>("Textures/HUD/achieveIcon11");
        texAchievementIcon[11] = Content.Load<Texture2D>("Textures/HUD/achieveIcon12");
        texAchievementIcon[12] = Content.Load<Texture2D>("Textures/HUD/achieveIcon13");
        texAchievementIcon[13] = Content.Load<Texture2D>("Textures/HUD/achieveIcon14");
        texAchievementIcon[14] = Content.Load<Texture2D>("Textures/HUD/achieveIcon15");
        texAchievementIcon[15] = Content.Load<Texture2D>("Textures/HUD/achieveIcon16");
        texAchievementIcon[16] = Content.Load<Texture2D>("Textures/HUD/achieveIcon17");
        texAchievementIcon[17] = Content.Load<Texture2D>("Textures/HUD/achieveIcon18");
        texAchievementIcon[18] = Content.Load<Texture2D>("Textures/HUD/achieveIcon19");
        texAchievementIcon[19] = Content.Load<Texture2D>("Textures/HUD/achieveIcon20");
        texAchievementIcon[20] = Content.Load<Texture2D>("Textures/HUD/achieveIcon21");
        texAchievementIcon[21] = Content.Load<Texture2D>("Textures/HUD/achieveIcon22");
        texAchievementIcon[22] = Content.Load<Texture2D>("Textures/HUD/achieveIcon23");
        texAchievementIcon[23] = Content.Load<Texture2D>("Textures/HUD/achieveIcon24");
        texAchievementGlow = Content.Load<Texture2D>("Textures/HUD/achievementGlow");

        // Unavailable uses the _alt asset on PC and the plain one elsewhere.
        texUnavailable = Content.Load<Texture2D>(CTMain.IsOnPC ? "Textures/HUD/unavailable_alt" : "Textures/HUD/unavailable");
        texDefault = Content.Load<Texture2D>("Textures/HUD/achieveUn");
        texDefaultGlow = Content.Load<Texture2D>("Textures/HUD/achieveUnGlow");
        texAchievementLock = Content.Load<Texture2D>("Textures/HUD/lock");

        texDropdownClick = Content.Load<Texture2D>("Textures/HUD/menuDropdownClick");
        texButtonClick = Content.Load<Texture2D>("Textures/HUD/menuButtonClick");
        texButtonLight = Content.Load<Texture2D>("Textures/HUD/menuButtonLight");
        texExitClick = Content.Load<Texture2D>("Textures/HUD/menuExitClick");
        texExitLight = Content.Load<Texture2D>("Textures/HUD/menuExitLight");

        texPurple = Content.Load<Texture2D>("Textures/purple");
        texFace = Content.Load<Texture2D>("Textures/whiteFace");
        texVolume = Content.Load<Texture2D>("Textures/volume");

        texIconButtonDelete = Content.Load<Texture2D>("Textures/HUD/iconButtonDelete");
        texIconButtonShare = Content.Load<Texture2D>("Textures/HUD/iconButtonShare");

        texIconButtonUp = Content.Load<Texture2D>("Textures/HUD/iconButtonUp");
        texIconButtonDown = Content.Load<Texture2D>("Textures/HUD/iconButtonDown");
        texIconButtonHighlight = Content.Load<Texture2D>("Textures/HUD/iconButtonHighlight");

        texWorkshopButtonUp = Content.Load<Texture2D>("Textures/HUD/iconButtonWorkshopUp");
        texWorkshopButtonDown = Content.Load<Texture2D>("Textures/HUD/iconButtonWorkshopDown");
        texWorkshopButtonHighlight = Content.Load<Texture2D>("Textures/HUD/iconButtonWorkshopHighlight");
    }

    /// <summary>
    /// Adds to MessageList with no duplicate check, so adding the same message twice makes Draw
    /// render it twice.
    /// </summary>
    public static void AddMessage(Message msg)
    {
        MessageList.Add(msg);
    }

    /// <summary>
    /// Wraps text from the first marker to the second in a rich-text colour tag. Example:
    /// AddRichColor("Press A to jump", "A", "jump", red) gives "Press &lt;color=#FF0000FF&gt;A to
    /// jump&lt;/color&gt;". Replace is ordinal, case-sensitive and acts on every occurrence, so
    /// repeated markers open or close several tags.
    /// </summary>
    public static string AddRichColor(string str, string prompt, string prompt2, Color color)
    {
        // An empty marker is swapped for a fixed placeholder because string.Replace throws on an
        // empty search string; the placeholder is normally absent from the text, so that side is
        // left untouched.
        if (string.IsNullOrEmpty(prompt))
        {
            prompt = "DICK";
        }
        if (string.IsNullOrEmpty(prompt2))
        {
            prompt2 = "BUTTS";
        }
        string newstring = str.Replace(prompt, "<color=" + RGBToHex(color) + ">" + prompt);
        string newstring2 = newstring.Replace(prompt2, prompt2 + "</color>");

        // When only the opening marker was found, the tag is closed at the end of the string, so
        // the colour runs to the end of the text.
        if (newstring2.Contains("<color=") && !newstring2.Contains("</color>"))
        {
            newstring2 += "</color>";
        }
        return newstring2;
    }

    /// <summary>
    /// Converts a colour to #RRGGBBAA with two hex digits per channel; each channel is scaled by
    /// 255 and truncated, so 0.5 becomes 127 (7F) and 1 becomes FF.
    /// </summary>
    static string RGBToHex(Color color)
    {
        byte r = (byte)(color.r * 255f);
        byte g = (byte)(color.g * 255f);
        byte b = (byte)(color.b * 255f);
        byte a = (byte)(color.a * 255f);

         string hex = System.String.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", r, g, b, a);
        return hex;
    }
    
    /// <summary>
    /// Appends a line to the frame's debug text, separated by newlines; Draw prints and clears the
    /// whole text once per frame.
    /// </summary>
    public static void DebugLine(string str)
    {
        if (strDebugText == strEmpty)
        {
            strDebugText = str;
        }
        else
        {
            strDebugText = strDebugText + "\n" + str;
        }
    }
    
    /// <summary>
    /// Advances HUD timers and animations and handles every message-box button click in a fixed
    /// order: storage and timer housekeeping, then button Updates, then the click checks, then
    /// pausing and the reset bar. Several branches return early and skip everything after them that
    /// frame.
    /// </summary>
    private void Update()
    {
        // On PC this flag is forced true every frame.
        if(CTMain.IsOnPC)
        {
            CTIngame.AtDOL = true;
        }

        // Film grain runs only outside the main menu; every 0.07 game-scaled seconds it switches
        // image, effect and transparency.
        if (CTMain.GameState != GameState.MainMenu)
        {
            CTMain.fGrainTimer += UnityEngine.Time.deltaTime * CTMain.GT;
            if (CTMain.fGrainTimer >= 0.07f)
            {

                CTMain.fGrainTimer = 0f;
                int newnum;
                // Redraws until the index differs from the current one, so two consecutive grain
                // images never match; this needs at least two entries in texGrain to finish.
                do
                {
                    newnum = Random.Range(0, CTMain.texGrain.Length);
                } while (newnum == CTMain.iActiveGrainImage);
                CTMain.iActiveGrainImage = newnum;
                // The effect index may repeat; only the image is forced to change.
                CTMain.iActiveGrainEffect = Random.Range(0, CTMain.GrainEffect.Length);

                // The integer Random.Range excludes its upper bound, so transparency ranges from
                // 128/255 to 159/255, roughly 0.50 to 0.62.
                int rando = UnityEngine.Random.Range(128, 160);
                CTMain.fGrainTransparency = (float)rando / 255f;
            }
        }

        if (StorageHandler.IsSaving)
        {
            Message savingMessage = new Message("Saving...", CTMain.Font24,
                CTHUD.cWhite, 0f, HorizontalPosition.Left, VerticalPosition.Bottom);
        }

        // While one of the storage-error boxes is current, remember that storage was not detected.
        if (currentMessageBox != null)
        {
            if (currentMessageBox == StorageHandler.mboxDeviceNotDetected 
                || currentMessageBox == StorageHandler.mboxDeviceRemoved)
            {
                StorageHandler.DidntDetectStorage = true;
            }
        }
        // Leaving Options drops any pending retry, so a retry only counts while the player stays
        // on that screen.
        if (CTMain.GameState != GameState.Options
            && StorageHandler.TriedNewDetectStorage)
        {
            StorageHandler.TriedNewDetectStorage = false;
        }

        // After a failed detection and a retry in Options, the late-detection box is shown once no
        // other box is visible, and both flags are cleared so it appears once per retry.
        if (CTMain.GameState == GameState.Options
            && StorageHandler.DidntDetectStorage
            && StorageHandler.TriedNewDetectStorage)
        {
            if (currentMessageBox == null ||
                (currentMessageBox != null
                && !currentMessageBox.Visible))
            {
                CurrentMessageBox = StorageHandler.mboxLateStorageDetect;
                StorageHandler.DidntDetectStorage = false;
                StorageHandler.TriedNewDetectStorage = false;
            }
        }

        // Advances the achievement pop-up before the credits branch can return early.
        UpdateAchievementQueue();

        if (CTMain.GameState == GameState.Credits)
        {
            // Scrolls at 48 pixels per real second, using unscaled deltaTime unlike most HUD
            // timers here.
            CreditsPos.y -= 48f * UnityEngine.Time.deltaTime;
            // Ends when the last row has scrolled above the top or Escape is pressed. Example:
            // with 150 rows the end comes once CreditsPos.y < -28 × 151 = -4228.
            if (CreditsPos.y + CreditsOffset.y * (CreditsText.CreditsList.Count + 1) < 0f ||
                UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            {
                // Starts the transition only when none is running, so the end condition holding
                // over several frames does not stack coroutines.
                if (!Transition.IsTransitioning)
                    Transition.Instance.StartCoroutine(Transition.Instance.TransitionCredits(true));
                // Returning here skips all message-box handling while credits roll.
                return;
            }
        }

        if(CTIngame.LevelCurrent != null && CTIngame.LevelCurrent.RulesetType == RulesetType.Multiplayer)
        {
            if(CTMain.GameState == GameState.Preview || CTMain.GameState == GameState.Ingame)
            {
                // Recomputed every frame because player two's count can change width; y uses the
                // same half-height centring on the icon as vecSPScore.
                vecMPScore1.x = vecUpperLeft.x + vecMPIcon1.x + 96f;
                vecCheckSize = CTMain.Font36.MeasureString(CTIngame.LevelCurrent.Ruleset.Tracker_P2Saves.ToString());
                vecMPScore1.y = vecMPScore2.y = vecUpperLeft.y + vecMPIcon1.y + 32 - vecCheckSize.y / 2;
                // Right-aligns player two's score so it ends 32 pixels left of the right icon.
                // Example: icon at x 1120 and a 40-pixel-wide count give x = 1120 - 32 - 40 =
                // 1048.
                vecMPScore2.x = vecUpperRight.x + vecMPIcon2.x - 32 - vecCheckSize.x;
            }
        }

        // The timer is only touched while positive, so 0 leaves the message alone; when it crosses
        // below zero it is pinned to 0 and the message hidden.
        if (msgSavingTimer > 0f)
        {
            msgSavingTimer -= UnityEngine.Time.deltaTime * CTMain.GT;
            if (msgSavingTimer < 0f)
            {
                msgSavingTimer = 0f;
                msgSaving.Visible = false;
            }
        }

        if (msgLoadingTimer > 0f)
        {
            msgLoadingTimer -= UnityEngine.Time.deltaTime * CTMain.GT;
            if (msgLoadingTimer < 0f)
            {
                msgLoadingTimer = 0f;
                msgLoading.Visible = false;
            }
        }

        // +1 notices only animate while no message box is visible and the reset message is hidden,
        // so pausing also freezes them.
        if (CTMain.CTIngame != null 
            && (currentMessageBox == null || 
            (currentMessageBox != null 
            && !currentMessageBox.Visible)))
        {
            if (CTMain.CTIngame.msgResetLevel != null
                && !CTMain.CTIngame.msgResetLevel.Visible)
            {
                // Walks backwards so RemoveAt(i) does not shift entries not yet visited.
                for (int i = PlusOneList.Count - 1; i >= 0; i--)
                {
                    // Moves by MovementAmount per game-scaled second and advances the notice's own
                    // timer.
                    PlusOneList[i].Position += PlusOneList[i].MovementAmount * UnityEngine.Time.deltaTime * CTMain.GT;
                    PlusOneList[i].Timer += UnityEngine.Time.deltaTime * CTMain.GT;
                    if (PlusOneList[i].Timer > 1f)
                    {
                        // Fades during the second second: at Timer 1.5 Alpha is (1 - 0.5) × 255 =
                        // 127.5, reaching 0 at Timer 2.
                        PlusOneList[i].Alpha = (1f - (PlusOneList[i].Timer - 1f)) * 255f;
                    }

                    UnityEngine.Mathf.Clamp(PlusOneList[i].Alpha, 0f, 255f);

                    // Removed once its timer reaches 2, the point where the fade ends.
                    if ((PlusOneList[i].Timer) >= 2f)
                    {
                        PlusOneList[i] = null;
                        PlusOneList.RemoveAt(i);
                    }
                }  
            }
        }

        // Recomputes MessageBoxOpen as a fallback, so a box hidden by setting Visible directly,
        // without going through CurrentMessageBox, still counts as closed.
        if (currentMessageBox == null ||
                (currentMessageBox != null
                && !currentMessageBox.Visible))
        {
            MessageBoxOpen = false;
        }

        // While the reset bar shows, the game is treated as having no open box.
        if (CTMain.CTIngame != null &&
            CTMain.CTIngame.msgResetLevel != null &&
            CTMain.CTIngame.msgResetLevel.Visible)
        {
            MessageBoxOpen = false;
        }

        if (CTMain.GameState != GameState.Ingame &&
            CTMain.GameState != GameState.Preview &&
            PeakParticles != 0)
        {
            PeakParticles = 0;
        }

        // A game state change hides every HUD message at once.
        if (CTMain.GameState != OldState)
        {
            foreach (Message msg in MessageList)
            {
                msg.Visible = false;
            }
        }

        #region Button Updates
        // Buttons update before any WasClicked check below, so a click registered this frame is
        // acted on in the same Update.
        CloseButton.Update();
        OkayButton.Update();
        CancelButton.Update();
        DeleteButton.Update();
        RestartButton.Update();
        QuitButton.Update();
        ControlsButton.Update();
        NextButton.Update();
        PrevButton.Update();
        QuitSaveButton.Update();
        TutorialButton.Update();
        BuyButton.Update();
#endregion

        // The debug command box: Okay or keypad Enter hands the typed text to
        // InputManager.DebugCommand, while Cancel or Close retrieves the text only to discard it.
        if (currentMessageBox != null
            && CTMain.InputManager != null
            && InputManager.mboxCommand != null
            && currentMessageBox == InputManager.mboxCommand)
        {
            if (OkayButton.WasClicked)
            {
                InputManager.DebugCommand = CTMain.UIRetrieveText();

                CurrentMessageBox = null;
                CancelButton.Visible =
                    OkayButton.Visible =
                    false;
                // Okay's click is reset here so the generic Okay handling further down does not
                // act on it again this frame.
                OkayButton.ResetWasClicked();
            }

            if(CancelButton.WasClicked || CloseButton.WasClicked)
            {
                CTMain.UIRetrieveText();

                CurrentMessageBox = null;
                CancelButton.Visible =
                    OkayButton.Visible =
                    false;
                CloseButton.ResetWasClicked();
                CancelButton.ResetWasClicked();
            }

            // Keypad Enter works like Okay, and also stores input states and plays the click that
            // a button press would give.
            if (Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                InputManager.DebugCommand = CTMain.UIRetrieveText();

                CurrentMessageBox = null;
                InputManager.StoreInputStates();
                CancelButton.Visible =
                    OkayButton.Visible =
                    false;
                CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
            }
        }

#region MessageBox Conditions
        // Close, or Okay on any box that is not OkayAndCancel, closes the box and resets its page;
        // the editor's two text boxes are excluded because their own block below must read the
        // typed text first.
        if (CloseButton.WasClicked || 
            (OkayButton.WasClicked 
            && currentMessageBox != null
            && currentMessageBox.Prompt != MessageBoxPrompt.OkayAndCancel))
        {
            if (currentMessageBox != CTLevelEditor.mboxInputLevelName &&
                currentMessageBox != CTLevelEditor.mboxInputText)
            {
                currentMessageBox.TexCurrentImage = 0;
                CurrentMessageBox = null;
            }
        }

        // OkayAndCancel boxes other than the editor text boxes, the debug box and the
        // subscribed-level delete box act as the editor's level-delete confirmation.
        if (currentMessageBox != null
            && currentMessageBox != CTLevelEditor.mboxInputText
            && currentMessageBox != CTLevelEditor.mboxInputLevelName
            && currentMessageBox != InputManager.mboxCommand
            && currentMessageBox != CTMain.CTMainMenu.mboxDeleteLevel)
        {
            if (OkayButton.WasClicked
                && currentMessageBox.Prompt == MessageBoxPrompt.OkayAndCancel)
            {
                // Deletes the level file named by the editor entry at DeleteButtonLastClicked with
                // .xml appended; when SteamMgr is running the cloud copy is removed by the
                // lower-case name.
                StorageHandler.DeleteFiles((CTLevelEditor.menuLevelEditor.MenuEntryList[CTLevelEditor.DeleteButtonLastClicked].Text + ".xml"));

                if (SteamMgr.IsRunning)
                {
                    SteamMgr.DeleteLevelFromCloud(CTLevelEditor.menuLevelEditor.MenuEntryList[CTLevelEditor.DeleteButtonLastClicked].Text.ToLower());
                }

                // After the list refresh, a selection now past the end is reset. Example: five
                // levels, the fifth selected (index 4) and deleted, leaves 4 >= 4, so the menu
                // resets.
                int old = CTLevelEditor.menuLevelEditor.CurrentSelection;
                CTMain.UpdateCustomLevels();
                if (old >= CTLevelEditor.menuLevelEditor.MenuEntryList.Count)
                {
                    CTLevelEditor.menuLevelEditor.ResetPosition();
                }
                // Clears the remembered entry so a later confirm does not reuse it.
                CTLevelEditor.DeleteButtonLastClicked = 0;
                currentMessageBox.TexCurrentImage = 0;
                CurrentMessageBox = null;
            }

            // Cancel closes these boxes without deleting anything.
            if (CancelButton.WasClicked
                && currentMessageBox.Prompt == MessageBoxPrompt.OkayAndCancel)
            {
                currentMessageBox.TexCurrentImage = 0;
                CurrentMessageBox = null;
            }
        }

        if (currentMessageBox != null
            && currentMessageBox == CTMain.CTMainMenu.mboxDeleteLevel)
        {
            if (OkayButton.WasClicked
                && currentMessageBox.Prompt == MessageBoxPrompt.OkayAndCancel)
            {
                // iSubscribedFileDeleteIndex counts from the first visible entry, so BoundStart is
                // added to reach the list index. Example: BoundStart 10 and index 2 select entry
                // 12.
                SteamMgr.DeleteSubscribedFile(CTMain.CTMainMenu.menuCustomLevels.MenuEntryList[CTMain.CTMainMenu.menuCustomLevels.BoundStart + CTMain.CTMainMenu.iSubscribedFileDeleteIndex].Text);

                currentMessageBox.TexCurrentImage = 0;
                CurrentMessageBox = null;
            }

            // Cancel here closes the box whatever its prompt type.
            if (CancelButton.WasClicked)
            {
                currentMessageBox.TexCurrentImage = 0;
                CurrentMessageBox = null;
            }
        }

        //Level Editor House Keeping
        if (currentMessageBox != null)
        {
            // The editor's text-input boxes: Okay, Cancel or Close, and Return each end text entry
            // and close the box.
            if (currentMessageBox == CTLevelEditor.mboxInputText
                || currentMessageBox == CTLevelEditor.mboxInputLevelName)
            {
                // Okay stores the text as the level name or as the text entry, depending on which
                // box is open; only the text-entry box clears NLwaitingOnText here.
                if (OkayButton.WasClicked && currentMessageBox.Prompt == MessageBoxPrompt.OkayAndCancel)
                {
                    if (currentMessageBox == CTLevelEditor.mboxInputLevelName)
                    {
                        CTLevelEditor.strLevelName = CTMain.UIRetrieveText();
                    }
                    else
                    {
                        CTLevelEditor.strTextEntry = CTMain.UIRetrieveText();
                        CTLevelEditor.NLwaitingOnText = false;
                    }
                    CurrentMessageBox = null;
                    CancelButton.Visible =
                        OkayButton.Visible =
                        false;
                    GUIWrapper.DrawNewLevelTextInput(false);
                }

                // Cancel or Close abandons entry: the level-name box also stops the new level
                // being started, and the text box drops its pending info point; the text is still
                // retrieved and discarded.
                if(CancelButton.WasClicked || CloseButton.WasClicked)
                {
                    if (currentMessageBox.Prompt == MessageBoxPrompt.OkayAndCancel)
                    {
                        CTMain.UIRetrieveText();

                        if (currentMessageBox == CTLevelEditor.mboxInputLevelName)
                        {
                            CTLevelEditor.NLstartingNewLevel = false;
                            CTLevelEditor.NLwaitingOnText = false;
                        }
                        else
                        {
                            CTLevelEditor.NLwaitingOnText = false;
                            CTLevelEditor.NLinfoPoint = null;
                        }
                        CurrentMessageBox = null;
                        GUIWrapper.TurnOff();
                        CancelButton.Visible =
                            OkayButton.Visible =
                            false;
                        // Returns at once, skipping the rest of Update this frame after the box is
                        // closed.
                        return;
                    }
                }

                // Return in the text field acts like Okay; the null check matters because the Okay
                // branch above may already have closed the box this frame.
                if (currentMessageBox != null
                && currentMessageBox.Prompt == MessageBoxPrompt.OkayAndCancel
                && GUIWrapper.RetrieveTextWithReturn)
                {
                    if (currentMessageBox == CTLevelEditor.mboxInputLevelName)
                    {
                        CTLevelEditor.strLevelName = CTMain.UIRetrieveText();
                    }
                    else
                    {
                        CTLevelEditor.strTextEntry = CTMain.UIRetrieveText();
                        CTLevelEditor.NLwaitingOnText = false;
                    }
                    CurrentMessageBox = null;
                    InputManager.StoreInputStates();
                    CancelButton.Visible =
                        OkayButton.Visible =
                        false;
                    CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
                }
            }
        }

        // Delete removes the first level object whose UniqueID matches MessageBoxIndex, decrements
        // TotalObjects and closes the box; if nothing matches, the box stays open.
        if (DeleteButton.WasClicked &&
            MessageBoxIndex != null)
        {
            // Backward scan with a break, so at most one object is removed.
            for (int i = CTIngame.LevelCurrent.ListAllObjects.Count - 1; i >= 0; i--)
            {
                if (CTIngame.LevelCurrent.ListAllObjects[i] != null &&
                    CTIngame.LevelCurrent.ListAllObjects[i].UniqueID == MessageBoxIndex.UniqueID)
                {
                    // The info point is marked closed before it leaves the list.
                    InfoPoint temp = MessageBoxIndex;
                    temp.Open = false;
                    temp = null;

                    CTIngame.LevelCurrent.ListAllObjects.RemoveAt(i);
                    CTIngame.LevelCurrent.TotalObjects--;
                    CurrentMessageBox = null;
                    MessageBoxIndex = null;
                    break;
                }
            }
        }

        // Any key or mouse press dismisses the controls chart; this runs before the ControlsButton
        // check below, so a press that opens the chart in a frame cannot also close it in that
        // frame.
        if (Input.anyKeyDown &&
            ShowControls)
        {
            ShowControls = false;
            // Unsticks the sticky ControlsButton so it shows as released again.
            ControlsButton.Unstick();
            InputManager.StoreInputStates();
        }

        if (ControlsButton.WasClicked && !ShowControls)
        {
            ShowControls = true;
        }

        // Restart schedules a reload of the current level, then shows the reset message with an
        // empty bar; the reset block at the end of Update fills the bar and finishes the restart
        // once the level is ready.
        if (RestartButton.WasClicked
            && !ShowControls
            && !CTMain.CTIngame.msgResetLevel.Visible)
        {
            // The restart reloads from the source of the level. For single player, menuLastActive 0 is
            // campaign, 1 is special and 2 is custom. For multiplayer, selectedSource 0 is
            // campaign and anything else is custom.
            if (CTIngame.LevelCurrent.RulesetType == RulesetType.Singleplayer
                && CTMain.GameState == GameState.Ingame)
            {
                // Single-player restarts are scheduled in Ingame only; in Preview nothing is
                // scheduled here and the reset block rebuilds the level from the editor's copy.
                if (CTMainMenu.menuLastActive == 0)
                {
                    StorageHandler.ScheduleLoadLevel(CTIngame.LevelCurrent.Name);
                }
                else if (CTMainMenu.menuLastActive == 1)
                {
                    StorageHandler.ScheduleLoadLevel(CTIngame.LevelCurrent.Name, LoadLevelType.Special, false);
                }
                else if (CTMainMenu.menuLastActive == 2)
                {
                    StorageHandler.ScheduleLoadLevel(CTIngame.LevelCurrent.Name, LoadLevelType.Custom, false);
                }
            }
            // Multiplayer passes true as the last argument; single player passes false or uses the
            // short overload.
            if (CTIngame.LevelCurrent.RulesetType == RulesetType.Multiplayer
                && CTMain.GameState == GameState.Ingame)
            {
                if (CTMultiplayerMenu.selectedSource == 0)
                {
                    StorageHandler.ScheduleLoadLevel(CTIngame.LevelCurrent.Name, LoadLevelType.Campaign, true);
                }
                else
                {
                    StorageHandler.ScheduleLoadLevel(CTIngame.LevelCurrent.Name, LoadLevelType.Custom, true);
                }
            }

            // The bar starts at the reset message's left edge directly under its text, 32 pixels
            // tall and zero wide; ResetWidth is the text width, so a full bar matches the text.
            rectReset.x = (int)CTMain.CTIngame.msgResetLevel.Position.x;
            rectReset.y = (int)(CTMain.CTIngame.msgResetLevel.Position.y +
                    CTMain.CTIngame.msgResetLevel.Font.MeasureString(CTMain.CTIngame.msgResetLevel.Text).y);
            rectReset.height = 32f;
            rectReset.width = 0;
                ResetWidth = (int)CTMain.CTIngame.msgResetLevel.Font.MeasureString(CTMain.CTIngame.msgResetLevel.Text).x;

            // Showing the reset message hides the pause box and clears the current box, which also
            // turns MessageBoxOpen off through the setter.
            CTMain.CTIngame.msgResetLevel.Visible = true;
            CTMain.CTIngame.mboxPause.Visible = false;
            MessageBoxOpen = false;
            CurrentMessageBox = null;
        }

        // Quit leaves the level: level of the week and custom levels (menuLastActive 2) return to
        // their menus through TransitionEndCustomLevel and exit Update at once; other levels run
        // the full transition with EndLevelCheck set.
        if (QuitButton.WasClicked && !ShowControls)
        {
            CurrentMessageBox = null;
            CTIngame.QuitLevelFromMenu = true;
            if (CTMainMenu.IsLevelOfTheWeek)
            {
                Transition.Instance.StartCoroutine(Transition.Instance.TransitionEndCustomLevel(CTMain.CTMainMenu.MainMenu));
                return;
            }
            if (CTMainMenu.menuLastActive == 2)
            {
                Transition.Instance.StartCoroutine(Transition.Instance.TransitionEndCustomLevel(CTMain.CTMainMenu.menuCustomLevels));
                return;
            }

            CTIngame.EndLevelCheck = true;
            Transition.Instance.StartCoroutine(Transition.Instance.TransitionFull());

            // In trial mode the trial menu's selection is moved to the top for the return to the
            // menu.
            if (GuideLink.IsTrialMode)
            {
                CTMain.CTMainMenu.SPTrialMenu.MoveSelectionToTop();
            }
        }

        // Save and Quit in the editor prepares every object's bounding rectangle before the save
        // is scheduled, then returns the editor to level selection.
        if(QuitSaveButton.WasClicked)
        {
            foreach (var mngr in CTLevelEditor.LevelCurrent.ListAllObjects)
            {
                mngr.PrepBoundingRectangle();
            }
            StorageHandler.ScheduleSaveLevel(CTLevelEditor.LevelCurrent);
            print("Saving level...");

            CTLevelEditor.LevelEditorStatus = LevelEditorStatus.LevelSelect;
            CTLevelEditor.mboxLevelEditorInfo.Visible = false;
            CurrentMessageBox = null;
            InputManager.StoreInputStates();
        }

        // Opens a fixed tutorial web page through PCOperations.
        if(TutorialButton.WasClicked)
        {
            PCOperations.OpenWebpage("http://www.studio.example/articles/view.php?id=00022");
        }

        // Next advances the instructions page, and passing the last page closes the box and resets
        // it to page 0. Example: three pages, Next on page 2 gives 3 >= 3, so the box closes.
        if (NextButton.WasClicked)
        {
            // Resetting the click first keeps the same click from advancing twice.
            NextButton.ResetWasClicked();
            currentMessageBox.TexCurrentImage++;
            if (currentMessageBox.TexCurrentImage >= currentMessageBox.TexInstructionsHeader.Length)
            {
                currentMessageBox.TexCurrentImage = 0;
                CurrentMessageBox = null;
            }
        }

        // Prev on page 0 gives -1, which also closes the box and resets it to page 0.
        if (PrevButton.WasClicked)
        {
            PrevButton.ResetWasClicked();
            currentMessageBox.TexCurrentImage--;
            if (currentMessageBox.TexCurrentImage < 0)
            {
                currentMessageBox.TexCurrentImage = 0;
                CurrentMessageBox = null;
            }
        }

        if (BuyButton.WasClicked)
        {
            PCOperations.OpenWebpageForBuying();
        }

        // With no box, these buttons are hidden; Draw's else branch also hides Cancel, Save and
        // Quit, Tutorial and Buy.
        if(currentMessageBox == null)
        {
            CloseButton.Visible =
                OkayButton.Visible =
                ControlsButton.Visible =
                QuitButton.Visible =
                RestartButton.Visible =
                DeleteButton.Visible =
                NextButton.Visible =
                PrevButton.Visible =
                false;
        }

        // && binds tighter than ||, so this reads as (multiplayer level) or (multiplayer menu
        // active).
        if(CTIngame.LevelCurrent != null && CTIngame.LevelCurrent.RulesetType == RulesetType.Multiplayer
            || CTMultiplayerMenu.menuMultiplayer != null && CTMultiplayerMenu.menuMultiplayer.Active)
        {
            players = 2;
        }
        else
        {
            players = 1;
        }

        // The loop body does not use i, so each pass checks the same input; the break after a
        // toggle stops a second pass from toggling the pause box straight back.
        for (int i = 0; i < players; i++)
        {
            // Pause can be toggled when no box is visible or when the pause box itself is current.
            if (currentMessageBox == null
                || (currentMessageBox != null
                && !currentMessageBox.Visible)
                || (currentMessageBox == CTMain.CTIngame.mboxPause))
            {
                if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Pause"))
                {
                    if (CTMain.GameState == GameState.Preview || CTMain.GameState == GameState.Ingame)
                    {
                        // Pausing is blocked while the level is ending, the elevator has departed,
                        // a transition runs, or the everything-died or special-complete messages
                        // show.
                        if (!CTIngame.EndLevelCheck &&
                            !CTIngame.LevelCurrent.Ruleset.Tracker_ElevatorDeparted && !CTMain.bTransitioning &&
                            !CTMain.CTIngame.msgEverythingDied.Visible && !CTMain.CTIngame.msgSpecialComplete.Visible)
                        {
                            InputManager.StoreInputStates();
                            // If neither the pause box nor the reset message is up, the pause box
                            // opens and the boss voice pauses; otherwise the box closes, unless
                            // the platform guide overlay is visible.
                            if (!CTMain.CTIngame.mboxPause.Visible && !CTMain.CTIngame.msgResetLevel.Visible)
                            {
                                CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
                                CurrentMessageBox = CTMain.CTIngame.mboxPause;
                                CTMain.CTIngame.mboxPause.Visible = true;
                                if (CTIngame.LevelCurrent != null && CTIngame.LevelCurrent.BossLevel
                                    && BossBot.ActiveBot != null && BossBot.ActiveBot.vocThreat != null)
                                {
                                    BossBot.ActiveBot.vocThreat.Pause();
                                }
                            }
                            else
                            {
                                if (!GuideLink.GuideIsVisible)
                                {
                                    CTMain.Audio.PlaySound(AudioManager.sndMenuClick);
                                    CurrentMessageBox = null;
                                    CTMain.CTIngame.mboxPause.Visible = false;
                                }
                            }
                            break;

                        }
                    }
                }
            }
        }

        // Reset bar growth. Example: ResetWidth 300 and ResetTimer 0.5 give width 150; at one
        // second the width reaches 300 and is held there.
        if (CTMain.CTIngame != null &&
            CTMain.CTIngame.msgResetLevel != null &&
            CTMain.CTIngame.msgResetLevel.Visible)
        {
            ResetTimer += UnityEngine.Time.deltaTime * CTMain.GT;
            rectReset.width = (int)(ResetWidth * (ResetTimer / 1f));

            if (rectReset.width >= ResetWidth)
            {
                rectReset.width = ResetWidth;
            }
            if (rectReset.width >= ResetWidth)
            {
                // A full bar finishes the reset only when the level is ready to retrieve or in
                // Preview; otherwise the bar stays full and the timer keeps growing until loading
                // is ready.
                if (StorageHandler.ReadyToRetrieveLevel || CTMain.GameState == GameState.Preview)
                {
                    print("Turned off at " + UnityEngine.Time.time);
                    rectReset.width = 0f;
                    CurrentMessageBox = null;
                    CTMain.CTIngame.msgResetLevel.Visible = false;
                    CTMain.CTIngame.mboxPause.Visible = false;
                    ResetTimer = 0f;
                    // Clears the aiming-tools penalty for the new attempt and checks reset-based
                    // achievements.
                    CTMain.CTIngame.UsedAimingTools = false;
                    AchievementManager.CheckResetAchievements();
                    if(CTIngame.LevelCurrent != null && CTIngame.LevelCurrent.BossLevel
                        && BossBot.ActiveBot != null && BossBot.ActiveBot.vocThreat != null)
                    {
                        BossBot.ActiveBot.vocThreat.Stop();
                    }
                    // Only restarts outside Preview and outside custom levels count; at exactly 10
                    // and 20 restarts SteamMgr is also told to show progress toward 30.
                    if (CTMain.GameState != GameState.Preview 
                        && CTMainMenu.menuLastActive != 2)
                    {
                        CTMain.PlayerInfo.LevelRestarts++;

                        if (SteamMgr.IsRunning)
                        {
                            SteamMgr.SetStat("achievestat03", CTMain.PlayerInfo.LevelRestarts, false);
                            if(CTMain.PlayerInfo.LevelRestarts == 10
                                || CTMain.PlayerInfo.LevelRestarts == 20)
                            {
                                SteamMgr.IndicateStat("achievement03", CTMain.PlayerInfo.LevelRestarts, 30);
                            }
                        }
                    }

                    // Player progress, including the restart count, is scheduled for saving on
                    // every finished reset.
                    StorageHandler.ScheduleSavePlayerProgress();

                    // Old level items are discarded before the new level is built.
                    CTIngame.texLight_Mask = null;
                    CTIngame.JunkExistingLevelItems();
                    // Preview rebuilds from a clone of the editor's level, level of the week from
                    // a clone of its stored level, and Ingame reloads according to the level's
                    // source.
                    if(CTMain.GameState == GameState.Preview)
                    {
                        CTIngame.LevelCurrent = new Level();
                        CTIngame.LevelCurrent = CTLevelEditor.LevelCurrent.Clone();
                        CTIngame.Activate();
                    }
                    else if(CTMainMenu.IsLevelOfTheWeek)
                    {
                        CTIngame.LevelCurrent = CTMainMenu.LevelOfTheWeek.Clone();
                        CTIngame.Activate();
                    }
                    else if (CTMain.GameState == GameState.Ingame)
                    {
                        string previousname = CTIngame.LevelCurrent.Name;
                        // Non-custom levels are fetched through RetrieveLevelSP into a new Level;
                        // custom ones are loaded by their previous name from the subscribed folder
                        // or the custom single-player folder.
                        if (CTMainMenu.menuLastActive != 2)
                        {
                            CTIngame.LevelCurrent = new Level();
                            StorageHandler.RetrieveLevelSP(ref CTIngame.LevelCurrent);
                        }
                        else
                        {
                            StorageHandler.ReadyToRetrieveLevel = false;
                            if (CTIngame.LevelCurrent.WorkshopItem)
                            {
                                CTIngame.LevelCurrent = Transition.Instance.LoadLevel(CTMain.Instance.ApplicationCustomPath + "/Subscribed/" , previousname, false);
                            }
                            else
                            {
                                CTIngame.LevelCurrent = Transition.Instance.LoadLevel(CTMain.Instance.ApplicationCustomPath + "/CustomSP/", previousname, false);
                            }
                            if (CTIngame.LevelCurrent == null)
                            {
                                print("WHAT THE HELL?");
                            }
                            else
                            {
                                print("NO WHAT THE HELL, LEVEL IS " + CTIngame.LevelCurrent.Name);
                            }
                        }
                        // A missing level or one with an empty Name sends the player to the main
                        // menu with every level menu switched off; otherwise the level is
                        // activated.
                        if (CTIngame.LevelCurrent == null ||
                            (CTIngame.LevelCurrent != null && CTIngame.LevelCurrent.Name == strEmpty))
                        {
                            CTMain.CTMainMenu.menuCustomLevels.Active = false;
                            CTMain.CTMainMenu.menuSpecialLevels.Active = false;
                            CTMain.CTMainMenu.SPTrialMenu.Active = false;
                            CTMain.CTMainMenu.SPCampaignMenu.Active = false;
                            CTMain.GameState = GameState.MainMenu;
                            CTMain.CTMainMenu.MainMenu.Active = true;
                        }
                        else
                        {
                            CTIngame.Activate();
                        }
                    }

                    CTIngame.texLight_Mask = null;
                }
            }
        }
#endregion

    }

    /// <summary>
    /// Draw runs in LateUpdate so it sees the state every Update has left for this frame.
    /// </summary>
    void LateUpdate()
    {
        Draw();
    }

    /// <summary>
    /// Shorter overload for achievements that do not set the first-time notice.
    /// </summary>
    public static void QueueAchievement(Texture2D texture, int achievementID)
    {
        QueueAchievement(texture, achievementID, false);
    }
    
    /// <summary>
    /// Without SteamMgr the texture is queued for the on-screen pop-up; with it, the platform
    /// achievement is set and the sound played at once, and nothing is queued.
    /// </summary>
    public static void QueueAchievement(Texture2D texture, int achievementID, bool unlockspecial)
    {
        if (unlockspecial)
        {
            CTMain.PlayerInfo.Notice_AchievemintFirstTime = true;
        }

        if(!SteamMgr.IsRunning)
        {
            AchievementQueue.Add(texture);
        }

        if(SteamMgr.IsRunning)
        {
            // The id becomes a two-digit, 1-based suffix: 2 gives achievement03, 8 gives
            // achievement09, 9 gives achievement10.
            string searchstring = "achievement" + (achievementID < 9 ? "0" + (achievementID + 1) : (achievementID + 1).ToString());
            CTMain.Audio.PlaySound(AudioManager.sndAchievemint);
            SteamMgr.SetAchievement(searchstring);
        }
    }

    /// <summary>
    /// AchieveScale is the pop-up's draw scale and timer is the current stage's clock in unscaled
    /// seconds.
    /// </summary>
    private static Texture2D texCurrentAchievement;
    float AchieveScale = 0f;
    float timer = 0f;
    /// <summary>
    /// Runs one step of the pop-up per Update. Timeline for one entry: about 0.25 s growing, 4 s
    /// held, 0.25 s shrinking, then removal so the next can start. Example: 0.1 s into stage 1,
    /// AchieveScale = 0.1 / 0.25 = 0.4.
    /// </summary>
    private void UpdateAchievementQueue()
    {
        // With an empty queue the current texture is cleared; stage stays where it is, which is 0
        // after a completed cycle.
        if (AchievementQueue.Count == 0)
        {
            texCurrentAchievement = null;
        }
        if (AchievementQueue.Count > 0)
        {
            if (stage == 0)
            {
                texCurrentAchievement = AchievementQueue[0];
                stage = 1;
            }
            else if (stage == 1)
            {
                timer += UnityEngine.Time.deltaTime;

                AchieveScale = timer / appearTime;
                // On reaching full size the pop-up sound plays and timer restarts for the hold.
                if (timer >= appearTime)
                {
                    timer = 0f;
                    AchieveScale = 1f;
                    stage = 2;
                    CTMain.Audio.PlaySound(AudioManager.sndAchievemint);
                }
            }
            else if (stage == 2)
            {
                timer += UnityEngine.Time.deltaTime;
                
                if (timer >= displayTime)
                {
                    // Timer is set to appearTime so the shrink counts down from full scale: 0.25
                    // down to 0 gives scale 1 down to 0.
                    timer = appearTime;
                    stage = 3;
                }
            }
            else if (stage == 3)
            {
                timer -= UnityEngine.Time.deltaTime;

                AchieveScale = timer / appearTime;
                if (timer <= 0f)
                {
                    timer = 0f;
                    AchieveScale = 0f;
                    texCurrentAchievement = null;
                    // Only the head is removed, and only after shrinking, so queued textures pop
                    // up one at a time in order.
                    AchievementQueue.RemoveAt(0);
                    stage = 0;
                }
            }
        }
    }

    /// <summary>
    /// Renders the HUD over several sprite batches: gameplay overlays (scores, timers, +1 notices)
    /// in an immediate batch, then the message box, messages, credits, reset bar and debug text,
    /// then short batches for saving/loading, the web notice and the achievement pop-up. It also
    /// positions the command buttons and counts down message display timers, so it changes state as
    /// well as drawing.
    /// </summary>
    public void Draw()
    {
        if (CTMain.bTransitioning || CTIngame.EndLevelCheck)
        {
            CTMain.BeginSpriteBatch(SpriteSortMode.Immediate);
        }
        else
        {
            CTMain.BeginSpriteBatch(SpriteSortMode.Immediate);
        }

        // On PC the visible box's prompt type decides which buttons show and where, relative to
        // DrawRectFront with a 32-pixel margin; most branches run only while their key button is
        // still hidden, so the layout is set once per showing.
        if (currentMessageBox != null
            && currentMessageBox.Visible
            && CTMain.IsOnPC)
        {
            if(!CloseButton.Visible)
            {
                CloseButton.Visible = true;
                CloseButton.Position.x = currentMessageBox.DrawRectFront.xMax - 40f;
                CloseButton.Position.y = currentMessageBox.DrawRectFront.y + 8f;
            }

            if (currentMessageBox.Prompt == MessageBoxPrompt.Okay &&
                !OkayButton.Visible)
            {
                OkayButton.Visible = true;
                OkayButton.Position.x = currentMessageBox.DrawRectFront.center.x - OkayButton.Width / 2;
                OkayButton.Position.y = currentMessageBox.DrawRectFront.yMax - 32f - OkayButton.Height;
            }

            // BuyAndCancel has no visibility guard and is repositioned every frame, with
            // QuitButton serving as its cancel button.
            if (currentMessageBox.Prompt == MessageBoxPrompt.BuyAndCancel)
            {
                BuyButton.Visible = QuitButton.Visible = true;
                BuyButton.Position.x = currentMessageBox.DrawRectFront.x + 32f;
                BuyButton.Position.y = QuitButton.Position.y = currentMessageBox.DrawRectFront.yMax - BuyButton.Height - 32f;
                QuitButton.Position.x = currentMessageBox.DrawRectFront.xMax - QuitButton.Width - 32f;
            }

            // Okay on the left and Cancel on the right, both 32 pixels in from the sides and the
            // bottom.
            if (currentMessageBox.Prompt == MessageBoxPrompt.OkayAndCancel &&
                !OkayButton.Visible)
            {
                OkayButton.Visible = CancelButton.Visible = true;
                OkayButton.Position.x = currentMessageBox.DrawRectFront.x + 32f;
                OkayButton.Position.y = CancelButton.Position.y = currentMessageBox.DrawRectFront.yMax - OkayButton.Height - 32f;
                CancelButton.Position.x = currentMessageBox.DrawRectFront.xMax - CancelButton.Width - 32f;
            }

            if (currentMessageBox.Prompt == MessageBoxPrompt.OkayAndQuit &&
                !OkayButton.Visible)
            {
                OkayButton.Visible = 
                    TutorialButton.Visible = 
                    QuitSaveButton.Visible =
                    true;
                OkayButton.Position.x = currentMessageBox.DrawRectFront.x + 32f;
                OkayButton.Position.y = QuitSaveButton.Position.y = TutorialButton.Position.y = currentMessageBox.DrawRectFront.yMax - OkayButton.Height - 32f;
                QuitSaveButton.Position.x = currentMessageBox.DrawRectFront.xMax - QuitSaveButton.Width - 32f;
                // Tutorial's x is halfway between the left edges of Okay and Save and Quit.
                // Example: Okay at 132 and Save and Quit at 500 give 500 - (500 - 132) / 2 = 316.
                TutorialButton.Position.x = QuitSaveButton.Position.x - (QuitSaveButton.Position.x - OkayButton.Position.x) / 2;
            }

            if (currentMessageBox.Prompt == MessageBoxPrompt.OkayAndDelete &&
                !OkayButton.Visible)
            {
                OkayButton.Visible = DeleteButton.Visible = true;
                OkayButton.Position.x = currentMessageBox.DrawRectFront.x + 32f;
                OkayButton.Position.y = DeleteButton.Position.y = currentMessageBox.DrawRectFront.yMax - OkayButton.Height - 32f;
                DeleteButton.Position.x = currentMessageBox.DrawRectFront.xMax - DeleteButton.Width - 32f;
            }

            if (currentMessageBox.Prompt == MessageBoxPrompt.Paused &&
                !RestartButton.Visible)
            {
                RestartButton.Visible =
                    ControlsButton.Visible =
                QuitButton.Visible = true;
                RestartButton.Position.x = currentMessageBox.DrawRectFront.x + 32f;
                RestartButton.Position.y = QuitButton.Position.y = ControlsButton.Position.y = currentMessageBox.DrawRectFront.yMax - RestartButton.Height - 32f;
                QuitButton.Position.x = currentMessageBox.DrawRectFront.xMax - QuitButton.Width - 32f;
                // Controls is centred on TITLESAFEAREA rather than on the box.
                ControlsButton.Position.x = CTMain.TITLESAFEAREA.center.x - ControlsButton.Width / 2;
            }

            // Prev shows on every page but the first and Next on every page but the last; both are
            // repositioned every frame.
            if (currentMessageBox.Prompt == MessageBoxPrompt.Instructions)
            {
                if (currentMessageBox.TexCurrentImage != 0)
                    PrevButton.Visible = true;
                else
                    PrevButton.Visible = false;

                if (currentMessageBox.TexCurrentImage < currentMessageBox.TexInstructionsHeader.Length - 1)
                    NextButton.Visible = true;
                else
                    NextButton.Visible = false;

                PrevButton.Position.x = currentMessageBox.DrawRectFront.x + 32f;
                PrevButton.Position.y = NextButton.Position.y = currentMessageBox.DrawRectFront.yMax - PrevButton.Height - 32f;
                NextButton.Position.x = currentMessageBox.DrawRectFront.xMax - NextButton.Width - 32f;
            }
        }
        else
        {
            // Without a visible box on PC, every command button except Next and Prev is hidden;
            // Update hides those two whenever no box is current.
            CloseButton.Visible =
                    TutorialButton.Visible =
                    ControlsButton.Visible =
                    BuyButton.Visible =
                    CancelButton.Visible =
                    QuitSaveButton.Visible =
                    QuitButton.Visible =
                    RestartButton.Visible =
                    DeleteButton.Visible =
                    OkayButton.Visible =
                    false;
        }

        // While the controls chart is up, these four buttons are hidden, and Update ignores
        // Restart and Quit clicks then as well.
        if (ShowControls)
        {
            CloseButton.Visible =
                RestartButton.Visible =
                QuitButton.Visible =
                ControlsButton.Visible =
                false;
        }

        // Non-special single-player levels show the critters-saved count beside the single-player
        // icon, faded by sp_IconFade on a 0–255 scale.
        if (CTIngame.LevelCurrent != null 
            && CTIngame.LevelCurrent.RulesetType == RulesetType.Singleplayer
            && !CTIngame.LevelCurrent.SpecialLevel)
        {
            if (CTMain.GameState == GameState.Preview || CTMain.GameState == GameState.Ingame)
            {
                // cWhiteA0 + cOnlyAlpha × f keeps full white and sets alpha to f. Example:
                // sp_IconFade 128 gives alpha 128/255, about 0.5.
                CTMain.SpriteBatch.Draw(texIconSP, vecUpperLeft + vecMPIcon1, cWhiteA0 + (cOnlyAlpha * (Ruleset.sp_IconFade / 255f)));
                // Outline first and fill after, so the fill sits on top of the eight offset
                // copies.
                DrawOutline(CTMain.Font36, CTIngame.LevelCurrent.Ruleset.Tracker_strCrittersSaved, vecSPScore, cBlackA0 + (cOnlyAlpha * (Ruleset.sp_IconFade / 255f)), 1f);
                CTMain.SpriteBatch.DrawString(CTMain.Font36, CTIngame.LevelCurrent.Ruleset.Tracker_strCrittersSaved, vecSPScore, cWhiteA0 + (cOnlyAlpha * (Ruleset.sp_IconFade / 255f)));

                // Once aiming tools were used, the penalty text is drawn in maroon at an offset
                // from the score.
                if (CTMain.CTIngame.UsedAimingTools)
                {
                    DrawOutline(CTMain.Font36, CTIngame.LevelCurrent.Ruleset.Tracker_strToolUsePenalty, vecSPScore + CTIngame.LevelCurrent.Ruleset.vecToolUsePenalty, cBlackA0 + (cOnlyAlpha * (Ruleset.sp_IconFade / 255f)), 1f);
                    CTMain.SpriteBatch.DrawString(CTMain.Font36, CTIngame.LevelCurrent.Ruleset.Tracker_strToolUsePenalty, vecSPScore + CTIngame.LevelCurrent.Ruleset.vecToolUsePenalty, cMaroonA0 + (cOnlyAlpha * (Ruleset.sp_IconFade / 255f)));
                }
            }
        }

        if (CTIngame.LevelCurrent != null && CTIngame.LevelCurrent.RulesetType == RulesetType.Multiplayer)
        {
            if (CTMain.GameState == GameState.Preview || CTMain.GameState == GameState.Ingame)
            {
                // Multiplayer multiplies cWhite and cBlack by the fade, which scales the colour
                // channels too, so faded white icons and scores also grow darker.
                CTMain.SpriteBatch.Draw(texIconP1mp, vecUpperLeft + vecMPIcon1, cWhite * (Ruleset.mp_P1IconFade / 255f));
                CTMain.SpriteBatch.Draw(texIconP2, vecUpperRight + vecMPIcon2, cWhite * (Ruleset.mp_P2IconFade / 255f));

                DrawOutline(CTMain.Font36, CTIngame.LevelCurrent.Ruleset.Tracker_strP1Saves, vecMPScore1, cBlack * (Ruleset.mp_P1IconFade / 255f), 1f);
                CTMain.SpriteBatch.DrawString(CTMain.Font36, CTIngame.LevelCurrent.Ruleset.Tracker_strP1Saves, vecMPScore1, cWhite * (Ruleset.mp_P1IconFade / 255f));
                DrawOutline(CTMain.Font36, CTIngame.LevelCurrent.Ruleset.Tracker_strP2Saves, vecMPScore2, cBlack * (Ruleset.mp_P2IconFade / 255f), 1f);
                CTMain.SpriteBatch.DrawString(CTMain.Font36, CTIngame.LevelCurrent.Ruleset.Tracker_strP2Saves, vecMPScore2, cWhite * (Ruleset.mp_P2IconFade / 255f));

                // With mp_TimerNotScore the total time is also drawn in Font48 at the ruleset's
                // timer position.
                if (CTIngame.LevelCurrent.Ruleset.mp_TimerNotScore)
                {
                    DrawOutline(CTMain.Font48, CTIngame.LevelCurrent.Ruleset.mp_strTotalTime, CTIngame.LevelCurrent.Ruleset.mp_TimerPosition, cBlack, 1f);
                    CTMain.SpriteBatch.DrawString(CTMain.Font48, CTIngame.LevelCurrent.Ruleset.mp_strTotalTime, CTIngame.LevelCurrent.Ruleset.mp_TimerPosition, cWhite);
                }
            }
        }

        // Special levels draw an optional score, a long timer (minutes:seconds) and a short timer
        // (seconds:tenths) at ruleset positions; both timers share Special_vecTimer.
        if (CTIngame.LevelCurrent != null && CTIngame.LevelCurrent.SpecialLevel)
        {
            if (CTIngame.LevelCurrent.Ruleset.Special_ScoreEnable)
            {
                DrawOutline(CTMain.Font48, CTIngame.LevelCurrent.Ruleset.Special_strScore, CTIngame.LevelCurrent.Ruleset.Special_vecScore, cBlack, 1f);
                CTMain.SpriteBatch.DrawString(CTMain.Font48, CTIngame.LevelCurrent.Ruleset.Special_strScore, CTIngame.LevelCurrent.Ruleset.Special_vecScore, cWhite);
            }
            if (CTIngame.LevelCurrent.Ruleset.Special_TimerLongEnabled)
            {
                DrawOutline(CTMain.Font48, CTIngame.LevelCurrent.Ruleset.Special_strMinutes + CTIngame.LevelCurrent.Ruleset.mp_strColon + CTIngame.LevelCurrent.Ruleset.Special_strSeconds, CTIngame.LevelCurrent.Ruleset.Special_vecTimer, cBlack, 1f);
                CTMain.SpriteBatch.DrawString(CTMain.Font48, CTIngame.LevelCurrent.Ruleset.Special_strMinutes + CTIngame.LevelCurrent.Ruleset.mp_strColon + CTIngame.LevelCurrent.Ruleset.Special_strSeconds, CTIngame.LevelCurrent.Ruleset.Special_vecTimer, cWhite);
            }
            if (CTMain.CTIngame != null && CTIngame.LevelCurrent.Ruleset.Special_TimerShortEnabled)
            {
                DrawOutline(CTMain.Font48, CTIngame.LevelCurrent.Ruleset.Special_strSeconds + CTIngame.LevelCurrent.Ruleset.mp_strColon + CTIngame.LevelCurrent.Ruleset.Special_strTenths, CTIngame.LevelCurrent.Ruleset.Special_vecTimer, cBlack, 1f);
                CTMain.SpriteBatch.DrawString(CTMain.Font48, CTIngame.LevelCurrent.Ruleset.Special_strSeconds + CTIngame.LevelCurrent.Ruleset.mp_strColon + CTIngame.LevelCurrent.Ruleset.Special_strTenths, CTIngame.LevelCurrent.Ruleset.Special_vecTimer, cWhite);
            }
        }

        if(CTMain.GameState == GameState.Ingame || CTMain.GameState == GameState.Preview)
        {
            // +1 notices are skipped while a box is open, matching Update freezing their motion.
            if (!MessageBoxOpen)
            {
                foreach (PlusOneNotice plus in PlusOneList)
                {
                    // Alpha is kept on a 0–255 scale, so it is divided by 255 here; outline offset
                    // 2 gives a thicker border than the usual 1.
                    DrawOutline(CTMain.Font48b, strPlusOne, plus.Position, cBlack * (plus.AlphaFloat / 255f), 2f);
                    CTMain.SpriteBatch.DrawString(CTMain.Font48b, strPlusOne, plus.Position, cWhite * (plus.AlphaFloat / 255f));
                }
            }
        }
        

        // Ends the first batch; the second one uses Deferred sorting during transitions and the
        // default mode otherwise.
        CTMain.SpriteBatch.End();

        if (CTMain.bTransitioning)
        {
            CTMain.BeginSpriteBatch(SpriteSortMode.Deferred);
        }
        else
        {
            CTMain.BeginSpriteBatch();
        }
        // The box is drawn only while visible and the controls chart is off: a dark veil for
        // instructions, the half-alpha shadow, the background, then the eight border pieces.
        if (currentMessageBox != null
            && currentMessageBox.Visible
            && !ShowControls)
        {
            if (currentMessageBox.Prompt == MessageBoxPrompt.Instructions)
            {
                CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite, CTMain.SCREENAREA, cObscure);
            }
            CTMain.SpriteBatch.Draw(texMboxBackShadow, currentMessageBox.DrawRectBack, cTranslucent);
            CTMain.SpriteBatch.Draw(texMboxBackground, currentMessageBox.DrawRectFront, cWhite);

            // Corners are 24-pixel squares reaching 16 pixels outside and 8 inside the box.
            // Example: a box at (100, 100) sized 400 × 200 puts corner 0 at (84, 84) and corner 2
            // at (492, 84).
            rectBorderPlacement[0] = new Rect(
                currentMessageBox.DrawRectFront.x - 16,
                currentMessageBox.DrawRectFront.y - 16,
                24,
                24);
            rectBorderPlacement[2] = new Rect(
                currentMessageBox.DrawRectFront.xMax - 8,
                currentMessageBox.DrawRectFront.y - 16,
                24,
                24);
            // The top edge runs from 8 pixels inside corner 0 to corner 2's left edge: with the
            // example, x = 100 and width = 492 + 16 - 108 - 8 = 392.
            rectBorderPlacement[1] = new Rect(
                rectBorderPlacement[0].xMax - 8,
                rectBorderPlacement[0].y,
                rectBorderPlacement[2].x + 16 - rectBorderPlacement[0].xMax - 8,
                24);
            rectBorderPlacement[4] = new Rect(
                currentMessageBox.DrawRectFront.xMax - 8,
                currentMessageBox.DrawRectFront.yMax - 8,
                24,
                24);
            rectBorderPlacement[6] = new Rect(
                currentMessageBox.DrawRectFront.x - 16,
                currentMessageBox.DrawRectFront.yMax - 8,
                24,
                24);
            rectBorderPlacement[5] = new Rect(
                rectBorderPlacement[6].xMax - 8,
                rectBorderPlacement[6].y,
                rectBorderPlacement[4].x + 16 - rectBorderPlacement[6].xMax - 8,
                24);
            // Side pieces run from 8 pixels inside the top corner down to the bottom corner: with
            // the example, y = 100 and height = 292 + 8 - 108 + 8 = 200.
            rectBorderPlacement[3] = new Rect(
                rectBorderPlacement[2].x,
                rectBorderPlacement[2].yMax - 8,
                24,
                rectBorderPlacement[5].y + 8 - rectBorderPlacement[2].yMax + 8);
            rectBorderPlacement[7] = new Rect(
                rectBorderPlacement[0].x,
                rectBorderPlacement[0].yMax - 8,
                24,
                rectBorderPlacement[6].y + 8 - rectBorderPlacement[0].yMax + 8);

            for (int i = 0; i < rectBorderPlacement.Length; i++)
            {
                CTMain.SpriteBatch.Draw(texMboxBackgroundBorder, rectBorderPlacement[i], rectBorder[i], cWhite);
            }

            // A box with instruction pages draws the current page image at its top-left corner.
            if (currentMessageBox.TexInstructionsHeader != null &&
                currentMessageBox.TexInstructionsHeader.Length > 0)
            {
                tempVec.x = currentMessageBox.DrawRectFront.x;
                tempVec.y = currentMessageBox.DrawRectFront.y;
                CTMain.SpriteBatch.Draw(currentMessageBox.TexInstructionsHeader[currentMessageBox.TexCurrentImage], tempVec, cWhite);
            }
            
            // Makes each message and input of the box visible before the text pass below.
            if (currentMessageBox.MultipleMessages)
            {
                for (int i = 0; i < currentMessageBox.Messages.Length; i++)
                {
                    if (!currentMessageBox.Messages[i].Visible)
                    {
                        currentMessageBox.Messages[i].Visible = true;
                    }
                }
            }
            else
            {
                if (!currentMessageBox.Message.Visible)
                {
                    currentMessageBox.Message.Visible = true;
                }
            }

            for (int i = 0; i < currentMessageBox.Input.Length; i++)
            {
                if (!currentMessageBox.Input[i].Visible)
                {
                    currentMessageBox.Input[i].Visible = true;
                }
            }
        }
        
        // Text is drawn in any state other than Ingame and Preview, and in those two only while no
        // transition or level end is running.
        if(CTMain.GameState != GameState.Ingame && CTMain.GameState != GameState.Preview
            || (!CTMain.bTransitioning && !CTIngame.EndLevelCheck))
        {
            if (currentMessageBox == null ||
                (currentMessageBox != null 
                && !currentMessageBox.Visible))
            {
                // Plain HUD messages draw only with no visible box, no menu transition and no
                // controls chart.
                if (!CTMain.MenuTransitioning && !ShowControls)
                {
                    foreach (Message msg in MessageList)
                    {
                        // ResetVisibility hides a message once and clears the flag, so the message
                        // must be shown again before it draws.
                        if (msg.ResetVisibility)
                        {
                            msg.ResetVisibility = false;
                            msg.Visible = false;
                        }

                        if (msg.Visible)
                        {
                            // Button glyphs are added the first time a message is drawn visible,
                            // and ButtonsAdded keeps that to once.
                            if (!msg.ButtonsAdded)
                            {
                                msg.AddButtons();
                                msg.ButtonsAdded = true;
                            }

                            // A clickable message under the mouse gets the blurred full-screen
                            // highlight, but only if it is the message DrawBlur last rendered.
                            if (msg.IsClickable)
                            {
                                if (currentMessageBox == null
                                    || (currentMessageBox != null
                                    && !currentMessageBox.Visible))
                                {
                                    if (msg.ClickZone.Contains2(CTMain.MousePoint))
                                    {
                                        if (msg == msgOldBlur)
                                        {
                                            CTMain.SpriteBatch.DrawFullScreenQuad(rtMsgBlur, cWhite, 0f);
                                        }
                                    }
                                }
                            }

                            // Drop shadow 2 pixels down and right when outlines are not in use:
                            // solid black in gameplay or while editing a level, ColorDropShadow
                            // elsewhere.
                            if (MessageDropShadowsEnabled
                                && !msg.OutlineEnabled && !CTMainMenu.DrawOutlines)
                            {
                                CTMain.SpriteBatch.DrawString(msg.Font, msg.Text, msg.Position + vec2, 
                                    CTMain.GameState == GameState.Ingame || CTMain.GameState == GameState.Preview
                                    || (CTMain.GameState == GameState.LevelEditor &&
                                    CTLevelEditor.LevelEditorStatus == LevelEditorStatus.Editing)
                                        ? cBlack : ColorDropShadow);
                            }
                            // Outline path: an OutlineOffset of 0 on a message without its own
                            // outline means not yet derived, so its colour and size are worked out
                            // once from its colour and font.
                            if (msg.OutlineEnabled
                                || (MessageDropShadowsEnabled && CTMainMenu.DrawOutlines))
                            {
                                if (!msg.OutlineEnabled && msg.OutlineOffset == 0f)
                                {
                                    msg.OutlineColor = DetermineOutlineColor(msg);
                                    msg.OutlineOffset = DetermineOutlineSize(msg);
                                }
                                DrawOutline(msg);
                            }
                            // The fill is drawn after the shadow or outline so it sits on top, and
                            // glyph textures follow.
                            CTMain.SpriteBatch.DrawString(msg.Font, msg.Text, msg.Position, msg.Color);

                            foreach (ButtonMsgInfo msginfo in msg.ButtonList)
                            {
                                CTMain.SpriteBatch.Draw(msginfo.Texture, msginfo.Position, cWhite);
                            }
                        }
                    }
                }
            }
            else if (currentMessageBox != null
                && currentMessageBox.Visible && !ShowControls)
            {
                // Inside a box, messages get only the black drop shadow, never an outline.
                if (currentMessageBox.MultipleMessages)
                {
                    for (int i = 0; i < currentMessageBox.Messages.Length; i++)
                    {
                        if (MessageDropShadowsEnabled)
                        {
                            CTMain.SpriteBatch.DrawString(currentMessageBox.Messages[i].Font,
                                currentMessageBox.Messages[i].Text,
                                currentMessageBox.Messages[i].Position + vec2, cBlack);
                        }
                        CTMain.SpriteBatch.DrawString(currentMessageBox.Messages[i].Font,
                                currentMessageBox.Messages[i].Text,
                                currentMessageBox.Messages[i].Position, currentMessageBox.Messages[i].Color);

                        foreach (ButtonMsgInfo msginfo in currentMessageBox.Messages[i].ButtonList)
                        {
                            CTMain.SpriteBatch.Draw(msginfo.Texture, msginfo.Position, cWhite);
                        }
                    }
                }
                else
                {
                    if (MessageDropShadowsEnabled)
                    {
                        CTMain.SpriteBatch.DrawString(currentMessageBox.Message.Font, currentMessageBox.Message.Text,
                            currentMessageBox.Message.Position + vec2, cBlack);
                    }

                    CTMain.SpriteBatch.DrawString(currentMessageBox.Message.Font, currentMessageBox.Message.Text,
                        currentMessageBox.Message.Position, currentMessageBox.Message.Color);

                    foreach (ButtonMsgInfo msginfo in currentMessageBox.Message.ButtonList)
                    {
                        CTMain.SpriteBatch.Draw(msginfo.Texture, msginfo.Position, cWhite);
                    }
                }

                // Input prompts are drawn as text only off PC; on PC the command buttons stand in
                // for them.
                if (!CTMain.IsOnPC)
                {
                    for (int i = 0; i < currentMessageBox.Input.Length; i++)
                    {
                        CTMain.SpriteBatch.DrawString(currentMessageBox.Input[i].Font, currentMessageBox.Input[i].Text,
                        currentMessageBox.Input[i].Position + vec2, cBlack);
                        CTMain.SpriteBatch.DrawString(currentMessageBox.Input[i].Font, currentMessageBox.Input[i].Text,
                            currentMessageBox.Input[i].Position, currentMessageBox.Input[i].Color);

                        if (!currentMessageBox.Input[i].ButtonsAdded)
                        {
                            currentMessageBox.Input[i].AddButtons();
                            currentMessageBox.Input[i].ButtonsAdded = true;
                        }

                        foreach (ButtonMsgInfo msginfo in currentMessageBox.Input[i].ButtonList)
                        {
                            CTMain.SpriteBatch.Draw(msginfo.Texture, msginfo.Position, cWhite);
                        }
                    }
                }
            }

            // Dark veil over the whole screen, then the controls chart drawn at vecCenterScreen
            // with a per-platform origin.
            if (ShowControls)
            {
                CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite, CTMain.SCREENAREA, cObscure);
                CTMain.SpriteBatch.Draw(texControls, CTIngame.vecCenterScreen, null, cWhite, 0f,
                    CTMain.IsOnPC? 
                    new Vector2(384f, 384f)
                    : new Vector2(512f, 256f),
                    1f, SpriteEffects.None, 0f);
            }

            // Draw is called on all twelve buttons while a box is visible, whatever their Visible
            // flags.
            if (currentMessageBox != null
                && currentMessageBox.Visible && CloseButton != null)
            {
                CloseButton.Draw();
                OkayButton.Draw();
                CancelButton.Draw();
                DeleteButton.Draw();
                RestartButton.Draw();
                QuitButton.Draw();
                ControlsButton.Draw();
                NextButton.Draw();
                PrevButton.Draw();
                QuitSaveButton.Draw();
                TutorialButton.Draw();
                BuyButton.Draw();
            }
        }

        // Timed messages lose game-scaled time only while visible, and are hidden once it reaches
        // 0 or less.
        foreach (Message msg in MessageList)
        {
            if (msg.Visible && msg.TimerActive)
            {
                msg.DisplayTime -= UnityEngine.Time.deltaTime * CTMain.GT;
                if (msg.DisplayTime <= 0f)
                {
                    msg.Visible = false;
                }
            }
        }

        if (CTMain.GameState == GameState.Credits)
        {
            for (int i = 0; i < CreditsText.CreditsList.Count; i++)
            {
                // Row i is drawn at CreditsPos plus its own Position plus 28 × (i + PosMod)
                // downward.
                CTMain.SpriteBatch.DrawString(CTMain.Font24, 
                    CreditsText.CreditsList[i].Text,
                    CreditsPos + CreditsText.CreditsList[i].Position + (CreditsOffset * (i + CreditsText.CreditsList[i].PosMod)),
                    cWhite);
            }
        }

        // The reset bar is drawn as maroon-tinted texWhite over rectReset.
        if (CTMain.CTIngame != null &&
            CTMain.CTIngame.msgResetLevel != null &&
            CTMain.CTIngame.msgResetLevel.Visible)
        {
            CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite, rectReset, cMaroon);
        }

        if (MessageList.Count > 0)
        {
            for(int i = MessageList.Count - 1; i >= 0; i--)
            {
                if (MessageList[i].Visible && MessageList[i].TimerActive && MessageList[i].DisplayTime <= 0)
                {
                    MessageList[i] = null;
                    MessageList.RemoveAt(i);
                }
            }
        }

        if (ShowFPS)
        {
            ShowFPSframes++;
            ShowFPStimer += UnityEngine.Time.deltaTime * CTMain.GT;

            // Once per second the displayed text is refreshed from ParticleManager's stopwatch
            // milliseconds and active particle count; in between, the same strings are redrawn.
            if (ShowFPStimer > 1f)
            {
                ShowFPSframesDisplay = ShowFPSframes;
                ShowFPSframes = 0;
                ShowFPStimer = 0;
                ShowFPSFramesString = ParticleManager.Watch.ElapsedMilliseconds.ToString();
                strParticlesActive = ParticleManager.TotalParticlesActive.ToString();
            }
            CTMain.SpriteBatch.DrawString(CTMain.Font36, strFPS + ShowFPSFramesString + strParticlesMsg + strParticlesActive, CTIngame.vec64, cWhite);
        }

        // Debug text lasts one frame: it is printed and then emptied.
        if (strDebugText != strEmpty)
        {
            CTMain.SpriteBatch.DrawString(CTMain.Font18, strDebugText, Vector2.zero, cWhite);
            strDebugText = strEmpty;
        }
        // The grain overlay is drawn after all HUD text in this batch, so it covers that text too.
        CTMain.DrawGrainOverlay();

        if (ShowTitleSafeArea)
        {
            CTMain.SpriteBatch.Draw(CTMain.texTitleSafeArea, CTMain.TITLESAFEAREA, cTranslucent);
        }

        // The mouse collider is drawn once per object, so it appears only when the level has at
        // least one object.
        if (ShowBoundingBoxes && CTIngame.LevelCurrent != null)
        {
            foreach (LevelObject obj in CTIngame.LevelCurrent.ListAllObjects)
            {
                CTMain.SpriteBatch.Draw(CTMain.texTitleSafeArea, obj.BoundingRect, cPink);
                CTMain.SpriteBatch.Draw(CTMain.texTitleSafeArea, CTIngame.MouseMovementTargetCollider, cBlack);
            }
        }
        CTMain.SpriteBatch.End();

        // Save and load indicators outside the web player: each timer is held at 0.5 while its
        // operation runs and counts down 0.5 real seconds after it ends, so even a brief save
        // shows for half a second.
        if (!CTMain.isWebPlayer)
        {
            if (StorageHandler.SaveInProcess)
            {
                StorageHandler.SaveMsgTimer = 0.5f;
            }
            if (StorageHandler.LoadInProcess)
            {
                StorageHandler.LoadMsgTimer = 0.5f;
            }
            if (!StorageHandler.SaveInProcess && StorageHandler.SaveMsgTimer > 0)
            {
                StorageHandler.SaveMsgTimer -= UnityEngine.Time.deltaTime;
                if (StorageHandler.SaveMsgTimer < 0)
                {
                    StorageHandler.SaveMsgTimer = 0;
                }
            }
            if (!StorageHandler.LoadInProcess && StorageHandler.LoadMsgTimer > 0)
            {
                StorageHandler.LoadMsgTimer -= UnityEngine.Time.deltaTime;
                if (StorageHandler.LoadMsgTimer < 0)
                {
                    StorageHandler.LoadMsgTimer = 0;
                }
            }

            if (StorageHandler.SaveMsgTimer > 0)
            {
                CTMain.BeginSpriteBatch();
                DrawOutline(msgSaving.Font, msgSaving.Text, msgSaving.Position, cWhite, 1f);
                CTMain.SpriteBatch.DrawString(msgSaving.Font, msgSaving.Text, msgSaving.Position, msgSaving.Color);
                CTMain.SpriteBatch.End();
            }

            // The loading message stays hidden while the saving message is up or the reset bar
            // shows.
            if (StorageHandler.LoadMsgTimer > 0
                && StorageHandler.SaveMsgTimer == 0
                && !CTMain.CTIngame.msgResetLevel.Visible)
            {
                CTMain.BeginSpriteBatch();
                DrawOutline(msgLoading.Font, msgLoading.Text, msgLoading.Position, cWhite, 1f);
                CTMain.SpriteBatch.DrawString(msgLoading.Font, msgLoading.Text, msgLoading.Position, msgLoading.Color);
                CTMain.SpriteBatch.End();
            }
        }

        // The web player always shows a fixed notice at (32, 32) that its progress is not saved.
        if (CTMain.isWebPlayer)
        {
            CTMain.BeginSpriteBatch();
            DrawOutline(CTMain.Font18, "Web demo does not save achievements, options, or custom levels.", new Vector2(32, 32), cBlack, 1f);
            CTMain.SpriteBatch.DrawString(CTMain.Font18, "Web demo does not save achievements, options, or custom levels.", new Vector2(32, 32), cWhite);
            CTMain.SpriteBatch.End();
        }

        // The head of AchievementQueue is drawn at vecDisplayPos around vecAchievementOrigin and
        // scaled by AchieveScale, so it grows and shrinks about that point.
        if (AchievementQueue.Count > 0)
        {
            if (AchievementQueue[0] != null)
            {
                CTMain.BeginSpriteBatch(SpriteSortMode.Deferred);
                CTMain.SpriteBatch.Draw(AchievementQueue[0], vecDisplayPos, null, cWhite, 0f, vecAchievementOrigin, AchieveScale, SpriteEffects.None, 0f);
                CTMain.SpriteBatch.End();
            }
        }

        // SelectionGlow is switched off at the end of each Draw; DrawBlur drives it through direct
        // calls.
        if(SelectionGlow.Instance)
        {
            SelectionGlow.Instance.enabled = false;
        }
    }

    /// <summary>
    /// Returns black for a message whose colour vector is nearer vecOne than vecZero by
    /// straight-line distance, and white otherwise.
    /// </summary>
    private Color DetermineOutlineColor(Message msg)
    {
        float colorDistanceFromWhite = Vector3.Distance(msg.Color.ToVector3(), vecOne);
        float colorDistanceFromBlack = Vector3.Distance(msg.Color.ToVector3(), vecZero);

        if (colorDistanceFromWhite < colorDistanceFromBlack)
        {
            return cBlack;
        }
        else
        {
            return cWhite;
        }
    }
    
    /// <summary>
    /// Fonts in the first half of CTMain.FontList get a 1-pixel outline and those in the second
    /// half 2 pixels. With 6 fonts, indexes 0–2 give 1 and 4–5 give 2; index 3, equal to Count / 2,
    /// matches neither branch and reaches the final return of 2, as does a font not in the list.
    /// </summary>
    private float DetermineOutlineSize(Message msg)
    {
        for (int i = 0; i < CTMain.FontList.Count; i++)
        {
            if (msg.Font == CTMain.FontList[i] &&
                i < CTMain.FontList.Count / 2)
            {
                return 1f;
            }
            else if (msg.Font == CTMain.FontList[i] &&
                i > CTMain.FontList.Count / 2)
            {
                return 2f;
            }
        }
        return 2f;
    }

    /// <summary>
    /// Draws the message's MouseOverBlur texture 32 pixels up and left of the text, if it has one.
    /// </summary>
    private void DrawHighlight(Message msg)
    {
        if (msg.MouseOverBlur != null)
        {
            CTMain.SpriteBatch.Draw(msg.MouseOverBlur, msg.Position - new UnityEngine.Vector2(32, 32), cWhite);
        }
    }

    private string strMult = "_Multiplier";
    /// <summary>
    /// Reference points for DetermineOutlineColor's distance test.
    /// </summary>
    Vector3 vecOne = new Vector3(255f, 255f, 255f);
    Vector3 vecZero = Vector3.zero;
    /// <summary>
    /// Full-screen render target holding the last blurred message, created at screen size on first
    /// use.
    /// </summary>
    private RenderTexture rtMsgBlur = null;
    /// <summary>
    /// The message last passed to DrawBlur; Draw shows rtMsgBlur only for this message.
    /// </summary>
    private Message msgOldBlur = null;
    Color testColor;
    float fTest = 0f;


    /// <summary>
    /// Builds a glow image of one message: draws it alone on text layer 10, renders the blur
    /// camera, runs the result through SelectionGlow into rtMsgBlur and records the message.
    /// Skipped without a Pro licence or on mobile.
    /// </summary>
    internal void DrawBlur(Message msg)
    {
        if (!Application.HasProLicense() || XNAGame.IsMobile)
        {
            return;
        }
        // Sprites are cleared before and after the render so only this message's text reaches the
        // blur camera.
        ClearSprites.Instance.ManuallyClear();
        DynamicTexter.Instance.SetTextLayer(10, DrawPersistence.Continuous);

        CTMain.SpriteBatch.Begin();

        if (msg.OutlineEnabled)
        {
            DrawOutline(msg);
        }
        CTMain.SpriteBatch.DrawString(msg.Font, msg.Text, msg.Position, msg.Color);

        CTMain.SpriteBatch.End();
        // The text layer is set back to 0 with one-shot persistence before rendering.
        DynamicTexter.Instance.SetTextLayer(0, DrawPersistence.Once);
        MainCamera.Instance.rtTextBlur.Camera.Render();
        ClearSprites.Instance.ManuallyClear();
        if (rtMsgBlur == null)
        {
            // Sized to the screen when first made; it keeps that size if the screen size changes
            // later.
            rtMsgBlur = new RenderTexture(Screen.width, Screen.height, 0);
            rtMsgBlur.Create();
        }
        SelectionGlow.Instance.RenderImage(MainCamera.Instance.rtTextBlur.Texture, ref rtMsgBlur);

        SelectionGlow.Instance.GlowColor = cWhite;
        // Glow settings: white colour, multiplier 6, and material pass 3 for the blit.
        SelectionGlow.Instance.GlowMaterial.SetFloat(strMult, 6f);
        Graphics.Blit(rtMsgBlur, SelectionGlow.Instance.GlowMaterial, 3);

        // Hands rtMsgBlur to SelectionGlow as its temporary texture.
        SelectionGlow.Instance.texTemporary = rtMsgBlur;
        msgOldBlur = msg;
    }

    /// <summary>
    /// Draws the text at every whole-pixel offset in a square of radius OutlineOffset except the
    /// centre: offset 1 gives 8 copies and offset 2 gives 24. The offset is truncated, so 1.5 acts
    /// as 1 and anything below 1 draws nothing.
    /// </summary>
    internal void DrawOutline(Message msg)
    {
        for (int x = -1 * (int)msg.OutlineOffset; x <= 1 * (int)msg.OutlineOffset; x++)
        {
            for (int y = -1 * (int)msg.OutlineOffset; y <= 1 * (int)msg.OutlineOffset; y++)
            {
                if (y != 0 || x != 0)
                {
                    // x and y swap roles between loop and position, which changes nothing because
                    // the square is symmetric.
                    tempVec.x = msg.Position.x + y;
                    tempVec.y = msg.Position.y + x;
                    CTMain.SpriteBatch.DrawString(msg.Font, msg.Text, tempVec, msg.OutlineColor);
                }
            }
        }
    }

    /// <summary>
    /// Same square pattern for any font, text and colour; callers draw the fill afterwards so it
    /// sits on top.
    /// </summary>
    public void DrawOutline(SpriteFont font, string str, Vector2 position, Color color, float offset = 1f)
    {
        for (int x = -1 * (int)offset; x <= 1 * (int)offset; x++)
        {
            for (int y = -1 * (int)offset; y <= 1 * (int)offset; y++)
            {
                if (y != 0 || x != 0)
                {
                    tempVec.x = position.x + y;
                    tempVec.y = position.y + x;
                    CTMain.SpriteBatch.DrawString(font, str, tempVec, color);
                }
            }
        }
    }

    /// <summary>
    /// Only records the button in RefButton.
    /// </summary>
    public static void MoveMouseToButton(CommandButton button)
    {
        RefButton = button;
    }

    /// <summary>
    /// Turns each [p] marker into a newline, so "One[p]Two" becomes two lines.
    /// </summary>
    public static string FormatText(string str)
    {
        string str2 = string.Empty;
        str2 = str.Replace("[p]", "\n");
        return str2;
    }

}

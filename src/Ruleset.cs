using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A class containing any necessary information and logic
/// for processing rules during play.
/// </summary>
public class Ruleset {
    #region Ruleset Class Fields/Variables
    private int numPlayers;
    #endregion

    /// <summary>Gets or sets the number of players.</summary>
    /// <value>Must be set to a value of 1 or 2.</value>
    public int NumPlayers {
        get { return numPlayers; }
        set {
            numPlayers = value;
            // Out-of-range values are clamped, so for example 0 becomes 1 and 5 becomes 2.
            if (numPlayers > 2) {
                numPlayers = 2;
            }
            if (numPlayers < 1) {
                numPlayers = 1;
            }
        }
    }

    #region Ruleset Single Player Fields/Variables
    private int crittersSaved;
    private string strCrittersSaved = "0";
    /// <summary>Describes the number of Critters saved.</summary>
    public int Tracker_CrittersSaved {
        get { return crittersSaved; }
        set {
            // The beep plays only when the count goes up, never when it is reset or lowered.
            if (value > crittersSaved) {
                CTMain.Audio.PlaySound(AudioManager.sndBeepGreat);
            }
            crittersSaved = value;
            strCrittersSaved = crittersSaved.ToString();
            // The x of the penalty vector holds the pixel width of the saved-count string in the
            // 36-point font. It is refreshed on every change so the penalty text can sit after the
            // count.
            vecToolUsePenalty.x = CTMain.Font36.MeasureString(strCrittersSaved).x;
        }
    }
    /// <summary>Gets a string derived from Tracker_CrittersSaved.</summary>
    public string Tracker_strCrittersSaved { get { return strCrittersSaved; } }
    /// <summary>Describes whether at least 1 Critter has been saved or not.</summary>
    public bool Tracker_FirstCritterSaved;
    /// <summary>Describes whether the Elevator has departed.</summary>
    public bool Tracker_ElevatorDeparted;
    /// <summary>Describes the penalty for using a Tool.</summary>
    public Vector2 vecToolUsePenalty = new Vector2(0f, 0f);
    /// <summary>Gets a string representation of the Tool use penalty.</summary>
    public string Tracker_strToolUsePenalty = string.Empty;
    /// <summary>Allows for timed fading of the two Icons in the lower-right corner of screen.</summary>
    public float sp_IconFadeTimer = 1.0f;
    /// <summary>The colour that is used to fill in the (+1) Icon, with constantly changing Alpha value.</summary>
    public static Color sp_IconWhite = Color.white;
    /// <summary>The colour that is used to fill in the (+1) Icon, with constantly changing Alpha value.</summary>
    public static Color sp_IconBlack = Color.black;
    /// <summary>The colour that is used to fill in the (+1) Icon, with constantly changing Alpha value.</summary>
    public static Color sp_IconRed = CTHUD.cMaroon;
    /// <summary>A float that represents the minimum current Alpha value for the Icons.</summary>
    public static float sp_IconFade = 255f;
    /// <summary>The end message for single-player that instructs the player to take the elevator.</summary>
    public Message spEndMessage = new Message("Yay! You beat the level!", CTMain.Font48, CTHUD.cWhite, 1.75f,
        HorizontalPosition.Center, VerticalPosition.Center);
    /// <summary>Displayed when the player reaches the Secret Level.</summary>
    public Message spEndGame = new Message("Huzzah! You beat the game!", CTMain.Font48, CTHUD.cWhite, 3f,
        HorizontalPosition.Center, VerticalPosition.Center);
    #endregion

    #region Ruleset Multiplayer Fields/Variables
    private int p1saves;
    private int p2saves;
    /// <summary>Describes either how many points Player 1 has, or how many saves P1 has done, depending on the ruleset.</summary>
    public int Tracker_P1Saves {
        get { return p1saves; }
        set { p1saves = value; Tracker_strP1Saves = p1saves.ToString(); }
    }
    /// <summary>Describes how many points Player 2 has, or how many saves P2 has done, depending on the ruleset.</summary>
    public int Tracker_P2Saves {
        get { return p2saves; }
        set { p2saves = value; Tracker_strP2Saves = p2saves.ToString(); }
    }
    /// <summary>Gets a string derived from Tracker_P1Saves.</summary>
    public string Tracker_strP1Saves = string.Empty;
    /// <summary>Gets a string derived from Tracker_P2Saves.</summary>
    public string Tracker_strP2Saves = string.Empty;
    /// <summary>Describes whether the ruleset uses a timer or a score-limit (false = score).</summary>
    public bool mp_TimerNotScore = false;
    /// <summary>Describes whether the timer is still enabled or not.</summary>
    private bool mp_TimerEnabled = true;
    /// <summary>Describes the elapsed amount of seconds.</summary>
    public float mp_SecondTimer;
    /// <summary>Describes how many minutes remain in the game.</summary>
    public int mp_RemainingMinutes;
    /// <summary>Describes how many seconds remain in the current minute.</summary>
    public int mp_RemainingSeconds;
    /// <summary>Describes the colon in the middle of the timer.</summary>
    public string mp_strColon = ":";
    /// <summary>Denotes a leading zero if necessary.</summary>
    public string mp_strExtraZero = string.Empty;
    /// <summary>The string representation of the game's timer.</summary>
    public string mp_strTotalTime = string.Empty;
    /// <summary>The vector2 represenation of where the game's timer should be.</summary>
    public Vector2 mp_TimerPosition = Vector2.zero;
    /// <summary>Describes the score that one player must reach to be victorious.</summary>
    public int mp_ScoreToGet;
    /// <summary>The string representation of the score goal.</summary>
    public string mp_strScoreGoal = string.Empty;
    /// <summary>The vector2 representation of where the score goal should be. Y-axis always matches timer in a score-based mode.</summary>
    public Vector2 mp_ScorePosition = Vector2.zero;

    List<Powerup> mpPowerupList = new List<Powerup>();
    float mpPowerupTimer;
    /// <summary>The number of seconds between each respawn.</summary>
    public float mp_PowerupRespawn;
    /// <summary>Contains all of the different Powerup Types that the NPC can choose from.</summary>
    public static PowerupType[] PowerupOdds_AvailableTypes;
    // Ratios are dictated by amount, not percentage
    /// <summary>Used to display the number of different Powerup Types that will spawn.</summary>
    public static int PowerupOdds_Types = 8;
    /// <summary>Contains the Odds (in relation to all other Powerup Types: total amount among all Types) that frequency must fall within.</summary>
    public int[] PowerupOdds_MPMenuFrequency = new int[4];
    /// <summary>Contains the Odds (in relation to all other Powerup Types: the 'Rarity' of a SPECIFIC Type) that rarity must fall within.</summary>
    public int[] PowerupOdds_MPMenuRarity = new int[4];
    /// <summary>Describes how many Fireballs should spawn when rolled.</summary>
    public int PowerupOdds_Fireball = 6;
    /// <summary>Describes how many Shockwaves should spawn when rolled.</summary>
    public int PowerupOdds_Shockwave = 6;
    /// <summary>Describes how many Lasers should spawn when rolled.</summary>
    public int PowerupOdds_Laser = 6;
    /// <summary>Describes how many Gravity Balloons should spawn when rolled.</summary>
    public int PowerupOdds_Gravity = 6;
    /// <summary>Describes how many Bombs should spawn when rolled.</summary>
    public int PowerupOdds_Bomb = 6;
    /// <summary>Describes how many Oilspray should spawn when rolled.</summary>
    public int PowerupOdds_Oil = 6;
    /// <summary>Describes how many Water Balloons should spawn when rolled.</summary>
    public int PowerupOdds_Water = 6;

    /// <summary>Allows the app to subscribe to the Elevator's public event.</summary>
    ElevatorEventHandler eRulesetElevator;

    /// <summary>Displays the winner's name.</summary>
    public Message mp_msgVictory = new Message("win!", CTMain.Font48, CTHUD.cWhite);
    /// <summary>Displays the loser's name together with a random remark.</summary>
    public Message mp_msgDefeat = new Message("lose!", CTMain.Font36, CTHUD.cWhite);
    /// <summary>Displays either a tie winner message or general good sportsmanship reminder.</summary>
    public Message mp_msgTie1 = new Message("It's a Tie!", CTMain.Font48, CTHUD.cWhite);
    /// <summary>Displays either a tie winner message or general good sportsmanship reminder.</summary>
    public Message mp_msgTie2 = new Message("Tie", CTMain.Font36, CTHUD.cWhite);
    /// <summary>Counts how long the end message has been showing.</summary>
    float mp_EndLevelDisplay = 0f;
    /// <summary>Contains the Target Bullseyes that are present in the level.</summary>
    public List<Bullseye> P1TargetsActive = new List<Bullseye>();
    /// <summary>Contains the Target Bullseyes that are present in the level.</summary>
    public List<Bullseye> P2TargetsActive = new List<Bullseye>();
    /// <summary>Contains the Target Bullseyes that add an additional inactive Target to P1's list.</summary>
    public List<Bullseye> P1TargetsContainer = new List<Bullseye>();
    /// <summary>Contains the Target Bullseyes that add an additional inactive Target to P2's list.</summary>
    public List<Bullseye> P2TargetsContainer = new List<Bullseye>();
    /// <summary>Allows for timed fading.</summary>
    public float mp_P1IconFadeTimer = 1f;
    /// <summary>Allows for timed fading.</summary>
    public float mp_P2IconFadeTimer = 1f;
    /// <summary>The colour that is used to fill in the Player 1 Icon, with constantly changing Alpha value.</summary>
    public static Color mp_P1IconWhite = Color.white;
    /// <summary>The colour that is used to fill in the Player 2 Icon, with constantly changing Alpha value.</summary>
    public static Color mp_P2IconWhite = Color.white;
    /// <summary>The colour that is used to fill in the Player 1 Icon, with constantly changing Alpha value.</summary>
    public static Color mp_P1IconBlack = Color.black;
    /// <summary>The colour that is used to fill in the Player 2 Icon, with constantly changing Alpha value.</summary>
    public static Color mp_P2IconBlack = Color.black;
    /// <summary>Floats that tell us how to 'tween' our fade amounts for the two Player Icons in MP.</summary>
    public static float mp_P1IconFade = 255f, mp_P2IconFade = 255f;
    /// <summary>Contain Powerup information between rounds.</summary>
    public PowerupType[] PlayerPowerupL = new PowerupType[2], PlayerPowerupR = new PowerupType[2];
    /// <summary>Used to keep track of each Elevator so it can be manipulated independently.</summary>
    Elevator elevator;
    /// <summary>Used to keep track of how long the Elevator door has been open</summary>
    float mp_doorTimer = 0f;
    bool[] mp_liftOff = new bool[2];
    #endregion

    #region Special Level Fields/Variables
    public string Special_strMinutes = "0";
    public string Special_strSeconds = "0";
    public string Special_strTenths = "0";
    public string Special_strHundreds = "0";
    public string Special_strScore = "0";
    public bool Special_TimerShortEnabled;
    public bool Special_TimerLongEnabled;
    public bool Special_ScoreEnable;
    public bool Special_TimerPaused;
    public int Special_TimerMinutes;
    public int Special_TimerSeconds;
    public int Special_TimerTenths;
    public int Special_TimerHundreds;
    public float Special_Timer;
    public int Special_Score {
        get { return special_score; }
        set {
            special_score = value;
            Special_strScore = special_score.ToString();
        }
    }
    int special_score;
    public Vector2 Special_vecScore;
    public Vector2 Special_vecTimer;

    string str00 = "00";
    string strEmpty = string.Empty;

    string strNamePigeons = "specialPigeons";
    string strNameSaws = "specialSaws";
    string strNameMass = "specialMassacre";
    string strNameLaser = "specialLaser";
    string strNameBoss = "specialBoss";
    string strNameArena = "specialArena";

    LevelObject testObj;
    bool bFirstRun;
    int sawIndex;

    public static float BossHeightBomb = -448f;
    public static float BossHeightSaw = -96f;
    public static float BossHeightFlame = -160f;
    public static float BossHeightDrillZap = -384f;

    int Tracker_BossNumber;
    int Tracker_BossRound;
    float Tracker_BombReset;
    List<LevelObject> Tracker_ListofSaws;
    bool bBombCalled;

    Vector2 arenaVecSaw = new Vector2(0, 1);
    float arenaSawSpeed = 256f;
    LevelObject arenaCrit, arenaSaw;
    float arenaTimerSaw;
    float arenaTimerFire, arenaTimerFireThreshold = 30f;
    float arenaTimerBomb, arenaTimerBombThreshold = 40f;
    float arenaTimerZap, arenaTimerZapThreshold = 20f, arenaTimerZapLength = 0.5f;
    LevelObject arenaZapper;
    LevelObject[] arenaLight = new LevelObject[8];

    Rect flayRect;
    float flayTimer, flayAngle;
    LevelObject[] flayLights = new LevelObject[3];
    float flayTimerPause = 3f, flayTimerLength = 5f;
    Vector2 flayVector = Vector2.zero;
    Vector2 flayTarget = Vector2.zero;
    float[] flayOffset = new float[3];
    bool flayPaused = true;
    int flayCounter = 1;
    float flayEndTimer;

    Critter.DeathEventHandler eSawDeath, eLaserDeath, eBossDeath;
    ButtonEventHandler eBossButton;
    #endregion

    /// <summary>Constructor for the Ruleset class that handles ruleset necessities as well as default values.</summary>
    /// <param name="type">The type of ruleset that will define this one.</param>
    public Ruleset(RulesetType type) {
        // Quick-get the ability to measure strings with any arbitrary font
        Vector2 temp = CTMain.Font36.MeasureString("0");
        // Seeds the width with a single digit so the layout is valid before any critter is
        // counted.
        vecToolUsePenalty.x =
            temp.x;

        mp_msgDefeat.AddOutline(1f, CTHUD.cBlack);
        mp_msgVictory.AddOutline(2f, CTHUD.cBlack);
        mp_msgTie1.AddOutline(2f, CTHUD.cBlack);
        mp_msgTie2.AddOutline(1f, CTHUD.cBlack);
        CTHUD.AddMessage(mp_msgVictory);
        CTHUD.AddMessage(mp_msgDefeat);
        CTHUD.AddMessage(mp_msgTie1);
        CTHUD.AddMessage(mp_msgTie2);

        PowerupOdds_MPMenuFrequency[0] = 3;
        PowerupOdds_MPMenuFrequency[1] = 6;
        PowerupOdds_MPMenuFrequency[2] = 10;
        PowerupOdds_MPMenuFrequency[3] = 15;
        PowerupOdds_MPMenuRarity[0] = 0;
        PowerupOdds_MPMenuRarity[1] = 2;
        PowerupOdds_MPMenuRarity[2] = 4;
        PowerupOdds_MPMenuRarity[3] = 6;

        if (type == RulesetType.Singleplayer) {
            numPlayers = 1;
            eRulesetElevator = new ElevatorEventHandler(sp_ElevatorDone);
            Elevator.ElevatorHandler += eRulesetElevator;
        }
        if (type == RulesetType.Multiplayer) {
            numPlayers = 2;
            // Both lifts start out allowed to rise. mp_ElevatorUpdate clears each flag once its
            // lift has gone above the screen and sets it again on landing.
            mp_liftOff[0] = mp_liftOff[1] = true;

            // Save a list of all of the Level Powerups for ease of respawn
            mpPowerupList.Clear();
            // The powerups are collected once here, and later respawns only re-trigger these same
            // objects.
            foreach (LevelObject lo in CTIngame.LevelCurrent.ListAllObjects) {
                if (lo.Type == typeof(Powerup))
                    mpPowerupList.Add((Powerup)lo);
            }

            CTIngame.PowerupSlot1[0] = PowerupType.None;
            CTIngame.PowerupSlot1[1] = PowerupType.None;
            CTIngame.PowerupSlot2[0] = PowerupType.None;
            CTIngame.PowerupSlot2[1] = PowerupType.None;

            // Take into account Preview Mode
            if (CTMain.GameState == GameState.Preview) {
                // Preview is timer-based
                mp_TimerNotScore = true;
                // Preview always runs a two-minute timer game with a powerup every 6 seconds and
                // ignores the menu choices.
                mp_RemainingMinutes = 2; mp_RemainingSeconds = 0;
                mp_PowerupRespawn = 6f;
            }
            else {
                // More to the point:
                // [Powerup speed | Fireball rarity | Laser rarity | Gravity rarity | Bomb rarity | Oil rarity | Pulse rarity | Water rarity]
                mp_PowerupRespawn = PowerupOdds_MPMenuFrequency[CTMain.PlayerInfo.MP_Powerups[0]];
                PowerupOdds_Fireball = PowerupOdds_MPMenuRarity[CTMain.PlayerInfo.MP_Powerups[1]];
                PowerupOdds_Laser = PowerupOdds_MPMenuRarity[CTMain.PlayerInfo.MP_Powerups[2]];
                PowerupOdds_Gravity = PowerupOdds_MPMenuRarity[CTMain.PlayerInfo.MP_Powerups[3]];
                PowerupOdds_Bomb = PowerupOdds_MPMenuRarity[CTMain.PlayerInfo.MP_Powerups[4]];
                PowerupOdds_Oil = PowerupOdds_MPMenuRarity[CTMain.PlayerInfo.MP_Powerups[5]];
                PowerupOdds_Shockwave = PowerupOdds_MPMenuRarity[CTMain.PlayerInfo.MP_Powerups[6]];
                PowerupOdds_Water = PowerupOdds_MPMenuRarity[CTMain.PlayerInfo.MP_Powerups[7]];

                // Set the according ruleset, depending on the ruleset time
                if (CTMultiplayerMenu.bTimerNotScore) {
                    mp_TimerNotScore = true;
                    // 2, 4, or 6 minutes only
                    if (CTMultiplayerMenu.TimerSelection == 0) {
                        mp_RemainingMinutes = 2; mp_RemainingSeconds = 0;
                    }
                    else if (CTMultiplayerMenu.TimerSelection == 1) {
                        mp_RemainingMinutes = 4; mp_RemainingSeconds = 0;
                    }
                    else if (CTMultiplayerMenu.TimerSelection == 2) {
                        mp_RemainingMinutes = 6; mp_RemainingSeconds = 0;
                    }
                }
                else {
                    mp_TimerNotScore = false;
                    // A score selection of 0 gives 25 saves, 1 gives 50 and 2 gives 75.
                    mp_ScoreToGet = 25 + (25 * CTMultiplayerMenu.ScoreSelection);

                    mp_strScoreGoal = "Goal: " + mp_ScoreToGet.ToString() + " Saves";

                    mp_ScorePosition.y = CTMain.TITLESAFEAREA.y + 32f;
                    // Centres the goal text horizontally in the title-safe area, 32 px below its
                    // top edge. The timer uses the same y value.
                    mp_ScorePosition.x = CTMain.TITLESAFEAREA.center.x - (CTMain.Font48.MeasureString(mp_strScoreGoal).x / 2f);
                }
                // For example, a speed selection of 2 gives 1.5, which is then scaled to 0.0015.
                CTMain.gtCustom = 1f + (0.25f * CTMultiplayerMenu.SpeedSelection);
                CTMain.gtCustom *= 0.001f;
            }

            // Builds a weighted lookup table in which each type appears as many times as its odds
            // value, so a uniform pick from the array favours the more common types. With the
            // defaults of 6 for each of the seven listed types the table holds 42 entries. A
            // rarity of 0 leaves that type out entirely.
            if ((PowerupOdds_Bomb + PowerupOdds_Fireball + PowerupOdds_Gravity + PowerupOdds_Laser + PowerupOdds_Shockwave + PowerupOdds_Oil + PowerupOdds_Water) > 0)
                PowerupOdds_AvailableTypes = new PowerupType[PowerupOdds_Bomb + PowerupOdds_Fireball + PowerupOdds_Gravity + PowerupOdds_Laser + PowerupOdds_Shockwave + PowerupOdds_Oil + PowerupOdds_Water];
            else {
                // When every odds value is 0, the table holds a single None entry. UpdateMP checks
                // index 0 for None to turn powerup respawning off.
                PowerupOdds_AvailableTypes = new PowerupType[1];
                PowerupOdds_AvailableTypes[0] = PowerupType.None;
            }

            // The counter runs across all seven loops, so their order fixes which slice of the
            // table each type fills. The total written always equals the array length allocated
            // above.
            int counter = 0;
            for (int i = 0; i < PowerupOdds_Bomb; i++) {
                PowerupOdds_AvailableTypes[counter] = PowerupType.Bomb;
                counter++;
            }
            for (int i = 0; i < PowerupOdds_Fireball; i++) {
                PowerupOdds_AvailableTypes[counter] = PowerupType.Fireball;
                counter++;
            }
            for (int i = 0; i < PowerupOdds_Gravity; i++) {
                PowerupOdds_AvailableTypes[counter] = PowerupType.Gravity;
                counter++;
            }
            for (int i = 0; i < PowerupOdds_Laser; i++) {
                PowerupOdds_AvailableTypes[counter] = PowerupType.Laser;
                counter++;
            }
            for (int i = 0; i < PowerupOdds_Shockwave; i++) {
                PowerupOdds_AvailableTypes[counter] = PowerupType.Shockwave;
                counter++;
            }
            for (int i = 0; i < PowerupOdds_Oil; i++) {
                PowerupOdds_AvailableTypes[counter] = PowerupType.Oilspray;
                counter++;
            }
            for (int i = 0; i < PowerupOdds_Water; i++) {
                PowerupOdds_AvailableTypes[counter] = PowerupType.WaterBalloon;
                counter++;
            }
        }
    }

    #region Ruleset updates
    /// <summary>Derives and processes all information pertaining to the rules of play.</summary>
    public void Update(Level level) {
        if (NumPlayers == 1 && level.SpecialLevel == false) { UpdateSP(level); }
        else if (NumPlayers == 1 && level.SpecialLevel == true) { UpdateSpecial(level); }
        else if (NumPlayers == 2) { UpdateMP(level); }
    }
    /// <summary>Updates logic specific to certain single-player Levels.</summary>
    public void UpdateSpecial(Level level) {
        if (level.Name == strNamePigeons) {
            if (!bFirstRun) {
                eLaserDeath = new Critter.DeathEventHandler(CountDeaths);
                Critter.DeathHandler += eLaserDeath;

                LevelObject pw1 = null, pw2 = null;
                foreach (LevelObject lo in level.ListAllObjects) {
                    if (lo.Type == typeof(ButtonLight) && lo.ColorIndex == 1) flayLights[0] = lo;
                    else if (lo.Type == typeof(ButtonLight) && lo.ColorIndex == 3) flayLights[1] = lo;
                    else if (lo.Type == typeof(ButtonLight) && lo.ColorIndex == 5) flayLights[2] = lo;
                    if (lo.Type == typeof(Powerup) && lo.Position.x < CTMain.TITLESAFEAREA.center.x) pw1 = lo;
                    else if (lo.Type == typeof(Powerup) && lo.Position.x > CTMain.TITLESAFEAREA.center.x) pw2 = lo;
                }
                // The level must hold one Powerup on each side of the safe-area centre. Their
                // positions give the corners of the area in which targets are picked.
                flayRect = new Rect((int)pw1.Position.x, (int)pw1.Position.y, (int)(pw2.Position.x - pw1.Position.x), (int)(pw2.Position.y - pw1.Position.y));

                flayTarget.x = UnityEngine.Random.Range(flayRect.x, flayRect.xMax);
                flayTarget.y = UnityEngine.Random.Range(flayRect.y, flayRect.yMax);
                flayOffset[0] = 0f;
                // Offsets of 0, 120 and 240 degrees spread the three lights evenly around the
                // target.
                flayOffset[1] = MathHelper.ToRadians(120f);
                flayOffset[2] = MathHelper.ToRadians(240f);

                for (int i = 0; i < 3; i++) {
                    flayLights[i].Scale = 0f;
                    flayLights[i].Visible = false;

                    // Set angle
                    flayVector.x = Mathf.Cos(flayAngle + flayOffset[i]);
                    flayVector.y = Mathf.Sin(flayAngle + flayOffset[i]);
                    // Add to the center
                    flayLights[i].Position = flayTarget + (flayVector * 1024f);
                }
                bFirstRun = true;
            }

            flayTimer += Time.deltaTime;

            if (flayPaused) {
                if (flayTimer >= flayTimerPause) {
                    flayPaused = false;
                    flayTimer = 0f;
                }
            }
            else if (!flayPaused && flayCounter < 11) {
                // The lights spin at 180 degrees per second while they close in.
                flayAngle += MathHelper.ToRadians(180f) * Time.deltaTime;
                for (int i = 0; i < 3; i++) {
                    // Scale grows from 0 to 1 and the radius shrinks from 1024 to 0 over
                    // flayTimerLength. For example, with a length of 5 s, at 2.5 s the scale is
                    // 0.5 and the radius is 512 px.
                    flayLights[i].Visible = true;
                    flayLights[i].Scale = flayTimer / flayTimerLength;

                    flayVector.x = Mathf.Cos(flayAngle + flayOffset[i]);
                    flayVector.y = Mathf.Sin(flayAngle + flayOffset[i]);
                    flayLights[i].Position = flayTarget + (flayVector * ((1 - (flayTimer / flayTimerLength)) * 1024f));
                }

                // Lights 0 and 1 meeting within 5 px is taken as all three arriving at the target,
                // since they share the same radius.
                if (Vector2.Distance(flayLights[0].Position, flayLights[1].Position) <= 5f) {
                    CTMain.ParticleManager.CreateFX_Explosion(flayTarget);

                    // Choose a new spot!
                    flayTarget.x = UnityEngine.Random.Range(flayRect.x, flayRect.xMax);
                    flayTarget.y = UnityEngine.Random.Range(flayRect.y, flayRect.yMax);
                    for (int i = 0; i < 3; i++) {
                        flayLights[i].Scale = 0f;
                        flayLights[i].Visible = false;

                        // Set angle
                        flayVector.x = Mathf.Cos(flayAngle + flayOffset[i]);
                        flayVector.y = Mathf.Sin(flayAngle + flayOffset[i]);
                        // Add to the center
                        flayLights[i].Position = flayTarget + (flayVector * 1024f);
                    }

                    flayPaused = true; flayTimer = 0f;

                    // Difficulty rises in steps. Rounds 1 to 3 use a 5 s approach with a 1 s
                    // pause, rounds 4 to 6 use 3.5 s with 0.5 s, and rounds 7 to 10 use 2 s with
                    // no pause.
                    if (flayCounter < 4) {
                        flayTimerLength = 5f; flayTimerPause = 1.0f;
                    }
                    else if (flayCounter >= 4 && flayCounter < 7) {
                        flayTimerLength = 3.5f; flayTimerPause = 0.5f;
                    }
                    else if (flayCounter >= 7) {
                        flayTimerLength = 2f; flayTimerPause = 0.0f;
                    }

                    flayCounter++;
                }
            }
            // The level ends after ten convergences, when the counter reaches 11.
            if (flayCounter >= 11)
                flayEndTimer += Time.deltaTime;
            // A half-second delay after the last round lets the final explosion play before the
            // end messages appear. EndLevelCheck keeps them hidden once the level is already
            // ending.
            if (flayEndTimer >= 0.5f && !CTIngame.EndLevelCheck) {
                CTMain.CTIngame.msgSpecialComplete.Visible = true;
                CTMain.CTIngame.msgSpecialRetry.Visible = true;
                CTMain.CTIngame.msgSpecialQuit.Visible = true;
            }
        }
        else if (level.Name == strNameSaws) {
            if (!bFirstRun) {
                Tracker_ListofSaws = new List<LevelObject>();
                for (int i = 0; i < CTIngame.LevelCurrent.ListAllObjects.Count; i++) {
                    if (CTIngame.LevelCurrent.ListAllObjects[i].Type == typeof(Buzzsaw))
                        Tracker_ListofSaws.Add(CTIngame.LevelCurrent.ListAllObjects[i]);
                }

                Special_strTenths = str00;
                eSawDeath = new Critter.DeathEventHandler(CountDeathsSaw);
                Critter.DeathHandler += eSawDeath;

                bFirstRun = true;
            }

            // The loop walks backwards so RemoveAt does not skip the element that follows.
            for (sawIndex = Tracker_ListofSaws.Count - 1; sawIndex >= 0; sawIndex--) {
                Buzzsaw saw = (Buzzsaw)Tracker_ListofSaws[sawIndex];
                if (saw.Bloodied) {
                    Tracker_ListofSaws.RemoveAt(sawIndex);
                    CTMain.Audio.PlaySound(AudioManager.sndBeepGreat);
                }
            }
            // Clearing every saw stops the clock, so the frozen time becomes the result.
            if (Tracker_ListofSaws.Count == 0 && !CTIngame.EndLevelCheck) {
                Special_TimerPaused = true;
                CTMain.CTIngame.msgSpecialComplete.Visible = true;
                CTMain.CTIngame.msgSpecialRetry.Visible = true;
                CTMain.CTIngame.msgSpecialQuit.Visible = true;
            }
        }
        else if (level.Name == strNameArena) {
            if (!bFirstRun) {
                eLaserDeath = new Critter.DeathEventHandler(CountDeaths);
                Critter.DeathHandler += eLaserDeath;

                arenaSaw = new Buzzsaw(new Rect(0f, 0f, 128f, 128f), 10);
                arenaSaw.LegacyActivate(level);
                arenaSaw.Position = new Vector2(UnityEngine.Random.Range(CTMain.TITLESAFEAREA.x + 64f, CTMain.TITLESAFEAREA.xMax - 64f), -96f);
                level.ListAllObjects.Add(arenaSaw);

                foreach (LevelObject lo in level.ListAllObjects) {
                    if (lo.Type == typeof(Critter)) arenaCrit = lo;
                    if (lo.Type == typeof(Zapper)) arenaZapper = lo;
                    if (lo.Type == typeof(ButtonLight) && lo.ColorIndex == 1) {
                        if (arenaLight[0] == null) arenaLight[0] = lo;
                        else arenaLight[1] = lo;
                    }
                    if (lo.Type == typeof(ButtonLight) && lo.ColorIndex == 3) {
                        if (arenaLight[2] == null) arenaLight[2] = lo;
                        else arenaLight[3] = lo;
                    }
                    if (lo.Type == typeof(ButtonLight) && lo.ColorIndex == 4) {
                        if (arenaLight[4] == null) arenaLight[4] = lo;
                        else arenaLight[5] = lo;
                    }
                    if (lo.Type == typeof(ButtonLight) && lo.ColorIndex == 5) {
                        if (arenaLight[6] == null) arenaLight[6] = lo;
                        else arenaLight[7] = lo;
                    }
                }

                bFirstRun = true;
            }

            // The saw waits 5 s before it first falls.
            if (arenaTimerSaw <= 5f) arenaTimerSaw += Time.deltaTime;
            else {
                arenaSaw.Position += arenaVecSaw * arenaSawSpeed * Time.deltaTime;

                // Once the saw passes 96 px below the screen, it respawns above the top at a
                // random x and gets 16 px/s faster on each pass.
                if (arenaSaw.Position.y > CTMain.SCREENAREA.height + 96f) {
                    arenaSaw.Position = new Vector2(UnityEngine.Random.Range(CTMain.TITLESAFEAREA.x + 64f, CTMain.TITLESAFEAREA.xMax - 64f), -96f);
                    arenaSawSpeed += 16f;
                    arenaSaw.TextureID = 10;
                }
            }

            arenaTimerFire += Time.deltaTime;
            if (arenaTimerFire >= arenaTimerFireThreshold) {
                arenaTimerFire = 0f;
                // Each spawn shortens the next interval by 10 %, for example 30 s, then 27 s, then
                // 24.3 s.
                arenaTimerFireThreshold *= 0.9f;

                puFireball fireball = new puFireball(new Vector2(0f, -96f), Vector2.zero);
                fireball.Gravity = 550f;

                // Make sure the fireball doesn't spawn on the buzzsaw
                do {
                    fireball.Position = new Vector2(UnityEngine.Random.Range(CTMain.TITLESAFEAREA.x + 32f,
                        CTMain.TITLESAFEAREA.xMax - 32f), -96f);
                } while (Mathf.Abs(fireball.Position.x - arenaSaw.Position.x) < 256f);
            }

            arenaTimerBomb += Time.deltaTime;
            if (arenaTimerBomb >= arenaTimerBombThreshold) {
                arenaTimerBomb = 0f;
                arenaTimerBombThreshold *= 0.9f;

                puBomb bomb = new puBomb(new Vector2(UnityEngine.Random.Range(CTMain.TITLESAFEAREA.x + 32f,
                                CTMain.TITLESAFEAREA.xMax - 32f), -96f), Vector2.zero);
                // The bomb is aimed at the critter's position at spawn time, at 256 px/s.
                bomb.Velocity = Helper.NormVec2(arenaCrit.Position - bomb.Position) * 256f;
            }

            arenaTimerZap += Time.deltaTime;
            // The light pairs switch on 3, 2 and 1 s before the zap as a countdown. The zapper
            // then fires for arenaTimerZapLength.
            if (arenaTimerZap >= arenaTimerZapThreshold-3f) {
                arenaLight[6].Enabled = arenaLight[7].Enabled = true;
            }
            if (arenaTimerZap >= arenaTimerZapThreshold - 2f) {
                arenaLight[4].Enabled = arenaLight[5].Enabled = true;
            }
            if (arenaTimerZap >= arenaTimerZapThreshold - 1f) {
                arenaLight[2].Enabled = arenaLight[3].Enabled = true;
            }
            if (arenaTimerZap >= arenaTimerZapThreshold) {
                arenaLight[0].Enabled = arenaLight[1].Enabled = true;
                arenaZapper.Enabled = true;
            }
            if (arenaTimerZap >= arenaTimerZapThreshold + arenaTimerZapLength) {
                arenaZapper.Enabled = false;
                for (int i = 0; i < arenaLight.Length; i++) arenaLight[i].Enabled = false;

                arenaTimerZap = 0f;

                // After each zap, the next interval is picked at random as 20, 33 or 42 s.
                int r = UnityEngine.Random.Range(0, 3);
                if (r == 0) arenaTimerZapThreshold = 20f;
                else if (r == 1) arenaTimerZapThreshold = 33f;
                else if (r == 2) arenaTimerZapThreshold = 42f;
            }
        }
        else if (level.Name == strNameMass) {
            if (!bFirstRun) {
                eLaserDeath = new Critter.DeathEventHandler(CountDeaths);
                Critter.DeathHandler += eLaserDeath;
                // This level counts down. Special_Timer holds the fraction of the current second.
                Special_Timer = 1f;
                bFirstRun = true;
            }

            if (!Special_TimerPaused) {
                Special_Timer -= Time.deltaTime;
                // The display keeps the first two characters of the milliseconds value. For
                // example, 0.734 gives "734", which becomes "73".
                Special_strTenths = (Special_Timer * 1000).ToString();
                if (Special_strTenths.Length > 2)
                    Special_strTenths = strEmpty + Special_strTenths[0] + Special_strTenths[1];
                if (Special_Timer <= 0) {
                    // Time runs out when a second boundary is crossed with no whole seconds left.
                    if (Special_TimerSeconds == 0 && !CTIngame.EndLevelCheck) {
                        Special_strTenths = str00;
                        Special_TimerPaused = true;
                        CTMain.CTIngame.msgSpecialComplete.Visible = true;
                        CTMain.CTIngame.msgSpecialRetry.Visible = true;
                        CTMain.CTIngame.msgSpecialQuit.Visible = true;
                    }
                    else {
                        Special_TimerSeconds--;
                        Special_Timer = 1f;
                        Special_strSeconds = Special_TimerSeconds.ToString();
                        // The timer is re-centred each second because the width of the seconds
                        // text changes.
                        Special_vecTimer.x = CTMain.TITLESAFEAREA.center.x -
                            (CTMain.Font48.MeasureString(Special_strSeconds + mp_strColon + Special_strTenths).x / 2f);
                    }
                }
            }
        }
        else if (level.Name == strNameLaser) {
            if (!bFirstRun) {
                eLaserDeath = new Critter.DeathEventHandler(CountDeaths);
                Critter.DeathHandler += eLaserDeath;
                bFirstRun = true;
            }

            // The laser object is looked up only until it is found, and the result is cached.
            if (testObj == null) {
                foreach (LevelObject lo in level.ListAllObjects) {
                    if (lo.Type == typeof(puLaserBeam))
                        testObj = lo;
                }
            }

            // The run is complete once the laser is gone or scheduled for removal and the second
            // powerup slot is empty, but not during a screen transition.
            if (testObj == null || testObj.ScheduleRemoval) {
                if (CTIngame.PowerupSlot2[0] == PowerupType.None &&
                    !CTMain.bTransitioning && !CTIngame.EndLevelCheck) {
                    CTMain.CTIngame.msgSpecialComplete.Visible = true;
                    CTMain.CTIngame.msgSpecialRetry.Visible = true;
                    CTMain.CTIngame.msgSpecialQuit.Visible = true;
                }
            }
        }
        else if (level.Name == strNameBoss) {
            if (!bFirstRun) {
                eBossButton = new ButtonEventHandler(CreateBomb);
                Button.ButtonHandler += eBossButton;
                eBossDeath = new Critter.DeathEventHandler(CountDeaths);
                Critter.DeathHandler += eBossDeath;
                bFirstRun = true;
            }
            // After a button press, further bombs are blocked for 1 second.
            if (bBombCalled)
                Tracker_BombReset += Time.deltaTime;
            if (Tracker_BombReset >= 1f) {
                Tracker_BombReset = 0f;
                bBombCalled = false;
            }
        }

        // An empty text marks that the result has not been worked out yet. Filling it in makes
        // this comparison run once per completion.
        if (CTMain.CTIngame.msgSpecialComplete.Visible && CTMain.CTIngame.msgSpecialComplete.Text == strEmpty) {
            SpecialResult beforeResult = SpecialResult.Neither;

            // Time to compare!
            if (level.Name == "specialPigeons") {
                if (level.Ruleset.Special_Score > CTMain.PlayerInfo.Special_FlayPigeonsScore)
                    beforeResult = SpecialResult.BestScore;
                else if (level.Ruleset.Special_Score == CTMain.PlayerInfo.Special_FlayPigeonsScore)
                    beforeResult = SpecialResult.Tied;
            }
            else if (level.Name == "specialSaws") {
                // For saws, lower is better: seconds are compared first and tenths break the tie.
                // There is no Tied result here, so an equal time reads as not best.
                if (level.Ruleset.Special_TimerSeconds < CTMain.PlayerInfo.Special_SawsSeconds ||
                    (level.Ruleset.Special_TimerSeconds == CTMain.PlayerInfo.Special_SawsSeconds &&
                    (int)(level.Ruleset.Special_Timer * 1000) < CTMain.PlayerInfo.Special_SawsTenths))
                    beforeResult = SpecialResult.BestScore;
            }
            else if (level.Name == "specialMassacre") {
                if (level.Ruleset.Special_Score > CTMain.PlayerInfo.Special_MassacreScore)
                    beforeResult = SpecialResult.BestScore;
                else if (level.Ruleset.Special_Score == CTMain.PlayerInfo.Special_MassacreScore)
                    beforeResult = SpecialResult.Tied;
            }
            else if (level.Name == "specialLaser") {
                if (level.Ruleset.Special_Score > CTMain.PlayerInfo.Special_LaserScore)
                    beforeResult = SpecialResult.BestScore;
                else if (level.Ruleset.Special_Score == CTMain.PlayerInfo.Special_LaserScore)
                    beforeResult = SpecialResult.Tied;
            }
            else if (level.Name == "specialArena") {
                // For the arena, surviving longer is better. Both times are reduced to total
                // seconds, for example 2:05 becomes 125.
                if (((level.Ruleset.Special_TimerMinutes * 60) + level.Ruleset.Special_TimerSeconds) >
                    ((CTMain.PlayerInfo.Special_RainMinutes * 60) + CTMain.PlayerInfo.Special_RainSeconds)) {
                    beforeResult = SpecialResult.BestScore;
                }
                else if (((level.Ruleset.Special_TimerMinutes * 60) + level.Ruleset.Special_TimerSeconds) ==
                    ((CTMain.PlayerInfo.Special_RainMinutes * 60) + CTMain.PlayerInfo.Special_RainSeconds)) {
                    beforeResult = SpecialResult.Tied;
                }
            }
            else if (level.Name == "specialBoss") {
                if (level.Ruleset.Special_Score > CTMain.PlayerInfo.Special_BossScore)
                    beforeResult = SpecialResult.BestScore;
                else if (level.Ruleset.Special_Score == CTMain.PlayerInfo.Special_BossScore)
                    beforeResult = SpecialResult.Tied;
            }

            if (beforeResult == SpecialResult.BestScore)
                CTMain.CTIngame.msgSpecialComplete.Text = "Woooo, a new personal best!";
            else if (beforeResult == SpecialResult.Tied)
                CTMain.CTIngame.msgSpecialComplete.Text = "You tied your own personal best!";
            else CTMain.CTIngame.msgSpecialComplete.Text = "Not bad, but also not your best.";
            CTMain.CTIngame.msgSpecialComplete.Position.x = CTMain.TITLESAFEAREA.center.x -
                (CTMain.CTIngame.msgSpecialComplete.Font.MeasureString(CTMain.CTIngame.msgSpecialComplete.Text).x / 2f);
        }

        if (Special_TimerShortEnabled) {
            // The massacre level runs its own countdown above, so the short timer must not also
            // count up there.
            if (!Special_TimerPaused && level.Name != strNameMass) {
                Special_Timer += Time.deltaTime;

                Special_strTenths = (Special_Timer * 1000).ToString();
                if (Special_strTenths.Length > 2) Special_strTenths = strEmpty + Special_strTenths[0] + Special_strTenths[1];

                if (Special_Timer >= 1f) {
                    Special_TimerSeconds++;
                    Special_Timer = 0;
                    Special_strSeconds = Special_TimerSeconds.ToString();
                }
            }
        }
        else if (Special_TimerLongEnabled && !Special_TimerPaused) {
            Special_Timer += Time.deltaTime;

            if (Special_Timer >= 1f) {
                Special_TimerSeconds++;
                // Seconds are padded to two digits, for example 7 becomes "07", so "m:ss" keeps a
                // fixed shape.
                if (Special_TimerSeconds < 10) Special_strSeconds = "0" + Special_TimerSeconds.ToString();
                else Special_strSeconds = Special_TimerSeconds.ToString();
                Special_Timer = 0f;
            }

            // Rolls 60 seconds over into a minute.
            if (Special_TimerSeconds >= 60) {
                Special_TimerSeconds = 0;
                Special_strSeconds = "00";
                Special_TimerMinutes++;
                Special_strMinutes = Special_TimerMinutes.ToString();
            }
        }
    }
    /// <summary>Updates logic specific to single-player gameplay.</summary>
    public void UpdateSP(Level level) {
        // Keep SP tracking of the game
        if (!Tracker_FirstCritterSaved && Tracker_CrittersSaved > 0) Tracker_FirstCritterSaved = true;
        // Check if message should be initialized
        if ((spEndMessage.TimerActive && !spEndMessage.Visible && !CTIngame.EndLevelCheck) ||
            (spEndGame.TimerActive && !spEndGame.Visible && !CTIngame.EndLevelCheck)) {
            CTIngame.EndLevelCheck = true;
        }

        // SP icons will always fade unless pressed
        if (sp_IconFade > 32) sp_IconFade -= (128f * Time.deltaTime *  CTMain.GT);
        if (sp_IconFade < 32) sp_IconFade = 32f;

        // The +1 Icon is an exception! Keep it on-screen at all times while it's being triggered!
        if (sp_IconFadeTimer > 0) {
            // While the hold timer runs, the icons are pinned at full opacity.
            sp_IconFade = 255f;
            sp_IconFadeTimer -= Time.deltaTime *  CTMain.GT;
        }

        // Unity colour alpha runs from 0 to 1, hence the division by 255.
        sp_IconRed.a = sp_IconWhite.a = sp_IconBlack.a = sp_IconFade / 255f;
    }
    /// <summary>Updates logic specific to multiplayer gameplay.</summary>
    public void UpdateMP(Level level) {
        mp_ElevatorUpdate(level);
        mp_FillContainers(level);

        // MP icons will always fade unless pressed
        if (mp_P1IconFade > 32) mp_P1IconFade -= (128f * Time.deltaTime *  CTMain.GT);
        if (mp_P1IconFade < 32) mp_P1IconFade = 32f;
        if (mp_P2IconFade > 32) mp_P2IconFade -= (128f * Time.deltaTime *  CTMain.GT);
        if (mp_P2IconFade < 32) mp_P2IconFade = 32f;

        // The +1 Icon is an exception! Keep it on-screen at all times while it's being triggered!
        if (mp_P1IconFadeTimer > 0f) {
            mp_P1IconFade = 255f;
            mp_P1IconFadeTimer -= Time.deltaTime *  CTMain.GT;
        }
        if (mp_P2IconFadeTimer > 0f) {
            mp_P2IconFade = 255f;
            mp_P2IconFadeTimer -= Time.deltaTime *  CTMain.GT;
        }

        mp_P1IconWhite.a = mp_P1IconBlack.a = mp_P1IconFade / 255f;
        mp_P2IconWhite.a = mp_P2IconBlack.a = mp_P2IconFade / 255f;


        // Index 0 is None only in the all-zero case, because a non-empty table starts with Bomb or
        // whichever later type has a non-zero count.
        if (PowerupOdds_AvailableTypes[0] != PowerupType.None) {
            mpPowerupTimer += Time.deltaTime *  CTMain.GT;
            if (mpPowerupTimer >= mp_PowerupRespawn) {
                mpPowerupTimer = 0f;
                if (mpPowerupList.Count > 0) {
                    // Random.Range with int arguments excludes the maximum, so r is always a valid
                    // index into the level's powerup list.
                    int r = UnityEngine.Random.Range(0, mpPowerupList.Count);
                    mpPowerupList[r].Trigger();
                }
            }
        }

        // Set up score-based gameplay/victor, if needed. DO ONLY ONCE
        if (!mp_TimerNotScore) {
            if (Tracker_P1Saves >= mp_ScoreToGet ||
                Tracker_P2Saves >= mp_ScoreToGet) {
                mp_DetermineVictory();
            }
        }
        // Otherwise, count down the timer
        else if (mp_TimerNotScore && mp_TimerEnabled) {
            // Allow for seconds to elapse (in float format) and once a second has passed:
            mp_SecondTimer += Time.deltaTime;
            // Only the seconds are decremented here. The sub-second timer is reset further down,
            // after the display string has been rebuilt.
            if (mp_SecondTimer >= 1.0f) {
                // Subtract time by 1 second, then remove one of the minutes (if 0) and subtract 1 second from the full minute; then reset
                mp_RemainingSeconds--;
            }
            // A borrow from the minutes happens only while minutes remain. At 0:00 the victory
            // check below stops the timer first.
            if (mp_RemainingSeconds < 0 && mp_RemainingMinutes != 0) {
                mp_RemainingSeconds = 59;
                mp_RemainingMinutes--;
            }
            if (mp_RemainingSeconds < 10) {
                mp_strExtraZero = "0";
            }
            else {
                mp_strExtraZero = string.Empty;
            }
            // Victory
            if (mp_RemainingMinutes == 0 && mp_RemainingSeconds == 0) {
                mp_TimerEnabled = false;
                mp_DetermineVictory();
            }

            // Update the timer:
            if (mp_SecondTimer >= 1f || mp_strTotalTime == string.Empty) {
                mp_SecondTimer = 0f;
                mp_strTotalTime = mp_RemainingMinutes.ToString() + mp_strColon + mp_strExtraZero + mp_RemainingSeconds.ToString();
            }
            // Set the timer's position once
            if ((mp_TimerPosition.x == 0f && mp_TimerPosition.y == 0f)) {
                mp_TimerPosition.y = CTMain.TITLESAFEAREA.y + 32f;
                mp_TimerPosition.x = CTMain.TITLESAFEAREA.center.x - (CTMain.Font48.MeasureString(mp_strTotalTime).x / 2f);
            }
        }

        // End the level in MP autonomously
        if (mp_msgVictory.Visible || mp_msgTie1.Visible) {
            mp_EndLevelDisplay += Time.deltaTime;
            // The result stays on screen for 4.5 s before the level is flagged to end.
            if (mp_EndLevelDisplay >= 4.5f) {
                mp_msgVictory.Visible = false;
                mp_msgDefeat.Visible = false;
                mp_msgTie1.Visible = false;
                mp_msgTie2.Visible = false;

                CTIngame.EndLevelCheck = true;
            }
        }
    }
    #endregion

    #region Ruleset fade methods
    /// <summary>Determines the victory (or if it's a tie) based on either the Timer or Score.</summary>
    public void mp_DetermineVictory() {
        // Returns early if the level is already ending or a result is showing, so the outcome is
        // decided once even though UpdateMP calls this every frame after the goal is met.
        if (CTIngame.EndLevelCheck || mp_msgVictory.Visible || mp_msgTie1.Visible) return;

        // Helps determine which Player is victorious by their temporary number: 0 is Player 1, 1 is Player 2, 2 is a tie
        int victor = 0;

        // Make the relevant Player's Icon fade in in MP
        mp_P1IconFadeTimer = 12f;
        mp_P2IconFadeTimer = 12f;

        // First, determine the victor:
        if (Tracker_P1Saves > Tracker_P2Saves) { victor = 0; }
        else if (Tracker_P1Saves < Tracker_P2Saves) { victor = 1; }
        else if (Tracker_P1Saves == Tracker_P2Saves) { victor = 2; }

        CTMain.Audio.PlaySound(AudioManager.sndChimeLevelEnd);

        // A random remark is picked for the loser, or for both players on a tie
        if (victor != 2) {
            string winner, loser;
            if (CTMain.GameState == GameState.Ingame) {
                winner = victor == 0 ? CTMultiplayerMenu.msgPlayer1Name.Text : CTMultiplayerMenu.msgPlayer2Name.Text;
                loser = victor == 0 ? CTMultiplayerMenu.msgPlayer2Name.Text : CTMultiplayerMenu.msgPlayer1Name.Text;
            }
            else {
                // Outside Ingame, the players have no names, so the messages start with the remark
                // alone.
                string p1 = string.Empty;
                string p2 = string.Empty;

                winner = victor == 0 ? p1 : p2;
                loser = victor == 0 ? p2 : p1;
            }
            mp_msgVictory.Text = winner + " is the winner!";
            mp_msgDefeat.Text = loser + mp_ReturnRandomInsult(false);
            mp_msgVictory.Visible = true;
            mp_msgDefeat.Visible = true;

            Vector2 temp0 = mp_msgVictory.Font.MeasureString(mp_msgVictory.Text);
            Vector2 temp3 = mp_msgDefeat.Font.MeasureString(mp_msgDefeat.Text);

            mp_msgVictory.Position.x = CTMain.TITLESAFEAREA.center.x - (temp0.x / 2);
            mp_msgDefeat.Position.x = CTMain.TITLESAFEAREA.center.x - (temp3.x / 2);

            // Stacks the two lines with a 16 px gap and centres the whole block vertically.
            mp_msgVictory.Position.y = CTMain.TITLESAFEAREA.center.y - ((temp0.y + temp3.y + 16) / 2);
            mp_msgDefeat.Position.y = mp_msgVictory.Position.y + temp0.y + 16;
        }
        else {
            mp_msgTie2.Text = mp_ReturnRandomInsult(true);
            mp_msgTie1.Visible = true;
            mp_msgTie2.Visible = true;

            Vector2 temp1 = mp_msgTie1.Font.MeasureString(mp_msgTie1.Text);
            Vector2 temp2 = mp_msgTie2.Font.MeasureString(mp_msgTie2.Text);

            mp_msgTie1.Position.x = CTMain.TITLESAFEAREA.center.x - (temp1.x / 2);
            mp_msgTie2.Position.x = CTMain.TITLESAFEAREA.center.x - (temp2.x / 2);

            mp_msgTie1.Position.y = CTMain.TITLESAFEAREA.center.y - ((temp1.y + temp2.y + 16) / 2);
            mp_msgTie2.Position.y = mp_msgTie1.Position.y + temp1.y + 16;
        }
    }
    public string mp_ReturnRandomInsult(bool isTie) {
        string[] s = new string[16];

        int r = 0;
        // Random.Range with int arguments excludes the maximum. Indices 0 to 7 are loser remarks
        // and 8 to 15 are tie remarks.
        if (!isTie) r = UnityEngine.Random.Range(0, 8);
        else r = UnityEngine.Random.Range(8, 16);

        s[0]  = " is, um, not.";
        s[1]  = " gets a Silver 'Meh' -dal.";
        s[2]  = " should aspire to suck less.";
        s[3]  = " might try having a nice, long cry.";
        s[4]  = " is a smelly pirate hooker.";
        s[5]  = " is hopefully good at something else.";
        s[6]  = " is now dead to us. Treat them accordingly.";
        s[7]  = " must now dance for food.";
        // Tie messages
        s[8]  = "Like in a great gamer of soccer...";
        s[9]  = "Oh, how special and egalitarian of you.";
        s[10] = "You're both equally terribad.";
        s[11] = "Stop making out and play the damn game!";
        s[12] = "... is there a gas leak or something?";
        s[13] = "Wow. Super exciting game, folks. Really.";
        s[14] = "Now: grab shivs and finish this in real life!";
        s[15] = "Did you stroke off for a bit there, you two?";

        return s[r];
    }
    #endregion

    #region Ruleset SP Methods
    /// <summary>Performs the necessary actions at the end of a Single-Player level.</summary>
    public void sp_ElevatorDone(Elevator elevator) {
        // Start up an end message that also displays for the remainder of time the lift is in use
        if (!Tracker_ElevatorDeparted) {
            Tracker_ElevatorDeparted = true;

            // The level with this exact name ends the game instead of showing the normal level-end
            // screen.
            if (CTIngame.LevelCurrent.Name != "The F$@! Stops Here") {
                CTMain.Audio.PlaySound(AudioManager.sndChimeLevelEnd);

                // Display a special message for 100% completions of a level
                if (Tracker_CrittersSaved >= CTIngame.TotalSaveableCritters) {
                    spEndMessage.Text = "Perfect! All Critters saved!";
                    spEndMessage.Position.x = CTMain.TITLESAFEAREA.center.x - spEndMessage.Font.MeasureString(spEndMessage.Text).x / 2;
                }
                else {
                    spEndMessage.Text = "Yay! You beat the level!";
                    spEndMessage.Position.x = CTMain.TITLESAFEAREA.center.x - spEndMessage.Font.MeasureString(spEndMessage.Text).x / 2;
                }

                spEndMessage.Visible = true;
                // Preview, non-play-menu starts and level-of-the-week runs use the timed message,
                // which leads to EndLevelCheck in UpdateSP. Normal play shows the next and menu
                // buttons instead.
                if (CTMain.GameState == GameState.Preview || (CTMain.GameState == GameState.Ingame && (CTMainMenu.menuLastActive != (int)MainMenuMode.PlayMenu || CTMainMenu.IsLevelOfTheWeek))) {
                    spEndMessage.TimerActive = true;
                }
                else {
                    if (CTMain.CTIngame.IsNextLevelAvailable()) {
                        CTMain.CTIngame.msgVictoryNext.Visible = CTMain.CTIngame.msgVictoryMenu.Visible = CTMain.CTIngame.btnNext.Visible = CTMain.CTIngame.btnMenu.Visible = true;
                        CTMain.CTIngame.msgVictoryIns.Visible = CTMain.CTIngame.btnInsufficient.Visible = false;
                    }
                    else {
                        CTMain.CTIngame.msgVictoryIns.Visible = CTMain.CTIngame.btnInsufficient.Visible = true;
                        CTMain.CTIngame.msgVictoryNext.Visible = CTMain.CTIngame.msgVictoryMenu.Visible = CTMain.CTIngame.btnNext.Visible = CTMain.CTIngame.btnMenu.Visible = false;
                    }

                    InputManager.CenterMouseOnButton(CTMain.CTIngame.btnNext);
                }

                spEndMessage.AddOutline(2f, CTHUD.cBlack);
                CTHUD.AddMessage(spEndMessage);
            }
            else {
                CTMain.Audio.PlaySound(AudioManager.sndChimeGameEnd);
                spEndGame.Visible = true;
                spEndGame.TimerActive = true;
                spEndGame.AddOutline(2f, CTHUD.cBlack);
                CTHUD.AddMessage(spEndGame);
            }
        }
    }
    #endregion

    #region Ruleset MP Methods
    /// <summary> Check the container of inactive Targets and introduce them into MP gameplay if they're empty. </summary>
    public void mp_FillContainers(Level level) {
        if (P1TargetsActive.Count == 0) {
            int r = 0;
            // The count is fixed when the loop starts, and each pass moves one random target. This
            // transfers every target in random order.
            for (int i = P1TargetsContainer.Count - 1; i >= 0; i--) {
                r = UnityEngine.Random.Range(0, P1TargetsContainer.Count);
                P1TargetsActive.Add(P1TargetsContainer[r]);
                P1TargetsContainer.RemoveAt(r);
            }
        }
        if (P2TargetsActive.Count == 0) {
            int r = 0;
            // Similarly: move our scoring Target over to the available list
            for (int i = P2TargetsContainer.Count - 1; i >= 0; i--) {
                r = UnityEngine.Random.Range(0, P2TargetsContainer.Count);
                P2TargetsActive.Add(P2TargetsContainer[r]);
                P2TargetsContainer.RemoveAt(r);
            }
        }
    }
    /// <summary> Handles logic pertaining to the Elevators in Multiplayer. </summary>
    public void mp_ElevatorUpdate(Level level) {
        // Both lifts must exist. The level has no elevator logic otherwise.
        if (level.Elevator1 == null || level.Elevator2 == null)
            return;

        // Close the the elevator doors after a certain amount of time has passed:
        if (level.Elevator1.Position.y == level.Elevator1.DefaultHeight && level.Elevator1.Enabled)
            mp_doorTimer += Time.deltaTime *  CTMain.GT;
        else mp_doorTimer = 0f;
        if (mp_doorTimer > 4) {
            mp_doorTimer = 0;
            level.Elevator1.Enabled = false;
            level.Elevator2.Enabled = false;
        }

        for (int i =  0; i < 2; i++) {

            // Perform Player 1's Elevator actions first; P2 second.
            elevator = (i == 0) ? level.Elevator1 : level.Elevator2;
            // A missing door ends the whole update, so a problem with lift 1 also skips lift 2.
            if (elevator.DoorL == null) return;

            // Open the doors!
            if (elevator.Position.y == elevator.DefaultHeight && elevator.Enabled == true && elevator.Enabled == true &&
                Vector2.Distance(elevator.DoorL.Position, elevator.Position) < 88f) {
                // Sounds play only for the first lift, so the two lifts moving together don't
                // double them.
                if (Vector2.Distance(elevator.DoorL.Position, elevator.Position) <= 32 && i != 1)
                    CTMain.Audio.PlaySound(AudioManager.sndElevatorOpen);

                elevator.DoorL.Position -= elevator.vecMove * 64f * Time.deltaTime *  CTMain.GT;
                elevator.DoorR.Position += elevator.vecMove * 64f * Time.deltaTime *  CTMain.GT;
            }
            // Close the doors!
            if (elevator.Enabled == false && Vector2.Distance(elevator.DoorL.Position, elevator.Position) > 32f) {
                if (Vector2.Distance(elevator.DoorL.Position, elevator.Position) >= 88 && i != 1)
                    CTMain.Audio.PlaySound(AudioManager.sndElevatorClose);

                elevator.DoorL.Position += elevator.vecMove * 64f * Time.deltaTime *  CTMain.GT;
                elevator.DoorR.Position -= elevator.vecMove * 64f * Time.deltaTime *  CTMain.GT;

                // The doors snap shut at exactly 32 px so that the equality sawIndex below can hold.
                if (Vector2.Distance(elevator.DoorL.Position, elevator.Position) <= 32f) {
                    elevator.DoorL.Position = elevator.Position - elevator.vec32;
                    elevator.DoorR.Position = elevator.Position + elevator.vec32;
                }
            }

            // All of the above logic isn't necessary to run if the doors are closed: let it process the other.
            if (elevator.Enabled == false && elevator.DoorL.Position == elevator.Position - elevator.vec32) {
                // Remove every item within the elevator space
                foreach (LevelObject lo in level.ListAllObjects) {
                    if (lo.Captured == true && Extensions.MyExtensions.Intersects(elevator.BoundingRect, lo.BoundingRect)) {
                        lo.ScheduleRemoval = true;
                    }
                }

                // Move the lift up (if it hasn't moved past a certain height... then stop the movement)
                if (elevator.Position.y >= -elevator.Origin.y && mp_liftOff[i] == true) {
                    elevator.Position += elevator.vecLiftoff * -128f * Time.deltaTime *  CTMain.GT;
                    elevator.DoorL.Position += elevator.vecLiftoff * -128f * Time.deltaTime *  CTMain.GT;
                    elevator.DoorR.Position += elevator.vecLiftoff * -128f * Time.deltaTime *  CTMain.GT;
                    for (int c = 0; c < elevator.Rope.Length; c++)
                        elevator.Rope[c].Position += elevator.vecLiftoff * -128f * Time.deltaTime *  CTMain.GT;
                }
                // Stop the upper movement if the timer is out or the lift has exceeded its height
                if (elevator.Position.y < -elevator.Origin.y && elevator.Enabled == false)
                    mp_liftOff[i] = false;
                // Move the lift down, if the lift is above ground and won't be moving upwards again
                if (mp_liftOff[i] == false) {
                    if (elevator.Position.y < elevator.DefaultHeight) {
                        elevator.Position += elevator.vecLiftoff * 128f * Time.deltaTime *  CTMain.GT;
                        elevator.DoorL.Position += elevator.vecLiftoff * 128f * Time.deltaTime *  CTMain.GT;
                        elevator.DoorR.Position += elevator.vecLiftoff * 128f * Time.deltaTime *  CTMain.GT;
                        for (int c = 0; c < elevator.Rope.Length; c++)
                            elevator.Rope[c].Position += elevator.vecLiftoff * 128f * Time.deltaTime *  CTMain.GT;

                        // And stop the elevator when it's at its head height
                        if (elevator.Position.y >= elevator.DefaultHeight) {
                            elevator.Position = new Vector2(elevator.Position.x, elevator.DefaultHeight);
                            elevator.Enabled = true;
                            mp_liftOff[i] = true;
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region Special Level Critter Counters
    /// <summary>
    /// Decoy and ghost critters are ignored. Each real death spawns a new critter at the centre,
    /// and the first one restarts the paused clock while saws remain.
    /// </summary>
    void CountDeathsSaw(Critter critter, DeathType deathType) {
        if (critter.IsDecoyCritter || critter.IsGhostObject) return;
        if (Tracker_ListofSaws.Count > 0) {
            Special_TimerPaused = false;
        }

        Critter c = new Critter(new Rect(0, 0, 50, 60), 30);
        c.Position = new Vector2(CTMain.TITLESAFEAREA.center.x, CTMain.TITLESAFEAREA.center.y);
        CTIngame.LevelCurrent.ListAllObjects.Add(c);
    }
    void CountDeaths(Critter critter, DeathType deathType) {
        if (critter.IsDecoyCritter || critter.IsGhostObject) return;

        if (CTIngame.LevelCurrent.Name == strNamePigeons && deathType == DeathType.Exploded) {
            Special_Score++;
            CTMain.Audio.PlaySound(AudioManager.sndBeepGreat);
        }
        if (CTIngame.LevelCurrent.Name == strNameMass) {
            // Deaths after the countdown shows 0 and "00" no longer score.
            if (Special_TimerSeconds == 0 && Special_strTenths == str00) Special_TimerPaused = true;
            else Special_TimerPaused = false;
            if (!Special_TimerPaused) {
                if ((deathType == DeathType.Chopped || deathType == DeathType.Zapped)) {
                    Special_Score++;
                    Special_vecScore.x = CTMain.TITLESAFEAREA.center.x - CTMain.Font48.MeasureString(Special_strScore).x / 2f;
                    CTMain.Audio.PlaySound(AudioManager.sndBeepGreat);
                }
            }
        }
        // In the arena and boss levels, any real critter death ends the run.
        if (CTIngame.LevelCurrent.Name == strNameArena) {
            CTMain.CTIngame.msgSpecialComplete.Visible = true;
            CTMain.CTIngame.msgSpecialRetry.Visible = true;
            CTMain.CTIngame.msgSpecialQuit.Visible = true;
            Special_TimerPaused = true;
        }
        if (CTIngame.LevelCurrent.Name == strNameLaser && deathType == DeathType.Zapped) {
            Special_Score++;
            CTMain.Audio.PlaySound(AudioManager.sndBeepGreat);
        }
        if (CTIngame.LevelCurrent.Name == strNameBoss) {
            CTMain.CTIngame.msgSpecialComplete.Visible = true;
            CTMain.CTIngame.msgSpecialRetry.Visible = true;
            CTMain.CTIngame.msgSpecialQuit.Visible = true;
        }
    }
    #endregion

    #region Boss Level Special Methods
    public void CreateBomb(Button button, ButtonAlert alert) {
        // Only a press counts, and only outside the 1 s cooldown. The bomb drops above the first
        // light that shares the button's colour.
        if (alert == ButtonAlert.Down && !bBombCalled) {
            for (int i = CTIngame.LevelCurrent.ListAllObjects.Count - 1; i >= 0; i--) {
                if (CTIngame.LevelCurrent.ListAllObjects[i].Type == typeof(ButtonLight) &&
                    button.ColorIndex == CTIngame.LevelCurrent.ListAllObjects[i].ColorIndex) {
                    puBomb bomb = new puBomb(new Vector2(CTIngame.LevelCurrent.ListAllObjects[i].Position.x, -64f), Vector2.zero);
                    bBombCalled = true;
                    break;
                }
            }
        }
    }
    public void NextBoss() {
        if (CTMain.CTIngame.msgSpecialComplete.Visible) return;

        Special_Score++;
        CTMain.Audio.PlaySound(AudioManager.sndBeepGreat);

        Tracker_BossNumber++;
        // Bosses cycle through indices 0 to 4, and each wrap adds a round. The first call gives
        // index 1, the Buzzsaw boss.
        if (Tracker_BossNumber == 5) {
            Tracker_BossNumber = 0; Tracker_BossRound++;
        }
        if (Tracker_BossNumber == 0) {
            BossBot bb = new BossBot(new Rect(0, 0, 256, 256), 48);
            // Boss heights are offsets from the first target player's y.
            bb.Position = new Vector2(CTMain.TITLESAFEAREA.center.x, CTIngame.TargetPlayer[0].Position.y + BossHeightBomb);
            bb.BossType = BossBotType.Timebombs;
            CTIngame.LevelCurrent.ListAllObjects.Add(bb);
        }
        else if (Tracker_BossNumber == 1) {
            BossBot bb = new BossBot(new Rect(0, 0, 256, 256), 48);
            bb.Position = new Vector2(CTMain.TITLESAFEAREA.center.x, CTIngame.TargetPlayer[0].Position.y + BossHeightSaw);
            bb.BossType = BossBotType.Buzzsaw;
            CTIngame.LevelCurrent.ListAllObjects.Add(bb);
        }
        else if (Tracker_BossNumber == 2) {
            BossBot bb = new BossBot(new Rect(0, 0, 256, 256), 48);
            bb.Position = new Vector2(CTMain.TITLESAFEAREA.center.x, CTIngame.TargetPlayer[0].Position.y + BossHeightDrillZap);
            bb.BossType = BossBotType.Drill;
            CTIngame.LevelCurrent.ListAllObjects.Add(bb);
        }
        else if (Tracker_BossNumber == 3) {
            BossBot bb = new BossBot(new Rect(0, 0, 256, 256), 48);
            bb.Position = new Vector2(CTMain.TITLESAFEAREA.center.x, CTIngame.TargetPlayer[0].Position.y + BossHeightFlame);
            bb.BossType = BossBotType.Flamethrower;
            CTIngame.LevelCurrent.ListAllObjects.Add(bb);
        }
        else if (Tracker_BossNumber == 4) {
            BossBot bb = new BossBot(new Rect(0, 0, 256, 256), 48);
            bb.Position = new Vector2(CTMain.TITLESAFEAREA.center.x, CTIngame.TargetPlayer[0].Position.y + BossHeightDrillZap);
            bb.BossType = BossBotType.Zapper;
            CTIngame.LevelCurrent.ListAllObjects.Add(bb);
        }
    }
    #endregion

    /// <summary>
    /// The handlers removed here must match what was subscribed. The pigeons, arena, massacre and
    /// laser levels share eLaserDeath.
    /// </summary>
    public void Unsubscribe(string str) {
        if (CTIngame.LevelCurrent.RulesetType == RulesetType.Singleplayer)
            Elevator.ElevatorHandler -= eRulesetElevator;

        if (str == strNameSaws)
            Critter.DeathHandler -= eSawDeath;
        else if (str == strNameLaser || str == strNameMass || str == strNameArena || str == strNamePigeons)
            Critter.DeathHandler -= eLaserDeath;
        else if (str == strNameBoss) {
            Critter.DeathHandler -= eBossDeath;
            Button.ButtonHandler -= eBossButton;
        }
    }
}

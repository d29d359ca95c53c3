/*
 * Loads every audio clip at startup, plays one-shot effects and critter voices, keeps looping
 * ambient sounds in step with the objects in the current level, and picks and cross-fades
 * background music from the game state. Initialize must run first, because it creates the
 * AudioSource components on Content.AudioContainer that every play method and Update use.
 * UpdateProfanitySettings must fill the voice lists before any dying or ungrabbed line is picked.
 * Update is meant to run once per frame: it scans level objects to toggle loops, counts down
 * spoken-voice timers to space out idle chatter, chooses a MusicType and hands the chosen source
 * to QueueMusic, which UpdateSongPlaying then fades in. Static clips, sources and flags are shared
 * with the rest of the game, and the sources in InstanceList are paused together when play leaves
 * the in-game or preview states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Instance fields hold the sources, timers and music state that Update drives, while clips,
/// looping sources and flags that other game code reads or sets are static.
/// </summary>
public class AudioManager
{
    // A temporary variable used to determine random ranges.
    int r;

    // Static Variables /////////////////////////////////////////
    public static float Pitch = 0.0f;
    public static float Pan = 0.0f;
    /// <summary>
    /// Current music category; Update recomputes it every frame and compares it with OldMusicType
    /// to detect a change.
    /// </summary>
    public static MusicType MusicType = MusicType.Menu;
    /// <summary>
    /// Every source made by CreateManagedSource is added here so Update can pause them all at once
    /// when play leaves Ingame or Preview; the shown code only adds to it.
    /// </summary>
    public static List<AudioSource> InstanceList = new List<AudioSource>();

    /// <summary>
    /// Effect volume as a 0 to 1 factor: the stored setting is divided by 10, so a setting of 7
    /// gives 0.7, and before PlayerInfo exists it falls back to 0.9.
    /// </summary>
    public static decimal VolumeSound
    {
        get { if (CTMain.PlayerInfo != null) { return (decimal)(CTMain.PlayerInfo.VolumeSoundFX / 10f); } else { return 0.9m; } }
    }

    /// <summary>
    /// Same scaling for music, with 0.8 when no PlayerInfo is loaded; UpdateSongPlaying multiplies
    /// it into every track volume.
    /// </summary>
    public static decimal VolumeMusic
    {
        get { if (CTMain.PlayerInfo != null) { return (decimal)(CTMain.PlayerInfo.VolumeMusic / 10f); } else { return 0.8m; } }
    }

    /// <summary>
    /// Voice volume, defaulting to 1.0; PlayVocals applies it to each critter's own source.
    /// </summary>
    public static decimal VolumeVoice
    {
        get { if (CTMain.PlayerInfo != null) { return (decimal)(CTMain.PlayerInfo.VolumeVoice / 10f); } else { return 1.0m; } }
    }

    static int bloodGushersActive = 0;
    /// <summary>
    /// Count of active blood gush emitters, set from outside; Update keeps the gush loop running
    /// while it is above zero.
    /// </summary>
    public static int BloodGushersActive
    {
        get
        {
            // Reading the value outside Ingame and Preview zeroes it, so a count left over from a
            // finished level cannot keep the gush loop alive in menus.
            if (CTMain.GameState != GameState.Ingame && CTMain.GameState != GameState.Preview) { bloodGushersActive = 0; }
            return bloodGushersActive;
        }
        set
        {
            bloodGushersActive = value;
        }
    }

    // Sound Assets /////////////////////////////////////////////
    // @ Menu ------------------------------
    // Source Container for all sounds.

    public AudioSource DefaultSource; // A general source not buffered by the sound container. 
   

    // Sound Sources and sources for all the impact sounds. For now 4 are used so the same sound can player multiple times.
    public AudioSource[] DefaultSources = new AudioSource[4];
    // the source meant for the critters, they have a higher pitch
    public AudioSource DefaultCritter;
    // Will iterate and switch between the sounds when PlaySound is done. 
    int iCurrentSource = 0;

    // Critter vocalization clips and the lists built from them by the profanity setting.
    public static AudioClip[] vocAboutToDie_No = new AudioClip[14];
    /// <summary>
    /// Array sizes must match the number of clips Initialize loads into each one, because
    /// PlayVocals picks indices over the full Length and an unfilled slot would be null.
    /// </summary>
    public static AudioClip[] vocAboutToDie_Low = new AudioClip[4];
    public static AudioClip[] vocAboutToDie_Salty = new AudioClip[8];
    /// <summary>
    /// The two VocList lists are rebuilt by UpdateProfanitySettings from the No, Low and Salty
    /// sets, and they stay empty until it runs.
    /// </summary>
    public static List<AudioClip> VocList_AboutToDie = new List<AudioClip>();
    public static AudioClip[] vocIdleHappy = new AudioClip[8];
    public static AudioClip[] vocIdleMorbid = new AudioClip[8];
    public static bool CrittersAreMorbid = false;
    public static List<AudioClip> VocList_Idle = new List<AudioClip>();
    public static AudioClip[] vocGrabbed = new AudioClip[8];
    public static AudioClip[] vocUngrabbed_Sexy = new AudioClip[10];
    public static AudioClip[] vocUngrabbed_No = new AudioClip[6];
    public static AudioClip[] vocUngrabbed_Low = new AudioClip[6];
    public static AudioClip vocUngrabbed_Salty01;
    public static List<AudioClip> VocList_Ungrabbed = new List<AudioClip>();
    public static AudioClip[] vocImpact = new AudioClip[19];
    public static AudioClip[] vocFalling = new AudioClip[4];
    public static AudioClip[] vocOnFire = new AudioClip[4];

    internal AudioClip sngMenu;
    AudioClip sngBossBattle;
    AudioClip sngCredits;
    internal AudioSource sngMenuSE;
    AudioSource sngBossBattleSE;
    AudioSource sngCreditsSE;


    // Songs for the ingame.
    int Track = 0;
    /// <summary>
    /// Track indexes sngIngame and sngIngameSE. NextTrack wraps after TrackTotal (3) and
    /// UpdateSongPlaying wraps at the array length (4), so both keep Track within 0 to 3.
    /// </summary>
    int TrackTotal = 3;
    AudioClip[] sngIngame = new AudioClip[4];
    AudioSource[] sngIngameSE = new AudioSource[4];
    
     /// <summary>
     /// The music source currently audible, static so other code can read it; it is null until the
     /// first queued track starts.
     /// </summary>
     public static AudioSource SongCurrent;
     /// <summary>
     /// Loop index used while counting down vocalsBeingSpoken in Update.
     /// </summary>
     private int vocalsTest;

    /// <summary>
    /// Values saved at the end of the previous Update, used to detect a music type change and the
    /// frame on which play leaves Ingame or Preview.
    /// </summary>
    MusicType OldMusicType;
    GameState oldGameState;
    /// <summary>
    /// Set only for the Update in which the music type changes, and cleared once the new track has
    /// been queued.
    /// </summary>
    bool Transitioning = false;

    public Dictionary<AudioClip, AudioClip> VocInstanceDictionary = new Dictionary<AudioClip,AudioClip>();

    // Map or SFX Sounds

    public static AudioClip vocBossDestroyPinch;
    /// <summary>
    /// Each boss voice line gets a managed looping source so it pauses with the game; Initialize
    /// switches vocBossWelcomeSE to play once.
    /// </summary>
    public static AudioSource vocBossDestroyPinchSE;
    public static AudioClip vocBossBeepDisappoint;
    public static AudioSource vocBossBeepDisappointSE;
    public static AudioClip vocBossGoto;
    public static AudioSource vocBossGotoSE;
    public static AudioClip vocBossLadyGaga;
    public static AudioSource vocBossLadyGagaSE;
    public static AudioClip vocBossWelcome;
    public static AudioSource vocBossWelcomeSE;
    public static AudioClip vocBossMutilate;
    public static AudioSource vocBossMutilateSE;
    public static AudioClip vocBossOw;
    public static AudioClip vocBossDie;

    public static AudioClip sndMenuClick;
    public static AudioClip sndMenuMove;
    public static AudioClip sndGhostClick;
    public static AudioClip sndAlertUp;
    public static AudioClip sndAlertDown;
    public static AudioClip sndAlertBad;
    AudioClip sndTargetFlick1;
    public static AudioClip sndBeepGreat;
    public static AudioClip sndAchievemint;
    public static AudioClip sndChimeLevelEnd;
    public static AudioClip sndChimeLevelFail;
    public static AudioClip sndChimeGameEnd;
    public static AudioClip sndLevelUnlock;
    public static AudioClip sndDrill;
    public static AudioClip sndLighter;
    public static AudioClip sndFireball;
    public static AudioClip sndShockwave;
    public static AudioClip sndPowerupAcquired;
    public static AudioClip sndBubbleCreate;
    public static AudioClip sndSpring;
    public static AudioClip sndBubblePop;
    public static AudioClip sndButtonClickPressure;
    public static AudioClip sndOildrumGlug;
    public static AudioClip sndLiveWireSparks;
    public static AudioClip sndBuzzsaw;
    public static AudioClip sndObjectTink1;
    public static AudioClip sndObjectThunk1;
    public static AudioClip sndElevatorOpen;
    public static AudioClip sndElevatorClose;
    static AudioClip sndRain;
    /// <summary>
    /// Started by Update in storm levels; as a managed source it is paused when play leaves the
    /// level.
    /// </summary>
    public static AudioSource sndRainSE;

    /// <summary>
    /// Looping sources that Update starts and pauses each frame from the level's objects.
    /// </summary>
    AudioClip sndZapperBuzz;
    AudioSource sndZapperBuzzSE;
    AudioClip sndFans;
    AudioSource sndFansSE;

    
    AudioClip sndSplatter1;
    public static AudioClip sndDeathSplat1;
    public static AudioClip sndDeathShocked;
    public static AudioClip sndSplatBig;
    public static AudioClip sndSplatSmall;
    public static AudioClip sndBloodGush;
    public static AudioSource sndBloodGushSE;
    /// <summary>
    /// Drives the fade of the gush loop over one second of game-scaled time after the last emitter
    /// stops.
    /// </summary>
    float BloodGushTimer;


    public static AudioClip sndIgnite;
    public static AudioClip sndBombFuse;
    public static AudioSource sndBombFuseSE;
    public static AudioClip sndHiss;

    AudioClip sndBreak01, sndBreak02;
    AudioClip sndOilBubbles01, sndOilBubbles02;
    public static AudioClip sndWaterSplashLg;
    
    public static AudioClip sndLaserBlast;
    public static AudioClip sndLaserImpact;

    public static AudioClip sndFireCrackle1;
    public static AudioSource sndFireCrackleSE;

    AudioClip sndExplosion1, sndExplosion2, sndExplosion3;


    // Remaining durations of the vocals being spoken, so critters wait before talking again. ////////////////////////
    private List<float> vocalsBeingSpoken = new List<float>();
    /// <summary>
    /// Seconds since the last idle-chatter attempt. When the timer reaches IdleSpeakThreshold,
    /// Update tries to make one idle critter speak and picks a new threshold.
    /// </summary>
    private float IdleSpeakTimer = 0, IdleSpeakThreshold = 8;
    /// <summary>
    /// Flags recomputed by the object scan in Update every frame; playZapperBuzz is static so other
    /// code can read it.
    /// </summary>
    bool playBombFuse = false;
    public static bool playZapperBuzz = false;
    bool playFan = false;
    /// <summary>
    /// Music source waiting to replace SongCurrent; UpdateSongPlaying starts it after the fade-out,
    /// or at once when nothing is playing.
    /// </summary>
    AudioSource sngQueuedTrack;
    /// <summary>
    /// Fade-out state: fFadeOutTimer climbs to fFadeOutThreshold (0.7 s) while the current song's
    /// volume drops linearly to zero.
    /// </summary>
    bool bFadeOutMusic = false;
    float fFadeOutTimer = 0;
    float fFadeOutThreshold = 0.7f;
    /// <summary>
    /// Extra music multiplier: 0.6 while in-game music plays in menus and 1.0 otherwise, recomputed
    /// on every UpdateSongPlaying call.
    /// </summary>
    float fVolumeAdjust = 1.0f;

    // Constructors
    /// <summary>
    /// Creates a sound manager.
    /// </summary>
    public AudioManager() { }
    

    /// <summary>
    /// Loads an audio clip from the content.
    /// </summary>
    private void LoadAndRegister(out AudioClip se, string str)
    {
        // Loads the clip straight into the caller's array slot or field through the out parameter;
        // nothing else is recorded.
        se = Content.Load<AudioClip>(str);
    }
        
    /// <summary>
    /// Creates the audio sources and loads all sound and music assets.
    /// </summary>
    public void Initialize()
    {
        // All sources are components on the one shared Content.AudioContainer object.
        // DefaultCritter is pitched up to 1.25 for critter screams.
        DefaultSource = Content.AudioContainer.AddComponent<AudioSource>();
        DefaultCritter = Content.AudioContainer.AddComponent<AudioSource>();
        DefaultCritter.pitch = 1.25f;
       // Four sources let up to four overlapping PlaySound effects take turns.
       for (int i = 0; i < DefaultSources.Length; i++)
            DefaultSources[i] = Content.AudioContainer.AddComponent<AudioSource>();

        sngIngame[0] = Content.Load<AudioClip>("Audio/Music/track1");
        sngIngame[1] = Content.Load<AudioClip>("Audio/Music/track2");
        sngIngame[2] = Content.Load<AudioClip>("Audio/Music/track3");
        sngIngame[3] = Content.Load<AudioClip>("Audio/Music/track4");
        for (int i = 0; i < sngIngame.Length; i++)
        {
            // Each track gets a managed source; CreateManagedSource turns looping on, and the next
            // statement turns it off again so a finished track stops and UpdateSongPlaying can
            // advance.
            CreateManagedSource(sngIngame[i], ref sngIngameSE[i]);
        }
        // Ingame tracks don't loop so the next track can follow.
        sngIngameSE[0].loop = sngIngameSE[1].loop = sngIngameSE[2].loop = sngIngameSE[3].loop = false;
        
        // Credits Music
        sngCredits = Content.Load<AudioClip>("Audio/Music/credits");
        CreateManagedSource(sngCredits, ref sngCreditsSE);

        sngBossBattle = Content.Load<AudioClip>("Audio/Music/bossTrack");
        CreateManagedSource(sngBossBattle, ref sngBossBattleSE);


        // Loading the critter vocalizations.
        VocInstanceDictionary.Clear();

        // Every index of each vocal array is filled here one clip at a time, matching the array
        // sizes declared above.
        LoadAndRegister(out vocAboutToDie_Low[0], "Audio/Critters/atd_Low01");
        LoadAndRegister(out vocAboutToDie_Low[1], "Audio/Critters/atd_Low02");
        LoadAndRegister(out vocAboutToDie_Low[2], "Audio/Critters/atd_Low03");
        LoadAndRegister(out vocAboutToDie_Low[3], "Audio/Critters/atd_Low04");

        LoadAndRegister(out vocAboutToDie_No[0], "Audio/Critters/atd_No01");
        LoadAndRegister(out vocAboutToDie_No[1], "Audio/Critters/atd_No02");
        LoadAndRegister(out vocAboutToDie_No[2], "Audio/Critters/atd_No03");
        LoadAndRegister(out vocAboutToDie_No[3], "Audio/Critters/atd_No04");
        LoadAndRegister(out vocAboutToDie_No[4], "Audio/Critters/atd_No05");
        LoadAndRegister(out vocAboutToDie_No[5], "Audio/Critters/atd_No06");
        LoadAndRegister(out vocAboutToDie_No[6], "Audio/Critters/atd_No07");
        LoadAndRegister(out vocAboutToDie_No[7], "Audio/Critters/atd_No08");
        LoadAndRegister(out vocAboutToDie_No[8], "Audio/Critters/atd_No09");
        LoadAndRegister(out vocAboutToDie_No[9], "Audio/Critters/atd_No10");
        LoadAndRegister(out vocAboutToDie_No[10], "Audio/Critters/atd_No11");
        LoadAndRegister(out vocAboutToDie_No[11], "Audio/Critters/atd_No12");
        LoadAndRegister(out vocAboutToDie_No[12], "Audio/Critters/atd_No13");
        LoadAndRegister(out vocAboutToDie_No[13], "Audio/Critters/atd_No14");

        LoadAndRegister(out vocAboutToDie_Salty[0], "Audio/Critters/atd_Salty01");
        LoadAndRegister(out vocAboutToDie_Salty[1], "Audio/Critters/atd_Salty02");
        LoadAndRegister(out vocAboutToDie_Salty[2], "Audio/Critters/atd_Salty03");
        LoadAndRegister(out vocAboutToDie_Salty[3], "Audio/Critters/atd_Salty04");
        LoadAndRegister(out vocAboutToDie_Salty[4], "Audio/Critters/atd_Salty05");
        LoadAndRegister(out vocAboutToDie_Salty[5], "Audio/Critters/atd_Salty06");
        LoadAndRegister(out vocAboutToDie_Salty[6], "Audio/Critters/atd_Salty07");
        LoadAndRegister(out vocAboutToDie_Salty[7], "Audio/Critters/atd_Salty08");

        // Idle sets: PlayVocals uses the Happy lines while more than half of the level's original
        // critters remain, and the Morbid lines otherwise.
        LoadAndRegister(out vocIdleHappy[0], "Audio/Critters/h01");
        LoadAndRegister(out vocIdleHappy[1], "Audio/Critters/h02");
        LoadAndRegister(out vocIdleHappy[2], "Audio/Critters/h03");
        LoadAndRegister(out vocIdleHappy[3], "Audio/Critters/h04");
        LoadAndRegister(out vocIdleHappy[4], "Audio/Critters/h05");
        LoadAndRegister(out vocIdleHappy[5], "Audio/Critters/h06");
        LoadAndRegister(out vocIdleHappy[6], "Audio/Critters/h07");
        LoadAndRegister(out vocIdleHappy[7], "Audio/Critters/h08");

        LoadAndRegister(out vocIdleMorbid[0], "Audio/Critters/m01");
        LoadAndRegister(out vocIdleMorbid[1], "Audio/Critters/m02");
        LoadAndRegister(out vocIdleMorbid[2], "Audio/Critters/m03");
        LoadAndRegister(out vocIdleMorbid[3], "Audio/Critters/m04");
        LoadAndRegister(out vocIdleMorbid[4], "Audio/Critters/m05");
        LoadAndRegister(out vocIdleMorbid[5], "Audio/Critters/m06");
        LoadAndRegister(out vocIdleMorbid[6], "Audio/Critters/m07");
        LoadAndRegister(out vocIdleMorbid[7], "Audio/Critters/m08");

        LoadAndRegister(out vocGrabbed[0], "Audio/Critters/grab01");
        LoadAndRegister(out vocGrabbed[1], "Audio/Critters/grab02");
        LoadAndRegister(out vocGrabbed[2], "Audio/Critters/grab03");
        LoadAndRegister(out vocGrabbed[3], "Audio/Critters/grab04");
        LoadAndRegister(out vocGrabbed[4], "Audio/Critters/grab05");
        LoadAndRegister(out vocGrabbed[5], "Audio/Critters/grab06");
        LoadAndRegister(out vocGrabbed[6], "Audio/Critters/grab07");
        LoadAndRegister(out vocGrabbed[7], "Audio/Critters/grab08");

        // The Sexy lines play when a critter is dropped while not blinking; the No, Low and single
        // Salty lines feed VocList_Ungrabbed for the blinking case.
        LoadAndRegister(out vocUngrabbed_Sexy[0], "Audio/Critters/s01");
        LoadAndRegister(out vocUngrabbed_Sexy[1], "Audio/Critters/s02");
        LoadAndRegister(out vocUngrabbed_Sexy[2], "Audio/Critters/s03");
        LoadAndRegister(out vocUngrabbed_Sexy[3], "Audio/Critters/s04");
        LoadAndRegister(out vocUngrabbed_Sexy[4], "Audio/Critters/s05");
        LoadAndRegister(out vocUngrabbed_Sexy[5], "Audio/Critters/s06");
        LoadAndRegister(out vocUngrabbed_Sexy[6], "Audio/Critters/s07");
        LoadAndRegister(out vocUngrabbed_Sexy[7], "Audio/Critters/s08");
        LoadAndRegister(out vocUngrabbed_Sexy[8], "Audio/Critters/s09");
        LoadAndRegister(out vocUngrabbed_Sexy[9], "Audio/Critters/s10");

        LoadAndRegister(out vocUngrabbed_No[0], "Audio/Critters/w01");
        LoadAndRegister(out vocUngrabbed_No[1], "Audio/Critters/w02");
        LoadAndRegister(out vocUngrabbed_No[2], "Audio/Critters/w03");
        LoadAndRegister(out vocUngrabbed_No[3], "Audio/Critters/w04");
        LoadAndRegister(out vocUngrabbed_No[4], "Audio/Critters/w05");
        LoadAndRegister(out vocUngrabbed_No[5], "Audio/Critters/w06");

        LoadAndRegister(out vocUngrabbed_Low[0], "Audio/Critters/wl01");
        LoadAndRegister(out vocUngrabbed_Low[1], "Audio/Critters/wl02");
        LoadAndRegister(out vocUngrabbed_Low[2], "Audio/Critters/wl03");
        LoadAndRegister(out vocUngrabbed_Low[3], "Audio/Critters/wl04");
        LoadAndRegister(out vocUngrabbed_Low[4], "Audio/Critters/wl05");
        LoadAndRegister(out vocUngrabbed_Low[5], "Audio/Critters/wl06");

        LoadAndRegister(out vocUngrabbed_Salty01, "Audio/Critters/ws01");
        

        LoadAndRegister(out vocImpact[0], "Audio/Critters/imp01");
        LoadAndRegister(out vocImpact[1], "Audio/Critters/imp02");
        LoadAndRegister(out vocImpact[2], "Audio/Critters/imp03");
        LoadAndRegister(out vocImpact[3], "Audio/Critters/imp04");
        LoadAndRegister(out vocImpact[4], "Audio/Critters/imp05");
        LoadAndRegister(out vocImpact[5], "Audio/Critters/imp06");
        LoadAndRegister(out vocImpact[6], "Audio/Critters/imp07");
        LoadAndRegister(out vocImpact[7], "Audio/Critters/imp08");
        LoadAndRegister(out vocImpact[8], "Audio/Critters/imp09");
        LoadAndRegister(out vocImpact[9], "Audio/Critters/imp10");
        LoadAndRegister(out vocImpact[10], "Audio/Critters/imp11");
        LoadAndRegister(out vocImpact[11], "Audio/Critters/imp12");
        LoadAndRegister(out vocImpact[12], "Audio/Critters/imp13");
        LoadAndRegister(out vocImpact[13], "Audio/Critters/imp14");
        LoadAndRegister(out vocImpact[14], "Audio/Critters/imp15");
        LoadAndRegister(out vocImpact[15], "Audio/Critters/imp16");
        LoadAndRegister(out vocImpact[16], "Audio/Critters/imp17");
        LoadAndRegister(out vocImpact[17], "Audio/Critters/imp18");
        LoadAndRegister(out vocImpact[18], "Audio/Critters/imp19");
        
        LoadAndRegister(out vocFalling[0], "Audio/Critters/falling01");
        LoadAndRegister(out vocFalling[1], "Audio/Critters/falling02");
        LoadAndRegister(out vocFalling[2], "Audio/Critters/falling03");
        LoadAndRegister(out vocFalling[3], "Audio/Critters/falling04");

        LoadAndRegister(out vocOnFire[0], "Audio/Critters/fire01");
        LoadAndRegister(out vocOnFire[1], "Audio/Critters/fire02");
        LoadAndRegister(out vocOnFire[2], "Audio/Critters/fire03");
        LoadAndRegister(out vocOnFire[3], "Audio/Critters/fire04");

        // Special Map Objects //////////////////////////////////
        vocBossDestroyPinch = Content.Load<AudioClip>("Audio/Bosses/destroyPinch");
        CreateManagedSource(vocBossDestroyPinch, ref vocBossDestroyPinchSE);
        vocBossBeepDisappoint = Content.Load<AudioClip>("Audio/Bosses/disappoint");
        CreateManagedSource(vocBossBeepDisappoint, ref vocBossBeepDisappointSE);
        vocBossGoto = Content.Load<AudioClip>("Audio/Bosses/goto");
        CreateManagedSource(vocBossGoto, ref vocBossGotoSE);
        vocBossLadyGaga = Content.Load<AudioClip>("Audio/Bosses/ladygaga");
        CreateManagedSource(vocBossLadyGaga, ref vocBossLadyGagaSE);
        
        vocBossMutilate = Content.Load<AudioClip>("Audio/Bosses/mutilate");
        CreateManagedSource(vocBossMutilate, ref vocBossMutilateSE);
        vocBossWelcome = Content.Load<AudioClip>("Audio/Bosses/welcomeToDie");
        CreateManagedSource(vocBossWelcome, ref vocBossWelcomeSE);
        // Unlike the other boss lines, this welcome line plays once instead of looping.
        vocBossWelcomeSE.loop = false;
        vocBossOw = Content.Load<AudioClip>("Audio/Bosses/ow");
        vocBossDie = Content.Load<AudioClip>("Audio/Bosses/shuttingDown");

        sndDrill = Content.Load<AudioClip>("Audio/Sound/bossDrill2");
        sndLighter = Content.Load<AudioClip>("Audio/Sound/flamethrowerPrep");

        sndMenuClick = Content.Load<AudioClip>("Audio/Sound/selectClick");
        sndMenuMove = Content.Load<AudioClip>("Audio/Sound/selectMove");
        sndGhostClick = Content.Load<AudioClip>("Audio/Sound/ghostClick");
        sndAchievemint = Content.Load<AudioClip>("Audio/Sound/achievemint");
        sndChimeGameEnd = Content.Load<AudioClip>("Audio/Sound/chimeGameEnd");
        sndChimeLevelEnd = Content.Load<AudioClip>("Audio/Sound/chimeLevelEnd");
        sndChimeLevelFail = Content.Load<AudioClip>("Audio/Sound/chimeLevelFail");
        sndLevelUnlock = Content.Load<AudioClip>("Audio/Sound/levelUnlock");
        
        sndAlertUp = Content.Load<AudioClip>("Audio/Sound/alertGoodUp");
        sndAlertDown = Content.Load<AudioClip>("Audio/Sound/alertGoodDown");
        sndAlertBad = Content.Load<AudioClip>("Audio/Sound/alertBad");
        sndTargetFlick1 = Content.Load<AudioClip>("Audio/Sound/targetFlick1");
        sndBeepGreat = Content.Load<AudioClip>("Audio/Sound/beepGreat");


        sndBubbleCreate = Content.Load<AudioClip>("Audio/Sound/bubbleCreate");
        sndBubblePop = Content.Load<AudioClip>("Audio/Sound/bubblePop");
        sndSpring = Content.Load<AudioClip>("Audio/Sound/spring");
        sndButtonClickPressure = Content.Load<AudioClip>("Audio/Sound/buttonClick2");
        sndOildrumGlug = Content.Load<AudioClip>("Audio/Sound/oilGlug1");
        sndLiveWireSparks = Content.Load<AudioClip>("Audio/Sound/sparks");
        sndBuzzsaw = Content.Load<AudioClip>("Audio/Sound/buzzsaw");
        sndObjectTink1 = Content.Load<AudioClip>("Audio/Sound/objectTink1");
        sndObjectThunk1 = Content.Load<AudioClip>("Audio/Sound/objectThunk1");
        sndElevatorOpen = Content.Load<AudioClip>("Audio/Sound/elevatorOpen");
        sndElevatorClose = Content.Load<AudioClip>("Audio/Sound/elevatorClose");

        sndFireball = Content.Load<AudioClip>("Audio/Sound/fireballLaunch");
        sndShockwave = Content.Load<AudioClip>("Audio/Sound/shockwave");
        sndPowerupAcquired = Content.Load<AudioClip>("Audio/Sound/powerupAcquired");

        sndRain = Content.Load<AudioClip>("Audio/Sound/rain");
        CreateManagedSource(sndRain, ref sndRainSE);
        // Rain and zapper start at 0.3, but Update sets both volumes again from VolumeSound before
        // each Play.
        sndRainSE.volume = 0.3f;
        
        sndZapperBuzz = Content.Load<AudioClip>("Audio/Sound/zapperBuzz");
        CreateManagedSource(sndZapperBuzz, ref sndZapperBuzzSE);
        sndZapperBuzzSE.volume = 0.3f;

        sndFans = Content.Load<AudioClip>("Audio/Sound/fan");
        CreateManagedSource(sndFans, ref sndFansSE);



        sndSplatter1 = Content.Load<AudioClip>("Audio/Sound/spatter1");
        sndDeathSplat1 = Content.Load<AudioClip>("Audio/Sound/splat1");
        sndDeathShocked = Content.Load<AudioClip>("Audio/Sound/critDeathShock");
        sndSplatBig = Content.Load<AudioClip>("Audio/Sound/splatBig");
        sndSplatSmall = Content.Load<AudioClip>("Audio/Sound/splatSmall");

        sndBloodGush = Content.Load<AudioClip>("Audio/Sound/bloodGush");
        CreateManagedSource(sndBloodGush, ref sndBloodGushSE);

        sndIgnite = Content.Load<AudioClip>("Audio/Sound/fireIgnite");
        sndBreak01 = Content.Load<AudioClip>("Audio/Sound/bullseyeBreak01");
        sndBreak02 = Content.Load<AudioClip>("Audio/Sound/bullseyeBreak02");
        sndBombFuse = Content.Load<AudioClip>("Audio/Sound/fuse");
        CreateManagedSource(sndBombFuse, ref sndBombFuseSE);
        sndHiss = Content.Load<AudioClip>("Audio/Sound/hiss");
        sndOilBubbles01 = Content.Load<AudioClip>("Audio/Sound/oilBubbles01");
        sndOilBubbles02 = Content.Load<AudioClip>("Audio/Sound/oilBubbles02");
        sndWaterSplashLg = Content.Load<AudioClip>("Audio/Sound/waterSplashLg");

        sndLaserBlast = Content.Load<AudioClip>("Audio/Sound/laserBlast");
        sndLaserImpact = Content.Load<AudioClip>("Audio/Sound/laserImpact");

        sndFireCrackle1 = Content.Load<AudioClip>("Audio/Sound/fireCrackle1");
        CreateManagedSource(sndFireCrackle1, ref sndFireCrackleSE);

        sndExplosion1 = Content.Load<AudioClip>("Audio/Sound/explosion1");
        sndExplosion2 = Content.Load<AudioClip>("Audio/Sound/explosion2");
        sndExplosion3 = Content.Load<AudioClip>("Audio/Sound/explosion3");
    }

    // Methods // ////////////////////////////////////////////////////////////////


    /// <summary>
    /// Plays a sound. Method will handle array and buffering of sounds.
    /// </summary>
    public void PlaySound(AudioClip sound)
    {
        // The index advances before use, so the first call plays on source 1 and later calls go 2,
        // 3, 0, 1 and so on.
        iCurrentSource++;
        if (iCurrentSource >= DefaultSources.Length) iCurrentSource = 0;

        DefaultSources[iCurrentSource].pitch = 1.0f;
        // The decimal effect volume is converted to float and passed as the one-shot volume scale.
        DefaultSources[iCurrentSource].PlayOneShot(sound, (float)VolumeSound);
    }

    /// <summary>
    /// Plays a sound. Method will handle array and buffering of sounds.
    /// </summary>
    public void PlaySound(float pitchRange, AudioClip sound)
    {
        PlaySound(sound);
    }


    /// <summary>
    /// Play a sound with a custome volume modifier.
    /// </summary>
    /// <param name="sound"></param>
    /// <param name="VolumeMod"></param>
    public void PlaySound(AudioClip sound, float VolumeMod)
    {
        // Uses the single DefaultSource instead of the rotation. The modifier multiplies
        // VolumeSound, so 0.5 at a setting of 8 gives 0.4. The pitch is reset because
        // PlayVocalsOnce changes it on this source.
        DefaultSource.pitch = 1.0f;
        DefaultSource.PlayOneShot(sound, (float)VolumeSound * VolumeMod);
    }

    


    /// <summary>
    /// Picks a random variant for the SoundType. The int overload of UnityEngine.Random.Range
    /// excludes its upper bound, so Range(0, 3) yields 0, 1 or 2.
    /// </summary>
    public void PlaySound(SoundType type)
    {
       if (type == SoundType.CritterFall)
        {
            // Falling screams use the pitched-up DefaultCritter at the default one-shot scale
            // rather than VolumeSound, and return before the other checks. The list must be filled
            // first: with it empty, Range(0, 0) returns 0 and the index throws.
            r = UnityEngine.Random.Range(0, VocList_AboutToDie.Count);
            DefaultCritter.PlayOneShot(VocList_AboutToDie[r]);
            return;
        }
        if (type == SoundType.Explosion)
        {
            r = UnityEngine.Random.Range(0, 3);
            if (r == 0) this.PlaySound(sndExplosion1);
            else if (r == 1) this.PlaySound(sndExplosion2);
            else if (r == 2) this.PlaySound(sndExplosion3);
        }

        if (type == SoundType.BullseyeBreak)
        {
            r = UnityEngine.Random.Range(0, 2);
            if (r == 0) this.PlaySound(sndBreak01);
            else this.PlaySound(sndBreak02);
        }
        if (type == SoundType.Spatter)
        {
            // Range(0, 1) always returns 0, so the single splatter clip plays every time;
            // TargetFlick below works the same way.
            r = UnityEngine.Random.Range(0, 1);
            if (r == 0) this.PlaySound(sndSplatter1);
        }
        if (type == SoundType.TargetFlick)
        {
            r = UnityEngine.Random.Range(0, 1);
            if (r == 0) this.PlaySound(sndTargetFlick1);
        }
        if (type == SoundType.OilBubbles)
        {
            r = UnityEngine.Random.Range(0, 2);
            if (r == 0) this.PlaySound(sndOilBubbles01);
            else if (r == 1) this.PlaySound(sndOilBubbles02);
        }
    }


    /// <summary>
    /// Plays vocalizations for a critter.
    /// </summary>
    public void PlayVocals(Critter critter, VocalsType type)
    {
        // Stopping the line the critter is already saying keeps it to one voice at a time; its
        // source object is kept and reused.
        if (critter.Vocalization != null) critter.Vocalization.Stop();

        if (type == VocalsType.Dying)
        {
            r = UnityEngine.Random.Range(0, VocList_AboutToDie.Count);
            critter.Vocalization = AssignVocals(critter, VocList_AboutToDie[r]);
        }
        
        if (type == VocalsType.Grabbed)
        {
            r = UnityEngine.Random.Range(0, vocGrabbed.Length);
            critter.Vocalization = AssignVocals(critter, vocGrabbed[r]);
        }
        if (type == VocalsType.Impact)
        {
            r = UnityEngine.Random.Range(0, vocImpact.Length);
            critter.Vocalization = AssignVocals(critter, vocImpact[r]);
        }
        if (type == VocalsType.Ungrabbed)
        {
            // A critter dropped while its current animation is the Blinking entry gets a line from
            // the profanity-filtered list, and one in any other animation gets a Sexy line.
            if (critter.AnimationCurrent == critter.AnimationList["Blinking"])
            {
                r = UnityEngine.Random.Range(0, VocList_Ungrabbed.Count);
                critter.Vocalization = AssignVocals(critter, VocList_Ungrabbed[r]);
            }
            else
            {
                r = UnityEngine.Random.Range(0, vocUngrabbed_Sexy.Length);
                critter.Vocalization = AssignVocals(critter, vocUngrabbed_Sexy[r]);
            }
        }
        if (type == VocalsType.Idle)
        {
            int CrittersLeft = 0;
            // Counts the critters still among the level's objects, plus those saved once the
            // elevator has left; for example, 3 present and 4 saved gives 7.
            foreach (LevelObject obj in CTIngame.LevelCurrent.ListAllObjects) if (obj.Type == typeof(Critter)) CrittersLeft++;
            if (CTIngame.LevelCurrent.Ruleset.Tracker_ElevatorDeparted) CrittersLeft += CTIngame.LevelCurrent.Ruleset.Tracker_CrittersSaved;

            // Integer halving: with 10 original critters the threshold is 5, so 6 remaining gives
            // a happy line and 5 gives a morbid one.
            if (CrittersLeft > CTIngame.OriginalCritterCount / 2)
            {
                r = UnityEngine.Random.Range(0, vocIdleHappy.Length);
                critter.Vocalization = AssignVocals(critter, vocIdleHappy[r]);
            }
            else
            {
                r = UnityEngine.Random.Range(0, vocIdleMorbid.Length);
                critter.Vocalization = AssignVocals(critter, vocIdleMorbid[r]);
            }
        }
        if (type == VocalsType.Falling)
        {
            r = UnityEngine.Random.Range(0, vocFalling.Length);

            // The falling vocal plays on the default source instead of the critter's own source.
            critter.Vocalization = null;
                // Clearing Vocalization also skips the shared play block at the end. The line
                // plays on DefaultSource at pitch 1 + 0.5 = 1.5 and is not counted in
                // vocalsBeingSpoken.
                PlayVocalsOnce(vocFalling[r], 0.5f);
           
        }
        if (type == VocalsType.OnFire)
        {
            r = UnityEngine.Random.Range(0, vocOnFire.Length);

            // The on-fire line reuses the critter's source, creating one if needed, at pitch 1.5
            // and returns early. It is not added to the spoken-vocal timers.
            if (critter.Vocalization == null) critter.Vocalization = Content.AudioContainer.AddComponent<AudioSource>();
            critter.Vocalization.volume = (float)VolumeVoice;
            critter.Vocalization.pitch = 1.5f;
            critter.Vocalization.clip = vocOnFire[r];
            critter.Vocalization.Play();
            return;
        }

        // The other branches only assigned a clip through AssignVocals; this block applies voice
        // volume and the 1.25 critter pitch and starts playback.
        if (critter.Vocalization != null)
        {
            critter.Vocalization.volume = (float)VolumeVoice;
            critter.Vocalization.pitch = 1.25f;
            critter.Vocalization.Play();
        }
    }

    /// <summary>
    /// Plays a voice once on the default source.
    /// </summary>
    /// <param name="effect"></param>
    public void PlayVocalsOnce(AudioClip effect, float pitch)
    {
        // The pitch argument is an offset added to 1, so 0.5 plays at 1.5, and it stays on
        // DefaultSource until the volume-modifier PlaySound resets it. PlayOneShot plays effect
        // whatever clip is set; assigning clip also makes it the source's default for a later
        // Play.
        DefaultSource.clip = effect;
        DefaultSource.pitch = 1 + pitch;
        DefaultSource.PlayOneShot(effect);
    }

    
    /// <summary>
    /// Assigns a vocal sample to be played by the critter.
    /// </summary>
    private AudioSource AssignVocals(Critter critter, AudioClip se)
    {
            // Recording the clip length lets Update hold off idle chatter until this line would
            // have ended. A critter's source is created on first use and then kept.
            vocalsBeingSpoken.Add(se.length);
            if (critter.Vocalization == null) critter.Vocalization = Content.AudioContainer.AddComponent<AudioSource>();
            critter.Vocalization.clip = se;
            return critter.Vocalization;
    }

    /// <summary>
    /// Creates a special audio source that will be tracked so when the game is paused then the sound is paused.
    /// </summary>
    public void CreateManagedSource(AudioClip sfx, ref AudioSource instance)
    {
        // New sources loop by default; callers that need a single pass, such as the in-game tracks
        // and the welcome line, turn loop off afterwards.
        AudioSource AddSource = Content.AudioContainer.AddComponent<AudioSource>();
        AddSource.clip = sfx;
        AddSource.loop = true;
        instance = AddSource;
        InstanceList.Add(AddSource);
    }

    /// <summary>
    /// Returns the given source unchanged.
    /// </summary>
    public AudioSource CreateVocalInstance(AudioSource sfx)
    {
        return sfx;
    }

    /// <summary>
    /// Advances to the next in-game track, wrapping from 3 back to 0, and plays it only when
    /// GuideLink.GameControlsMusic is set and music volume is above zero. It starts the source
    /// directly, not through SongCurrent or the queue.
    /// </summary>
    public void NextTrack()
    {
        if (MusicType == MusicType.Ingame)
        {
            Track++;
            if (Track > TrackTotal) Track = 0;
            if (GuideLink.GameControlsMusic && VolumeMusic > 0) sngIngameSE[Track].Play();
        }
    }

    /// <summary>
    /// Rebuilds the critter voice lists for the profanity level.
    /// </summary>
    public void UpdateProfanitySettings()
    {
        // Critter Voices
        VocList_AboutToDie.Clear();
        
        // Reads CTMain.PlayerInfo.Profanity directly, so PlayerInfo must be loaded first. Level 0
        // gives 14 dying clips, level 1 adds 4 for 18, and level 2 or more adds 8 for 26.
        foreach (AudioClip clip in vocAboutToDie_No) VocList_AboutToDie.Add(clip);
        if (CTMain.PlayerInfo.Profanity > 0) foreach (AudioClip clip in vocAboutToDie_Low) VocList_AboutToDie.Add(clip);
        if (CTMain.PlayerInfo.Profanity > 1) foreach (AudioClip clip in vocAboutToDie_Salty) VocList_AboutToDie.Add(clip);

        VocList_Ungrabbed.Clear();
        // The ungrabbed list has 6 clips at level 0, 12 at level 1 and 13 at level 2 or more.
        foreach (AudioClip clip in vocUngrabbed_No) VocList_Ungrabbed.Add(clip);
        if (CTMain.PlayerInfo.Profanity > 0) foreach (AudioClip clip in vocUngrabbed_Low) VocList_Ungrabbed.Add(clip);
        if (CTMain.PlayerInfo.Profanity > 1) VocList_Ungrabbed.Add(vocUngrabbed_Salty01);
    }

    /// <summary>
    /// Any updates to the AudioManager
    /// </summary>
    public void Update()
    {
        // Nothing is updated during the first second after startup, as measured by Time.time.
        if (Time.time < 1f) return;

        // This will pause all managed sounds when leaving the game.
        if (CTMain.GameState != GameState.Ingame && CTMain.GameState != GameState.Preview)
        {
            // Only the frame that leaves Ingame or Preview pauses the managed sources that are
            // playing, because oldGameState still holds the in-game state then.
            if (oldGameState == GameState.Ingame || oldGameState == GameState.Preview)
            {
                foreach (AudioSource se in InstanceList)
                {
                    if (se.isPlaying) se.Pause();
                }
            }
        }

        if (CTMain.GameState == GameState.Ingame || CTMain.GameState == GameState.Preview)
        {
            // Rain starts in storm-style levels and keeps looping; its volume is set only when it
            // starts.
            if (CTIngame.LevelCurrent != null && CTIngame.LevelCurrent.LevelStyle == LevelStyle.Storm)
            {
                if (!sndRainSE.isPlaying)
                {
                    sndRainSE.volume = 0.3f * (float)VolumeSound;
                    sndRainSE.Play();
                }
            }

            
        }

        // This will check a few queries that determine some sound settings.
        #region Object Queries
        playBombFuse = false;
        playZapperBuzz = false;
        playFan = false;
        // The flags are cleared every frame and set again only if a matching object exists, so
        // removing the last bomb, enabled zapper, boss shield or enabled fan silences its loop on
        // the next frame.
        if (CTIngame.LevelCurrent != null)
        {
            if (CTMain.GameState == GameState.Ingame || CTMain.GameState == GameState.Preview)
            {
                foreach (LevelObject o in CTIngame.LevelCurrent.ListAllObjects)
                {
                    if (o.Type == typeof(puBomb)) playBombFuse = true;

                    if (o.Type == typeof(Zapper)) { if (((Zapper)o).Enabled) playZapperBuzz = true; }
                    // Boss shields share the zapper buzz.
                    if (o.Type == typeof(BossBotShield)) playZapperBuzz = true;

                    if (o.Type == typeof(Fan)) { if (((Fan)o).Enabled) playFan = true; }
                }
            }
        }
        #endregion

        // Outside the main menu, each loop starts when its flag is set and it is silent, and
        // pauses when its flag is clear. Volume is set only at start, so a later VolumeSound
        // change applies on the next start.
        if (CTMain.GameState != GameState.MainMenu)
        {
            #region Bomb Fuse Sound
            // Bomb Fuse Sound
            if (playBombFuse)
            {
                if (!sndBombFuseSE.isPlaying)
                {
                    sndBombFuseSE.volume = 1f * (float)VolumeSound;
                    sndBombFuseSE.Play();
                }
            }
            if (!playBombFuse)
            {
                if (sndBombFuseSE.isPlaying) sndBombFuseSE.Pause();
            }
            #endregion

            #region playZapperBuzz
            if (playZapperBuzz)
            {
                if (!sndZapperBuzzSE.isPlaying)
                {
                    sndZapperBuzzSE.volume = 1f * (float)VolumeSound;
                    sndZapperBuzzSE.Play();
                }
            }
            if (!playZapperBuzz)
            {
                if (sndZapperBuzzSE.isPlaying) sndZapperBuzzSE.Pause();
            }
            #endregion
            #region playFan
            if (playFan)
            {
                if (!sndFansSE.isPlaying)
                {
                    sndFansSE.volume = 0.25f * (float)VolumeSound;
                    sndFansSE.Play();
                }
            }
            if (!playFan)
            {
                if (sndFansSE.isPlaying) sndFansSE.Pause();
            }
            #endregion

            #region Blood Gush Sounds
            // While any gusher is active the loop runs at 0.33 of effect volume, and the fade
            // timer is armed at one second when playback starts.
            if (AudioManager.BloodGushersActive > 0)
            {
                if (!sndBloodGushSE.isPlaying)
                {
                    sndBloodGushSE.volume = 0.33f * (float)VolumeSound;
                    sndBloodGushSE.Play();
                    BloodGushTimer = 1f;
                }
            }
            else
            {
                // After the last gusher stops, the timer drains by game-scaled time (deltaTime
                // times CTMain.GT) and the volume follows it: at timer 0.5 and VolumeSound 0.9,
                // volume is 0.33 × 0.9 × 0.5 ≈ 0.149.
                if (AudioManager.BloodGushersActive == 0 && BloodGushTimer > 0)
                {
                    BloodGushTimer -= Time.deltaTime * CTMain.GT;
                    if (BloodGushTimer <= 0f)
                    {
                        BloodGushTimer = 0f;
                        sndBloodGushSE.Pause();
                    }
                    else
                    {
                        sndBloodGushSE.volume = 0.33f * (float)VolumeSound * (BloodGushTimer / 1f);
                    }
                }
            }
            // Pauses the loop whenever there are no gushers and no fade time left, including when
            // the timer was never armed.
            if (AudioManager.BloodGushersActive == 0 && BloodGushTimer <= 0) if (sndBloodGushSE.isPlaying) sndBloodGushSE.Pause();
            #endregion
        }


        if (CTMain.GameState == GameState.Ingame || CTMain.GameState == GameState.Preview)
        {
            // Idle chatter runs only in normal single-player levels with no reset prompt and no
            // visible message box; while it is blocked, the timers below keep their values.
            if (CTIngame.LevelCurrent != null && !CTIngame.LevelCurrent.SpecialLevel
            && !CTMain.CTIngame.msgResetLevel.Visible
            && CTIngame.LevelCurrent.RulesetType != RulesetType.Multiplayer)
            {
                if (CTHUD.CurrentMessageBox == null || !CTHUD.CurrentMessageBox.Visible)
                {
                    // this makes it so critters have to wait to talk again before talking under the duration of the vocal.
                    if (vocalsBeingSpoken.Count > 0)
                    {
                        // Walks the list backwards so RemoveAt does not shift entries not yet
                        // visited; each entry is a remaining clip length counted down by
                        // Time.deltaTime.
                        vocalsTest = vocalsBeingSpoken.Count - 1;
                        while (vocalsTest >= 0)
                        {
                            vocalsBeingSpoken[vocalsTest] -= Time.deltaTime;
                            if (vocalsBeingSpoken[vocalsTest] <= 0) vocalsBeingSpoken.RemoveAt(vocalsTest);
                            vocalsTest--;
                        }
                    }

                    IdleSpeakTimer += Time.deltaTime;

                    // Random Nonspecific Dialogue
                    if ((IdleSpeakTimer >= IdleSpeakThreshold) && !CTIngame.EndLevelCheck && !CTMain.bTransitioning)
                    {
                        IdleSpeakTimer = 0;
                        // A new wait of 8, 11 or 14 seconds is drawn each time the threshold is
                        // reached; if a tracked voice is still running, the threshold is instead
                        // cut to 2.5 seconds for a quick retry.
                        int thresholdPick = UnityEngine.Random.Range(0, 3);

                        if (thresholdPick == 0) IdleSpeakThreshold = 8;
                        else if (thresholdPick == 1) IdleSpeakThreshold = 11;
                        else if (thresholdPick == 2) IdleSpeakThreshold = 14;


                        // This prevented critters from obstructing each other.
                        if (vocalsBeingSpoken.Count == 0)
                        {
                            // Only when no tracked voice remains does a critter speak: the first
                            // grounded, living, unburnt critter in list order whose animation is
                            // Idle01, Idle02 or Idle03.
                            foreach (LevelObject obj in CTIngame.LevelCurrent.ListAllObjects)
                            {
                                if (obj.Type == typeof(Critter))
                                {
                                    Critter c = (Critter)obj;
                                    if (c.isGrounded && !c.Dead && !c.IsOnFire)
                                    {
                                        if (c.AnimationCurrent == c.AnimationList["Idle01"] ||
                                        c.AnimationCurrent == c.AnimationList["Idle02"] ||
                                        c.AnimationCurrent == c.AnimationList["Idle03"])
                                        {
                                            // Goes through the global CTMain.Audio reference
                                            // rather than this instance.
                                            CTMain.Audio.PlayVocals(c, VocalsType.Idle);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else IdleSpeakThreshold = 2.5f;
                    }
                }
            }
        }
        else
        {
            // Leaving the in-game states resets the chatter wait, so it starts from zero on
            // return.
            IdleSpeakTimer = 0;
        }

        // Defines which Music Track to choose.
        if ((CTIngame.LevelCurrent != null &&
            ((CTMain.GameState == GameState.Ingame && !CTIngame.LevelCurrent.BossLevel) ||
            CTMain.GameState == GameState.Preview && !CTIngame.LevelCurrent.BossLevel))
            || (CTMain.GameState == GameState.MainMenu && CTMain.CTMainMenu.SPCampaignMenu.Active) 
            || (CTMain.GameState == GameState.MainMenu && CTMain.CTMainMenu.SPTrialMenu.Active)
            || (CTMain.GameState == GameState.MainMenu && CTMain.CTMainMenu.menuCustomLevels.Active)
            || (CTMain.GameState == GameState.MainMenu && CTMain.CTMainMenu.menuSpecialLevels.Active)
            )
            MusicType = MusicType.Ingame;
        else if ((CTMain.GameState == GameState.Ingame && CTIngame.LevelCurrent != null &&
            CTIngame.LevelCurrent.BossLevel) ||
            CTMain.GameState == GameState.Preview && CTIngame.LevelCurrent != null &&
            CTIngame.LevelCurrent.BossLevel)
            MusicType = MusicType.Boss;
        else if (CTMain.GameState == GameState.Credits)
            MusicType = MusicType.Credits;
        else if (CTMain.GameState == GameState.LevelEditor && CTLevelEditor.LevelEditorStatus == LevelEditorStatus.Editing)
            MusicType = MusicType.Stopped;
        else
            MusicType = MusicType.Menu;

        // The choice above gives in-game music for non-boss levels and for the campaign, trial,
        // custom and special level menus, boss music for boss levels, credits music in the credits
        // state, silence while editing in the level editor, and menu music otherwise. A change
        // from last frame's type triggers one queueing pass.
        if (MusicType != OldMusicType) Transitioning = true;
        
        if (Transitioning)
        {
            if (MusicType == MusicType.Menu)
            {
                QueueMusic(sngMenuSE);
            }
            else if (MusicType == MusicType.Credits)
            {
                QueueMusic(sngCreditsSE);
            }
            else if (MusicType == MusicType.Boss)
            {
                QueueMusic(sngBossBattleSE);
            }
            else if (MusicType == MusicType.Ingame)
            {
                // In-game music resumes at whatever track index was last reached.
                QueueMusic(sngIngameSE[Track]);
            }
            else if (MusicType == MusicType.Stopped)
            {
                // Stopped silences the music at once with no fade, and drops any queued track and
                // fade progress.
                if (SongCurrent != null)
                {
                    SongCurrent.Stop();
                    SongCurrent = null;
                    MonoBehaviour.print("Song stopped because of MusicType.Stopped");
                }
                sngQueuedTrack = null;
                bFadeOutMusic = false;
                fFadeOutTimer = 0;
            }

            Transitioning = false;
        }

        // Runs every frame so fades and track changes continue between transitions.
        UpdateSongPlaying();

        // Saved last so the next frame can see what changed.
        oldGameState = CTMain.GameState;
        OldMusicType = MusicType;
    }

    /// <summary>
    /// Only records the target, and UpdateSongPlaying does the switch. A fade is needed only when
    /// something is already playing. Queueing again before a fade ends replaces the target and
    /// keeps the fade progress.
    /// </summary>
    private void QueueMusic(AudioSource se)
    {
        sngQueuedTrack = se;
            if (SongCurrent != null) bFadeOutMusic = true;
            else bFadeOutMusic = false;
        }
   
    /// <summary>
    /// Does nothing unless GuideLink.GameControlsMusic is set, so queued tracks and fades wait
    /// until it is.
    /// </summary>
    private void UpdateSongPlaying()
    {
        if (!GuideLink.GameControlsMusic) return;

        // If a track has ended then go to the next track.
        if (SongCurrent != null && !SongCurrent.isPlaying)
        {
            // A finished non-looping in-game track hands over to the next one, wrapping at the
            // array length of 4.
            if (MusicType == MusicType.Ingame)
            {
                Track++;
                if (Track >= sngIngameSE.Length) Track = 0;
                SongCurrent = sngIngameSE[Track];
                SongCurrent.Play();
            }
        }

        fVolumeAdjust = 1.0f;
        if (MusicType == MusicType.Ingame && CTMain.GameState != GameState.Ingame && CTMain.GameState != GameState.Preview)
        {
            // In-game music heard in the level-select menus plays at 60 percent.
            fVolumeAdjust = 0.6f;
        }

        if (SongCurrent != null)
        {
            // Volume follows the fade progress: with fFadeOutTimer at 0.35 of 0.7, music at 0.8
            // and adjust at 1.0, volume is 0.5 × 0.8 = 0.4. A source that has stopped or been
            // paused is started again here.
            SongCurrent.volume = ((1 - fFadeOutTimer / fFadeOutThreshold)) * ((float)VolumeMusic*fVolumeAdjust);
            if (!SongCurrent.isPlaying) SongCurrent.Play();
        }

        if (sngQueuedTrack != null)
        {
            if (bFadeOutMusic)
            {
                // The fade uses Time.deltaTime, not CTMain.GT, and is clamped to the threshold so
                // the volume factor never goes below zero.
                fFadeOutTimer += Time.deltaTime;
                if (fFadeOutTimer > fFadeOutThreshold) fFadeOutTimer = fFadeOutThreshold;

                SongCurrent.volume = ((1 - fFadeOutTimer / fFadeOutThreshold)) * ((float)VolumeMusic*fVolumeAdjust);

                // At the end of the fade the old song stops and the queued one starts, with its
                // volume set on the next call, and the timer resets for the next fade.
                if (fFadeOutTimer >= fFadeOutThreshold)
                {
                    SongCurrent.Stop();
                    SongCurrent = sngQueuedTrack;
                    SongCurrent.Play();
                    sngQueuedTrack = null;
                    fFadeOutTimer = 0;
                }
            }
            else
            {
                // With nothing playing, the queued track starts at once without a fade.
                SongCurrent = sngQueuedTrack;
                SongCurrent.Play();
                sngQueuedTrack = null;
            }
        }
        
    }
    
}

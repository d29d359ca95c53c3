/*
 * Holds the state of the in-game screen: static flags, timers, messages, menu buttons, draw-depth
 * constants, texture slots and two-entry arrays for the aiming targets, most of which other parts
 * of the class read and write. Constructing an instance runs every field initializer and then
 * Initialize, which puts both sensitivity entries back to 1. UsedAimingTools shows a score penalty
 * on the false-to-true change when a level is loaded. ShakeLimit keeps the shake rectangle in step
 * with the stored limit. EndLevelMessageVisible reports whether any of the end-of-level messages
 * is showing.
 */
using UnityEngine;
using System.Collections.Generic;
using Color = UnityEngine.Color;
using System.Xml.Schema;


public partial class CTIngame
{
	//------------------MEMBERS-------------------------------------------
	
	public static bool IsDrawing			= false;
	public static bool AtDOL				= false;
	
	public static bool LoggingCollisions = false;
	
	public static bool HasCheckedSpecialScores = false;
	public static bool SwitchToNextLevel = false;
	public static bool LevelToLevelTransitions = true;
	public static bool HasFluids = false;
	
	/// <summary>
	/// Static, so it is shared by every instance; each CTIngame constructor call, through
	/// Initialize, resets both entries to 1 for all of them.
	/// </summary>
	public static float[] Sensitivity	= new float[2];		//sensitivity modifier for aiming the target
	
	public UnityEngine.Vector2 RelativeMousePosition = new Vector2(0, 0);
	private float readSensitivity;
	public bool ShowBoundingBoxes;
	
	public static Quadtree Quadtree;
	/// <summary>
	/// UsedAimingTools checks this for null before writing to its Ruleset, so the aiming flag can
	/// be set before a level exists.
	/// </summary>
	public static Level LevelCurrent;

	public static UnityEngine.Rect MouseMovementTargetCollider;
	private float RestartTimer;
	private float YbuttonTimer;
	private bool usedAimingTools;
	private UnityEngine.Vector2 targetShadowPos;
	public bool bVoluntarilyEndedLevel;
	/// <summary>
	/// Backing field for EndLevelCheck, which reads and writes it without extra logic.
	/// </summary>
	private static bool endLevelCheck;
	private float LevelTransitionWait;

	private Message msgEndLevel;
	public Message msgEverythingDied;
	private Message msgReadMessage;
	public Message msgResetLevel;
	public MessageBox mboxPause;
	/// <summary>
	/// These two are static while the other messages are instance fields, yet
	/// EndLevelMessageVisible reads all of them, so each must be assigned before that property is
	/// read or the read throws a NullReferenceException.
	/// </summary>
	private static Message msgFailureRestart;
	private static Message msgFailureQuit;
	public Message msgVictoryNext;
	public Message msgVictoryMenu;
	public Message msgVictoryIns;
	public Message msgSpecialComplete;
	public Message msgSpecialRetry;
	public Message msgSpecialQuit;

	private UnityEngine.Rect BoundLeft;
	private UnityEngine.Rect BoundRight;
	private UnityEngine.Rect BoundDown;
	private UnityEngine.Rect BoundUp;


	/// <summary>
	/// Field initializers run before the constructor body, so these buttons take whatever
	/// CTMain.Font18 and CTHUD.cWhite hold when a CTIngame is created; those statics must be set
	/// first.
	/// </summary>
	public MenuButton btnRestart	= new MenuButton(CTMain.Font18, "Retry!", CTHUD.cWhite);
	public MenuButton btnQuit		= new MenuButton(CTMain.Font18, "Quit!", CTHUD.cWhite);
	public MenuButton btnNext		= new MenuButton(CTMain.Font18, "Next Level", CTHUD.cWhite);
	public MenuButton btnMenu		= new MenuButton(CTMain.Font18, "Go to Menu", CTHUD.cWhite);
	public MenuButton btnInsufficient = new MenuButton(CTMain.Font18, "Go to Menu", CTHUD.cWhite);



	static public List<object> JunkList	= new List<object>();						//list used for deleting items not residing in a list
	
	public static int OriginalCritterCount = 0;
	
	/// <summary>
	/// Every per-target array below has two entries, so the code indexes them with 0 or 1 only.
	/// </summary>
	public static Target[] TargetPlayer = new Target[2];//targets used for aiming gun or hands
	public static Vector2[] posTargetPlayer = new Vector2[2];		//Used to Draw Target
	private Vector2[] oldPosTargetPlayer = new Vector2[2];		//Used to revert to pre-shake position
	public static Point[] pntTargetPlayer = new Point[2];			//used to interact with other items
	private Vector2 ShakeAngle		= new Vector2(0.95f, 0.7f);	//angle of ellipsical shake

	public static bool UseMouseToMove = true;
	public static bool IgnoreRecentMouseMovement = false;
	public static List<LevelObject> TargetCollisionList = new List<LevelObject>();
	
	/// <summary>
	/// Starts at 0, but shakeBoundaries starts at (-4, -4, 8, 8), the rectangle a limit of 4 would
	/// give; the two only agree once ShakeLimit has been set.
	/// </summary>
	static private float shakeLimit = 0f;
	public static UnityEngine.Vector2 ShakeOffset = new UnityEngine.Vector2();
	private static UnityEngine.Rect shakeBoundaries = new UnityEngine.Rect(-4, -4, 8, 8);
	private static int InitOffset = -1;

	public static bool QuitLevelFromMenu = false;
	/// <summary>
	/// Begin as the two distinct indices 0 and 1.
	/// </summary>
	public int PingPongActive	= 0;
	public int PingPongInactive = 1;
	
	private Texture2D texPhysSelectFinal;
	private Texture2D texTarget_Mask;
	private UnityEngine.Rect[] rectPhysSelectFrame = new UnityEngine.Rect[2];	//used to place the phys select blur overlay
	
	private bool[] resetDrag = new bool[2];			//flag to reset camera rotation

	private Vector2[] vecPowerupLeft = new Vector2[2];		//x - drag powerup 1, y - portion of the energy that is full
	private Vector2[] vecPowerupRight = new Vector2[2];		//x - drag powerup 2, y - portion of the energy that is full

	public static PowerupType[] PowerupSlot1 = new PowerupType[2];
	public static PowerupType[] PowerupSlot2 = new PowerupType[2];
	
	public static Rect[] PowerupSlot1Frame = new Rect[2];
	public static Rect[] PowerupSlot2Frame = new Rect[2];

	private static LevelObject[] lvlHighlightObject = new LevelObject[2];	//Mouse or touchpad target
	public static PhysObject[] lvlDragObject = new PhysObject[2];			//PhysObject being dragged
	public static UnityEngine.Rect[] lvlDragObjectBounds = new UnityEngine.Rect[2];
	

	private static float GhostLastTargetAngle	= -999;		//Last target angle, used to decide when user has last moved the target
	private static float GhostAllowedTime		= 5;		//Seconds til ghost shows up
	private static float GhostCurrentTime		= 0;		//Current time when incrementing ghost timer
	private static float GhostAllowedDotTime	= 0.5f;		//Seconds between dots
	private static float GhostDotTime			= 0;		//Time til next add a dot
	private static int GhostDots				= 8;		//Max Number of dots to show
	private static bool GhostVisible			= false;	//Toggled on/off when ghost loads
	private static float GhostAlpha				= 1;		//Ghost Alpha Used for fading in/out
	private static float GhostArrowAngle		= 0;		//Used to reset angle when bounceing between two static angles
	public PhysObject lvlGhostObject			= new PhysObject();	//Physobject to be cloned and displayed while dragging a PhysObject
	/// <summary>
	/// Eight entries, matching the default of GhostDots.
	/// </summary>
	private Vector2[] GhostPosition				= new Vector2[8];			//Positions for Ghost Dot outlines for dragged object
	
	private Vector3 test = Vector3.zero;


	/// <summary>
	/// Three messages for three sensitivity levels, numbered from 0.
	/// </summary>
	private Message msgSensitivity0 = new Message("Normal Sensitivity", CTMain.Font36, CTHUD.cWhite, 2, HorizontalPosition.Center, VerticalPosition.Center);
	private Message msgSensitivity1	= new Message("Higher Sensitivity", CTMain.Font36, CTHUD.cWhite, 2, HorizontalPosition.Center, VerticalPosition.Center);
	private Message msgSensitivity2	= new Message("Highest Sensitivity", CTMain.Font36, CTHUD.cWhite, 2, HorizontalPosition.Center, VerticalPosition.Center);

	public MessageBox mboxTrialEnd = new MessageBox("What is this bucket-headed cardboard box robot? Does it pose a dire threat to that Critter? How will you destroy it? And is it capable of love? (Hint: no, don't be stupid.) These questions will be answered if you buy the full game!", CTMain.Font36, MessageBoxPrompt.BuyAndCancel, 800, 600);

	private Vector2 vecUp		= new Vector2(0, -1);
	private Vector2 vecZero		= Vector2.zero;
	private Vector2 vecOne		= Vector2.one;
	public Vector2 vecButtonSheathe	= new Vector2(64, 32);
	
	/// <summary>
	/// Depth values run from 1 for the deepest background down to 0 for the HUD. sortPhysItems
	/// (0.17) lies between sortCritters (0.2) and sortSprings (0.15), so its numeric order differs
	/// from the order of the declarations.
	/// </summary>
	public static float sortBackgroundDeep					= 1;
	public static float sortBackgroundNear					= 0.95f;
	public static float sortSolidObjectsBackground			= 0.92f;
	public static float sortSolidObjects					= 0.9f;
	public static float sortStopBlocks						= 0.8f;
	public static float sortInfoPoints						= 0.7f;
	public static float sortDecalsBack						= 0.65f;
	public static float sortDecalsFront						= 0.6f;
	public static float sortElevators						= 0.55f;
	public static float sortElevatorDoors					= 0.5f;
	public static float sortSolidItems						= 0.4f;
	public static float sortDeadCritters					= 0.3f;
	public static float sortPhysItems						= 0.17f;
	public static float sortCritters						= 0.2f;
	public static float sortSprings							= 0.15f;
	public static float sortParticleFX						= 0.1f;
	public static float sortSubHUD							= 0.05f;
	public static float sortHUD								= 0f;

	private static int deadCheck = 0;
	private static bool waitForDeadMessage = false;


	private Vector2 vec128		= new Vector2(128, 128);
	private static Vector2 vec192	= new Vector2(192, 64);
	private Vector2 vec384		= new Vector2(384, 128);

	private Rect rectTargetFillColor = new Rect(0, 0, 1, 1);
	private Color[] arrowColor = new Color[2];
	
	public static float fireTimer	= 0f;	//timer for firing weapon
	
	/// <summary>
	/// Each powerup icon is a 128 by 128 cell of one grid: Fireball, Laser, Gravity and Bomb fill
	/// the first row at x 0, 128, 256 and 384, and Shockwave, Oil and Water fill the second row at
	/// y 128.
	/// </summary>
	public static Rect rectPU_Fireball		= new Rect(0, 0, 128, 128);
	public static Rect rectPU_Laser			= new Rect(128, 0, 128, 128);
	public static Rect rectPU_Gravity		= new Rect(256, 0, 128, 128);
	public static Rect rectPU_Bomb			= new Rect(384, 0, 128, 128);
	public static Rect rectPU_Shockwave		= new Rect(0, 128, 128, 128);
	public static Rect rectPU_Oil			= new Rect(128, 128, 128, 128);
	public static Rect rectPU_Water			= new Rect(256, 128, 128, 128);

	//makeshift logo at the bottom of each screen
	public static Vector2 vecHateLogoOffsetL	= new Vector2(-2, 32);
	public static Vector2 vecHateLogoOffsetR	= new Vector2(2, 32);
	public static Vector2 vecHateLogoOrigin		= new Vector2(64, 32);	//origin
	
	private Vector2 posDebugVertOrigin = new Vector2(4, 512);			// position of first origin
	private Vector2 posFillBarOrigin = new Vector2(0, 16);			// origin for fill bar
	/// <summary>
	/// Rotation in radians; PI / 2 is a quarter turn, 90 degrees.
	/// </summary>
	private float fFillBarRotation = Mathf.PI / 2;					// rotation of fill bar
	public static Vector2 vec32 = new Vector2(32, 32);
	public static Vector2 vec64 = new Vector2(64, 64);
	public static Vector2 vec256 = new Vector2(256, 256);
	public static Vector2 vec2 = new Vector2(2,2);

	/// <summary>
	/// Equals half of (1280, 720).
	/// </summary>
	public static Vector2 vecBackgroundOrigin = new Vector2(640, 360);
	public static Vector2 vecCenterScreen = new Vector2();
	public static Vector2 vecBackgroundPos = new Vector2();

	private Vector2 posArrowOrigin = new Vector2(128, 128);			// origin for preview gun

	//Crosshairs
	private Vector2 vecMoveAmountSm = new Vector2(128, 0);		// the amount of pixels of offset (for animating crosshair)
	private Vector2 vecMoveAmountLg = new Vector2(384, 0);		// the amount of pixels of offset (for animating crosshair)

	private List<Vector2>[] TargetAimList = new List<Vector2>[2];	//used for drawing target badge to see power of shot

	public static float[] fArrowScale = new float[2];
	internal static List<AudioSource> ListCritterAudio = new List<AudioSource>();


	//------IN GAME GRAPHIC RESOURCES-------
	//texture -Drag Bar
	public static Texture2D texBonePart01;
	
	private Texture2D texTargetShadow;
	
	private Rect[] rectFillBar = new Rect[2];	// used when you release mouse to view get an estimated aiming angle
	
	public float BloomFraction					= 0;
	public int BloomSamples						= 4;
	/// <summary>
	/// Four entries, matching BloomSamples and the four slots of rtBloomResult.
	/// </summary>
	public float[] BloomRatios					= new float[4];
	private string strLaser						= "specialLaser";
	private float doubleClickTimer = -1f;
	private Vector2 wtfvec = new Vector2(-64, -64);
	private Vector2 deltaMouseVec = Vector2.zero;
	private Vector2 simMouseVec = Vector2.zero;
	private Vector2 mouseVec = Vector2.zero;
	/// <summary>
	/// Shader property names passed as strings; strMaskTex and strMask hold the same name,
	/// "_MaskTex".
	/// </summary>
	private string strMaskTex = "_MaskTex";
	private int iActiveBloodDecalTex = 1;
	/// <summary>
	/// Two render textures. iActiveBloodDecalTex starts at 1, the second slot.
	/// </summary>
	public RenderTexture[] texBloodDecals = new RenderTexture[2];
	private string strAddTex = "_AddTex";
	private string strMask = "_MaskTex";
	private Rect tempRect = new Rect();
	
	
	
	
	PhysObject testPhys;
	float fWaterTimer = 0f;
	
	Critter crit;
	public static Texture2D texBGtropicalMask;
	public static Texture2D texBGswampMask;
	public static Texture2D texBGautumnMask;
	static System.Comparison <LevelObject> hj;

	public static event FlickEventHandler FlickHandler;
	
	int wtf = 0;
	
	bool foundL = false, foundR = false;
	int a, b, temp;
	Rect dragTest = new Rect();
	float fTransitionScaleGoal, fTransitionTimer, fTransitionScale, fTransitionDivider, fDelay;
	Material matComposite;
	LevelObject tempObject;
	private Texture2D[] rtBloomResult = new Texture2D[4];
	RenderTexture texHighlightedObj;
	private string strSceneTex = "_SceneTex";
	private string strRelativeSize = "_RelativeSizes";
	private string strRotate90 = "_Rotate90";
	private string strVMod = "_VMod";
	private int blurRadius = 1;
	private int blurStep = 1;
	private Vector2 blurOffset = Vector2.zero;
	public float bloomAmount = 16.0f;
	public float bloomWeight = 1.0f;
	public float bloomWeightFinal = 0.5f;
	/// <summary>
	/// Euler angles of zero give the identity rotation.
	/// </summary>
	private Quaternion qNorm = Quaternion.Euler(0f, 0f, 0f);
	private List<GameObject> ListFluidWalls = new List<GameObject>();
	
		


	//texture -miscellaneous
	public static Texture2D texWaveDiffuseT;
	public static Texture2D texWaveDiffuseS;
	public static Texture2D texWaveDiffuseA;
	public static Texture2D texWaveNormalHeight;
	public static Texture2D texWaveNormalHeightTropics;
	public static Texture2D texWaterBump;

	public static Texture2D texTarget;//targetting shader
	
	private Texture2D texButtonSheathe;
	private Texture2D texButtonLightOverlay;
	
	public Texture2D texLightGlow;
	
	private Texture2D texPowerupSlot;
	public static Texture2D texPowerupBubble;

	//makeshift logo at the bottom of each screen
	public static Texture2D texHateLogo;
	
	private Texture2D texLightCircle256;
	public static Texture2D texLightCircle512;
	public static Texture2D texBomb;
	public static Texture2D texFXbubble;
	public static Texture2D texFXbubbleEffect;
	public static Texture2D texFXstar;

	public static Texture2D texBloodPart01;
	public static Texture2D texBloodPart02;
	public static Texture2D texBloodPart03;
	public static Texture2D texBloodSpray01;
	public static Texture2D texBrokenPart01;
	public static Texture2D texBrokenPart02;
	public static Texture2D texOilPart01;
	public static Texture2D texSparkPart01;
	public static Texture2D texFirePart01;
	public static Texture2D texSmokeBase;
	public static Texture2D texSmokeGlowSm;
	public static Texture2D texSmokePartSm;
	public static Texture2D texSmokePartLg;
	public static Texture2D texSmokePart01a;
	public static Texture2D texSmokePart01b;
	public static Texture2D texWindPart01;
	public static Texture2D texWindPart02;
	public static Texture2D texCritterPart01;
	public static Texture2D texCritterPart02;
	public static Texture2D texCritterEye;
	public static Texture2D texFirefly01;
	public static Texture2D texRainPart01;
	public static Texture2D texWaterPart01;
	public static Texture2D texMachinePart01;
	public static Texture2D texMachinePart02;
	public static Texture2D texGravityPart01;
	public static Texture2D texPowerupPart01;
	public static Texture2D texBullseyePart01;
	public static Texture2D texSnowPart01;
	public static Texture2D texLeafPart01;
	public static Texture2D texLeafPart02;
	
	public static Texture2D texCritterShockOverlay;
	private static Texture2D texBloodBackground;
	public static Texture2D texBloodSpatter01;
	public static Texture2D texBloodSpatter02;
	public static Texture2D texBloodSpatter03;
	public static Texture2D texBloodSpatter04;
	public static Texture2D texOilSpatter01;
	public static Texture2D texCharMark01;
	public static Texture2D texWaterSpatter01;
	public static Texture2D texWaterSpray01;

	public static Texture2D texLaserImpact01;
	public static Texture2D texGravityImpact01;
	public static Texture2D texExplosionFlash;
	public static Texture2D texColoredBlockPop;
	public static Texture2D texFire;
	public static Texture2D texHeat;
	public static Texture2D texElectricity;
	public static Texture2D texSplash01;
	public static Texture2D texSplash01Normal;

	public static Texture2D texShockwave;
	public static Texture2D texShockwaveFX;
	public static Texture2D texBossShieldSpectrum;

	public static List<Color> ColorList		= new List<Color>();
	
	
	private Texture2D texElevatorMask;

	//----------END GRAPHIC RESOURCES----------
	
	//Physics Object selection resources
	private Texture2D[] texTarget_PhysSelection = new Texture2D[2];
	private Texture2D[] texTarget_PhysSelectionFinal = new Texture2D[2];

	private Texture2D texFinalComposite;


	private Texture2D texFinalFX;

	private Texture2D texTarget_HeatMask;
	public static Texture2D texLight_Mask;
	public static Texture2D texLight_MaskBackup;
	private bool LightPass = false;


	
	//textures change depending on cursor targeting shoot gun or hands
	public static Texture2D texTargetFillBar;
	public static Texture2D texTargetFillRed;
	public static Texture2D texTargetArrow;
	private Texture2D texTargetFillColor;
	private Texture2D texDebugVert;
	private Texture2D texPreviewArrow;
	private Texture2D texPreviewDot;
	
	//rules of engagement
	static private float EndLevelCircleSize     = 0f;			//handles circle fade out

	static public float CritterFadeTime = 2.5f;			//used to fade out critters and shrink them

	static private float EndLevelWait			= 0f;			//wait additional time before showing end level message
	/// <summary>
	/// Saveable and dead critter counts start at 0 and are shared by all instances.
	/// </summary>
	static public int TotalSaveableCritters		= 0;			//total alive critter count
	static public int TotalDeadCritters			= 0;			//total dead critter count
	static private float AutoLevelEndDelay		= 0f;

	public static Vector2 vecFireOffset				= new Vector2(0, -128);	//offset to shift the location of where user shoots his gun (x - not used, y - minus shifts up)
	
	Fire fire;
	ExplosionFlash flash;
	Zapper zapper;

	internal static Texture2D texNonProLSOMask;
	
	/// <summary>
	/// UpdateFirstBlood starts true while UpdateBloodFX starts false.
	/// </summary>
	public static bool UpdateBloodFX = false;
	public static bool UpdateFirstBlood = true;


	/// <summary>
	/// All field initializers above have already run when this body starts; Initialize then only
	/// resets the sensitivities.
	/// </summary>
	public CTIngame()
	{
		Initialize();
	}


	/// <summary>
	/// Its getter returns the flag unchanged. The setter's side effects depend on the old value,
	/// the new value and whether a level is loaded.
	/// </summary>
	public bool UsedAimingTools
	{
		get { return usedAimingTools; }
		set
		{
			// The penalty fires only on a change from false to true with a level loaded. Setting
			// true again does nothing extra. If LevelCurrent is null the flag is still stored as
			// true, so a later true with a level loaded shows no penalty unless the flag is first
			// set back to false.
			if (!usedAimingTools && value && LevelCurrent != null)
			{
				// Writes the penalty text into the ruleset's tracker string; the same " - 1" is
				// measured below to place the flash.
				LevelCurrent.Ruleset.Tracker_strToolUsePenalty = " - 1";
				// The flash sits at the score position plus the ruleset's penalty offset plus half
				// the size of " - 1", its centre. If the text measured (40, 36), for example, the
				// flash sits (20, 18) past that offset point. The flash object is created here and
				// not kept in a field.
				ExplosionFlash penaltyFlash = new ExplosionFlash(CTHUD.vecSPScore + LevelCurrent.Ruleset.vecToolUsePenalty + CTMain.Font36.MeasureString(" - 1") / 2f, 0.2f);
				penaltyFlash.Color = Color.red;
				CTMain.Audio.PlaySound(AudioManager.sndPowerupAcquired);
			}
			// Stored after the check above, so the check always compares against the previous
			// value.
			usedAimingTools = value;
		}
	}

	/// <summary>
	/// Setting the limit also rebuilds shakeBoundaries as a square centred on the origin. A value
	/// is capped at 16, with no lower bound applied.
	/// </summary>
	public static float ShakeLimit
	{
		get { return shakeLimit; }
		set
		{
			// The stored limit keeps any fraction; only the rectangle below uses the truncated
			// integer.
			shakeLimit = value;
			if (shakeLimit > 16f)
				shakeLimit = 16f;
			// The cast applies to shakeLimit before doubling. Setting 5.7 stores 5.7 and gives
			// width and height (int)5.7 * 2 = 10. The cap of 16 gives 32.
			shakeBoundaries.width = shakeBoundaries.height = (int)shakeLimit * 2;
			// With 5.7 this gives x = y = -5, so the rectangle is (-5, -5, 10, 10) and spans -5 to
			// 5 on each axis.
			shakeBoundaries.x = shakeBoundaries.y = -(int)shakeLimit;
		}
	}

	public static bool EndLevelCheck
	{
		get { return endLevelCheck; }
		set { endLevelCheck = value; }
	}

	/// <summary>
	/// Private and read-only; always returns the large offset.
	/// </summary>
	private Vector2 vecMoveAmount
	{
		get { return vecMoveAmountLg; }
	}

	/// <summary>
	/// True if any of the eleven end-of-level messages is visible. msgReadMessage and the
	/// sensitivity messages are not included.
	/// </summary>
	public bool EndLevelMessageVisible
	{
		get
		{
			// The || chain stops at the first visible message, but while every message is hidden
			// it reads all eleven, so none may be null.
			return msgEndLevel.Visible || msgEverythingDied.Visible || msgFailureQuit.Visible || msgFailureRestart.Visible
				|| msgResetLevel.Visible || msgSpecialComplete.Visible || msgSpecialQuit.Visible || msgSpecialRetry.Visible
				|| msgVictoryIns.Visible || msgVictoryMenu.Visible || msgVictoryNext.Visible;
		}
	}
	
	
	/// <summary>
	/// Public, so it can be called again after construction. Because Sensitivity is static, each
	/// call resets both entries for every instance.
	/// </summary>
	public void Initialize()
	{
		Sensitivity[0] = 1;
		Sensitivity[1] = 1;

	}	
}

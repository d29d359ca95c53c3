using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using Steamworks;
using UnityEngine;

public class CTMain : MonoBehaviour
{
	public static UnityEngine.Random Random;
	
	public static CTMain Instance;
	public Thread ThreadParticles;
	
	public string ApplicationCustomPath = Application.persistentDataPath;
	public string ApplicationDataPath = Application.dataPath;
	
	public List<Vector2> ListTexDimensions = new List<Vector2>();
	
	private float loadingTimer = 0f;
	
	private bool finishedBulkLoad = false;
	private bool startedBulkLoad = false;
	
	// Constants.
	public static bool DevConsole = false;
	public static bool DrawOutlines = true;
	public static int GameVersion = 12;
	
	private static bool isFocused = true;
	public static bool isWebPlayer = false;
	private static bool isMouseVisible = true;
	public static float gt = 1f;
	public static float gtCustom = 1f;
	public static float GT = gt;
	
	// Grain Overlay
	public static Texture2D[] texGrain = new Texture2D[4];
	public static Texture2D texGrainOverlay;
	public static float fGrainTimer = 0f;
	public static int iActiveGrainImage = 0;
	public static int iActiveGrainEffect = 0;
	public static float fGrainTransparency = 0f;
	public static SpriteEffects[] GrainEffect = new SpriteEffects[3];
	
	// Loading Info.
	public static LoadState LoadState = LoadState.GetPlayer;
	
	public static bool LowGraphicsProfile = true;
	public static bool IsOnPC = false;
	public static bool WasInactive = false;
	
	public static bool NoFocus = false;
	
	// Transitions.
	public static float fTransitionScale = 0f;
	public static float fTransitionScaleGoal = 0f;
	public static float fTransitionTimer = 0f;
	public static float fTransitionDivider = 0f;
	public static float fTransitionTimerGoal = 0f;
	public static bool bTransitioning = false;
	public static TransitionType TransitionStage = TransitionType.FadeOut;
	public static int bTransitionLevel = 0;
	public static bool bTransitionFirst = false;
	public static bool ShowLevelNameTransition = false;
	public static GameState TransitionState;
	
	public static bool Player2Active = false;
	private static int playerCrittersSaved = 0;
	
	// Loaded Data.
	public static List<int> PlayerBestResults = new List<int>();
	public static List<string> strPlayerBestResults = new List<string>();
	public static List<int> PlayerBestPossible = new List<int>();
	
	public static List<string> SPCampaignList = new List<string>();
	public static Level[] SPCampaignLevel = new Level[256];
	
	public static List<SpriteFont> FontList = new List<SpriteFont>();
	public static List<SpriteFont> FontListB = new List<SpriteFont>();
	
	public static Texture2D[] texMenuBottom = new Texture2D[4];
	public static int MenuBottomIndex = 0;
	
	public static Vector2 texTitleMainOrigin = new Vector2(512f, 0f);
	public static Vector2 vecTitlePosition;
	
	// Miscellaneous.
	public static Texture2D[] texDebug = new Texture2D[128];
	public static Texture2D[] texStorm = new Texture2D[128];
	public static Texture2D[] texAutumn = new Texture2D[128];
	public static Texture2D[] texSnowy = new Texture2D[128];
	public static Texture2D[] texDesert = new Texture2D[128];
	public static Texture2D[] texForest = new Texture2D[128];
	public static Texture2D[] texTropics = new Texture2D[128];
	public static Texture2D[] texSwamp = new Texture2D[128];
	
	private static Texture2D retTex;
	
	public static Point[,] Resolutions = new Point[3, 6];
	public static Point DesktopResolution = new Point();
	private Rect possibleScreenRect;
	
	public string savedOptions;
	
	// Reused strings.
	public static string[] strLevelNameTransition = new string[1];
	public static string strComingUpNext = "Coming up next:";
	public static Vector2 vecComingUpNext = Vector2.zero;
	public static Vector2[] vecLevelNameTransition;
	
	public static int test = 0;
	
	private static List<string> RandomTextList = new List<string>();
	
	public static bool IgnoreResizeMatrix = false;
	public static bool UseBloomMatrix = false;
	
	public static bool MenuTransitioning = false;
	
	public static bool bAssignNewGameState = false;
	public static bool bMenuTransitionIn = false;
	
	Point testPoint = new Point();
	
	public static float fTransitionSpeed = 1024f;
	
	public static bool IsFocused
	{
		get
		{
			return isFocused;
		}
	}
	
	public static bool IsMouseVisible
	{
		get
		{
			return isMouseVisible;
		}
		set
		{
			isMouseVisible = value;
		}
	}
	
	private static Rect adjust;
	public static Rect ADJUSTAREA
	{
		get
		{
			adjust.x = 0;
			adjust.y = 0;
			adjust.width = (int)(CTMain.SCREENAREA.width * CTMain.ScreenFraction);
			adjust.height = (int)(CTMain.SCREENAREA.height * CTMain.ScreenFraction);
			return adjust;
	    }
	}
	
	private static GameState gameState;
	
	public static GameState GameState
	{
		get
		{
			return gameState;
		}
		set
		{
			gameState = value;
			
			if(CTHUD.MessageList.Count > 0)
			{
				foreach(Message m in CTHUD.MessageList)
				{
					if(m != null)
					{
						if(!m.Persistent)
						{
							if(m.Visible)
							{
								m.ResetVisibility = true;
							}
						}
					}
				}
			}
			
			strPlayerBestResults.Clear();
			foreach(int i in PlayerBestResults)
				strPlayerBestResults.Add(i.ToString());
			
			InputManager.StoreInputStates();
		}
	}
	
	public static Rect SCREENAREA;
	public static Rect TITLESAFEAREA;
	
	public static CTIngame CTIngame;
	public static CTMainMenu CTMainMenu;
	public static CTMultiplayerMenu CTMultiplayerMenu;
	public static CTLevelEditor CTLevelEditor;
	public static CTHUD CTHUD;
	public static CTAchievements CTAchieve;
	public static CTOptionsPC CTOptions;
	
	public static Point MousePoint;
	public static Point MousePointLocked;
	private static Vector2 mouseVector;
	public static Vector2 MouseVector
	{
		get
		{
			mouseVector.x = MousePoint.x;
			mouseVector.y = MousePoint.y;
			return mouseVector;
		}
	}
	public static Point OldMousePoint;
	
	public static GameType GameType = GameType.PC_Regular;
	
	public static InputManager InputManager;
	public static ParticleManager ParticleManager;
	public static AudioManager Audio;
	
	public static MenuSystem ActiveMenu;
	
	public static PlayerStoredInfo PlayerInfo;
	public static PlayerOptionsInfo PlayerOptions;
	
	public static int PlayerCrittersSaved
	{
		get
		{
			return playerCrittersSaved;
		}
		set
		{
			playerCrittersSaved = value;
			strPlayerCrittersSaved = playerCrittersSaved.ToString();
		}
	}
	public static string strPlayerCrittersSaved;
	
	public static SpriteBatch SpriteBatch;
	public static SpriteFont Font18;
	public static SpriteFont Font24;
	public static SpriteFont Font30;
	public static SpriteFont Font36;
	public static SpriteFont Font42;
	public static SpriteFont Font48;
	
	public static SpriteFont Font18b;
	public static SpriteFont Font24b;
	public static SpriteFont Font30b;
	public static SpriteFont Font36b;
	public static SpriteFont Font42b;
	public static SpriteFont Font48b;
	
	private string strStart = "Press START";
	private string strLoading = "Loading...";
	private Vector2 vecStart;
	private Vector2 vecLoading;
	private Vector2 vec2 = new Vector2(2f, 2f);
	private int LoadCritterFrame = 0;
	private float LoadCritterTimer = 0f;
	private Rect LoadCritterRect = new Rect(0f, 0f, 64f, 64f);
	
	private string[] strDYKMsgs;
	private string[,] strDYKPrompts;
	private int iCurrentDYK;
	private string strDYK = "Did you know?";
	private Vector2 vecDYK0 = Vector2.zero;
	private Vector2 vecDYK1 = Vector2.zero;
	private Vector2 vecDYK2 = Vector2.zero;
	private Vector2 vecDYK3 = Vector2.zero;
	
	private AudioClip sndClick;
	
	private Vector2 vec256 = new Vector2(256f, 256f);
	
	private Message msgPressStart;
	private Message msgLoading;
	
	private float fBriefPause = 0f;
	
	private Vector2 vecCritterLoadOffsetL;
	private Vector2 vecCritterLoadOffsetR;
	private float fCritterOffsetAmt = 0f;
	
	// Main Menu Background Bottom
	public static Texture2D texMenuBackground;
	public static Vector2 vecMenuBottom;
	
	public static Texture2D texTitleMain;
	
	public static Texture2D texInterlevelBackground;
	
	// Corporate Splash
	private int LogoStage = 0;
	private float LogoTimer = 0f;
	private float LogoTimerThreshold = 1f;
	private Vector2 vecLogo = new Vector2(512f, 128f);
	private Color cWhite = Color.white;
	public Texture2D texLogo;
	public Texture2D texLogoBright;
	public Texture2D texLogoWhite;
	
	// Debugging
	public static Texture2D texDebugShape;
	public static Texture2D texTitleSafeArea;
	private Texture2D texLightCircle512;
	
	internal Vector2 vecCenterScreen = new Vector2();
	
	// Message Boxes
	public static MessageBox mboxLateSignIn;
	
	private bool DisableKBM = false;
	
	public static bool StartedInFullScreen = false;
	
	// Loading Logic
	private bool IsAsyncLoading = false;
	private bool DoneAsyncLoading = false;
	
	// Custom Critter Art
	public Texture2D texCustomCritter;
	private Texture2D[] texDefaultCritters = new Texture2D[7];
	private Texture2D[] texCustomCritters = new Texture2D[7];
	
	public CTMain()
	{
		print ("---Constructor.");
		
		Instance = this;
		
		isWebPlayer = Application.isWebPlayer;
		
		Resolutions[0, 0] = new Point(640, 480);
		Resolutions[0, 1] = new Point(800, 600);
		Resolutions[0, 2] = new Point(1024, 768);
		Resolutions[0, 3] = new Point(1152, 864);
		Resolutions[0, 4] = new Point(1280, 960);
		Resolutions[0, 5] = new Point(1600, 1200);
		Resolutions[1, 0] = new Point(640, 360);
		Resolutions[1, 1] = new Point(960, 540);
		Resolutions[1, 2] = new Point(1024, 576);
		Resolutions[1, 3] = new Point(1280, 720);
		Resolutions[1, 4] = new Point(1600, 900);
		Resolutions[1, 5] = new Point(1920, 1080);
		Resolutions[2, 0] = new Point(768, 480);
		Resolutions[2, 1] = new Point(1024, 640);
		Resolutions[2, 2] = new Point(1280, 800);
		Resolutions[2, 3] = new Point(1440, 900);
		Resolutions[2, 4] = new Point(1680, 1050);
		Resolutions[2, 5] = new Point(1920, 1200);
		
		LoadAndSetResolutionInfo();
		
		print("CTMain created.");
	}
	
	private void Awake()
	{
		print("CTMain waking up...");
		
		for(int i = 0; i < 1024; i++)
			RandomValQueue.Enqueue(UnityEngine.Random.value);
		IsOnPC = true;
		
		GameType = GameType.PC_Regular;
		
		#if UNITY_WEBPLAYER
		GameType = GameType.PC_Kongregate;
		#endif
		
		#if UNITY_STANDALONE_WIN
		GameType = GameType.PC_Desura;
		#endif
		
		GameState = GameState.Setup;
		print("CTMain is awake.");
	}
	
	public Queue<float> RandomValQueue = new Queue<float>();
	
	private IEnumerator BulkLoadAsync()
	{
		yield return null;
		IsAsyncLoading = true;
		finishedBulkLoad = false;
	
		string debugStr = string.Empty;
		string tdStr = string.Empty;
		
		while(!AssetStreamer.Instance.Assets || !AssetStreamer.Instance.assetWWW.isDone)
		{
			if(AssetStreamer.Instance.assetWWW != null)
			{
				fCritterOffsetAmt = 0.2f * AssetStreamer.Instance.assetWWW.progress;
			}
			yield return null;
		}
		
		fCritterOffsetAmt = 0.2f;
		
		print("Async Bulk load started. " + Time.realtimeSinceStartup);
		
		Texture2D[] loadTex;

		// Check if preloaded global CTMain assets; if not, begin the async load.
		if (!AssetStreamer.bPreloadingCTMainAssets)
		{
			texInterlevelBackground = Content.LoadAsync<Texture2D>("Textures/HUD/inter title background");
			
			texMenuBottom[1] = Content.LoadAsync<Texture2D>("Textures/HUD/menuBack01");
			texMenuBottom[0] = Content.LoadAsync<Texture2D>("Textures/HUD/menuBack02");
			texMenuBottom[2] = Content.LoadAsync<Texture2D>("Textures/HUD/menuBack03");
			texMenuBottom[3] = Content.LoadAsync<Texture2D>("Textures/HUD/menuBack04");
			vecMenuBottom = new Vector2(0f, SCREENAREA.yMax);
			
			texDebugShape = Content.LoadAsync<Texture2D>("Textures/debugShape");
			texTitleSafeArea = Content.LoadAsync<Texture2D>("Textures/titleSafeArea");
			
			texDebug[0] = Content.LoadAsync<Texture2D>("Textures/tdDebug/64x64");
			texDebug[1] = Content.LoadAsync<Texture2D>("Textures/tdDebug/128x128");
			texDebug[2] = Content.LoadAsync<Texture2D>("Textures/tdDebug/128x64");
			texDebug[3] = Content.LoadAsync<Texture2D>("Textures/tdDebug/64x128");
			texDebug[4] = Content.LoadAsync<Texture2D>("Textures/tdDebug/broken");
			texDebug[5] = Content.LoadAsync<Texture2D>("Textures/tdDebug/debugCritter");
			texDebug[6] = Content.LoadAsync<Texture2D>("Textures/tdDebug/target");
			texDebug[7] = Content.LoadAsync<Texture2D>("Textures/tdDebug/spikes");
			texDebug[8] = Content.LoadAsync<Texture2D>("Textures/tdDebug/spring");
			texDebug[9] = Content.LoadAsync<Texture2D>("Textures/tdDebug/bubblemaker");
			texDebug[10] = Content.LoadAsync<Texture2D>("Textures/tdDebug/buzzsaw");
			texDebug[11] = Content.LoadAsync<Texture2D>("Textures/tdDebug/oildrum");
			texDebug[12] = Content.LoadAsync<Texture2D>("Textures/tdDebug/brokenPart01");
			texDebug[13] = Content.LoadAsync<Texture2D>("Textures/tdDebug/livewireSm");
			texDebug[14] = Content.LoadAsync<Texture2D>("Textures/tdDebug/livewireLg");
			texDebug[15] = Content.LoadAsync<Texture2D>("Textures/tdDebug/fan");
			texDebug[16] = Content.LoadAsync<Texture2D>("Textures/tdDebug/button");
			texDebug[17] = Content.LoadAsync<Texture2D>("Textures/tdDebug/buttonLight");
			texDebug[18] = Content.LoadAsync<Texture2D>("Textures/tdDebug/info");
			texDebug[19] = Content.LoadAsync<Texture2D>("Textures/tdDebug/elevator2");
			texDebug[20] = Content.LoadAsync<Texture2D>("Textures/tdDebug/elevatorDoor");
			texDebug[21] = Content.LoadAsync<Texture2D>("Textures/tdDebug/levelEnd");
			texDebug[22] = Content.LoadAsync<Texture2D>("Textures/tdDebug/buttonSpring");
			texDebug[23] = Content.LoadAsync<Texture2D>("Textures/tdDebug/colored");
			texDebug[24] = Content.LoadAsync<Texture2D>("Textures/tdDebug/elevatorRope");
			texDebug[25] = Content.LoadAsync<Texture2D>("Textures/tdDebug/bomb");
			texDebug[26] = Content.LoadAsync<Texture2D>("Textures/FX/firetest3");
			texDebug[27] = Content.LoadAsync<Texture2D>("Textures/tdDebug/bullseye");
			texDebug[28] = Content.LoadAsync<Texture2D>("Textures/tdDebug/mpAmmo");
			texDebug[29] = Content.LoadAsync<Texture2D>("Textures/tdDebug/powerup");
			// 30
			texDebug[31] = Content.LoadAsync<Texture2D>("Textures/tdDebug/critterGreen");
			texDebug[32] = Content.LoadAsync<Texture2D>("Textures/tdDebug/critterPink");
			//34
			texDebug[35] = Content.LoadAsync<Texture2D>("Textures/FX/critterFire");
			texDebug[36] = Content.LoadAsync<Texture2D>("Textures/FX/critterFireDead");
			texDebug[37] = Content.LoadAsync<Texture2D>("Textures/FX/critterShock");
			//38
			//39
			texDebug[40] = Content.LoadAsync<Texture2D>("Textures/tdDebug/shocker");
			//41
			texDebug[42] = Content.LoadAsync<Texture2D>("Textures/FX/laser");
			//43
			texDebug[44] = Content.LoadAsync<Texture2D>("Textures/tdDebug/buzzsawBloody");
			texDebug[45] = Content.LoadAsync<Texture2D>("Textures/tdDebug/buttonGlow");
			//46
			//47
			texDebug[48] = Content.LoadAsync<Texture2D>("Textures/tdDebug/HateBot01");
			texDebug[49] = Content.LoadAsync<Texture2D>("Textures/tdDebug/angryBotDrill");
			texDebug[50] = Content.LoadAsync<Texture2D>("Textures/tdDebug/HateBot02");
			texDebug[51] = Content.LoadAsync<Texture2D>("Textures/tdDebug/angryBotFlamethrower");
			texDebug[52] = Content.LoadAsync<Texture2D>("Textures/tdDebug/angryBotShield");
			
			texDebug[53] = Content.LoadAsync<Texture2D>("Textures/FX/gravity");
			texDebug[54] = Content.LoadAsync<Texture2D>("Textures/tdDebug/waterBalloon");
			//55
			texDebug[56] = Content.LoadAsync<Texture2D>("Textures/FX/powerupsAll");
			texDebug[55] = Content.LoadAsync<Texture2D>("Textures/tdDebug/coloredInvisible");
			
			texDebug[57] = Content.LoadAsync<Texture2D>("Textures/tdDebug/bombBoss");
			texDebug[58] = Content.LoadAsync<Texture2D>("Textures/tdDebug/mpAmmoCreator");
			texDebug[59] = Content.LoadAsync<Texture2D>("Textures/tdDebug/stop");
			
			texDebug[60] = Content.LoadAsync<Texture2D>("Textures/tdDebug/elevatorDoorL");
			texDebug[61] = Content.LoadAsync<Texture2D>("Textures/tdDebug/elevatorDoorR");
			texDebug[62] = Content.LoadAsync<Texture2D>("Textures/tdDebug/HateBotFinalSpiral");
			texDebug[63] = Content.LoadAsync<Texture2D>("Textures/tdDebug/background");
			texDebug[64] = Content.LoadAsync<Texture2D>("Textures/tdDebug/waterPipe");

			for(int iTurn = 0; iTurn < 6; iTurn++)
			{
				if(iTurn == 0)
				{
					loadTex = texSnowy;
					debugStr = "tdSnowy";
				}
				else if(iTurn == 1)
				{
					loadTex = texDesert;
					debugStr = "tdDesert";
				}
				else if(iTurn == 2)
				{
					loadTex = texAutumn;
					debugStr = "tdAutumn";
				}
				else if(iTurn == 3)
				{
					loadTex = texSwamp;
					debugStr = "tdSwamp";
				}
				else if(iTurn == 4)
				{
					loadTex = texTropics;
					debugStr = "tdTropics";
				}
				else if(iTurn == 5)
				{
					loadTex = texStorm;
					debugStr = "tdStorm";
				}
				else
				{
					loadTex = texDebug;
					debugStr = "tdDebug";
				}
				
				loadTex[63] = Content.LoadAsync<Texture2D>("Textures/" + debugStr + "/background");
				
				for(int jTurn = 0; jTurn < 5; jTurn++)
				{
					if(jTurn == 0)
					{
						tdStr = "/64x64";
					}
					else if(jTurn == 1)
					{
						tdStr = "/128x128";
					}
					else if(jTurn == 2)
					{
						tdStr = "/128x64";
					}
					else if(jTurn == 3)
					{
						tdStr = "/64x128";
					}
					else if(jTurn == 4)
					{
						tdStr = "/broken";
					}
					
					loadTex[jTurn] = Content.LoadAsync<Texture2D>("Textures/" + debugStr + tdStr);
				}
			}
			print("Done requesting textures at " + Time.realtimeSinceStartup);
		}
		else
		{
			print ("(Requested textures much earlier. " + Time.realtimeSinceStartup);
		}
		fCritterOffsetAmt = 0.3f;
		
		// Wait until all asset requests are loaded.
		while(Content.AllAssetRequestsAreLoaded == false)
		{
			yield return null;
		}
		
		////////////////////////////////////////
		// Retrieve all of our async assets.
		////////////////////////////////////////
		
		print("All assets loaded! Starting retrieving textures at " + Time.realtimeSinceStartup);
		
		while(LogoStage < 5)
			yield return new WaitForSeconds(0.25f);
		
		texInterlevelBackground = Content.RetrieveAsync<Texture2D>("Textures/HUD/inter title background");
		print (Time.realtimeSinceStartup);
		texMenuBottom[1] = Content.RetrieveAsync<Texture2D>("Textures/HUD/menuBack01");
		texMenuBottom[0] = Content.RetrieveAsync<Texture2D>("Textures/HUD/menuBack02");
		texMenuBottom[2] = Content.RetrieveAsync<Texture2D>("Textures/HUD/menuBack03");
		texMenuBottom[3] = Content.RetrieveAsync<Texture2D>("Textures/HUD/menuBack04");
		vecMenuBottom = new Vector2(0f, SCREENAREA.yMax);
		
		texDebugShape = Content.RetrieveAsync<Texture2D>("Textures/debugShape");
		texTitleSafeArea = Content.RetrieveAsync<Texture2D>("Textures/titleSafeArea");
		
		texDebug[0] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/64x64");
		texDebug[1] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/128x128");
		texDebug[2] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/128x64");
		texDebug[3] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/64x128");
		texDebug[4] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/broken");
		texDebug[5] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/debugCritter");
		texDebug[6] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/target");
		texDebug[7] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/spikes");
		texDebug[8] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/spring");
		texDebug[9] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/bubblemaker");
		texDebug[10] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/buzzsaw");
		texDebug[11] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/oildrum");
		texDebug[12] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/brokenPart01");
		texDebug[13] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/livewireSm");
		texDebug[14] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/livewireLg");
		texDebug[15] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/fan");
		texDebug[16] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/button");
		texDebug[17] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/buttonLight");
		texDebug[18] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/info");
		texDebug[19] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/elevator2");
		texDebug[20] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/elevatorDoor");
		texDebug[21] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/levelEnd");
		texDebug[22] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/buttonSpring");
		texDebug[23] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/colored");
		texDebug[24] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/elevatorRope");
		texDebug[25] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/bomb");
		texDebug[26] = Content.RetrieveAsync<Texture2D>("Textures/FX/firetest3");
		texDebug[27] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/bullseye");
		texDebug[28] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/mpAmmo");
		texDebug[29] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/powerup");
		// 30
		texDebug[31] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/critterGreen");
		texDebug[32] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/critterPink");
		//34
		texDebug[35] = Content.RetrieveAsync<Texture2D>("Textures/FX/critterFire");
		texDebug[36] = Content.RetrieveAsync<Texture2D>("Textures/FX/critterFireDead");
		texDebug[37] = Content.RetrieveAsync<Texture2D>("Textures/FX/critterShock");
		//38
		//39
		texDebug[40] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/shocker");
		//41
		texDebug[42] = Content.RetrieveAsync<Texture2D>("Textures/FX/laser");
		//43
		texDebug[44] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/buzzsawBloody");
		texDebug[45] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/buttonGlow");
		//46
		//47
		texDebug[48] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/HateBot01");
		texDebug[49] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/angryBotDrill");
		texDebug[50] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/HateBot02");
		texDebug[51] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/angryBotFlamethrower");
		texDebug[52] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/angryBotShield");
		
		texDebug[53] = Content.RetrieveAsync<Texture2D>("Textures/FX/gravity");
		texDebug[54] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/waterBalloon");
		//55
		texDebug[56] = Content.RetrieveAsync<Texture2D>("Textures/FX/powerupsAll");
		texDebug[55] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/coloredInvisible");
		
		texDebug[57] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/bombBoss");
		texDebug[58] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/mpAmmoCreator");
		texDebug[59] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/stop");
		
		texDebug[60] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/elevatorDoorL");
		texDebug[61] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/elevatorDoorR");
		texDebug[62] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/HateBotFinalSpiral");
		texDebug[63] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/background");
		texDebug[64] = Content.RetrieveAsync<Texture2D>("Textures/tdDebug/waterPipe");
		
		debugStr = string.Empty;
		tdStr = string.Empty;
		
		for(int iTurn = 0; iTurn < 6; iTurn++)
		{
			if(iTurn == 0)
			{
				loadTex = texSnowy;
				debugStr = "tdSnowy";
			}
			else if(iTurn == 1)
			{
				loadTex = texDesert;
				debugStr = "tdDesert";
			}
			else if(iTurn == 2)
			{
				loadTex = texAutumn;
				debugStr = "tdAutumn";
			}
			else if(iTurn == 3)
			{
				loadTex = texSwamp;
				debugStr = "tdSwamp";
			}
			else if(iTurn == 4)
			{
				loadTex = texTropics;
				debugStr = "tdTropics";
			}
			else if(iTurn == 5)
			{
				loadTex = texStorm;
				debugStr = "tdStorm";
			}
			else
			{
				loadTex = texDebug;
				debugStr = "tdDebug";
			}
			
			loadTex[63] = Content.RetrieveAsync<Texture2D>("Textures/" + debugStr + "/background");
			
			for(int jTurn = 0; jTurn < 5; jTurn++)
			{
				if(jTurn == 0)
				{
					tdStr = "/64x64";
				}
				else if(jTurn == 1)
				{
					tdStr = "/128x128";
				}
				else if(jTurn == 2)
				{
					tdStr = "/128x64";
				}
				else if(jTurn == 3)
				{
					tdStr = "/64x128";
				}
				else if(jTurn == 4)
				{
					tdStr = "/broken";
				}
				
				loadTex[jTurn] = Content.RetrieveAsync<Texture2D>("Textures/" + debugStr + tdStr);
			}
		}
		
		for(int i = 0; i < texDebug.Length; i++)
		{
			if(texDebug[i] != null)
				SpriteBatch.TexToDimensions.Add(i, new Vector2(texDebug[i].width, texDebug[i].height));
		}
		fCritterOffsetAmt = 0.4f;
		
		yield return new WaitForSeconds(0.25f);
	
		LoadCustomCritterArt();
		
		CTHUD.LoadContent();
		CTHUD.Initialize();
		fCritterOffsetAmt = 0.5f;
		
		print("Done retrieving textures at " + Time.realtimeSinceStartup);
		
		while(!AssetStreamer.Instance.Assets)
		{
			yield return null;
		}
		
		Audio.Initialize();
		print("Creating CTIngame from bulk load. " + Time.realtimeSinceStartup);
	
		CTIngame = new CTIngame();
		CTIngame.Initialize();
		CTIngame.LoadContent();
		print("CTIngame done. " + Time.realtimeSinceStartup);
	
		yield return new WaitForSeconds(0.25f);
		
		CTAchieve = new CTAchievements();
		fCritterOffsetAmt = 0.6f;
		
		bool canLoad = true;
		
		if(canLoad)
		{
			float timestamp = Time.realtimeSinceStartup;
			WWW lotw = new WWW("http://www.levelhost.example/temp/unity/ctdv/lotw.xml");
			while(!lotw.isDone && timestamp + 3f > Time.realtimeSinceStartup)
				yield return null;
		
			if(lotw.isDone && string.IsNullOrEmpty(lotw.error))
			{
				CTMainMenu.LevelOfTheWeek = DeserializeFromText<Level>(lotw.text);
			}
		}
		
		CTMainMenu = new CTMainMenu();
		CTMultiplayerMenu = new CTMultiplayerMenu();
		CTLevelEditor = new CTLevelEditor();
		CTLevelEditor.Initialize();
		CTLevelEditor.LoadContent();
		CTOptions = new CTOptionsPC();
		CTOptions.barMusic.CurrentValue = PlayerInfo.VolumeMusic;
		
		ParticleManager = new ParticleManager();
		
		fCritterOffsetAmt = 0.8f;
		
		PlayerBestPossible.Clear();
		
		print ("MAIN LOAD " + Time.realtimeSinceStartup);
		TextAsset asset = (TextAsset)Resources.Load("Levels/fullCampaign");
		XmlSerializer serializer = new XmlSerializer(typeof(LevelCollection));
		StringReader reader = new StringReader(asset.text);
		LevelCollection Collection = serializer.Deserialize(reader) as LevelCollection;
		
		foreach(Level lvl in Collection.Levels)
		{
			SPCampaignList.Add(lvl.Name);
			
			int crits = 0;
			
			foreach(LevelObject o in lvl.ListAllObjects)
			{
				if(o.Type == typeof(Critter))
				{
					if(!o.Enabled)
					{
						Critter c = (Critter)o;
						if(!c.Permanent)
							crits++;
					}
				}
			}
			
			PlayerBestPossible.Add(crits);
			CTMainMenu.strPlayerBestPossible.Add(crits.ToString());
		}
		Campaign.Instance.LevelCollection = Collection;
		print ("MAIN LOAD DONE. " + Time.realtimeSinceStartup);
		
		if(!isWebPlayer)
		{
			if(!File.Exists(savedOptions) && IsOnPC)
			{
				// We don't have an options file; that's odd.
				StorageHandler.ScheduleSavePlayerOptions();
			}
		}
		if(!IsOnPC)
			PlayerOptions = new PlayerOptionsInfo();
		
		finishedBulkLoad = true;
		print ("Finished bulk load." + Time.realtimeSinceStartup);
		IsAsyncLoading = false;
		DoneAsyncLoading = true;
		
		fCritterOffsetAmt = 1f;
		
		yield return new WaitForSeconds(0.5f);
	}
	
	private void BulkLoad()
	{
		print ("Bulk load started. ");
		
		print("BulkLoad: starting at " + Time.realtimeSinceStartup);

		texInterlevelBackground = Content.Load<Texture2D>("Textures/HUD/inter title background");
		
		texMenuBottom[1] = Content.Load<Texture2D>("Textures/HUD/menuBack01");
		texMenuBottom[0] = Content.Load<Texture2D>("Textures/HUD/menuBack02");
		texMenuBottom[2] = Content.Load<Texture2D>("Textures/HUD/menuBack03");
		texMenuBottom[3] = Content.Load<Texture2D>("Textures/HUD/menuBack04");
		vecMenuBottom = new Vector2(0f, SCREENAREA.yMax);
		
		texDebugShape = Content.Load<Texture2D>("Textures/debugShape");
		texTitleSafeArea = Content.Load<Texture2D>("Textures/titleSafeArea");
		
		texDebug[0] = Content.Load<Texture2D>("Textures/tdDebug/64x64");
		texDebug[1] = Content.Load<Texture2D>("Textures/tdDebug/128x128");
		texDebug[2] = Content.Load<Texture2D>("Textures/tdDebug/128x64");
		texDebug[3] = Content.Load<Texture2D>("Textures/tdDebug/64x128");
		texDebug[4] = Content.Load<Texture2D>("Textures/tdDebug/broken");
		texDebug[5] = Content.Load<Texture2D>("Textures/tdDebug/debugCritter");
		texDebug[6] = Content.Load<Texture2D>("Textures/tdDebug/target");
		texDebug[7] = Content.Load<Texture2D>("Textures/tdDebug/spikes");
		texDebug[8] = Content.Load<Texture2D>("Textures/tdDebug/spring");
		texDebug[9] = Content.Load<Texture2D>("Textures/tdDebug/bubblemaker");
		texDebug[10] = Content.Load<Texture2D>("Textures/tdDebug/buzzsaw");
		texDebug[11] = Content.Load<Texture2D>("Textures/tdDebug/oildrum");
		texDebug[12] = Content.Load<Texture2D>("Textures/tdDebug/brokenPart01");
		texDebug[13] = Content.Load<Texture2D>("Textures/tdDebug/livewireSm");
		texDebug[14] = Content.Load<Texture2D>("Textures/tdDebug/livewireLg");
		texDebug[15] = Content.Load<Texture2D>("Textures/tdDebug/fan");
		texDebug[16] = Content.Load<Texture2D>("Textures/tdDebug/button");
		texDebug[17] = Content.Load<Texture2D>("Textures/tdDebug/buttonLight");
		texDebug[18] = Content.Load<Texture2D>("Textures/tdDebug/info");
		texDebug[19] = Content.Load<Texture2D>("Textures/tdDebug/elevator2");
		texDebug[20] = Content.Load<Texture2D>("Textures/tdDebug/elevatorDoor");
		texDebug[21] = Content.Load<Texture2D>("Textures/tdDebug/levelEnd");
		texDebug[22] = Content.Load<Texture2D>("Textures/tdDebug/buttonSpring");
		texDebug[23] = Content.Load<Texture2D>("Textures/tdDebug/colored");
		texDebug[24] = Content.Load<Texture2D>("Textures/tdDebug/elevatorRope");
		texDebug[25] = Content.Load<Texture2D>("Textures/tdDebug/bomb");
		texDebug[26] = Content.Load<Texture2D>("Textures/FX/firetest3");
		texDebug[27] = Content.Load<Texture2D>("Textures/tdDebug/bullseye");
		texDebug[28] = Content.Load<Texture2D>("Textures/tdDebug/mpAmmo");
		texDebug[29] = Content.Load<Texture2D>("Textures/tdDebug/powerup");
		// 30
		texDebug[31] = Content.Load<Texture2D>("Textures/tdDebug/critterGreen");
		texDebug[32] = Content.Load<Texture2D>("Textures/tdDebug/critterPink");
		//34
		texDebug[35] = Content.Load<Texture2D>("Textures/FX/critterFire");
		texDebug[36] = Content.Load<Texture2D>("Textures/FX/critterFireDead");
		texDebug[37] = Content.Load<Texture2D>("Textures/FX/critterShock");
		//38
		//39
		texDebug[40] = Content.Load<Texture2D>("Textures/tdDebug/shocker");
		//41
		texDebug[42] = Content.Load<Texture2D>("Textures/FX/laser");
		//43
		texDebug[44] = Content.Load<Texture2D>("Textures/tdDebug/buzzsawBloody");
		texDebug[45] = Content.Load<Texture2D>("Textures/tdDebug/buttonGlow");
		//46
		//47
		texDebug[48] = Content.Load<Texture2D>("Textures/tdDebug/HateBot01");
		texDebug[49] = Content.Load<Texture2D>("Textures/tdDebug/angryBotDrill");
		texDebug[50] = Content.Load<Texture2D>("Textures/tdDebug/HateBot02");
		texDebug[51] = Content.Load<Texture2D>("Textures/tdDebug/angryBotFlamethrower");
		texDebug[52] = Content.Load<Texture2D>("Textures/tdDebug/angryBotShield");
		
		texDebug[53] = Content.Load<Texture2D>("Textures/FX/gravity");
		texDebug[54] = Content.Load<Texture2D>("Textures/tdDebug/waterBalloon");
		//55
		texDebug[56] = Content.Load<Texture2D>("Textures/FX/powerupsAll");
		texDebug[55] = Content.Load<Texture2D>("Textures/tdDebug/coloredInvisible");
		
		texDebug[57] = Content.Load<Texture2D>("Textures/tdDebug/bombBoss");
		texDebug[58] = Content.Load<Texture2D>("Textures/tdDebug/mpAmmoCreator");
		texDebug[59] = Content.Load<Texture2D>("Textures/tdDebug/stop");
		
		texDebug[60] = Content.Load<Texture2D>("Textures/tdDebug/elevatorDoorL");
		texDebug[61] = Content.Load<Texture2D>("Textures/tdDebug/elevatorDoorR");
		texDebug[62] = Content.Load<Texture2D>("Textures/tdDebug/HateBotFinalSpiral");
		texDebug[63] = Content.Load<Texture2D>("Textures/tdDebug/background");
		texDebug[64] = Content.Load<Texture2D>("Textures/tdDebug/waterPipe");
		
		Texture2D[] loadTex;
		string debugStr = string.Empty;
		string tdStr = string.Empty;
		
		for(int iTurn = 0; iTurn < 6; iTurn++)
		{
			if(iTurn == 0)
			{
				loadTex = texSnowy;
				debugStr = "tdSnowy";
			}
			else if(iTurn == 1)
			{
				loadTex = texDesert;
				debugStr = "tdDesert";
			}
			else if(iTurn == 2)
			{
				loadTex = texAutumn;
				debugStr = "tdAutumn";
			}
			else if(iTurn == 3)
			{
				loadTex = texSwamp;
				debugStr = "tdSwamp";
			}
			else if(iTurn == 4)
			{
				loadTex = texTropics;
				debugStr = "tdTropics";
			}
			else if(iTurn == 5)
			{
				loadTex = texStorm;
				debugStr = "tdStorm";
			}
			else
			{
				loadTex = texDebug;
				debugStr = "tdDebug";
			}
			
			loadTex[63] = LoadTexture("Content/Textures/" + debugStr + "/background.png", LevelStyle.Debug);
			if(loadTex[63] == null)
			{
				loadTex[63] = Content.Load<Texture2D>("Textures/" + debugStr + "/background");
			}
			
			loadTex[34] = Content.Load<Texture2D>("Textures/" + debugStr + "/bloomMask");
			
			for(int jTurn = 0; jTurn < 5; jTurn++)
			{
				if(jTurn == 0)
				{
					tdStr = "/64x64";
				}
				else if(jTurn == 1)
				{
					tdStr = "/128x128";
				}
				else if(jTurn == 2)
				{
					tdStr = "/128x64";
				}
				else if(jTurn == 3)
				{
					tdStr = "/64x128";
				}
				else if(jTurn == 4)
				{
					tdStr = "/broken";
				}
				
				loadTex[jTurn] = LoadTexture("Content/Textures/" + debugStr + tdStr + ".png", LevelStyle.Debug);
				if(loadTex[jTurn] == null)
				{
					loadTex[jTurn] = Content.Load<Texture2D>("Textures/" + debugStr + tdStr);
				}				
			}
		}
		
		for(int i = 0; i < texDebug.Length; i++)
		{
			if(texDebug[i] != null)
				SpriteBatch.TexToDimensions.Add(i, new Vector2(texDebug[i].width, texDebug[i].height));
		}
		
		print("BulkLoad: textures done at " + Time.realtimeSinceStartup);
		
		LoadCustomCritterArt();
		
		CTHUD.LoadContent();
		CTHUD.Initialize();
		
		print("BulkLoad: CTHUD done at " + Time.realtimeSinceStartup);
	
		Audio.Initialize();
		print("BulkLoad: Audio done at " + Time.realtimeSinceStartup);
		
		print ("Creating CTIngame from bulk load. ");
	
		CTIngame = new CTIngame();
		CTIngame.Initialize();
		CTIngame.LoadContent();
		print("BulkLoad: CTIngame done at " + Time.realtimeSinceStartup);
		
		CTAchieve = new CTAchievements();
		
		bool canLoad = true;
		
		if(canLoad)
		{
			float timestamp = Time.realtimeSinceStartup;
			WWW lotw = new WWW("http://www.levelhost.example/temp/unity/ctdv/lotw.xml");
			while(!lotw.isDone && timestamp + 3f > Time.realtimeSinceStartup)
			{
			}
		
			if(lotw.isDone && string.IsNullOrEmpty(lotw.error))
			{
				CTMainMenu.LevelOfTheWeek = DeserializeFromText<Level>(lotw.text);
			}
		}
		
		CTMainMenu = new CTMainMenu();
		CTMultiplayerMenu = new CTMultiplayerMenu();
		CTLevelEditor = new CTLevelEditor();
		CTLevelEditor.Initialize();
		CTLevelEditor.LoadContent();
		CTOptions = new CTOptionsPC();
		CTOptions.barMusic.CurrentValue = PlayerInfo.VolumeMusic;
		print("BulkLoad: Subordinate menus done at " + Time.realtimeSinceStartup);
		
		ParticleManager = new ParticleManager();
		
		PlayerBestPossible.Clear();
		
		print ("MAIN LOAD " + Time.realtimeSinceStartup);
		TextAsset asset = (TextAsset)Resources.Load("Levels/fullCampaign");
		XmlSerializer serializer = new XmlSerializer(typeof(LevelCollection));
		StringReader reader = new StringReader(asset.text);
		LevelCollection Collection = serializer.Deserialize(reader) as LevelCollection;
		
		foreach(Level lvl in Collection.Levels)
		{
			SPCampaignList.Add(lvl.Name);
			
			int crits = 0;
			
			foreach(LevelObject o in lvl.ListAllObjects)
			{
				if(o.Type == typeof(Critter))
				{
					if(!o.Enabled)
					{
						Critter c = (Critter)o;
						if(!c.Permanent)
							crits++;
					}
				}
			}
			
			PlayerBestPossible.Add(crits);
			CTMainMenu.strPlayerBestPossible.Add(crits.ToString());
		}
		Campaign.Instance.LevelCollection = Collection;
		print ("MAIN LOAD DONE. " + Time.realtimeSinceStartup);
		print("BulkLoad: Best scores done at " + Time.realtimeSinceStartup);
		
		if(!isWebPlayer)
		{
			if(!File.Exists(savedOptions) && IsOnPC)
			{
				// We don't have an options file; that's odd.
				StorageHandler.ScheduleSavePlayerOptions();
			}
		}
		if(!IsOnPC)
			PlayerOptions = new PlayerOptionsInfo();
		
		finishedBulkLoad = true;
		print ("Finished bulk load.");
	}
	
	public static T Deserialize<T>(string assetnameInResourcePath)
	{
		object output = null;
		
		print ("Attempting to load: " + assetnameInResourcePath);
		TextAsset asset = (TextAsset)Resources.Load(assetnameInResourcePath);
		
		if(asset != null)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			StringReader reader = new StringReader(asset.text);
			output = serializer.Deserialize(reader);
			
			return (T)output;
		}
		else
		{
			print ("ERROR. Asset returned as null.");
		}
		
		return (T)output;
	}
	
	public static T DeserializeFromText<T>(string text)
	{
		object output = null;
		
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		StringReader reader = new StringReader(text);
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.ProhibitDtd = true;
		settings.XmlResolver = null;
		// Text that is not a T, such as a network's sign-in page, reads as null, which callers take as a failed load.
		try
		{
			output = serializer.Deserialize(XmlReader.Create(reader, settings));
		}
		catch
		{
		}
		
		return (T)output;
	}
	
	private void LoadAndSetResolutionInfo()
	{
		// Obtain desktop resolution.
		DesktopResolution.x = Screen.currentResolution.width;
		DesktopResolution.y = Screen.currentResolution.height;
		
		savedOptions = ApplicationCustomPath + "/options.xml";
		
		if(!isWebPlayer)
		{
			if(File.Exists(savedOptions))
			{
				var oFile = File.OpenRead(savedOptions);
				
				try
				{
					XmlSerializer serializer = new XmlSerializer(typeof(PlayerOptionsInfo));
					PlayerOptions = (PlayerOptionsInfo)serializer.Deserialize(oFile);
				}
				catch
				{
					PlayerOptions = new PlayerOptionsInfo();
				}
				finally
				{
					oFile.Close();
				}
			}
			else
			{
				PlayerOptions = new PlayerOptionsInfo();
			}
			PlayerInfo = StorageHandler.LoadPlayerInfo();
			
		}
		else
		{
			PlayerOptions = new PlayerOptionsInfo();
			PlayerInfo = StorageHandler.LoadPlayerInfo();
		}
	}
		
	private void Start()
	{
		possibleScreenRect = new Rect(0, 0, Screen.width, Screen.height);
		SCREENAREA = new Rect(0, 0, 1280, (Mathf.Round(1280 / ((float)Screen.width / (float)Screen.height))));
		float scale = IsOnPC ? 0.90f : 0.80f;
		TITLESAFEAREA = new Rect(0, 0, (int)(1280 * scale), (int)(SCREENAREA.height * scale));
		TITLESAFEAREA.x = SCREENAREA.center.x - (int)(TITLESAFEAREA.width / 2);
		TITLESAFEAREA.y = SCREENAREA.center.y - (int)(TITLESAFEAREA.height / 2);
		
		vecCenterScreen.x = TITLESAFEAREA.center.x;
		vecCenterScreen.y = TITLESAFEAREA.center.y;
		
		SpriteBatch = new SpriteBatch();

		texLogo = Content.Load<Texture2D>("Textures/logoNormal");
		texLogoBright = Content.Load<Texture2D>("Textures/logoBright");
		texLogoWhite = Content.Load<Texture2D>("Textures/white");
		
		texLightCircle512 = Content.Load<Texture2D>("Textures/Light/light_circle512");
		texDebug[30] = Content.Load<Texture2D>("Textures/tdDebug/critterTemp");
		
		Font18 = Content.Load<SpriteFont>("Fonts/bigtruck18");
		FontList.Add(Font18);
		Font24 = Content.Load<SpriteFont>("Fonts/bigtruck24");
		FontList.Add(Font24);
		Font30 = Content.Load<SpriteFont>("Fonts/bigtruck30");
		FontList.Add(Font30);
		Font36 = Content.Load<SpriteFont>("Fonts/bigtruck36");
		FontList.Add(Font36);
		Font42 = Content.Load<SpriteFont>("Fonts/bigtruck42");
		FontList.Add(Font42);
		Font48 = Content.Load<SpriteFont>("Fonts/bigtruck48");
		FontList.Add(Font48);
		Font18b = Content.Load<SpriteFont>("Fonts/bigtruck18b");
		FontListB.Add(Font18b);
		Font24b = Content.Load<SpriteFont>("Fonts/bigtruck24b");
		FontListB.Add(Font24b);
		Font30b = Content.Load<SpriteFont>("Fonts/bigtruck30b");
		FontListB.Add(Font30b);
		Font36b = Content.Load<SpriteFont>("Fonts/bigtruck36b");
		FontListB.Add(Font36b);
		Font42b = Content.Load<SpriteFont>("Fonts/bigtruck42b");
		FontListB.Add(Font42b);
		Font48b = Content.Load<SpriteFont>("Fonts/bigtruck48b");
		FontListB.Add(Font48b);
		
		vecStart = new Vector2(TITLESAFEAREA.center.x, TITLESAFEAREA.center.y) - Font36.MeasureString(strStart) / 2f;
		vecLoading.x = TITLESAFEAREA.x;
		vecLoading.y = TITLESAFEAREA.yMax - Font36.MeasureString(strLoading).y;
		
		sndClick = Content.Load<AudioClip>("Audio/Sound/selectClick2");
		
		texMenuBackground = Content.Load<Texture2D>("Textures/menuBackground");
		texTitleMain = Content.Load<Texture2D>("Textures/titleMain");
		
		PopulateRandomStrings();
		
		CultureManager.PopulateStrings();

		print("Loading audio... " + Time.realtimeSinceStartup);
		Audio = new AudioManager();
		Audio.sngMenu = Content.Load<AudioClip>("Audio/Music/menuTrack");
		Audio.CreateManagedSource(Audio.sngMenu, ref Audio.sngMenuSE);
		print ("Audio done." + Time.realtimeSinceStartup);
		
		float delay = Time.realtimeSinceStartup;
		do{}while(Time.realtimeSinceStartup < delay + 0.67f);
		
		CTHUD = gameObject.AddComponent<CTHUD>();

		msgPressStart = new Message("Press Start", Font48, CTHUD.cMaroon, 0f, HorizontalPosition.Center, VerticalPosition.Center);
		msgLoading = new Message("Loading...", Font36, CTHUD.cMaroon, 0f, HorizontalPosition.Left, VerticalPosition.Bottom);
		msgLoading.Persistent = true;
		
		if(!IsOnPC)
		{
			msgPressStart.Visible = true;
			msgLoading.Visible = true;
			CTHUD.AddMessage(msgPressStart);
			CTHUD.AddMessage(msgLoading);
		}
		
		texGrain[0] = Content.Load<Texture2D>("Textures/HUD/grain01");
		texGrain[1] = Content.Load<Texture2D>("Textures/HUD/grain02");
		texGrain[2] = Content.Load<Texture2D>("Textures/HUD/grain03");
		texGrain[3] = Content.Load<Texture2D>("Textures/HUD/grain04");
		texGrainOverlay = Content.Load<Texture2D>("Textures/HUD/grainOverlay");
		
		GrainEffect[0] = SpriteEffects.None;
		GrainEffect[1] = SpriteEffects.FlipHorizontally;
		GrainEffect[2] = SpriteEffects.FlipVertically;
		
		strDYKMsgs = new string[1];
		strDYKPrompts = new string[1, 2];
		
		strDYKMsgs[0] = IsOnPC ? "You can hold and drag objects with the Right Mouse Button or the " + PlayerOptions.KeyHold.ToString() + " key." : "You can hold and drag objects with the Left Trigger.";
		strDYKPrompts[0, 0] = IsOnPC ? PlayerOptions.KeyHold.ToString() : "Left";
		strDYKPrompts[0, 1] = IsOnPC ? "key" : "Trigger";
		
		if(SteamMgr.IsRunning)
		{
			AddDYK("Your subscribed Workshop levels can be played from the Singleplayer - Custom Levels menu.", "Singleplayer - Custom Levels", " menu");
		}
		
		AddDYK(IsOnPC ? "Need some help with aiming? Preview flick trajectories by hitting the " + PlayerOptions.KeyPreview.ToString() + " key." : "Need some help with aiming? Preview flick trajectories by hitting Right Trigger.", PlayerOptions.KeyPreview.ToString() + " ", " key");
		AddDYK(IsOnPC ? "You can look at your previous flick by hitting the " + PlayerOptions.KeyGhost.ToString() + " key." : "You can look at your previous flick by hitting Right Bumper.", PlayerOptions.KeyGhost.ToString() + " ", " key");
		AddDYK(IsOnPC ? "You can quickly restart a level by holding the " + PlayerOptions.KeyRestartLevel.ToString() + " key." : "You can quickly restart a level by pausing the game and hitting Left Bumper and Right Bumper.", PlayerOptions.KeyRestartLevel.ToString() + " ", " key");
		AddDYK(IsOnPC ? "If you've saved at least 1 Critter, you can manually end the level by holding the " + PlayerOptions.KeyEndLevel.ToString() + " key." : "If you've saved at least 1 Critter, you can manually end the level by holding the Y Button.", PlayerOptions.KeyEndLevel.ToString() + " ", " key");
		
		AddDYK(IsOnPC ? "A list of all keys and actions can be found on the Pause Screen." : "A list of all buttons and actions can be found on the Pause Screen.");
		AddDYK(IsOnPC ? "The Special Levels section of the Singleplayer menu has peculiar challenges that can be unlocked with certain Achievements." : "The Special Levels section of the Singleplayer menu has peculiar challenges that can be unlocked with certain Achieve Mince.");
		AddDYK("Previewing a flick or viewing the ghost of your previous shot gives you a -1 Critter penalty for that level.", "-1", "penalty");
		
		if(!GuideLink.IsDemo)
		{
			AddDYK(IsOnPC ? "Achievements can't be unlocked by playing your own custom levels." : "Achieve Mince can't be unlocked by playing your own custom levels.");
		}
		
		AddDYK("Hold " + PlayerOptions.KeyPrecision.ToString() + " to lower mouse sensitivity while aiming.", PlayerOptions.KeyPrecision.ToString(), PlayerOptions.KeyPrecision.ToString());
		
		if(GuideLink.IsDemo)
		{
			AddDYK(IsOnPC ? "You can't make progress on hidden Achievements in the demo version. They can only be earned in the full version." : "You can't make progress on hidden Achieve Mince in the trial version. They can only be earned in the full version.");
		}
		
		iCurrentDYK = UnityEngine.Random.Range(0, strDYKMsgs.Length);
		strDYKMsgs[iCurrentDYK] = FormatString(strDYKMsgs[iCurrentDYK], Font30, 640f);
		
		float drawHeight = (Font36.MeasureString(strDYK).y + 32 + (Font30.MeasureString(strDYKMsgs[iCurrentDYK]).y));
		
		vecDYK0 = new Vector2(TITLESAFEAREA.x + 32, TITLESAFEAREA.center.y - drawHeight / 2);
		vecDYK1 = new Vector2(TITLESAFEAREA.center.x - Font30.MeasureString(strDYKMsgs[iCurrentDYK]).x / 2, TITLESAFEAREA.center.y + drawHeight / 2 - Font30.MeasureString(strDYKMsgs[iCurrentDYK]).y);
		vecDYK0.x = vecDYK1.x;
	}
	
	private void AddDYK(string str)
	{
		string[] newDYKArray = new string[strDYKMsgs.Length + 1];
		for(int i = 0; i < strDYKMsgs.Length; i++)
			newDYKArray[i] = strDYKMsgs[i];
		newDYKArray[newDYKArray.Length - 1] = str;
		strDYKMsgs = newDYKArray;
		AddDYKPrompt("DICK", "BUTTS");
	}
	
	private void AddDYK(string str, string prompt, string prompt2)
	{
		string[] newDYKArray = new string[strDYKMsgs.Length + 1];
		for(int i = 0; i < strDYKMsgs.Length; i++)
			newDYKArray[i] = strDYKMsgs[i];
		newDYKArray[newDYKArray.Length - 1] = str;
		strDYKMsgs = newDYKArray;
		AddDYKPrompt(prompt, prompt2);
	}
	
	private void AddDYKPrompt(string prompt, string prompt2)
	{
		string[,] newDYKPromptArray = new string[strDYKPrompts.GetLength(0) + 1, 2];
		for(int i = 0; i < strDYKPrompts.GetLength(0); i++)
		{
			newDYKPromptArray[i, 0] = strDYKPrompts[i, 0];
			newDYKPromptArray[i, 1] = strDYKPrompts[i, 1];
		}
		newDYKPromptArray[newDYKPromptArray.GetLength(0) - 1, 0] = prompt;
		newDYKPromptArray[newDYKPromptArray.GetLength(0) - 1, 1] = prompt2;
		strDYKPrompts = newDYKPromptArray;
	}
	
	internal string FormatString(string str, SpriteFont font, float width)
	{
		str += " ";
		string outstr = string.Empty;
		string tempstr = string.Empty;
		
		char[] cArr = " ".ToCharArray();
		char c = cArr[0];
		
		for(int i = 0; i < str.Length; i++)
		{
			tempstr += str[i];
			if(str[i] == c)
			{
				if(font.MeasureString(tempstr).x > width)
				{
					outstr += tempstr;
					outstr += "\n";
					tempstr = string.Empty;
				}
			}
		}
		
		if(tempstr.Length > 0)
			outstr += tempstr;
		
		return outstr;
	}
	
	public static void SetupLevelNameTransition(string str, SpriteFont font, float width)
	{
		ShowLevelNameTransition = true;
		#region "Start transition of some type. I just copy-pasted this."
		if(!Transition.IsTransitioning)
		{
			Transition.Instance.StartCoroutine(Transition.Instance.TransitionWaitForLevelLoad(
				"Levels/SP", str, true, GameState.Ingame));
		}
		#endregion
		
		str += " ";
		string outstr = string.Empty;
		
		char[] cArr = " ".ToCharArray();
		char c = cArr[0];
		
		strLevelNameTransition = new string[1];
		for(int i = 0; i < str.Length; i++)
		{
			outstr += str[i];
			if(str[i] == c)
			{
				if(font.MeasureString(outstr).x > width || i == str.Length - 1)
				{
					strLevelNameTransition[strLevelNameTransition.Length - 1] = outstr;
					
					if(i < str.Length - 1)
					{
						string[] newStrArray = new string[strLevelNameTransition.Length + 1];
					
						for(int j = 0; j < strLevelNameTransition.Length; j++)
							newStrArray[j] = strLevelNameTransition[j];
					
						strLevelNameTransition = newStrArray;
					}
					
					outstr = string.Empty;
				}
			}
		}
		
		strLevelNameTransition[0] = "\"" + strLevelNameTransition[0].Substring(0, strLevelNameTransition[0].Length - 1);
		strLevelNameTransition[strLevelNameTransition.Length-1] = strLevelNameTransition[strLevelNameTransition.Length-1].Substring(0, strLevelNameTransition[strLevelNameTransition.Length-1].Length) + "\"";
		
		float drawHeight = 0f;
		for(int i = 0; i < strLevelNameTransition.Length; i++)
			drawHeight += font.MeasureString(strLevelNameTransition[i]).y;
		drawHeight += 32f;
		for(int i = 1; i < strLevelNameTransition.Length; i++)
			drawHeight += 16f;
		drawHeight += Font36.MeasureString(strComingUpNext).y;
		
		vecComingUpNext = new Vector2(CTMain.SCREENAREA.center.x - Font36.MeasureString(strComingUpNext).x / 2f, CTMain.SCREENAREA.center.y - drawHeight / 2f);
		vecLevelNameTransition = new Vector2[strLevelNameTransition.Length];
		float levelY = vecComingUpNext.y + Font36.MeasureString(strComingUpNext).y + 16f + 16f;
		for(int i = 0; i < strLevelNameTransition.Length; i++)
		{
			vecLevelNameTransition[i] = new Vector2(CTMain.SCREENAREA.center.x - font.MeasureString(strLevelNameTransition[i]).x / 2f, levelY);
			levelY += font.MeasureString(strLevelNameTransition[i]).y + 16f;
		}
	}
		
	protected void UnloadContent()
	{
	}
	
	internal void Update()
	{
		if(RandomValQueue.Count < 1024)
		{
			for(int i = 0; i < 1024 - RandomValQueue.Count; i++)
				RandomValQueue.Enqueue(UnityEngine.Random.value);
		}
		
		isFocused = true;
		
		// Handle cursor toggling.
		if(IsOnPC && !DisableKBM)
		{
			MousePoint.x = (int)(Input.mousePosition.x / ScreenMatrixMultiplier.x);
			MousePoint.y = (int)((Screen.height - Input.mousePosition.y) / ScreenMatrixMultiplier.y);
			
			if((GameState != GameState.Ingame &&
				GameState != GameState.Preview &&
				GameState != GameState.Null &&
				CTIngame != null &&
				!CTIngame.SwitchToNextLevel) ||
				(GameState == GameState.Ingame ||
				GameState == GameState.Preview) &&
				(CTHUD.CurrentMessageBox != null && CTHUD.CurrentMessageBox.Visible) && MousePoint.x != CTMain.TITLESAFEAREA.center.x && MousePoint.y != CTMain.TITLESAFEAREA.center.y)
			{
				IsMouseVisible = true;
			}
			else
			{
				bool showCursor = false;
				
				if((GameState == GameState.Ingame ||
				GameState == GameState.Preview))
				{
					if(CTIngame.msgEverythingDied != null)
					{
						if(CTIngame.msgEverythingDied.Visible
						|| CTIngame.msgSpecialComplete.Visible)
						{
							showCursor = true;
						}
					}
				}
				
				if(!showCursor && (GameState == GameState.Ingame ||
				GameState == GameState.Preview))
				{
					if(CTIngame.LevelCurrent != null)
					{
						if(CTIngame.btnNext.Visible
						|| CTIngame.btnInsufficient.Visible)
						{
							showCursor = true;
						}
					}
				}
				
				if(showCursor)
				{
					IsMouseVisible = true;
				}
				else if(FluidManager.Debugging)
				{
					IsMouseVisible = true;
				}
				else
				{
					IsMouseVisible = false;
				}
			}
			
			if(IsMouseVisible)
			{
				Cursor.visible = true;
			}
			else
			{
				Cursor.visible = false;
			}
			
			if(!Application.isEditor)
			{
				if(IsMouseVisible)
				{
					Screen.lockCursor = false;
	
					MousePointLocked.x = 0;
					MousePointLocked.y = 0;
				}
				else
				{
					Screen.lockCursor = true;
					
					MousePointLocked.x += (int)Input.GetAxis("MouseX");
					MousePointLocked.y -= (int)Input.GetAxis("MouseY");
					
					MousePoint.x = MousePointLocked.x;
					MousePoint.y = MousePointLocked.y;
				}
			}
			
			if(GameState == GameState.Credits || CTHUD.ShowControls)
				IsMouseVisible = false;
		}
		
		if(!IsOnPC)
		{
			IsMouseVisible = false;
		}
		
		#region "StorageHandler"
		StorageHandler.Update();
		
		if(!IsOnPC)
		{
			Rumble.Update();
		}
		#endregion
		
		if(Audio != null && finishedBulkLoad)
		{
			Audio.Update();
		}
		
		// Grain Shader
		if(GameState == GameState.Null)
		{
			fGrainTimer += Time.deltaTime * GT;
			if(fGrainTimer >= 0.07f)
			{
				fGrainTimer = 0f;
				int newGrainIndex;
				do
				{
					newGrainIndex = UnityEngine.Random.Range(0, texGrain.Length);
				}while(newGrainIndex == iActiveGrainImage);
				iActiveGrainImage = newGrainIndex;
				
				iActiveGrainEffect = UnityEngine.Random.Range(0, GrainEffect.Length);
				int tempGrainTransparency = UnityEngine.Random.Range(128, 160);
				
				fGrainTransparency = (float)tempGrainTransparency / 255f;
			}
		}
			
		// Performs a check to see if we're in the initial load state (auto-sequential).
		if(GameState == GameState.Null && LoadState == LoadState.InitialLoad)
		{
			LoadCritterTimer += Time.deltaTime;
			
			if(LoadCritterTimer >= 0.125f)
			{
				LoadCritterFrame++;
				LoadCritterTimer = 0f;
			}
			if(LoadCritterFrame >= 8)
				LoadCritterFrame = 0;
			LoadCritterRect.x = LoadCritterFrame * 64;
		}
		
		Draw();
		
		if(GameState != GameState.Null)
		{
			if(GameState == GameState.Ingame || GameState == GameState.Preview || GameState == GameState.LevelTransition)
			{
				CTIngame.Update();
				
				ParticleManager.Update();
				
				CTIngame.Draw();
			}
			else
			{
				if(GameState != GameState.LevelEditor)
					CTIngame.LevelCurrent = null;
			}
			
			if(GameState == GameState.MainMenu)
			{
				CTMainMenu.Update();
				CTMainMenu.Draw();
			}
			
			if(GameState == GameState.Achievements)
			{
				CTAchieve.Update();
				CTAchieve.Draw();
			}
			
			if(GameState == GameState.MultiplayerMenu)
			{
				CTMultiplayerMenu.Update();
				CTMultiplayerMenu.Draw();
			}
			
			if(GameState == GameState.Options)
			{
				CTOptions.Update();
				CTOptions.Draw();
			}
			
			if(GameState == GameState.LevelEditor)
			{
				CTLevelEditor.Update();
				CTLevelEditor.Draw();
			}
			
			if(GameState == GameState.Exiting)
			{
				if(ThreadParticles != null)
					ThreadParticles.Abort();
				
				AudioManager.SongCurrent.Stop();
				Application.Quit();
			}
		}
		
		// Handle the timer for the loading text on the main menu.
		// This timer shows the Loading text.
		if(GameState == GameState.Null)
		{
			if(msgLoading.Visible)
			{
				loadingTimer += Time.deltaTime;
			}
			
			// Loading: 1 second after the Loading text is displayed, start actually loading.
			if(LoadState == LoadState.InitialLoad && loadingTimer >= 1f && !startedBulkLoad)
			{
				startedBulkLoad = true;
				
				if(AssetStreamer.Instance && AssetStreamer.Instance.UseStreamingAssets)
					StartCoroutine(BulkLoadAsync());
				else
					BulkLoad();
			}
			
			// Loading: once all async/bulk-loaded things are loaded, apply the player's stored settings.
			if(LoadState == LoadState.InitialLoad && loadingTimer >= .5f && finishedBulkLoad)
			{
				UpdateCustomLevels();
				
				CTMainMenu.NotifySpecialLevelUnlock = PlayerInfo.Notice_AchievemintFirstTime;
				
				PlayerStoredInfo defaultInfo = new PlayerStoredInfo();
				if(PlayerInfo.SpecialUnlocked.Length < defaultInfo.SpecialUnlocked.Length)
				{
					bool[] tempBoolArr = PlayerInfo.SpecialUnlocked;
					PlayerInfo.SpecialUnlocked = new bool[24];
					for(int i = 0; i < tempBoolArr.Length; i++)
						PlayerInfo.SpecialUnlocked[i] = tempBoolArr[i];
				}
				
				if(PlayerOptions.MouseSensitivity > 8)
					PlayerOptions.MouseSensitivity = 8;
				CTOptions.barMouse.CurrentValue = (int)PlayerOptions.MouseSensitivity;
				CTOptions.barSFX.CurrentValue = PlayerInfo.VolumeSoundFX;
				CTOptions.barMusic.CurrentValue = PlayerInfo.VolumeMusic;
				CTOptions.barVoice.CurrentValue = PlayerInfo.VolumeVoice;
				CTOptions.dropProfanity.CurrentSelection = PlayerInfo.Profanity;
				CTOptions.dropFlick.CurrentSelection = PlayerInfo.Invert;
				if(!isWebPlayer)
				{
					PlayerOptions = StorageHandler.LoadPlayerOptions();
				}
				
				if(PlayerInfo.PlayerBestResults.Count == 0)
				{
					// Insert 0's.
					for(int i = 0; i < 60; i++)
						PlayerInfo.PlayerBestResults.Add(0);
				}
				
				if(PlayerInfo.SpecialScores.Count == 0)
				{
					for(int i = 0; i < 6; i++)
					{
						PlayerInfo.SpecialScores.Add("N/A");
					}
				}
				if(PlayerInfo.SpecialScores[1] == "N/A" || PlayerInfo.SpecialScores[1] == "0:00")
				{
					PlayerInfo.Special_SawsSeconds = 99999;
					PlayerInfo.SpecialScores[1] = "N/A";
				}
				PlayerBestResults = PlayerInfo.PlayerBestResults;
				for(int i = 0; i < PlayerInfo.PlayerBestResults.Count; i++)
					PlayerCrittersSaved += PlayerBestResults[i];

                if (!PlayerInfo.MP_ChangedSettings)
                {
                    PlayerInfo.MP_ChangedSettings = true;
                    PlayerInfo.MP_Powerups[0] = 1;
                    PlayerInfo.MP_Powerups[1] = 3;
                    PlayerInfo.MP_Powerups[2] = 3;
                    PlayerInfo.MP_Powerups[3] = 2;
                    PlayerInfo.MP_Powerups[4] = 3;
                    PlayerInfo.MP_Powerups[5] = 2;
                    PlayerInfo.MP_Powerups[6] = 3;
                    PlayerInfo.MP_Powerups[7] = 2;
                }
                    
				
				if(!isWebPlayer)
				{
					print ("Loading illegal chars");
					StorageHandler.LoadIllegalChars();
				}
				
				Audio.UpdateProfanitySettings();
				print ("LS+ 1");
				LoadState++;
				print (LoadState.ToString());
			}
			
			// Loading: pause briefly before returning to the main menu.
			if(LoadState == LoadState.BriefPause)
			{
				fBriefPause += Time.deltaTime * GT;
				
				if(fBriefPause > 0.5f)
				{
					// Loading: done! Return to Main Menu.
					msgLoading.Visible = false;
					print ("LS+ 2");
					LoadState++;
					StartMenuTransition(ref CTMainMenu.MainMenu);
					GameState = GameState.MainMenu;
				}
			}
			
			// Loading: sitting on the Press Start screen; begin the initial load.
			if(LoadState == LoadState.GetPlayer && IsOnPC && LogoStage >= 3)
			{
				StorageHandler.AcquireStorage = true;
				msgPressStart.Visible = false;
				msgLoading.Visible = true;
				print ("LS+ 3");
				LoadState++;
			}
		}
		
		// Corporation logo.
		if(GameState == GameState.Null && LogoStage < 5)
		{
			if(Input.anyKeyDown)
			{
				LogoStage = 5;
				return;
			}
			
			if(LogoStage == 0)
			{
				LogoTimerThreshold = 1f;
			}
			else if(LogoStage == 1)
			{
				LogoTimerThreshold = 1f;
			}
			else if(LogoStage == 2)
			{
				LogoTimerThreshold = 4f;
			}
			else if(LogoStage == 3)
			{
				LogoTimerThreshold = 0.66f;
			}
			else if(LogoStage == 4)
			{
				LogoTimerThreshold = 0.66f;
			}
			
			LogoTimer += Time.deltaTime;
			
			if(LogoTimer >= LogoTimerThreshold)
			{
				LogoTimer = 0f;
				LogoStage++;
			}
		}
	}
	
	public bool ReceivedAnyPadButtonPress() {
			return false;
	}
	
	internal void Draw()
	{
		// Transition.
		if(bTransitioning && GameState != GameState.Ingame && GameState != GameState.Preview)
		{
			if(TransitionStage == TransitionType.FadeOut)
			{
				if(fTransitionScale == 0f && fTransitionTimer == 0f)
				{
					fTransitionScale = Mathf.Sqrt(Mathf.Pow(CTMain.SCREENAREA.width / 2f, 2f) + Mathf.Pow(CTMain.SCREENAREA.height / 2f, 2f));
					fTransitionScale /= 256f;
					
					fTransitionDivider = fTransitionScale * 2f;
				}
				
				if(fTransitionScale != 0f && fTransitionTimer >= 0f)
				{
					fTransitionTimer += Time.deltaTime * GT;
					fTransitionScale -= fTransitionDivider * Time.deltaTime * GT;
				}
				
				
				if(fTransitionScale <= 0f && !StorageHandler.ReadyToRetrieveLevel)
				{
					fTransitionScale = 0f;
				}
				
				if(fTransitionScale <= 0f && StorageHandler.ReadyToRetrieveLevel)
				{
					GameState = GameState.Ingame;
					CTMainMenu.SPCampaignMenu.Active = false;
					CTMainMenu.menuCustomLevels.Active = false;
					CTMainMenu.menuSpecialLevels.Active = false;
					CTIngame.SwitchToNextLevel = false;
					CTIngame.LevelCurrent = new Level();
					StorageHandler.RetrieveLevelSP(ref CTIngame.LevelCurrent);
					StorageHandler.ScheduleSavePlayerProgress();
					
					if(CTIngame.LevelCurrent == null || (CTIngame.LevelCurrent != null && CTIngame.LevelCurrent.Name == string.Empty))
					{
						CTMainMenu.menuCustomLevels.Active = false;
						CTMainMenu.menuSpecialLevels.Active = false;
						CTMainMenu.SPTrialMenu.Active = false;
						CTMainMenu.SPCampaignMenu.Active = false;
						GameState = GameState.MainMenu;
						CTMainMenu.MainMenu.Active = true;
					}
					else
					{
						CTIngame.Activate();
					}
					
					fTransitionTimer = 1f;
					
					fTransitionScale = 0f;
					fTransitionTimerGoal = 0f;
					TransitionStage = TransitionType.FadeIn;
					return;
				}
			}
			else
			{
				if(fTransitionScaleGoal == 0f && fTransitionTimer == 0f)
				{
					fTransitionScaleGoal = Mathf.Sqrt(Mathf.Pow(CTMain.SCREENAREA.width / 2f, 2f) + Mathf.Pow(CTMain.SCREENAREA.height / 2f, 2f));
					fTransitionScaleGoal /= 256f;
					fTransitionScale = 0f;
					
					fTransitionDivider = fTransitionScaleGoal * 2f;
				}
				
				if(fTransitionScaleGoal != 0f && fTransitionTimer >= 0f)
				{
					fTransitionTimer += Time.deltaTime * GT;
					fTransitionScale += fTransitionDivider * Time.deltaTime * GT;
				}
				
				if(fTransitionScale >= fTransitionScaleGoal)
				{
					bTransitioning = false;
					TransitionStage = TransitionType.FadeOut;
					fTransitionScale = 0f;
					fTransitionScaleGoal = 0f;
					fTransitionTimer = 0f;
				}
			}
		}
		
		
		
		// Draw background bottom.
		if(GameState != GameState.Ingame && GameState != GameState.Preview && GameState != GameState.Credits)
		{
			if(GameState != GameState.LevelEditor || (GameState == GameState.LevelEditor && CTLevelEditor.LevelEditorStatus != LevelEditorStatus.Editing))
			{
				BeginSpriteBatch(SpriteSortMode.Deferred);
				
				SpriteBatch.SetMaterial(MaterialType.Opaque, DrawPersistence.Once);
				SpriteBatch.Draw(texMenuBackground, SCREENAREA, CTHUD.cWhite);
				if(texMenuBottom[0] != null
				&& GameState != GameState.Null)
				{
					SpriteBatch.Draw(texMenuBottom[MenuBottomIndex], vecMenuBottom, CTHUD.cWhite);
				}
				
				SpriteBatch.End();
			}
		}
		
		// Menus: Draw Press Start / Loading / Did You Know
		if(GameState == GameState.Null)
		{
			BeginSpriteBatch();
			
			
			if(LoadState == LoadState.GetPlayer && !IsOnPC)
			{
				if(!DrawOutlines)
				{
					SpriteBatch.DrawString(Font36, strStart, vecStart + vec2, CTHUD.ColorDropShadow);
				}
				else
				{
					CTHUD.DrawOutline(Font36, strStart, vecStart, CTHUD.cWhite, 2f);
				}
				
				SpriteBatch.DrawString(Font36, strStart, vecStart, CTHUD.cMaroon);
			}
			else if(LoadState == LoadState.InitialLoad || LoadState == LoadState.BriefPause)
			{
				if(!DrawOutlines)
				{
					SpriteBatch.DrawString(Font36, strLoading, vecLoading + vec2, CTHUD.ColorDropShadow);
				}
				else
				{
					CTHUD.DrawOutline(Font36, strLoading, vecLoading, CTHUD.cWhite, 1f);
				}
				
				SpriteBatch.DrawString(Font36, strLoading, vecLoading, CTHUD.cMaroon);
				
				// Draw Did You Know.
				if(!DrawOutlines)
				{
					SpriteBatch.DrawString(Font36, strDYK, vecDYK0 + vec2, CTHUD.ColorDropShadow);
				}
				else
				{
					CTHUD.DrawOutline(Font36, strDYK, vecDYK0, CTHUD.cWhite, 1f);
				}
				
				SpriteBatch.DrawString(Font36, strDYK, vecDYK0, CTHUD.cMaroon);
				
				// Draw Did You Know: String
				if(!DrawOutlines)
				{
					SpriteBatch.DrawString(Font30, strDYKMsgs[iCurrentDYK], vecDYK1 + vec2, CTHUD.ColorDropShadow);
				}
				else
				{
					CTHUD.DrawOutline(Font30, strDYKMsgs[iCurrentDYK], vecDYK1, CTHUD.cWhite, 1f);
				}
				
				SpriteBatch.DrawString(Font30,

				CTHUD.AddRichColor(
				strDYKMsgs[iCurrentDYK],
				strDYKPrompts[iCurrentDYK, 0], strDYKPrompts[iCurrentDYK, 1], Color.red), vecDYK1, CTHUD.cBlack);
			}
			
			SpriteBatch.End();
		}
		
		// Menus: Critter loading animation
		if(GameState == GameState.Null && LoadState == LoadState.InitialLoad && msgLoading.Visible)
		{
			BeginSpriteBatch();
			
			if(vecCritterLoadOffsetL.x == 0f)
			{
				vecCritterLoadOffsetL = vecCritterLoadOffsetR = new Vector2(msgLoading.Position.x + 224f, msgLoading.Position.y - 16f);
				
				vecCritterLoadOffsetR.x = CTMain.SCREENAREA.width - vecCritterLoadOffsetR.x;
			}
			
			SpriteBatch.Draw(texDebug[30], Vector2.Lerp(vecCritterLoadOffsetL, vecCritterLoadOffsetR, fCritterOffsetAmt), LoadCritterRect, Color.white);
			
			SpriteBatch.End();
		}
		
		// Corporation Logo.
		if(LogoStage < 5)
		{
			if(LogoStage == 0)
			{
				BeginSpriteBatch();
				
				SpriteBatch.Draw(texLogoWhite, SCREENAREA, Color.black);
				
				SpriteBatch.Draw(texLogoBright, vecCenterScreen, null, CTHUD.cWhite * (LogoTimer / LogoTimerThreshold), 0f, vecLogo, 1f, SpriteEffects.None, 0f);
				
				SpriteBatch.End();
			}
			else if(LogoStage == 1)
			{
				BeginSpriteBatch();

				SpriteBatch.Draw(texLogoWhite, SCREENAREA, Color.black);
				
				SpriteBatch.Draw(texLogo, vecCenterScreen, null, Color.white, 0f, vecLogo, 1f, SpriteEffects.None, 0f);

				SpriteBatch.Draw(texLogoBright, vecCenterScreen, null, CTHUD.cWhite * (1f - LogoTimer / LogoTimerThreshold), 0f, vecLogo, 1f, SpriteEffects.None, 0f);
				
				SpriteBatch.End();
			}
			else if(LogoStage == 2)
			{
				BeginSpriteBatch();
				
				SpriteBatch.Draw(texLogoWhite, SCREENAREA, Color.black);
				
				SpriteBatch.Draw(texLogo, vecCenterScreen, null, Color.white, 0f, vecLogo, 1f, SpriteEffects.None, 0f);
				
				SpriteBatch.End();
			}
			else if(LogoStage == 3)
			{
				BeginSpriteBatch();
				
				SpriteBatch.Draw(texLogoWhite, SCREENAREA, Color.black);

				SpriteBatch.Draw(texLogo, vecCenterScreen, null, Color.white, 0f, vecLogo, 1f, SpriteEffects.None, 0f);
				
				SpriteBatch.Draw(texLogoWhite, SCREENAREA, Color.white * (LogoTimer / LogoTimerThreshold));
				
				SpriteBatch.End();
			}
			else if(LogoStage == 4)
			{
				BeginSpriteBatch();
				
				SpriteBatch.Draw(texLogoWhite, SCREENAREA, Color.white * (1f - LogoTimer / LogoTimerThreshold));
				
				SpriteBatch.End();
			}
		}
		
		DrawGrainOverlay();
	}
	
	public static void DrawGrainOverlay()
	{
		if(XNAGame.IsMobile)
			return;
			
		BeginSpriteBatch();
		if(GameState != GameState.Ingame && GameState != GameState.Preview)
		SpriteBatch.Draw(texGrain[iActiveGrainImage], SCREENAREA, null, CTHUD.cWhite * CTHUD.cWhiteA0 + CTHUD.cOnlyAlpha * fGrainTransparency, 0f, Vector2.zero, GrainEffect[iActiveGrainEffect], 0f);
		if(GameState != GameState.Ingame && GameState != GameState.Preview)
		SpriteBatch.Draw(texGrainOverlay, SCREENAREA, CTHUD.cWhite * CTHUD.cWhiteA0 + CTHUD.cOnlyAlpha * fGrainTransparency);

		SpriteBatch.End();
	}
	
	public static float FindPointBetweenValues(float init, float final, float percent)
	{
		return (init - (init - final) * percent);
	}
	
	public static void UpdateCustomLevels()
	{
		print("Updating custom levels list.");
		CTLevelEditor.iSharedLevels = 0;
		
		if(isWebPlayer)
		{
			// Custom levels are unavailable in the web player.
			CTLevelEditor.menuLevelEditor.OffsetX = TITLESAFEAREA.x + 64;
			CTLevelEditor.menuLevelEditor.MenuEntryList.Clear();
			CTLevelEditor.menuLevelEditor.MenuEntryList.Add(new MenuEntry(IsOnPC ? "(Create a new level)" : "(Create a new Singleplayer level)"));
			CTLevelEditor.ListSPorMP.Clear();
			CTLevelEditor.ListSPorMP.Add(-1);
			Instance.UpdateLevelEditorButtons();
			return;
		}
		
		
		
		string[] strReadLevel = null;
		
		strReadLevel = StorageHandler.RefreshCustomLevelList();
		
		if(strReadLevel == null)
		{
			strReadLevel = new string[2];
			
			strReadLevel[0] = "/CustomSP/(Empty).xml";
			strReadLevel[1] = "/CustomMP/(Empty).xml";
		}
		
		string strEmpty = "(Empty)";
		
		// Update Level Editor first.
		CTLevelEditor.menuLevelEditor.OffsetX = TITLESAFEAREA.x + 64;
		CTLevelEditor.menuLevelEditor.MenuEntryList.Clear();
		
		CTLevelEditor.menuLevelEditor.MenuEntryList.Add(new MenuEntry(IsOnPC ? "(Create a new level)" : "(Create a new Singleplayer level)"));
		if(!IsOnPC)
			CTLevelEditor.menuLevelEditor.MenuEntryList.Add(new MenuEntry("(Create a new Multiplayer level)"));
		
		CTLevelEditor.ListSPorMP.Clear();
		CTLevelEditor.ListSPorMP.Add(-1);
		if(!IsOnPC)
			CTLevelEditor.ListSPorMP.Add(-2);
		
		List<string> stringlist = new List<string>();
		
		for(int i = 0; i < strReadLevel.Length; i++)
		{
			stringlist.Add(strReadLevel[i].Substring(0, strReadLevel[i].Length - 4));
		}
		
		stringlist.Sort();
		
		for(int i = 0; i < stringlist.Count; i++)
		{
			strReadLevel[i] = stringlist[i];
		}
		
		stringlist = null;
		
		// Then update both single player and multiplayer NOT IN LVL EDITOR.
		CTMainMenu.menuCustomLevels.MenuEntryList.Clear();
		CTMultiplayerMenu.menuCustomLevels.MenuEntryList.Clear();
		
		for(int i = 0; i < strReadLevel.Length; i++)
		{
			if(strReadLevel[i] != strEmpty)
			{
				CTMainMenu.menuCustomLevels.MenuEntryList.Add(new MenuEntry(strReadLevel[i]));
				
				CTLevelEditor.menuLevelEditor.MenuEntryList.Add(new MenuEntry(strReadLevel[i]));
				CTLevelEditor.ListSPorMP.Add(0);
			}
		}
		if(CTLevelEditor.menuLevelEditor.CurrentSelection >= CTLevelEditor.menuLevelEditor.MenuEntryList.Count)
		{
			CTLevelEditor.menuLevelEditor.ResetPosition();
		}
		
		if(GameType == GameType.PC_Regular)
		{
			CTLevelEditor.menuLevelEditor.SpriteFont = Font36b;
			CTLevelEditor.menuLevelEditor.TextHeight = Font36b.MeasureString("Ig").y;
			CTLevelEditor.menuLevelEditor.TextSpacing = 0f;
		}
		else
		{
			CTLevelEditor.menuLevelEditor.SpriteFont = Font24b;
			CTLevelEditor.menuLevelEditor.TextHeight = Font24b.MeasureString("Ig").y;
			CTLevelEditor.menuLevelEditor.TextSpacing = 4f;
		}
		
		
		CTLevelEditor.menuLevelEditor.FitToVerticalArea(TITLESAFEAREA.y + 128, TITLESAFEAREA.yMax - 96, true);

		CTLevelEditor.menuLevelEditor.CheckBoundaries();
		CTLevelEditor.menuLevelEditor.UpdateEntryPositions();
		
		
		string[] sharedNames = null;
		if(SteamMgr.IsRunning)
		{
			sharedNames = SteamMgr.GetSharedLevels();
		}
		
		CTLevelEditor.IconButtonDelete = new ExitButton[CTLevelEditor.menuLevelEditor.MenuEntryList.Count];
		CTLevelEditor.IconButtonShare = new IconButton[CTLevelEditor.menuLevelEditor.MenuEntryList.Count];
		CTLevelEditor.IconButtonWorkshop = new ImageButton[CTLevelEditor.menuLevelEditor.MenuEntryList.Count];
		for(int i = 0; i < CTLevelEditor.IconButtonDelete.Length; i++)
		{
			CTLevelEditor.IconButtonDelete[i] = new ExitButton();
			CTLevelEditor.IconButtonShare[i] = new IconButton(CTHUD.texIconButtonUp, CTHUD.texIconButtonDown, CTHUD.texIconButtonHighlight, CTHUD.texIconButtonShare, 1f);
			
			if(GameType != GameType.PC_Regular)
			{
				CTLevelEditor.IconButtonDelete[i].Scale = 0.5f;
				CTLevelEditor.IconButtonShare[i].Scale = 1f;
				CTLevelEditor.IconButtonDelete[i].Width = CTLevelEditor.IconButtonDelete[i].Height = 64;
			}
			
			CTLevelEditor.IconButtonDelete[i].Position.x = TITLESAFEAREA.xMax - 32 - (64 * CTLevelEditor.IconButtonDelete[i].Scale);
			
			CTLevelEditor.IconButtonShare[i].Position.x = CTLevelEditor.IconButtonDelete[i].Position.x - 16f - (64 * CTLevelEditor.IconButtonDelete[i].Scale);
			CTLevelEditor.IconButtonShare[i].IsSticky = false;
			
			CTLevelEditor.IconButtonWorkshop[i] = new ImageButton(CTHUD.texWorkshopButtonUp, CTHUD.texWorkshopButtonDown, CTHUD.texWorkshopButtonHighlight, 1f);
			CTLevelEditor.IconButtonWorkshop[i].Position.x = CTLevelEditor.IconButtonShare[i].Position.x - 16f - (2 * 48);
		}
		
		print("Cleared shared list.");
		
		CTLevelEditor.SharedList.Clear();
		if(SteamMgr.IsRunning && sharedNames != null && sharedNames.Length > 0)
		{
			for(int i = 0; i < CTLevelEditor.menuLevelEditor.MenuEntryList.Count; i++)
			{
				bool temp = false;
				for(int j = 0; j < sharedNames.Length; j++)
				{
					if(CTLevelEditor.menuLevelEditor.MenuEntryList[i].Text.ToLower() == sharedNames[j])
					{
						print("!Found shared level: " + sharedNames[j]);
						CTLevelEditor.iSharedLevels++;
						CTLevelEditor.SharedList.Add(true);
						temp = true;
						break;
					}
				}
				if(!temp)
					CTLevelEditor.SharedList.Add(false);
			}
		}
		
		CTMainMenu.menuCustomLevels.SpriteFont = (IsOnPC ? Font30b : Font36b);
		CTMainMenu.menuCustomLevels.OffsetX = TITLESAFEAREA.x + 64;
		CTMainMenu.menuCustomLevels.TextHeight = CTMainMenu.menuCustomLevels.SpriteFont.MeasureString("|").y;
		CTMainMenu.menuCustomLevels.TextSpacing = 0f;
		CTMainMenu.menuCustomLevels.FitToVerticalArea(TITLESAFEAREA.y + 128, TITLESAFEAREA.yMax - 96, true);
		
		CTMainMenu.menuCustomLevels.ContainsUnlockables = false;
		CTMainMenu.menuCustomLevels.CheckBoundaries();
		CTMainMenu.menuCustomLevels.UpdateEntryPositions();
		CTMainMenu.menuCustomLevels.ContainsUnlockables = false;
		if(CTMainMenu.menuCustomLevels.CurrentSelection >= CTMainMenu.menuCustomLevels.MenuEntryList.Count)
		{
			CTMainMenu.menuCustomLevels.ResetPosition();
		}
		
		CTMainMenu.IconButtonDelete = new ExitButton[CTMainMenu.menuCustomLevels.MaxDisplayEntries];
		
		CTMultiplayerMenu.menuCustomLevels.OffsetX = TITLESAFEAREA.x + 64;
		CTMultiplayerMenu.menuCustomLevels.SpriteFont = Font36b;
		CTMultiplayerMenu.menuCustomLevels.TextHeight = Font36b.MeasureString("|").y;
		CTMultiplayerMenu.menuCustomLevels.TextSpacing = 0f;
		
		CTMultiplayerMenu.menuCustomLevels.FitToVerticalArea(TITLESAFEAREA.y + 128, TITLESAFEAREA.yMax - 96, true);
		CTMultiplayerMenu.menuCustomLevels.Active = false;
		
		CTMultiplayerMenu.menuCustomLevels.ContainsUnlockables = false;
		CTMultiplayerMenu.menuCustomLevels.CheckBoundaries();
		CTMultiplayerMenu.menuCustomLevels.UpdateEntryPositions();
		CTMultiplayerMenu.menuCustomLevels.ContainsUnlockables = false;
		if(CTMultiplayerMenu.menuCustomLevels.CurrentSelection >= CTMultiplayerMenu.menuCustomLevels.MenuEntryList.Count)
		{
			CTMultiplayerMenu.menuCustomLevels.ResetPosition();
		}
		
		CTMultiplayerMenu.selectedLevel = 0;
		CTMultiplayerMenu.selectedSource = 0;
		
		if(SteamMgr.IsRunning)
		{
			SteamMgr.IncorporateSteamWorkshopLevels();
		}
	}
	
	private void UpdateLevelEditorButtons()
	{
		if(CTLevelEditor.menuLevelEditor.CurrentSelection >= CTLevelEditor.menuLevelEditor.MenuEntryList.Count)
		{
			CTLevelEditor.menuLevelEditor.ResetPosition();
		}
		
		if(GameType == GameType.PC_Regular)
		{
			CTLevelEditor.menuLevelEditor.SpriteFont = Font36b;
			CTLevelEditor.menuLevelEditor.TextHeight = Font36b.MeasureString("Ig").y;
			CTLevelEditor.menuLevelEditor.TextSpacing = 0f;
		}
		else
		{
			CTLevelEditor.menuLevelEditor.SpriteFont = Font24b;
			CTLevelEditor.menuLevelEditor.TextHeight = Font24b.MeasureString("Ig").y;
			CTLevelEditor.menuLevelEditor.TextSpacing = 0f;
		}
		
		
		CTLevelEditor.menuLevelEditor.FitToVerticalArea(TITLESAFEAREA.y + 128, TITLESAFEAREA.yMax - 96, true);

		CTLevelEditor.menuLevelEditor.CheckBoundaries();
		CTLevelEditor.menuLevelEditor.UpdateEntryPositions();
		
		
		CTLevelEditor.IconButtonDelete = new ExitButton[CTLevelEditor.menuLevelEditor.MenuEntryList.Count];
		CTLevelEditor.IconButtonShare = new IconButton[CTLevelEditor.menuLevelEditor.MenuEntryList.Count];
		for(int i = 0; i < CTLevelEditor.IconButtonDelete.Length; i++)
		{
			CTLevelEditor.IconButtonDelete[i] = new ExitButton();
			CTLevelEditor.IconButtonShare[i] = new IconButton(CTHUD.texIconButtonUp, CTHUD.texIconButtonDown, CTHUD.texIconButtonHighlight, CTHUD.texIconButtonShare, 1f);
			
			if(GameType != GameType.PC_Regular)
			{
				CTLevelEditor.IconButtonDelete[i].Scale = 0.5f;
				CTLevelEditor.IconButtonShare[i].Scale = 1f;
				CTLevelEditor.IconButtonDelete[i].Width = CTLevelEditor.IconButtonDelete[i].Height = 64;
			}
			
			CTLevelEditor.IconButtonDelete[i].Position.x = TITLESAFEAREA.xMax - 32 - (64 * CTLevelEditor.IconButtonDelete[i].Scale);
			
			CTLevelEditor.IconButtonShare[i].Position.x = CTLevelEditor.IconButtonDelete[i].Position.x - 16f - (64 * CTLevelEditor.IconButtonDelete[i].Scale);
			CTLevelEditor.IconButtonShare[i].IsSticky = true;
		}
	}
	
	public static Vector2 GetTexDimensions(LevelStyle style, int texID)
	{
		if(SpriteBatch.TexToDimensions.ContainsKey(texID))
			return SpriteBatch.TexToDimensions[texID];
		else
			return Vector2.zero;
	}
	
	public static Texture2D GetTexture(LevelStyle style, int texID)
	{
		if(style == LevelStyle.Debug)
		{
			return texDebug[texID];
		}
		
		if(style == LevelStyle.Storm)
		{
			retTex = texStorm[texID];
		}
		else if(style == LevelStyle.Snowy)
		{
			retTex = texSnowy[texID];
		}
		else if(style == LevelStyle.Desert)
		{
			retTex = texDesert[texID];
		}
		else if(style == LevelStyle.Autumn)
		{
			retTex = texAutumn[texID];
		}
		else if(style == LevelStyle.Swamp)
		{
			retTex = texSwamp[texID];
		}
		else if(style == LevelStyle.Tropics
		|| style == LevelStyle.Forest)
		{
			retTex = texTropics[texID];
		}
		else
		{
			retTex = null;
		}

		if(retTex == null)
			return texDebug[texID];
		return retTex;
	}
	
	private static void PopulateRandomStrings()
	{
		RandomTextList.Add("I'm a lead farmer!");
		RandomTextList.Add("They took the bar!");
		RandomTextList.Add("A deadly game of cat and also cat.");
		RandomTextList.Add("You're a doctor. Deal with it.");
		RandomTextList.Add("Blue. No! Yellow!");
		RandomTextList.Add("Our pets' heads are falling off!");
		RandomTextList.Add("You suck! Surprising nobody!");
		RandomTextList.Add("FFFFFFFUUUUUUU");
	}

	public static string ReturnRandomString()
	{
		string outstring = string.Empty;
		int i = UnityEngine.Random.Range(0, RandomTextList.Count);
		outstring = RandomTextList[i];
		
		if(IsOnPC)
			outstring = string.Empty;
		
		return outstring;
	}
	
	public static Vector2 MakeInt(Vector2 vec)
	{
		vec.x = (int)vec.x;
		vec.y = (int)vec.y;
		return vec;
	}
	
	public void UISetup()
	{
		
	}
	
	public static void UIShowTextbox()
	{
		GUIWrapper.DrawNewLevelTextInput(true);
	}
	
	public static string UIRetrieveText()
	{
		GUIWrapper.RetrieveTextWithReturn = false;
		string str = GUIWrapper.TextEntry;
		GUIWrapper.TurnOff();
		return str;
	}
	
	void OnApplicationFocus(bool b)
	{
		isFocused = b;
	}
	
	void OnApplicationPause(bool b)
	{
		isFocused = !b;
	}
	
	public static void SetupTextureInheritence()
	{
		for(int i = 0; i < texStorm.Length; i++)
			texStorm[i] = texDebug[i];
	}
	
	public static void CorrectScreenOffset(ref Vector2 vec)
	{
		float num = Mathf.Round(vec.y / 16f);
		vec.y = num * 16f;
	}
	
	public static void StartMenuTransition(ref MenuSystem newSystem)
	{
		newSystem.TransitionOut = false;
		newSystem.TransitionIn = true;
		newSystem.Active = true;
		
		newSystem.TransitionOffset.x = SCREENAREA.xMax - newSystem.OffsetX + 16;
		
		bMenuTransitionIn = true;
		
		MenuTransitioning = true;
	}
	
	public static void StartMenuTransition(ref MenuSystem oldSystem, ref MenuSystem newSystem)
	{
		oldSystem.TransitionIn = false;
		oldSystem.TransitionOut = true;
		
		newSystem.TransitionOffset.x = CTMain.SCREENAREA.xMax - newSystem.OffsetX + 16;
		
		newSystem.Active = true;
		newSystem.TransitionIn = true;
		
		newSystem.TransitionOut = false;
		
		MenuTransitioning = true;
		
		bAssignNewGameState = false;
	}
	
	public static void StartMenuTransition(ref MenuSystem oldSystem, ref MenuSystem newSystem, GameState state)
	{
		oldSystem.TransitionOut = true;
		oldSystem.TransitionIn = false;
		
		newSystem.TransitionOffset.x = CTMain.SCREENAREA.xMax - newSystem.OffsetX + 16;
		
		newSystem.Active = true;
		newSystem.TransitionIn = true;
		newSystem.TransitionOut = false;
		
		MenuTransitioning = true;
		
		TransitionState = state;
		bAssignNewGameState = true;
	}
	
	// 1024x576 = 0.8f ScreenFraction
	// 1280x720 = 1f ScreenFraction
	// 1920x1080 = 1.5f ScreenFraction
	public static float ScreenFraction
	{
		get
		{
			return Screen.width / 1280f;
		}
	}
	
	private static Vector2 screenMatrixMultiplier;
	public static Vector2 ScreenMatrixMultiplier
	{
		get
		{
			screenMatrixMultiplier.x = ScreenFraction;
			screenMatrixMultiplier.y = ScreenFraction;
			return screenMatrixMultiplier;
		}
	}
	
	public static void BeginSpriteBatch()
	{
		SpriteBatch.Begin();
	}
	
	public static void BeginSpriteBatch(SpriteSortMode sortMode)
	{
		SpriteBatch.Begin(sortMode);
	}
	
	public static void BeginSpriteBatch(SpriteSortMode sortMode, Material mat)
	{
		SpriteBatch.Begin(sortMode, mat);
	}
	
	public static Texture2D LoadTexture(string filename, LevelStyle style)
	{
		Texture2D tex = null;
		return tex;
	}
	
	public void LoadCustomCritterArt()
	{
		if(isWebPlayer)
			return;
	}
	
	public void SetCustomCritterArt(bool enabled)
	{
		if(texDefaultCritters[0] == null)
		{
			texDefaultCritters[0] = texDebug[5];
			texDefaultCritters[1] = texDebug[30];
			texDefaultCritters[2] = texDebug[31];
			texDefaultCritters[3] = texDebug[32];
			texDefaultCritters[4] = texDebug[35];
			texDefaultCritters[5] = texDebug[36];
			texDefaultCritters[6] = texDebug[37];
		}
		
		if(texCustomCritter == null)
			return;
		if(enabled)
		{
			texDebug[5] = texCustomCritters[0];
			texDebug[30] = texCustomCritters[1];
			texDebug[31] = texCustomCritters[2];
			texDebug[32] = texCustomCritters[3];
			texDebug[35] = texCustomCritters[4];
			texDebug[36] = texCustomCritters[5];
			texDebug[37] = texCustomCritters[6];
		}
		else
		{
			texDebug[5] = texDefaultCritters[0];
			texDebug[30] = texDefaultCritters[1];
			texDebug[31] = texDefaultCritters[2];
			texDebug[32] = texDefaultCritters[3];
			texDebug[35] = texDefaultCritters[4];
			texDebug[36] = texDefaultCritters[5];
			texDebug[37] = texDefaultCritters[6];
		}
	}
	
	public static Texture2D GenerateTextureFromWholeAtomic(Texture2D origtex, Rect r)
	{
		if(origtex.name == "blankblankblank")
			origtex = SpriteBatch.TexToSpriteDict[origtex].texture;
		
		Texture2D tex_reverted = new Texture2D((int)r.width, (int)r.height);
		
		Color[] colors = origtex.GetPixels((int)r.x, origtex.height - (int)r.y - (int)r.height, (int)r.width, (int)r.height);
		tex_reverted.SetPixels(colors);
		tex_reverted.Apply();
		SpriteBatch.RegisterTexture(tex_reverted, "null");
		return tex_reverted;
	}
	
	public static void GenerateTextureFromWholeAtomic(ref Texture2D outTex, Texture2D origtex, Rect r)
	{
		if(origtex.name == "blankblankblank")
			origtex = SpriteBatch.TexToSpriteDict[origtex].texture;
		
		outTex = new Texture2D((int)r.width, (int)r.height);
		
		print("Texture " + origtex.name + " format = " + origtex.format);
		Color[] colors = origtex.GetPixels((int)r.x, origtex.height - (int)r.y - (int)r.height, (int)r.width, (int)r.height);
		outTex.SetPixels(colors);
		outTex.Apply();
		SpriteBatch.RegisterTexture(outTex, "null");
	}
}

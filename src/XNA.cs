/*
 * Serializable level data: LevelXNA holds level settings and a list of LevelObjectXNA entries,
 * each with an integer RectXNA box that follows its position. XmlSerializer writes the public
 * members. Fields marked XmlIgnore are runtime state that keeps its defaults after loading. Both
 * constructors read CTMain, so CTMain must be set up before any level or object is created,
 * including during deserialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public struct RectXNA{
	public int x;
	public int y;
	public int Width;
	public int Height;
	/// <summary>
	/// Location is copied from x and y only in the constructor. Assigning x or y later leaves it at
	/// the old values.
	/// </summary>
	public Vector2XNA Location;
	public RectXNA(int xx, int yy, int width, int height) {
		x = xx;
		y = yy;
		Width = width;
		Height = height;
		Location = new Vector2XNA(x,y);
	}
}

/// <summary>
/// Lists every derived type that XmlSerializer may meet in a LevelObjectXNA field or list such as
/// ListAllObjects, so those objects can be read and written with their type.
/// </summary>
[XmlInclude(typeof(Critter))]
[XmlInclude(typeof(Spring))]
[XmlInclude(typeof(Spikes))]
[XmlInclude(typeof(Buzzsaw))]
[XmlInclude(typeof(PhysObject))]
[XmlInclude(typeof(LevelBreakableObject))]
[XmlInclude(typeof(LevelSolidObject))]
[XmlInclude(typeof(BubbleMaker))]
[XmlInclude(typeof(Livewire))]
[XmlInclude(typeof(Fan))]
[XmlInclude(typeof(Button))]
[XmlInclude(typeof(ButtonLight))]
[XmlInclude(typeof(InfoPoint))]
[XmlInclude(typeof(Elevator))]
[XmlInclude(typeof(LevelColoredObject))]
[XmlInclude(typeof(Bomb))]
[XmlInclude(typeof(FireStarter))]
[XmlInclude(typeof(Oildrum))]
[XmlInclude(typeof(Bullseye))]
[XmlInclude(typeof(Ammo))]
[XmlInclude(typeof(AmmoCreator))]
[XmlInclude(typeof(Target))]
[XmlInclude(typeof(WaterPipe))]
[XmlInclude(typeof(StopSign))]
[XmlInclude(typeof(BossBot))]
[XmlInclude(typeof(Zapper))]
[XmlInclude(typeof(Powerup))]
public class LevelObjectXNA{
	[XmlIgnore] public float DrawOrderOverride = -1;
	public RectXNA BoundingRectangle;
    public bool Visible = true;
    public Color Color = Color.white;
    [XmlIgnore]
    Vector3 color3 = new Vector3();
    [XmlIgnore]
    public Vector3 Color3 { get { color3.x = Color.r; color3.y = Color.g; color3.z = Color.b; return color3; } }
    [XmlIgnore]public float Alpha=1;
	[XmlIgnore]public bool Captured = false;
	public bool Permanent;
	[XmlIgnore]public bool CritterDeadCheck=false;
	public int TextureID = 0;
	public float DrawOrder = 0f;
	[XmlIgnore]public float DrawOrderModifier = 0f;
	[XmlIgnore]public Rect AnimationFrame = new Rect();
	[XmlIgnore]public bool IgnoreTinting = false;
	public bool ScheduleRemoval = false;
	public int Activator;
	public int UniqueID;
	public bool IsPhysical;
	public bool IsSolidObject;
	public bool IsExplosive;
	/// <summary>
	/// The private field is not serialized. The public Position property is, and its setter
	/// rebuilds the bounding box on load.
	/// </summary>
	Vector2XNA position = new Vector2XNA();
	public Vector2XNA PositionOffsetLE = new Vector2XNA();
	public float HP;
	public bool Rotatable;
	public bool Toggleable;
	public bool EventSubscribed;
	public bool Enabled;
	public bool Colorable;
	public int ColorIndex;
	public SpriteEffects SpriteEffects;
	public CollisionRules CollisionRules;
	[XmlIgnore]public float PreviousCollisionDepth;
	[XmlIgnore]public Dictionary<string, Animation> AnimationList = new Dictionary<string, Animation>();
	[XmlIgnore]public Animation AnimationCurrent;
	[XmlIgnore]public float InitOffsetAmount = 0;
	[XmlIgnore]public Vector2 InitOffsetDir = Vector2.zero;
	public float Rotation;
	Point brOffset = new Point(0,0);
	Point brReturn = new Point(0,0);
	public Point BoundingRectOffset = new Point(0,0);
    [XmlIgnore]public int PlayerLastFlicked;
    [XmlIgnore]public bool IsNotFlickable = false;
    [XmlIgnore]public bool IsDecoyCritter = false;
    public float Scale=1;
    public Vector2XNA Origin = new Vector2XNA();
    Vector2XNA screenPosition = new Vector2XNA();
    public float ScaleLevelEditor = 1;
    /// <summary>
    /// Field initializers run first, so TextureID is still 0 here and Origin takes the debug size
    /// of texture 0. Each construction dequeues one value from RandomValQueue.
    /// </summary>
    public LevelObjectXNA() {
        Origin.X = CTMain.GetTexDimensions(LevelStyle.Debug, TextureID).x;
        Origin.Y = CTMain.GetTexDimensions(LevelStyle.Debug, TextureID).y;
        BoundingRectangle.x = (int)(position.X - BoundingRectangle.Width / 2f);
        BoundingRectangle.y = (int)(position.Y - BoundingRectangle.Height / 2f);
        DrawOrderModifier = CTMain.Instance.RandomValQueue.Dequeue();
    }
    /// <summary>
    /// Setting Position recenters the box. At (100, 50) with Width 21, Height 10 and no offset,
    /// integer division gives Width/2 = 10, so x = 90 and y = 45.
    /// </summary>
    public Vector2XNA Position{
		get{return position;}
		set{
			position = value;
			BoundingRectangle.x = (int)(position.X-BoundingRectangle.Width/2) + BoundingRectOffset.x;
			BoundingRectangle.y = (int)(position.Y-BoundingRectangle.Height/2) + BoundingRectOffset.y;
		}
	}
    public Vector2XNA ScreenPosition {
        get {
            // The casts truncate toward zero, so 12.7 becomes 12 and -3.4 becomes -3.
            screenPosition.X = (int)Position.X;
            screenPosition.Y = (int)Position.Y;
            return screenPosition;
        }
    }
}

public class LevelXNA{
	public float ccGRAVITY=900;
	[XmlIgnore]public int testVar;
	[XmlIgnore]public bool testBool;
	[XmlIgnore]public float InternalTimer;
	[XmlIgnore]public float testTimer = -1;
	[XmlIgnore]public bool SpecialLevel;
	[XmlIgnore]public int TotalObjects=0;
	[XmlIgnore]public bool BossLevel;
	[XmlIgnore]public Ruleset Ruleset;
    public string Name = "Blank";
    public RulesetType RulesetType;
	public LevelStyle LevelStyle;
	public Target TargetPlayer1;
	public Target TargetPlayer2;
	public Elevator Elevator1;
	public Elevator Elevator2;
	public List<LevelObjectXNA> ListAllObjects = new List<LevelObjectXNA>();
	[XmlIgnore]public Rect rectOutOfBounds;
	public int MP_TargetPlayer1=-1;
	public int MP_TargetPlayer2=-1;
	public int MP_Elevator1=-1;
	public int MP_Elevator2=-1;
	[XmlIgnore]public ParticleEmitter Emitter;
	/// <summary>
	/// XmlSerializer needs this parameterless constructor. The bounds are twice the screen area,
	/// centered on the title-safe center; a 1280 by 720 area centered at (640, 360) gives 2560 by
	/// 1440 from (-640, -360).
	/// </summary>
	public LevelXNA() {
		rectOutOfBounds = new Rect(0,0,(int)(CTMain.SCREENAREA.width*2),(int)(CTMain.SCREENAREA.height*2));
		rectOutOfBounds.x = (int)(CTMain.TITLESAFEAREA.center.x - rectOutOfBounds.width/2);
		rectOutOfBounds.y = (int)(CTMain.TITLESAFEAREA.center.y - rectOutOfBounds.height/2);
	}
	public LevelXNA(RulesetType type)  {
		this.RulesetType = type;
		rectOutOfBounds = new Rect(0,0,(int)(CTMain.SCREENAREA.width*2),(int)(CTMain.SCREENAREA.height*2));
		rectOutOfBounds.x = (int)(CTMain.TITLESAFEAREA.center.x - rectOutOfBounds.width/2);
		rectOutOfBounds.y = (int)(CTMain.TITLESAFEAREA.center.y - rectOutOfBounds.height/2);
	}
}

/*
 * Defines the level data and the object hierarchy that are saved with XmlSerializer; fields marked
 * XmlIgnore exist only at runtime and are lost when a level is saved. Level holds the list of
 * LevelObjects, the ruleset type and the multiplayer target and elevator slots, and Clone copies a
 * level by serializing it to memory and reading it back. LevelObject keeps BoundingRect centred on
 * Position whenever Position is set, caches an integer copy of that rect, and CloneType gives a
 * copy an unused random ID and adds it to a level. Each subclass constructor sets Type,
 * CollisionRules and DrawOrder, and each subclass overrides the two Clone methods so that the
 * editor can make new instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// A playable SP or MP level.
/// </summary>
[Serializable]
public class Level
{
    #region Constructors

    /// <summary>
    /// Initializes Level object with an out-of-bounds area twice the size of the screen.
    /// </summary>
    public Level()
    {
        // The out-of-bounds area is twice the screen size and centred on the title-safe area. With
        // a 1280x720 screen and a title-safe centre of (640, 360), the rect is 2560x1440 at (-640,
        // -360).
        rectOutOfBounds = new Rect(0, 0,
            (int)(CTMain.SCREENAREA.width * 2.0f), (int)(CTMain.SCREENAREA.height * 2.0f));

        rectOutOfBounds.x = (int)(CTMain.TITLESAFEAREA.center.x - rectOutOfBounds.width/2.0f);
        rectOutOfBounds.y = (int)(CTMain.TITLESAFEAREA.center.y - rectOutOfBounds.height/2.0f);
    }

    /// <summary>
    /// Same bounds as the parameterless constructor, with the ruleset type also set.
    /// </summary>
    public Level(RulesetType type)
    {
        this.RulesetType = type;

        rectOutOfBounds = new Rect(0, 0,
            (int)(CTMain.SCREENAREA.width * 2.0f), (int)(CTMain.SCREENAREA.height * 2.0f));

        rectOutOfBounds.x = (int)(CTMain.TITLESAFEAREA.center.x - rectOutOfBounds.width / 2.0f);
        rectOutOfBounds.y = (int)(CTMain.TITLESAFEAREA.center.y - rectOutOfBounds.height / 2.0f);
    }

    #endregion


    #region Variables

    //General level data
    public string Name = "Blank";
    public DateTime DateModified;
    [XmlIgnoreAttribute] public bool WorkshopItem = false;
    [XmlIgnoreAttribute] public int testVar = 0;
    [XmlIgnoreAttribute] public bool testBool = false;
    [XmlIgnoreAttribute] public float InternalTimer = 0.0f;
    [XmlIgnoreAttribute] public bool SpecialLevel;
    [XmlIgnoreAttribute] public float testTimer = -1.0f;
    [XmlIgnoreAttribute] public int TotalObjects;
    [XmlIgnoreAttribute] public bool BossLevel = false;

    /// <summary>
    /// Not saved; only RulesetType is written to XML.
    /// </summary>
    [XmlIgnoreAttribute] public Ruleset Ruleset;

    public RulesetType RulesetType;
    public LevelStyle LevelStyle;

    //LevelObjects
    public List<LevelObject> ListAllObjects = new List<LevelObject>();

    /// <summary>
    /// Saved with the level, so each level can carry its own gravity value; 900 is the default.
    /// </summary>
    public float ccGRAVITY = 900.0f;

    //MP legacy
    public int MP_TargetPlayer1 = -1;
    /// <summary>
    /// -1 marks an empty slot; Target.Clone(Level) fills a slot only while its value is below zero,
    /// and then stores the new target's UniqueID there.
    /// </summary>
    public int MP_TargetPlayer2 = -1;
    public int MP_Elevator1 = -1;
    public int MP_Elevator2 = -1;

    public Target TargetPlayer1, TargetPlayer2;
    public Elevator Elevator1, Elevator2;

    //Misc stuff
    [XmlIgnoreAttribute] public Rect rectOutOfBounds;
    [XmlIgnoreAttribute] public ParticleEmitter Emitter;
    [XmlIgnoreAttribute] public bool IsFromLevelEditor = false;

    [XmlIgnoreAttribute]
    internal RulesSP Rules;

    #endregion


    /// <summary>
    /// Performs deep clone of an existing level
    /// </summary>
    /// <returns>A cloned level</returns>
    public Level Clone()
    {
        // The copy is made by writing this level to XML and reading it back, so only fields that
        // are saved are copied; XmlIgnore fields such as Ruleset, and values such as
        // rectOutOfBounds, come from the constructor that deserialization runs.
        XmlSerializer serializer = new XmlSerializer(typeof(Level));

        System.IO.Stream memStream = new System.IO.MemoryStream();

        using (memStream)
        {
            Level level = new Level();

            serializer.Serialize(memStream, this);
            // The stream must be rewound after writing; otherwise Deserialize would start reading
            // at the end of the written data.
            memStream.Seek(0, System.IO.SeekOrigin.Begin);
            level = (Level)serializer.Deserialize(memStream);

            //StopBlocks and elevator components shouldn't be considered
            for (int i = level.ListAllObjects.Count - 1; i >= 0; i--)
            {
                // The list is walked from the end so that RemoveAt does not shift the items still
                // to be checked. Stop blocks, elevator doors and elevator ropes are left out of
                // the copy.
                if (level.ListAllObjects[i].Type == typeof(StopBlock) ||
                    level.ListAllObjects[i].Type == typeof(ElevatorDoor) ||
                    level.ListAllObjects[i].Type == typeof(ElevatorRope))
                {
                    level.ListAllObjects.RemoveAt(i);
                }
            }

            return level;
        }
    }
}

/// <summary>
/// Games objects that are drawable on screen.
/// </summary>
[XmlIncludeAttribute(typeof(LightSource))]
[XmlIncludeAttribute(typeof(Glass))]
[XmlIncludeAttribute(typeof(UtilityBox))]
[XmlIncludeAttribute(typeof(ElevatorRope))]
[XmlIncludeAttribute(typeof(ElevatorDoor))]
[XmlIncludeAttribute(typeof(WaterPipe))]
[XmlIncludeAttribute(typeof(StopSign))]
[XmlIncludeAttribute(typeof(BossBot))]
[XmlIncludeAttribute(typeof(Zapper))]
[XmlIncludeAttribute(typeof(Powerup))]
[XmlIncludeAttribute(typeof(AmmoCreator))]
[XmlIncludeAttribute(typeof(Ammo))]
[XmlIncludeAttribute(typeof(Bullseye))]
[XmlIncludeAttribute(typeof(FireStarter))]
[XmlIncludeAttribute(typeof(Bomb))]
[XmlIncludeAttribute(typeof(LevelColoredObject))]
[XmlIncludeAttribute(typeof(Elevator))]
[XmlIncludeAttribute(typeof(InfoPoint))]
[XmlIncludeAttribute(typeof(ButtonLight))]
[XmlIncludeAttribute(typeof(Button))]
[XmlIncludeAttribute(typeof(Fan))]
[XmlIncludeAttribute(typeof(Livewire))]
[XmlIncludeAttribute(typeof(Oildrum))]
[XmlIncludeAttribute(typeof(Buzzsaw))]
[XmlIncludeAttribute(typeof(BubbleMaker))]
[XmlIncludeAttribute(typeof(Critter))]
[XmlIncludeAttribute(typeof(Spring))]
[XmlIncludeAttribute(typeof(Spikes))]
[XmlIncludeAttribute(typeof(Target))]
[XmlIncludeAttribute(typeof(PhysObject))]
[XmlIncludeAttribute(typeof(LevelBreakableObject))]
[XmlIncludeAttribute(typeof(StopBlock))]
[XmlIncludeAttribute(typeof(LevelSolidObject))]
public class LevelObject
{
    /// <summary>
    /// Integer copy of BoundingRect, filled lazily by the BoundingRectangle getter and replaced by
    /// its setter.
    /// </summary>
    [XmlIgnoreAttribute]
    private RectXNA brContainer;
    [XmlIgnoreAttribute]
    public Rect BoundingRect;
    [XmlIgnoreAttribute]
    public bool Captured;
    public bool Permanent;
    [XmlIgnoreAttribute]
    public bool CritterDeadCheck;
    public bool Visible = true;
    public int TextureID;
    public float DrawOrder; 
    [XmlIgnoreAttribute]
    public float DrawOrderOverride = -1.0f;
    [XmlIgnoreAttribute]
    public float DrawOrderModifier;
    [XmlIgnoreAttribute]
    public bool IgnoreTinting;
    /// <summary>
    /// Not saved, and not set by the LevelObject constructor itself; each subclass constructor
    /// assigns it, and these constructors run again when objects are deserialized.
    /// </summary>
    [XmlIgnoreAttribute]
    public Type Type;
    public bool ScheduleRemoval;
    public int Activator;
    public int UniqueID;
    public bool IsPhysical;
    public bool IsSolidObject;
    public bool IsExplosive;
    public float HP;
    public bool Rotatable;
    public bool Toggleable;
    public bool EventSubscribed;
    public bool Enabled = false;
    public bool Colorable;
    public int ColorIndex;
    public SpriteEffects SpriteEffects;
    public CollisionRules CollisionRules;
    [XmlIgnoreAttribute]
    public float PreviousCollisionDepth;
    [XmlIgnoreAttribute]
    public Animation AnimationCurrent;
    [XmlIgnoreAttribute]
    public Dictionary<String, Animation> AnimationList = new Dictionary<string, Animation>();
    [XmlIgnoreAttribute]
    public int PlayerLastFlicked;
    [XmlIgnoreAttribute]
    public bool IsNotFlickable;
    [XmlIgnoreAttribute]
    public bool IsDecoyCritter;
    public bool IsModern;
    [XmlIgnoreAttribute]
    private Color nullColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
    public Color Color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    [XmlIgnoreAttribute]
    Vector3 color3 = new Vector3();
    [XmlIgnoreAttribute]
    public float Alpha = 1.0f;
    /// <summary>
    /// Holds the position from before the most recent Position assignment.
    /// </summary>
    [XmlIgnoreAttribute]
    internal Vector3 prevPos;
    [XmlIgnoreAttribute]
    public Rect AnimationFrame = new Rect();

    [XmlIgnoreAttribute]
    public float InitOffsetAmount;
    [XmlIgnoreAttribute]
    public Vector2 InitOffsetDir;

    //X,Y; PositionOffsetLE is an offset of the ACTUAL object, NOT THE COLLISION DETECTION which resides in Position
    public Vector2 PositionOffsetLE = Vector2.zero;
    private Vector2 position = Vector2.zero;
    public Vector2 Position
    {

        get
        {
            return position;

        }
        // Setting Position also moves BoundingRect so that it is centred on the new point, then
        // shifts it by BoundingRectOffset. Example: a 64x32 rect, zero offset and position (100,
        // 200) give a rect origin of (68, 184). Assigning the current value again also recentres
        // the rect and sets prevPos to that same value.
        set
        {
            prevPos = position;
            position = value;

            BoundingRect.x = (position.x - (BoundingRect.width / 2.0f)) +
                BoundingRectOffset.x;

            BoundingRect.y = (position.y - (BoundingRect.height / 2.0f)) +
                BoundingRectOffset.y;
        }
    }

    private Point brOffset = new Point(0, 0);
    public Point BoundingRectOffset = new Point(0,0);
    private Point brReturn = new Point(0, 0);

    private Vector2 screenPosition;
    public Vector2 ScreenPosition
    {
        get
        {
            // Each coordinate is truncated toward zero, so (10.7, -3.2) gives (10, -3).
            return (new Vector2((int) Position.x, (int) Position.y));
        }
    }

    /**
     * PIXEL PERFECT rotational axis
     */
    [XmlIgnoreAttribute]
    private Vector2 origin;
    public Vector2 Origin
    {
        get
        {
            // An origin whose x is 0 is treated as unset. It is then worked out from half the
            // Debug-style texture size and cached, but only when TextureID is positive.
            if (origin.x == 0 && TextureID > 0)
            {
                origin = new Vector2(
                    CTMain.GetTexture(LevelStyle.Debug, TextureID).width / 2.0f,
                    CTMain.GetTexture(LevelStyle.Debug, TextureID).height / 2.0f);
            }
            return origin;
        }
        set
        {
            origin = value;
        }
    }

    [XmlIgnoreAttribute]
    public Vector3 Color3
    {
        get
        {
            // Fills one reused Vector3 field with the color's red, green and blue; alpha is left
            // out.
            color3.x = Color.r;
            color3.y = Color.g;
            color3.z = Color.b;
            return color3;
        }
    }

    public float Scale = 1.0f;
    public float ScaleLevelEditor = 1.0f;
    public float Rotation = 0f;

    /// <summary>
    /// Initialized stuff.
    /// </summary>
    public LevelObject()
    {
        // At this point TextureID still holds 0, because subclass constructor bodies run after
        // this one, so the origin is based on texture 0's size.
        Origin = CTMain.GetTexDimensions(LevelStyle.Debug, TextureID) * 0.5f;

        Color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        // On a new object BoundingRect and brContainer are both zero-sized here, so these lines
        // leave the rect at zero; subclass constructors assign the real rect afterwards.
        BoundingRect.x = (int)(position.x - (BoundingRect.width / 2.0f));
        BoundingRect.y = (int)(position.y - (BoundingRect.height / 2.0f));

        BoundingRect.width = BoundingRectangle.Width;
        BoundingRect.height = BoundingRectangle.Height;

        // Each object draws its own random value between 0.001 and 0.999.
        DrawOrderModifier = UnityEngine.Random.Range(0.001f, 0.999f);

        // Counts objects built while in game or preview, including any built when a level is
        // copied with Level.Clone.
        if (CTMain.GameState==GameState.Ingame || CTMain.GameState==GameState.Preview)
        {
            if (CTIngame.LevelCurrent != null)
            {
                CTIngame.LevelCurrent.TotalObjects++;
            }
        }
    }

    public RectXNA BoundingRectangle
    {
        get
        {
            // The copy from BoundingRect is made only while the cache has zero width. After that
            // it is not refreshed when Position changes; PrepBoundingRectangle refreshes it.
            // Example: BoundingRect (10.6, 20.2, 32, 32) is cached as (10, 20, 32, 32).
            if (brContainer.Width == 0 && BoundingRect.width > 0)
            {
                brContainer.x = (int)BoundingRect.x;
                brContainer.y = (int)BoundingRect.y;
                brContainer.Width = (int)BoundingRect.width;
                brContainer.Height = (int)BoundingRect.height;
            }
            return brContainer;
        }
        // Only width and height are copied back into BoundingRect, which is then centred on Position.
        set
        {
            brContainer = value;
            BoundingRect.width = brContainer.Width;
            BoundingRect.height = brContainer.Height;
            // Assigning position back through the setter recentres the new width and height on the
            // current point and applies BoundingRectOffset.
            Position = position;
        }
    }

    /// <summary>
    /// Allows easy creation of clones from specific classes
    /// </summary>
    /// <returns>A clone of a base class</returns>
    public virtual LevelObject Clone()
    {
        // Returns a blank object with no fields copied; subclasses override this to copy their
        // rect and texture.
        return new LevelObject();
    }

    /// <summary>
    /// Does nothing in the base class; subclasses override it to add a new instance to the level
    /// through CloneType.
    /// </summary>
    public virtual void Clone(Level level)
    {

    }

    /// <summary>
    /// Prepares a bounding rectangle for xna's collision detection
    /// </summary>
    public void PrepBoundingRectangle()
    {
        // Refreshes the cached integer rect from the current BoundingRect. Because it goes through
        // the setter, BoundingRect is then recentred on Position, so its x and y can shift.
        BoundingRectangle = new RectXNA((int) BoundingRect.x, (int) BoundingRect.y, (int) BoundingRect.width, (int) BoundingRect.height);
    }

    /// <summary>
    /// Updates the object; does nothing by default
    /// </summary>
    /// <param name="level">Level the object belongs to</param>
    public virtual void Update(Level level)
    {
    }

    public virtual void LegacyActivate(Level level)
    {
    }

    public virtual void Unsubcribe()
    {
    }

    /// <summary>
    /// Clones the object properties to another LevelObject type.
    /// Used in initialization phases.
    /// </summary>
    /// <param name="tempObj">LevelObject to clone</param>
    public void CloneType(LevelObject tempObj, Level level)
    {
        // BoundingRect is copied before Position so that the Position setter recentres the copy
        // using the copied width and height.
        tempObj.BoundingRect = this.BoundingRect;
        tempObj.TextureID = this.TextureID;
        tempObj.Position = this.Position;
        tempObj.Rotation = this.Rotation;
        tempObj.Scale = this.Scale;
        tempObj.Origin = this.Origin;
        tempObj.ColorIndex = this.ColorIndex;
        // UnityEngine.Random.Range with int arguments excludes the upper bound, so IDs run from 1
        // to 8095. The whole list is scanned after each draw, and drawing repeats until no object
        // in the level has that ID.
        while (true)
        {
            bool uniqueID = true;
            tempObj.UniqueID = UnityEngine.Random.Range(1, 8096);

            foreach (LevelObject obj in level.ListAllObjects)
            {
                if (obj.UniqueID == tempObj.UniqueID)
                {
                    uniqueID = false;
                }
            }

            if (uniqueID == true)
            {
                break;
            }
        }
        // The copy is added to the level only after its ID is known to be unused.
        level.ListAllObjects.Add(tempObj);
    }

    /// <summary>
    /// Used to generate frames of animation based off of a single larger frame.
    /// </summary>
    public void GenerateAnimFrames()
    {
        // Gives the frame size before scaling: a 64-wide rect at Scale 2 gives a frame 32 wide.
        AnimationFrame.width = (int)(BoundingRect.width * (1.0f / Scale));
        AnimationFrame.height = (int)(BoundingRect.height * (1.0f / Scale));
    }

    /// <summary>
    /// Turns the box a quarter turn by swapping its width and height and centring it on the
    /// truncated Position; BoundingRectOffset is not added at this step.
    /// </summary>
    public void RotateBoundingBox()
    {
        Rect oldBR = new Rect();
        Rect newBR = new Rect();

        oldBR = BoundingRect;

        newBR.width = oldBR.height;
        newBR.height = oldBR.width;

        newBR.x = (int)Position.x - newBR.width / 2.0f;
        newBR.y = (int)Position.y - newBR.height / 2.0f;

        BoundingRect = newBR;

        // The offset is turned as well: (x, y) becomes (-y, x) when y is non-zero, so (4, 6)
        // becomes (-6, 4). When y is 0 the result is (0, x), so (4, 0) becomes (0, 4).
        Vector2 rotBOffsets = new Vector2((int)BoundingRectOffset.y, (int)BoundingRectOffset.x);
        if ((int)BoundingRectOffset.y != 0)
        {
            rotBOffsets.x = (float)rotBOffsets.x * -1.0f;
        }

        BoundingRectOffset.x = (int)rotBOffsets.x;
        BoundingRectOffset.y = (int)rotBOffsets.y;

    }

    /// <summary>
    /// Called by the owner level class when a destruction push is performd on an objected marked as breakable
    /// </summary>
    public virtual void Destroy()
    {
    }
}

/// <summary>
/// "FOREGROUND ONLY" Solid objects that are responsive to fire.
/// Will act intangible upon using bomb to clear, though!
/// </summary>
public class LevelSolidObject : LevelObject
{
    /// <summary>
    /// Initialized stuff.
    /// </summary>
    public LevelSolidObject()
    {
        // The default constructor gives an empty rect, for use by Clone(Level), where CloneType
        // copies the real rect in afterwards.
        BoundingRect = new Rect();
        Type = this.GetType();
        CollisionRules = CollisionRules.Solid;
        DrawOrder = CTIngame.sortSolidObjects;

        IsSolidObject = true;
    }

    public LevelSolidObject(Rect boundingRect, int texID)
    {
        BoundingRect = boundingRect;
        TextureID = texID;
        Type = this.GetType();
        CollisionRules = CollisionRules.Solid;
        DrawOrder = CTIngame.sortSolidObjects;
        // The origin is the centre of the given rect: a 64x32 rect gives (32, 16).
        Origin = new Vector2(BoundingRect.width /2.0f,
            BoundingRect.height /2.0f);
        IsSolidObject = true;
    }

    public override LevelObject Clone()
    {
        // Makes a copy with the same rect and texture that is not added to any level.
        return new LevelSolidObject(BoundingRect, TextureID);
    }

    public override void Clone(Level level)
    {
        CloneType(new LevelSolidObject(), level);
    }
}

/// <summary>
/// LevelObj spaces that can be broken with enough HP and are destroyed upon hitting objs marked with IsExploder=true
/// </summary>
public class LevelBreakableObject : LevelObject
{
    public LevelBreakableObject()
    {
        // Breakable objects collide as solids until Destroy makes them intangible.
        BoundingRect = new Rect();
        Type = this.GetType();
        CollisionRules = CollisionRules.Solid;
        DrawOrder = CTIngame.sortSolidObjects;
        IsSolidObject = true;
    }

    public LevelBreakableObject(Rect boundingRect, int texID)
    {
        BoundingRect = boundingRect;
        TextureID = texID;
        Type = this.GetType();
        CollisionRules = CollisionRules.Solid;
        DrawOrder = CTIngame.sortSolidObjects;
        IsSolidObject = true;
    }

    /// <summary>
    /// Returns a clone of this LevelBreakableObject
    /// </summary>
    /// <returns>LevelBreakableObject clone</returns>
    public override LevelObject Clone()
    {
        return new LevelBreakableObject(BoundingRect, TextureID);
    }

    /// <summary>
    /// Method to perform a deep clone
    /// </summary>
    /// <param name="level">Class to clone attributes to</param>
    public override void Clone(Level level)
    {
        CloneType(new LevelBreakableObject(), level);
    }

    /// <summary>
    /// Signals the object as having been destroyed and turns it into debris
    /// </summary>
    public override void Destroy()
    {
        // Uses the level style of CTIngame.LevelCurrent, not one stored on this object, and clears
        // the shared light mask texture.
        CTMain.ParticleManager.CreateFX_BrokenWall(this.Position, CTIngame.LevelCurrent.LevelStyle);
        CTIngame.texLight_Mask = null; 

        // Set before the fire and fluid updates that follow, so they run against the object's new
        // intangible state. The fluid update runs only when the level has fluids.
        CollisionRules = CollisionRules.Intangible;

        FireManager.CheckForSolidObjects(this);
        if (CTIngame.HasFluids)
        {
            FluidManager.UpdatePermissibleFluidCells();
        }
    }
}

/// <summary>
/// Target on the map, used to show a target image and allow moving in the MP build
/// </summary>
public class Target : PhysObject
{
    /// <summary>
    /// Draw origin of (128, 128), kept apart from the rotation Origin inherited from LevelObject.
    /// </summary>
    public Vector2 DrawOrigin = new Vector2(128, 128);

    /// <summary>
    /// Initialized stuff.
    /// </summary>
    public Target()
    {
        // No bounce, velocity or gravity; the target does not collide and is drawn in the HUD
        // layer.
        Bounce = 0.0f;
        Velocity = Vector2.zero;
        Gravity = 0;
        BoundingRect = new Rect();
        Type = this.GetType();

        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortHUD;
    }

    public Target(Rect boundingRect, int texID)
    {
        Bounce = 0.0f;
        Velocity = Vector2.zero;
        Gravity = 0;
        Type = this.GetType();
        BoundingRect = boundingRect;
        TextureID = texID;

        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortHUD;
    }

    public override LevelObject Clone()
    {
        return new Target(BoundingRect, TextureID);
    }

    public override void Clone(Level level)
    {
        // A singleplayer level gets only slot 1, while other ruleset types get slots 1 and 2. When
        // every allowed slot is taken, no object is added and a message is shown for 2.5 seconds
        // instead.
        if (level.RulesetType == RulesetType.Singleplayer)
        {
            if (level.MP_TargetPlayer1 < 0)
            {
                Target tempObj = new Target();
                CloneType(tempObj, level);

                // Stores the new target's ID so that later calls see the slot as taken.
                level.MP_TargetPlayer1 = tempObj.UniqueID;
            }
            else
            {
                Message msg = new Message("You must delete an old Target before adding a new one.",
                    CTMain.Font24,
                    CTHUD.cWhite,
                    2.5f, HorizontalPosition.Center, VerticalPosition.Bottom);
                msg.TimerActive = msg.Visible = true;
                msg.AddOutline(1.0f, CTHUD.cBlack);
                CTHUD.AddMessage(msg);
            }
        }
        else
        {
            if (level.MP_TargetPlayer1 < 0)
            {
                Target tempObj = new Target();
                CloneType(tempObj, level);
                level.MP_TargetPlayer1 = tempObj.UniqueID;
            }
            else if (level.MP_TargetPlayer2 < 0)
            {
                Target tempObj = new Target();
                CloneType(tempObj, level);
                level.MP_TargetPlayer2 = tempObj.UniqueID;
            }
            else
            {
                Message msg = new Message("You must delete an old Target before adding a new one.",
                    CTMain.Font24,
                    CTHUD.cWhite,
                    2.5f, HorizontalPosition.Center, VerticalPosition.Bottom);
                msg.TimerActive = msg.Visible = true;
                msg.AddOutline(1.0f, CTHUD.cBlack);
                CTHUD.AddMessage(msg);
            }
        }
    }
}

/// <summary>
/// Level setting that poses a death obstacle to critters and damages defense capacity of bases.
/// </summary>
public class Spikes : LevelSolidObject
{
    /// <summary>
    /// Defaults to (0, -1), marked in the code as the "North" trap.
    /// </summary>
    public Vector2 Normal = new Vector2(0.0f, -1.0f); //"North" trap

    /// <summary>
    /// Initialized stuff.
    /// </summary>
    public Spikes()
    {
        BoundingRect = new Rect();
        Type = this.GetType();
        CollisionRules = CollisionRules.Spikes;
        DrawOrder = CTIngame.sortSolidItems;
        // DrawOrderOverride is set as well as DrawOrder, so spikes carry a second, background sort
        // value.
        DrawOrderOverride = CTIngame.sortSolidObjectsBackground;
    }

    public Spikes(Rect boundingRect, int texID)
    {
        BoundingRect = boundingRect;
        TextureID = texID;
        Type = this.GetType();
        CollisionRules = CollisionRules.Spikes;
        DrawOrder = CTIngame.sortSolidItems;
        DrawOrderOverride = CTIngame.sortSolidObjectsBackground;
    }

    public override LevelObject Clone()
    {
        return new Spikes(BoundingRect, TextureID);
    }

    public override void Clone(Level level)
    {
        CloneType(new Spikes(), level);
    }

    public override void Update(Level level)
    {
        //Rescales large spikes made in 1.00-2.12 with two tiles
        if (BoundingRect.height == 64.0f)
        {
            // A rect that is exactly 64 high is halved and moved down by 32, so its bottom edge
            // stays put: y 100 with height 64 spans 100 to 164 and becomes y 132 with height 32,
            // spanning 132 to 164. After that the height is no longer 64, so the change happens
            // once.
            BoundingRect.height = 32.0f;
            BoundingRect.y += 32;
        }
    }
}

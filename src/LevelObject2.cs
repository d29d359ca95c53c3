/*
 * LevelObject2 is the scene-side base for level objects, and it converts between scene objects and
 * LevelObject data records. ToLevelObject asks a subclass for an empty record through
 * GenerateType, then copies shared fields into it. GetPropertiesFrom copies those fields back onto
 * the component. InstantiateMobile chooses a prefab from the record's Type, and sometimes from
 * other record fields. It places the instance in one of two ways: legacy records get a flipped y,
 * radians turned into degrees, and an origin offset; modern records keep their stored position. It
 * then copies properties, calls Prep, and registers the object with LevelLoader. The Position
 * setter keeps BoundingRect centred on the position, and Origin falls back to half the texture
 * size.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class LevelObject2 : MonoBehaviour
{
    /// <summary>
    /// Used only when spawning legacy records, to shift the object by its rotated origin.
    /// </summary>
    public bool InitAdjustOrigin = true;
    /// <summary>
    /// For modern records the origin is added on spawn and subtracted again in ToLevelObject, so
    /// saving and loading give back the same position.
    /// </summary>
    public bool InitSubtractOrigin;
    public bool Reverse90DegreeRotation;
    /// <summary>
    /// Prep uses this to choose the mixer group for an AudioSource it finds on the object.
    /// </summary>
    public AudioSourceType AudioSourceType = AudioSourceType.SFX;
    public SpriteRenderer Renderer;
    /// <summary>
    /// When false, Prep gives the renderer a random sorting order.
    /// </summary>
    public bool LockRenderOrder;
    public AudioSource AudioSource;
    public Sprite LevelEditorSprite;
    [XmlIgnore]
    [HideInInspector]
    public Vector2 position = Vector2.zero;
    /// <summary>
    /// An x value of zero marks the origin as not yet known, and the Origin getter fills it in.
    /// </summary>
    [XmlIgnore]
    [HideInInspector]
    public Vector2 origin = new Vector2();
    [XmlIgnore]
    public float DrawOrderOverride = -1f;
    [XmlIgnore]
    private Vector3 color3 = new Vector3();
    [XmlIgnore]
    private RectXNA brContainer;
    [XmlIgnore]
    public Rect BoundingRect;
    [XmlIgnore]
    public bool Captured;
    public bool Visible = true;
    [XmlIgnore]
    private Color nullColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
    public Color Color = new Color(1f, 1f, 1f, 1f);
    [XmlIgnore]
    public float Alpha = 1f;
    [XmlIgnore]
    public Rect AnimationFrame = new Rect();
    [XmlIgnore]
    public Dictionary<string, Animation> AnimationList = new Dictionary<string, Animation>();
    public bool Permanent;
    [XmlIgnore]
    public bool CritterDeadCheck;
    public int TextureID;
    public float DrawOrder;
    [XmlIgnore]
    public float DrawOrderModifier;
    [XmlIgnore]
    public bool IgnoreTinting;
    [XmlIgnore]
    public Type Type;
    public bool ScheduleRemoval;
    /// <summary>
    /// BombStationary2 reacts only to button events whose sender's UniqueID equals this value.
    /// </summary>
    public int Activator;
    public int UniqueID;
    public bool IsPhysical;
    public bool IsSolidObject;
    public bool IsExplosive;
    /// <summary>
    /// GetPropertiesFrom clamps HP to the range 0..1.
    /// </summary>
    public float HP;
    public bool Rotatable;
    public bool Toggleable;
    public bool Linkable;
    public bool EventSubscribed;
    public bool Enabled;
    public bool Colorable;
    public int ColorIndex;
    public Vector2 PositionOffsetLE = Vector2.zero;
    public SpriteEffects SpriteEffects;
    public CollisionRules CollisionRules;
    [XmlIgnore]
    public float PreviousCollisionDepth;
    private Point brOffset = new Point(0, 0);
    private Point brReturn = new Point(0, 0);
    public Point BoundingRectOffset = new Point(0, 0);
    private Vector2 screenPosition = new Vector2();
    [XmlIgnore]
    public Animation AnimationCurrent;
    /// <summary>
    /// The Position setter stores the previous position here before overwriting it.
    /// </summary>
    [XmlIgnore]
    internal Vector3 prevPos;
    [XmlIgnore]
    public float InitOffsetAmount;
    [XmlIgnore]
    public Vector2 InitOffsetDir = Vector2.zero;
    public float Rotation;
    [XmlIgnore]
    public int PlayerLastFlicked;
    [XmlIgnore]
    public bool IsNotFlickable;
    [XmlIgnore]
    public bool IsDecoyCritter;
    public float Scale = 1f;
    public float ScaleLevelEditor = 1f;
    /// <summary>
    /// Filled lazily by InstantiateMobile the first time it receives a modern record, then kept.
    /// </summary>
    private static List<GameObject> Prefabs;

    /// <summary>
    /// Returns null here. ToLevelObject therefore only works on subclasses that override this to
    /// return a record.
    /// </summary>
    public virtual LevelObject GenerateType()
    {
        return (LevelObject) null;
    }

    public LevelObject ToLevelObject()
    {
        LevelObject type = this.GenerateType();
        type.IsModern = true;
        type.TextureID = this.TextureID;
        type.Permanent = this.Permanent;
        type.DrawOrder = this.DrawOrder;
        type.Activator = this.Activator;
        type.UniqueID = this.UniqueID;
        type.IsPhysical = this.IsPhysical;
        type.IsSolidObject = this.IsSolidObject;
        type.IsExplosive = this.IsExplosive;
        type.Visible = this.Visible;
        type.HP = this.HP;
        type.Rotatable = this.Rotatable;
        type.Toggleable = this.Toggleable;
        type.EventSubscribed = this.EventSubscribed;
        type.Enabled = this.Enabled;
        type.Colorable = this.Colorable;
        type.ColorIndex = this.ColorIndex;
        type.Color = this.Color;
        type.SpriteEffects = this.SpriteEffects;
        type.CollisionRules = this.CollisionRules;
        // This undoes the origin shift applied by InstantiateMobile, with y negated. For example,
        // transform (100, 200) with origin (32, 32) stores (68, 232).
        type.Position = (Vector2)this.transform.position - (this.InitSubtractOrigin ? new Vector2(this.Origin.x, -this.Origin.y) : Vector2.zero);
        type.PositionOffsetLE = this.PositionOffsetLE;
        type.BoundingRectOffset = this.BoundingRectOffset;
        type.Rotation = this.Rotation;
        type.Scale = this.Scale;
        type.ScaleLevelEditor = this.ScaleLevelEditor;
        type.Origin = this.Origin;
        return type;
    }

    /// <summary>
    /// Field order matters: BoundingRect is copied before Position, so the Position setter can
    /// recentre the rect using the copied width, height and offset.
    /// </summary>
    public void GetPropertiesFrom(LevelObject o)
    {
        this.Type = o.Type;
        this.BoundingRectangle = o.BoundingRectangle;
        this.BoundingRect = o.BoundingRect;
        this.TextureID = o.TextureID;
        // FireStarter records keep the prefab's own Permanent value.
        if (o.Type != typeof (FireStarter))
            this.Permanent = o.Permanent;
        this.DrawOrder = o.DrawOrder;
        this.Activator = o.Activator;
        this.UniqueID = o.UniqueID;
        this.IsPhysical = o.IsPhysical;
        this.IsSolidObject = o.IsSolidObject;
        this.Visible = o.Visible;
        this.HP = o.HP;
        // Out-of-range health is clamped. For example, an HP of 5 becomes 1.
        this.HP = Mathf.Clamp(this.HP, 0.0f, 1f);
        this.Rotatable = o.Rotatable;
        this.Toggleable = o.Toggleable;
        this.EventSubscribed = o.EventSubscribed;
        this.Enabled = o.Enabled;
        this.Colorable = o.Colorable;
        this.ColorIndex = o.ColorIndex;
        this.Color = o.Color;
        this.SpriteEffects = o.SpriteEffects;
        this.CollisionRules = o.CollisionRules;
        this.Position = o.Position;
        this.PositionOffsetLE = o.PositionOffsetLE;
        this.BoundingRectOffset = o.BoundingRectOffset;
        this.Rotation = o.Rotation;
        this.Scale = o.Scale;
        this.ScaleLevelEditor = o.ScaleLevelEditor;
        this.Origin = o.Origin;
    }

    [XmlIgnore]
    internal bool IsEditable
    {
        get
        {
            // True when any editor action — toggle, colour, rotate or link — applies to the
            // object.
            if (this.Toggleable || this.Colorable || this.Rotatable || this.Linkable)
                return true;
            return false;
        }
    }

    public Vector2 Position
    {
        get
        {
            return this.position;
        }
        set
        {
            this.prevPos = (Vector3)this.position;
            this.position = value;
            // The rect is centred on the position and then shifted by the offset. Position (100,
            // 50), width 64 and offset.x 0 give x = 68.
            this.BoundingRect.x = this.position.x - this.BoundingRect.width * 0.5f + (float)this.BoundingRectOffset.x;
            this.BoundingRect.y = this.position.y - this.BoundingRect.height * 0.5f + (float)this.BoundingRectOffset.y;
        }
    }

    public Vector2 Origin
    {
        get
        {
            // Always measured from the Debug-style texture. An origin whose x is exactly 0 is
            // recomputed on every read, and a TextureID of 0 or below leaves the origin at zero.
            if ((double) this.origin.x == 0.0 && this.TextureID > 0)
                this.origin = new Vector2((float) CTMain.GetTexture(LevelStyle.Debug, this.TextureID).width * 0.5f, (float) CTMain.GetTexture(LevelStyle.Debug, this.TextureID).height * 0.5f);
            return this.origin;
        }
        set
        {
            this.origin = value;
        }
    }

    public RectXNA BoundingRectangle
    {
        get
        {
            // Built once from BoundingRect while the cached width is 0, truncating each value to
            // int. After that, changes to BoundingRect are not reflected here.
            if (this.brContainer.Width == 0 && (double) this.BoundingRect.width > 0.0)
            {
                this.brContainer.x = (int) this.BoundingRect.x;
                this.brContainer.y = (int) this.BoundingRect.y;
                this.brContainer.Width = (int) this.BoundingRect.width;
                this.brContainer.Height = (int) this.BoundingRect.height;
            }
            return this.brContainer;
        }
        set
        {
            // Only width and height reach BoundingRect; its x and y are left for the Position
            // setter to place.
            this.brContainer = value;
            this.BoundingRect.width = (float)this.brContainer.Width;
            this.BoundingRect.height = (float)this.brContainer.Height;
        }
    }

    [XmlIgnore]
    public Vector3 Color3
    {
        get
        {
            // Unity's colour channels are already 0..1, so white gives (1, 1, 1).
            this.color3.x = (float) this.Color.r;
            this.color3.y = (float) this.Color.g;
            this.color3.z = (float) this.Color.b;
            return this.color3;
        }
    }

    public Vector2 ScreenPosition
    {
        get
        {
            // Each coordinate is truncated toward zero, so -3.7 becomes -3.
            this.screenPosition.x = (float)(int)this.Position.x;
            this.screenPosition.y = (float)(int)this.Position.y;
            return this.screenPosition;
        }
    }

    public virtual void Prep()
    {
        if (!this.Renderer)
            this.Renderer = this.GetComponent<SpriteRenderer>();
        if ((bool) (UnityEngine.Object) this.Renderer && !this.LockRenderOrder)
            this.Renderer.sortingOrder = UnityEngine.Random.Range(0, 4096);
        if (this.Colorable)
            this.Renderer.color = this.Color = CTIngame.ColorList[this.ColorIndex];
        // If an AudioSource was already assigned, mixer routing and spatialBlend are left as they
        // are.
        if ((bool) (UnityEngine.Object) this.AudioSource)
            return;
        this.AudioSource = this.GetComponent<AudioSource>();
        if (!(bool) (UnityEngine.Object) this.AudioSource)
            return;
        if (this.AudioSourceType == AudioSourceType.SFX)
            this.AudioSource.outputAudioMixerGroup = SoundManager.Instance.AudioMixerGroup;
        else if (this.AudioSourceType == AudioSourceType.Voice)
            this.AudioSource.outputAudioMixerGroup = VoiceManager.Instance.AudioMixerGroup;
        else
            this.AudioSource.outputAudioMixerGroup = MusicManager.Instance.AudioMixerGroup;
        // A value of 0 makes the sound fully 2D, so its volume does not depend on position.
        this.AudioSource.spatialBlend = 0.0f;
    }

    private void Update()
    {
    }

    public virtual void RotateInEditor()
    {
    }

    public virtual void ToggleInEditor()
    {
    }

    public virtual void HandleExplosion()
    {
    }

    public virtual void ColorInEditor()
    {
    }

    /// <summary>
    /// Needs a LevelPrefabs in the scene. Only the first critter prefab is included, and the list
    /// order follows the Add calls.
    /// </summary>
    public static List<GameObject> GetPrefabList()
    {
        List<GameObject> gameObjectList = new List<GameObject>();
        LevelPrefabs levelPrefabs = UnityEngine.Object.FindObjectOfType<LevelPrefabs>();
        gameObjectList.Add(levelPrefabs.Critters[0]);
        foreach (GameObject solidObject in levelPrefabs.SolidObjects)
            gameObjectList.Add(solidObject);
        gameObjectList.Add(levelPrefabs.ColoredBlock);
        gameObjectList.Add(levelPrefabs.Elevator);
        gameObjectList.Add(levelPrefabs.Spikes);
        gameObjectList.Add(levelPrefabs.Buzzsaw);
        gameObjectList.Add(levelPrefabs.BuzzsawSmall);
        gameObjectList.Add(levelPrefabs.UtilityBox);
        gameObjectList.Add(levelPrefabs.Spring);
        gameObjectList.Add(levelPrefabs.BubbleMaker);
        gameObjectList.Add(levelPrefabs.OilDrum);
        gameObjectList.Add(levelPrefabs.Fan);
        gameObjectList.Add(levelPrefabs.ButtonOneTouch);
        gameObjectList.Add(levelPrefabs.ButtonPressure);
        gameObjectList.Add(levelPrefabs.ButtonLight);
        gameObjectList.Add(levelPrefabs.BombStationary);
        gameObjectList.Add(levelPrefabs.Fire);
        gameObjectList.Add(levelPrefabs.Zapper);
        gameObjectList.Add(levelPrefabs.HateBot);
        gameObjectList.Add(levelPrefabs.StopSign);
        gameObjectList.Add(levelPrefabs.InfoPoint);
        gameObjectList.Add(levelPrefabs.Glass);
        gameObjectList.Add(levelPrefabs.LightSourceBeam);
        gameObjectList.Add(levelPrefabs.LightSourceOrb);
        return gameObjectList;
    }

    public static LevelObject2 InstantiateMobile(LevelObject lo)
    {
        if (lo.IsModern && LevelObject2.Prefabs == null)
            LevelObject2.Prefabs = LevelObject2.GetPrefabList();
        GameObject original = (GameObject) null;
        GameObject gameObject = (GameObject) null;
        LevelObject2 levelObject2 = (LevelObject2) null;
        // Each branch compares against a different type, so at most one of them assigns original.
        // An unlisted Type leaves it null, and nothing is spawned.
        if (lo.Type == typeof (Bomb))
            original = LevelPrefabs.Instance.BombStationary;
        // Breakable blocks reuse the fifth entry of the solid-object prefabs.
        if (lo.Type == typeof (LevelBreakableObject))
            original = LevelPrefabs.Instance.SolidObjects[4];
        if (lo.Type == typeof (BubbleMaker))
            original = LevelPrefabs.Instance.BubbleMaker;
        if (lo.Type == typeof (ButtonLight))
            original = LevelPrefabs.Instance.ButtonLight;
        if (lo.Type == typeof (Button))
        {
            if (((Button) lo).OneTouch)
                original = LevelPrefabs.Instance.ButtonOneTouch;
            else
                original = LevelPrefabs.Instance.ButtonPressure;
        }
        if (lo.Type == typeof (Buzzsaw))
        {
            // A ScaleLevelEditor below 1 selects the small buzzsaw prefab.
            if ((double) lo.ScaleLevelEditor < 1.0)
                original = LevelPrefabs.Instance.BuzzsawSmall;
            else
                original = LevelPrefabs.Instance.Buzzsaw;
        }
        if (lo.Type == typeof (LevelColoredObject))
            original = LevelPrefabs.Instance.ColoredBlock;
        if (lo.Type == typeof (Critter))
            original = LevelPrefabs.Instance.Critters[0];
        if (lo.Type == typeof (Elevator))
            original = LevelPrefabs.Instance.Elevator;
        if (lo.Type == typeof (Fan))
            original = LevelPrefabs.Instance.Fan;
        if (lo.Type == typeof (FireStarter))
            original = LevelPrefabs.Instance.Fire;
        if (lo.Type == typeof (Glass))
            original = LevelPrefabs.Instance.Glass;
        if (lo.Type == typeof (BossBot))
        {
            original = LevelPrefabs.Instance.HateBot;
            // BossBot and InfoPoint are instantiated early so their components can be configured.
            // The shared spawn step below then reuses this instance instead of creating a second
            // one.
            gameObject = UnityEngine.Object.Instantiate<GameObject>(original);
            BossBot bossBot = (BossBot) lo;
            gameObject.GetComponent<HateBot2>().Type = bossBot.BossType;
        }
        if (lo.Type == typeof (InfoPoint))
        {
            original = LevelPrefabs.Instance.InfoPoint;
            gameObject = UnityEngine.Object.Instantiate<GameObject>(original);
            InfoDialog infoDialog = gameObject.GetComponent<InfoDialog>();
            infoDialog.Text = ((InfoPoint) lo).Message;
        }
        if (lo.Type == typeof (LightSource))
        {
            LightSource lightSource = (LightSource) lo;
            if (lightSource.IsOrb)
                original = LevelPrefabs.Instance.LightSourceOrb;
            else
                original = LevelPrefabs.Instance.LightSourceBeam;
        }
        if (lo.Type == typeof (Oildrum))
            original = LevelPrefabs.Instance.OilDrum;
        if (lo.Type == typeof (LevelSolidObject))
        {
            // Near-standard sizes within 4 units snap to 64 or 128; for example, 61 becomes 64 and
            // 130 becomes 128. Any size pair outside the four combinations leaves original null.
            if ((double) Mathf.Abs(lo.BoundingRect.width - 64f) < 4.0)
                lo.BoundingRect.width = 64f;
            if ((double) Mathf.Abs(lo.BoundingRect.width - 128f) < 4.0)
                lo.BoundingRect.width = 128f;
            if ((double) Mathf.Abs(lo.BoundingRect.height - 64f) < 4.0)
                lo.BoundingRect.height = 64f;
            if ((double) Mathf.Abs(lo.BoundingRect.height - 128f) < 4.0)
                lo.BoundingRect.height = 128f;
            if ((int) lo.BoundingRect.width == 64 && (int) lo.BoundingRect.height == 64)
                original = LevelPrefabs.Instance.SolidObjects[0];
            else if ((int) lo.BoundingRect.width == 64 && (int) lo.BoundingRect.height == 128)
                original = LevelPrefabs.Instance.SolidObjects[1];
            else if ((int) lo.BoundingRect.width == 128 && (int) lo.BoundingRect.height == 64)
                original = LevelPrefabs.Instance.SolidObjects[2];
            else if ((int) lo.BoundingRect.width == 128 && (int) lo.BoundingRect.height == 128)
                original = LevelPrefabs.Instance.SolidObjects[3];
        }
        if (lo.Type == typeof (Spikes))
            original = LevelPrefabs.Instance.Spikes;
        if (lo.Type == typeof (Spring))
            original = LevelPrefabs.Instance.Spring;
        if (lo.Type == typeof (StopSign))
            original = LevelPrefabs.Instance.StopSign;
        if (lo.Type == typeof (UtilityBox))
            original = LevelPrefabs.Instance.UtilityBox;
        if (lo.Type == typeof (Zapper))
            original = LevelPrefabs.Instance.Zapper;
        if ((bool) (UnityEngine.Object) original)
        {
            if (!(bool) (UnityEngine.Object) gameObject)
                gameObject = UnityEngine.Object.Instantiate<GameObject>(original);
            // Legacy positions are measured downward, so y is flipped against CamMobile.Height.
            // The z value is fixed at 1.
            gameObject.transform.position = new Vector3(lo.Position.x, CamMobile.Height - lo.Position.y, 1f);
            levelObject2 = gameObject.GetComponent<LevelObject2>();
            if ((bool) (UnityEngine.Object) levelObject2 && !lo.IsModern)
            {
                gameObject.transform.localScale = Vector3.one * lo.Scale;
                // Stored rotation is in radians, converted to degrees.
                // Reverse90DegreeRotation flips the sign for prefabs drawn the other way round.
                gameObject.transform.Rotate(Vector3.forward, (levelObject2.Reverse90DegreeRotation ? -lo.Rotation : lo.Rotation) * Mathf.Rad2Deg);
                // This also overwrites lo.Rotation with degrees. The rotation in the origin offset
                // below uses that degree value directly, and GetPropertiesFrom later
                // copies the degree value over Rotation.
                levelObject2.Rotation = lo.Rotation = (levelObject2.Reverse90DegreeRotation ? -lo.Rotation : lo.Rotation) * Mathf.Rad2Deg;
                if (levelObject2.InitAdjustOrigin)
                {
                    // The origin is flipped on y, scaled, rotated by the degree value just stored,
                    // then subtracted. Origin (32, 32) at scale 1 and rotation 0 moves the object
                    // by (-32, +32).
                    Vector3 vector3 = new Vector3(lo.Origin.x, -lo.Origin.y, 0.0f) * lo.Scale;
                    Vector3 offset = Quaternion.Euler(0.0f, 0.0f, lo.Rotation) * vector3;
                    gameObject.transform.position -= offset;
                }
            }
            else if ((bool) (UnityEngine.Object) levelObject2 && lo.IsModern)
            {
                // Copying first means Origin, Rotation and the subclass hooks below see the
                // record's values. The copy is repeated after this branch.
                levelObject2.GetPropertiesFrom(lo);
                gameObject.transform.position = new Vector3(lo.Position.x, lo.Position.y, 1f);
                if (levelObject2.InitSubtractOrigin)
                    gameObject.transform.position += new Vector3(levelObject2.Origin.x, -levelObject2.Origin.y, 0.0f);
                // Objects with an InstantScale child keep their prefab scale.
                if ((UnityEngine.Object) gameObject.GetComponentInChildren<InstantScale>() == (UnityEngine.Object) null)
                    gameObject.transform.localScale = Vector3.one * lo.Scale;
                gameObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, levelObject2.Rotation);
                // Hooks that let subclasses apply the copied toggle and rotation state; the base
                // versions do nothing.
                levelObject2.ToggleInEditor();
                levelObject2.RotateInEditor();
            }
            else
                MonoBehaviour.print((object) ("Error with: " + gameObject.name));
            if ((bool) (UnityEngine.Object) levelObject2)
            {
                // This runs for both kinds of record. It also refreshes Position and BoundingRect,
                // which are separate from the transform.
                levelObject2.GetPropertiesFrom(lo);
                levelObject2.Prep();
                LevelLoader.ListAllObjects.Add(levelObject2);
                // Every spawned object ends up under LevelContainer and in ListAllObjects.
                levelObject2.gameObject.transform.parent = LevelLoader.Instance.LevelContainer;
            }
        }
        else
            MonoBehaviour.print((object) "Template not found, not bothering to spawn anything.");
        // Null when no prefab matched or the prefab has no LevelObject2, so callers must check the
        // result.
        return levelObject2;
    }
}

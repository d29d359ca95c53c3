/*
 * Defines the level objects that sit between buttons, the player and the level end: a spinning
 * glow that follows a parent light, a bobbing info marker, an elevator, colored blocks, bombs,
 * water pipes, bullseye targets and the ammo that breaks them. Most objects register with the
 * static Button.ButtonHandler event in LegacyActivate, or on their first Update, and must leave it
 * again through Unsubcribe. They react only to a button whose UniqueID matches their Activator, or
 * whose ColorIndex matches theirs. The elevator opens and closes its doors on button down and up.
 * At level end it closes, lifts away with its doors and ropes, and raises the static
 * ElevatorHandler event. Helper objects such as doors, ropes, glows and walls add themselves or
 * are added to CTIngame.LevelCurrent.ListAllObjects, which every object here shares.
 */
using System;
using UnityEngine;

/// <summary>
/// A glow sprite that copies a parent object's position, scale and visibility each frame while
/// spinning on its own; the constructor adds it to the current level's object list, so callers need
/// not add it.
/// </summary>
public class ButtonLightGlow : LevelObject
{
    private LevelObject Parent;
    private Vector2 pos;
    /// <summary>
    /// Multiplies the spin rate; a negative value reverses the direction, and 2 doubles the speed.
    /// </summary>
    private int Modifier = 1;

    public ButtonLightGlow(LevelObject light, int modifier)
    {
        Position = light.Position;
        this.Color = light.Color;
        Origin = new Vector2(128, 128);
        this.TextureID = 45;
        Type = this.GetType();
        DrawOrder = CTIngame.sortParticleFX;
        CollisionRules = CollisionRules.Intangible;
        Scale = 0.75f;
        Alpha = 0.5f;
        Parent = light;
        this.Modifier = modifier;
        // Random.Range with int arguments excludes the maximum, so the starting angle is a whole
        // number of degrees from 0 to 359.
        Rotation = MathHelper.ToRadians(UnityEngine.Random.Range(0, 360));
        IgnoreTinting = true;
        CTIngame.LevelCurrent.ListAllObjects.Add(this);
    }

    public override void Update(Level level)
    {
        // Visibility follows the parent's Enabled flag, so a disabled parent hides its glow
        // without removing it.
        Visible = Parent.Enabled;

        pos.x = Parent.Position.x;
        pos.y = Parent.Position.y;
        Position = pos;

        Scale = Parent.Scale;

        // Spins at 30 degrees per second scaled by CTMain.GT and Modifier; with deltaTime 0.016,
        // GT 1 and Modifier 2 that adds 0.96 degrees this frame.
        Rotation += MathHelper.ToRadians(30 * Time.deltaTime * CTMain.GT * Modifier);
    }
}

/// <summary>
/// A marker that bobs up and down around the spot where it was placed and carries a Message string;
/// only Message is serialized, and the motion state is rebuilt at runtime.
/// </summary>
public class InfoPoint : LevelObject
{
    [System.Xml.Serialization.XmlIgnore]
    float timer = 0;
    [System.Xml.Serialization.XmlIgnore]
    public bool Open = false;

    public string Message = string.Empty;

    [System.Xml.Serialization.XmlIgnore]
    Vector2 positionModifier = Vector2.zero;
    [System.Xml.Serialization.XmlIgnore]
    Vector2 originalPosition = Vector2.zero;

    public InfoPoint()
    {
        BoundingRect = new Rect();
        Type = this.GetType();
        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortSolidObjects;
        DrawOrderOverride = CTIngame.sortInfoPoints;
        Origin = new Vector2(64, 64);
        IgnoreTinting = true;
    }
    public InfoPoint(Rect boundingRect, int texID)
    {
        this.BoundingRect = boundingRect;
        this.TextureID = texID;
        Type = this.GetType();
        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortSolidObjects;
        Origin = new Vector2(64, 64);
        DrawOrderOverride = CTIngame.sortInfoPoints;
        IgnoreTinting = true;
    }

    public override LevelObject Clone()
    {
        return new InfoPoint(BoundingRect, TextureID);
    }
    public override void Clone(Level level)
    {
        this.CloneType(new InfoPoint(), level);
    }

    public override void Update(Level level)
    {
        // A zero vector means the centre hasn't been recorded yet, so the first update stores the
        // placed position and later updates offset from it.
        if (originalPosition.x == 0 && originalPosition.y == 0)
        {
            originalPosition = Position;
        }

        // Advances 115 degrees per second at GT 1, so one full bob takes about 3.1 seconds.
        timer += 115 * Time.deltaTime * CTMain.GT;
        // The offset swings between -24 and +24 units; at timer 90 the sine is 1 and the offset is
        // +24.
        positionModifier.y = Mathf.Sin(MathHelper.ToRadians(timer)) * 24f;

        // Wraps the phase by resetting it to 0, so the small overshoot past 360 is dropped.
        if (timer >= 360)
        {
            timer = 0;
        }
        // Rebuilding from the stored centre each frame keeps the offsets from piling up.
        Position = originalPosition + positionModifier;

        base.Update(level);
    }

    public override void LegacyActivate(Level level)
    {
        Origin = new Vector2(64, 64);
    }
}

/// <summary>
/// An elevator car with two sliding doors, six rope sprites and four solid walls, all created on
/// activation. A button held down opens the doors; in single player, at level end it closes and
/// lifts away.
/// </summary>
public class Elevator : LevelObject
{
    /// <summary>
    /// Static event raised once a departing elevator has moved past -Origin.y; it is shared by
    /// every elevator.
    /// </summary>
    static public event ElevatorEventHandler ElevatorHandler;

    [System.Xml.Serialization.XmlIgnore]
    public ElevatorDoor DoorL;
    [System.Xml.Serialization.XmlIgnore]
    public ElevatorDoor DoorR;

    [System.Xml.Serialization.XmlIgnore]
    public ElevatorRope[] Rope = new ElevatorRope[6];

    [System.Xml.Serialization.XmlIgnore]
    LevelSolidObject boundUp, boundDown, boundLeft, boundRight;

    [System.Xml.Serialization.XmlIgnore]
    private bool levelEnding = false;
    [System.Xml.Serialization.XmlIgnore]
    public bool LevelEnding { get { return levelEnding; } 
                              set { levelEnding = value; } }

    [System.Xml.Serialization.XmlIgnore]
    public float DefaultHeight;

    /// <summary>
    /// Horizontal unit vector that the door slide speed is applied along.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public Vector2 vecMove = new Vector2(1, 0);
    /// <summary>
    /// Offset of each closed door from the car centre; closed doors sit exactly 32 units from
    /// Position.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public Vector2 vec32 = new Vector2(32, 0);
    /// <summary>
    /// Vertical unit vector; the lift applies it with a factor of -256, so Y decreases by 256 units
    /// per second.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public Vector2 vecLiftoff = new Vector2(0, 1);

    [System.Xml.Serialization.XmlIgnore]
    ButtonEventHandler eElevatorButton;

    /// <summary>
    /// Set when the elevator is enabled at setup; it stops the opening sound from playing for an
    /// elevator that starts open.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    bool StartsEnabled = false;

    public Elevator()
    {
        BoundingRect = new Rect();
        Type = this.GetType();
        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortElevators;
        ScaleLevelEditor = 0.45f;
        Origin = new Vector2(128, 128);
        Toggleable = true;
    }
    public Elevator(Rect boundingRect, int texID)
    {
        this.BoundingRect = boundingRect;
        this.TextureID = texID;
        Type = this.GetType();
        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortElevators;
        ScaleLevelEditor = 0.45f;
        Origin = new Vector2(128, 128);
        Toggleable = true;
    }

    public override LevelObject Clone()
    {
        return new Elevator(BoundingRect, TextureID);
    }
    /// <summary>
    /// Places a copy only if an elevator slot is free; a slot value below zero means free. Single
    /// player checks only MP_Elevator1, while other rulesets fill MP_Elevator1 first and then
    /// MP_Elevator2. When no slot is free, no copy is made and a centred message at the bottom of
    /// the screen asks the user to delete an old elevator.
    /// </summary>
    public override void Clone(Level level)
    {
        if (level.RulesetType == RulesetType.Singleplayer)
        {
            if (level.MP_Elevator1 < 0)
            {
                Elevator func = new Elevator();
                this.CloneType(func, level);
                level.MP_Elevator1 = func.UniqueID;
                return;
            }
        }
        else
        {
            if (level.MP_Elevator1 < 0)
            {
                Elevator func = new Elevator();
                this.CloneType(func, level);
                level.MP_Elevator1 = func.UniqueID;
                return;
            }
            else if (level.MP_Elevator2 < 0)
            {
                Elevator func = new Elevator();
                this.CloneType(func, level);
                level.MP_Elevator2 = func.UniqueID;
                return;
            }
        }

        Message message = new Message("You must delete an old Elevator before adding a new one.", CTMain.Font24, CTHUD.cWhite, 2.5f, HorizontalPosition.Center, VerticalPosition.Bottom);
        message.TimerActive = message.Visible = true;
        message.AddOutline(1.0f, CTHUD.cBlack);
        CTHUD.AddMessage(message);
    }

    /// <summary>
    /// Button.ButtonHandler is static, so without this call the elevator would stay referenced by
    /// the event and keep receiving button alerts.
    /// </summary>
    public override void Unsubcribe()
    {
        Button.ButtonHandler -= eElevatorButton;
    }

	/// <summary>
	/// Creates the doors, button subscription, walls and ropes for a loaded elevator; the door and
	/// rope constructors register themselves in the level list.
	/// </summary>
	public override void LegacyActivate(Level level)
	{
        if (Enabled)
        {
            StartsEnabled = true;
        }

        this.DoorL = new ElevatorDoor(this);
        this.DoorR = new ElevatorDoor(this);

        this.DoorL.TextureID = 60;
        this.DoorR.TextureID = 61;

        this.DoorL.Origin = new Vector2(96, 128);
        this.DoorR.Origin = new Vector2(160, 128);

        // Both doors start closed, 32 units either side of the centre.
        this.DoorL.Position -= vec32;
        this.DoorR.Position += vec32;

        eElevatorButton = new ButtonEventHandler(OnButtonClick);
        Button.ButtonHandler += eElevatorButton;

        this.boundUp = new LevelSolidObject();
        this.boundDown = new LevelSolidObject();
        this.boundLeft = new LevelSolidObject();
        this.boundRight = new LevelSolidObject();

        // Each wall is 16 units thick and built on the outside of the car's rectangle. Left and
        // right then move 8 units inward so they straddle the edge, and the bottom wall rises 6.
        // For x 100 and width 200, the left wall spans 92 to 108 and the right wall spans 292 to
        // 308.
        boundUp.BoundingRect = new Rect(BoundingRect.x, BoundingRect.y - 16, BoundingRect.width, 16);
        boundDown.BoundingRect = new Rect(BoundingRect.x, BoundingRect.yMax, BoundingRect.width, 16);
        boundLeft.BoundingRect = new Rect(BoundingRect.x - 16, BoundingRect.y, 16, BoundingRect.height);
        boundRight.BoundingRect = new Rect(BoundingRect.xMax, BoundingRect.y, 16, BoundingRect.height);
        boundLeft.BoundingRect.x += 8;
        boundRight.BoundingRect.x -= 8;
        boundDown.BoundingRect.y -= 6;

        boundUp.CollisionRules = boundDown.CollisionRules = boundLeft.CollisionRules = boundRight.CollisionRules = CollisionRules.Solid | CollisionRules.SeeThrough | CollisionRules.WaterproofSeal;

        CTIngame.LevelCurrent.ListAllObjects.Add(boundUp);
        CTIngame.LevelCurrent.ListAllObjects.Add(boundDown);
        CTIngame.LevelCurrent.ListAllObjects.Add(boundLeft);
        CTIngame.LevelCurrent.ListAllObjects.Add(boundRight);

        // The car's own rectangle shrinks by 1 on every side only after the walls are built from
        // the full rectangle; a rectangle of 100,50,200,150 becomes 101,51,198,148.
        this.DefaultHeight = Position.y;
        BoundingRect.x++;
        BoundingRect.y++;
        BoundingRect.width -= 2;
        BoundingRect.height -= 2;

        for (int i = 0; i < Rope.Length; i++)
        {
            Rope[i] = new ElevatorRope(this);
            // Rope i hangs at Y minus 126 minus 128 times i; rope 0 is 126 units above the car and
            // rope 5 is 766 units above it.
            Rope[i].Position = new Vector2(this.Position.x, this.Position.y - 126 - (128 * i));
        }
	}

    public override void Update(Level level)
    {
        // Both doors being null means LegacyActivate has not run, so the same setup is done here.
        // It also mirrors the elevator and swaps the door textures when the car is in the left
        // half of SCREENAREA.
        if (DoorL == null && DoorR == null)
        { 
            if (Enabled)
            {
                StartsEnabled = true;
            }

            this.DoorL = new ElevatorDoor(this);
            this.DoorR = new ElevatorDoor(this);

            if (this.Position.x >= CTMain.SCREENAREA.center.x)
            {
                this.DoorL.TextureID = 60;
                this.DoorR.TextureID = 61;

                this.DoorL.Origin = new Vector2(96, 128);
                this.DoorR.Origin = new Vector2(160, 128);
            }
            else
            {
                this.SpriteEffects = SpriteEffects.FlipHorizontally;
                this.DoorL.TextureID = 61;
                this.DoorR.TextureID = 60;
                this.DoorL.SpriteEffects = this.DoorR.SpriteEffects = SpriteEffects.FlipHorizontally;

                this.DoorR.Origin = new Vector2(160, 128);
                this.DoorL.Origin = new Vector2(96, 128);
            }

            this.DoorL.Position -= vec32;
            this.DoorR.Position += vec32;

            eElevatorButton = new ButtonEventHandler(OnButtonClick);
            Button.ButtonHandler += eElevatorButton;

            this.boundUp = new LevelSolidObject();
            this.boundDown = new LevelSolidObject();
            this.boundLeft = new LevelSolidObject();
            this.boundRight = new LevelSolidObject();

            boundUp.BoundingRect = new Rect(BoundingRect.x, BoundingRect.y - 16, BoundingRect.width, 16);
            boundDown.BoundingRect = new Rect(BoundingRect.x, BoundingRect.yMax, BoundingRect.width, 16);
            boundLeft.BoundingRect = new Rect(BoundingRect.x - 16, BoundingRect.y, 16, BoundingRect.height);
            boundRight.BoundingRect = new Rect(BoundingRect.xMax, BoundingRect.y, 16, BoundingRect.height);
            boundLeft.BoundingRect.x += 8;
            boundRight.BoundingRect.x -= 8;
            boundDown.BoundingRect.y -= 6;

            boundUp.CollisionRules = boundDown.CollisionRules = boundLeft.CollisionRules = boundRight.CollisionRules = CollisionRules.Solid | CollisionRules.SeeThrough | CollisionRules.WaterproofSeal;

            CTIngame.LevelCurrent.ListAllObjects.Add(boundUp);
            CTIngame.LevelCurrent.ListAllObjects.Add(boundDown);
            CTIngame.LevelCurrent.ListAllObjects.Add(boundLeft);
            CTIngame.LevelCurrent.ListAllObjects.Add(boundRight);

            this.DefaultHeight = Position.y;
            BoundingRect.x++;
            BoundingRect.y++;
            BoundingRect.width -= 2;
            BoundingRect.height -= 2;
            for (int i = 0; i < Rope.Length; i++)
            {
                Rope[i] = new ElevatorRope(this);
                Rope[i].Position = new Vector2(this.Position.x, this.Position.y - 126 - (128 * i));
            }
        }

        // In multiplayer the method returns before any door motion and before base.Update.
        if (level.RulesetType != RulesetType.Multiplayer)
        {
            if (!LevelEnding)
            {
                // Opens while enabled until the left door is 88 units from the centre, sliding
                // each door 64 units per second; from the closed 32 that takes about 0.9 seconds
                // at GT 1.
                if (Enabled && Vector2.Distance(DoorL.Position, Position) < 88)
                {
                    // A closed door sits at exactly 32, so the open sound fires on the first
                    // opening frame only, because the door is past 32 after that frame's move.
                    if (Vector2.Distance(DoorL.Position, Position) <= 32 && !StartsEnabled)
                    {
                        CTMain.Audio.PlaySound(AudioManager.sndElevatorOpen);
                    }
                    DoorL.Position -= vecMove * 64 * Time.deltaTime * CTMain.GT;
                    DoorR.Position += vecMove * 64 * Time.deltaTime * CTMain.GT;
                }

                // Closes while disabled. The close sound plays only when the doors start from
                // fully open, and the snap below stops an overshoot past the closed spot.
                if (!Enabled && Vector2.Distance(DoorL.Position, Position) > 32)
                {
                    if (Vector2.Distance(DoorL.Position, Position) >= 88)
                    {
                        CTMain.Audio.PlaySound(AudioManager.sndElevatorClose);
                    }
                    
                    DoorL.Position += vecMove * 64 * Time.deltaTime * CTMain.GT;
                    DoorR.Position -= vecMove * 64 * Time.deltaTime * CTMain.GT;
                    if (Vector2.Distance(DoorL.Position, Position) <= 32)
                    {
                        DoorL.Position = Position - vec32;
                        DoorR.Position = Position + vec32;
                    } 
                }
            }//level ending

            // At level end the doors close even though the elevator is still enabled.
            if (LevelEnding)
            {
                if (Enabled && Vector2.Distance(DoorL.Position, Position) > 32)
                {
                    if (Vector2.Distance(DoorL.Position, Position) >= 88)
                    {
                        CTMain.Audio.PlaySound(AudioManager.sndElevatorClose);
                    }

                    DoorL.Position += vecMove * 64 * Time.deltaTime * CTMain.GT;
                    DoorR.Position -= vecMove * 64 * Time.deltaTime * CTMain.GT;
                    if (Vector2.Distance(DoorL.Position, Position) <= 32)
                    {
                        DoorL.Position = Position - vec32;
                        DoorR.Position = Position + vec32;
                    }
                }

                // Departure starts once the doors are shut or the ruleset reports the elevator
                // departed. In single player every Captured object is scheduled for removal, and
                // disabling the elevator moves it to the lift branch below.
                if ((Enabled && Vector2.Distance(DoorL.Position, Position) <= 32) || CTIngame.LevelCurrent.Ruleset.Tracker_ElevatorDeparted)
                {
                    foreach (LevelObject lv in level.ListAllObjects)
                    {
                        if (lv.Captured && level.RulesetType == RulesetType.Singleplayer)
                        {
                            lv.ScheduleRemoval = true;
                        }
                    }

                    Enabled = false;
                }

                // Lifts the car, doors and ropes together while Y is at least -Origin.y, which is
                // -128 for the origin set in the constructors.
                if (!Enabled && Vector2.Distance(DoorL.Position, Position) <= 32)
                {
                    if (Position.y >= -Origin.y)
                    {
                        Position += vecLiftoff * -256 * Time.deltaTime * CTMain.GT;
                        DoorL.Position += vecLiftoff * -256 * Time.deltaTime * CTMain.GT;
                        DoorR.Position += vecLiftoff * -256 * Time.deltaTime * CTMain.GT;
                        for (int i = 0; i < Rope.Length; i++)
                        {
                            Rope[i].Position += vecLiftoff * -256 * Time.deltaTime * CTMain.GT;
                        }
                        // The event fires, and LevelEnding clears, only if a handler is
                        // subscribed; either way the lift stops once Y falls below -Origin.y.
                        if (Position.y < -Origin.y && ElevatorHandler != null)
                        {
                            ElevatorHandler(this);
                            LevelEnding = false;
                        }
                    }
                }
            }//level ending
        }
        else
        {
            return;
        }

        base.Update(level);
    }

    /// <summary>
    /// Acts only on the button named by Activator; Down opens the doors and Up closes them, so the
    /// button must be held to keep the elevator open.
    /// </summary>
    private void OnButtonClick(Button button, ButtonAlert alert)
    {
        if (button.UniqueID == this.Activator)
        {
            if (alert == ButtonAlert.Down)
            {
                Enabled = true;
            }
            if (alert == ButtonAlert.Up)
            {
                Enabled = false;
            }
        }
    }
}


/// <summary>
/// Door sprite for an elevator. The Elevator constructor overload copies the car's position and
/// adds the door to the current level list; the parameterless one sets nothing.
/// </summary>
[System.Serializable]
public class ElevatorDoor : LevelObject
{
    public ElevatorDoor() { }
    public ElevatorDoor(Elevator elevator)
    {
        this.DrawOrder = CTIngame.sortElevatorDoors;
        // Draw order is set relative to the owning car, 0.002 below its modifier.
        this.DrawOrderModifier = elevator.DrawOrderModifier - 0.002f;
        this.Origin = new Vector2(32, 80);
        this.Position = elevator.Position;
        this.TextureID = 20;
        this.CollisionRules = CollisionRules.Intangible;
        this.Type = this.GetType();
        CTIngame.LevelCurrent.ListAllObjects.Add(this);
    }
}

/// <summary>
/// Rope sprite for an elevator, set up and registered like ElevatorDoor.
/// </summary>
[System.Serializable]
public class ElevatorRope : LevelObject
{
    public ElevatorRope() { }
    public ElevatorRope(Elevator elevator)
    {
        this.DrawOrder = CTIngame.sortElevators;
        this.DrawOrderModifier = elevator.DrawOrderModifier - 0.002f;
        this.Origin = new Vector2(4, 128);
        this.Position = elevator.Position;
        this.TextureID = 24;
        this.CollisionRules = CollisionRules.Intangible;
        this.Type = this.GetType();
        CTIngame.LevelCurrent.ListAllObjects.Add(this);
    }
}

/// <summary>
/// A sprite placed at a given position that adds itself to the current level list when constructed.
/// </summary>
public class LevelEndButton : LevelObject
{
    public LevelEndButton(Vector2 position)
    {
        this.DrawOrder = CTIngame.sortSolidItems;
        this.DrawOrderModifier = 0;
        this.Origin = new Vector2(32, 32);
        this.Position = position;
        this.TextureID = 21;
        this.CollisionRules = CollisionRules.Intangible;
        this.Type = this.GetType();
        CTIngame.LevelCurrent.ListAllObjects.Add(this);
    }
}

/// <summary>
/// A block that switches between solid, with texture 23, and intangible, with texture 55. It
/// switches when a button of the same ColorIndex or its explicit Activator button sends an alert.
/// </summary>
public class LevelColoredObject : LevelSolidObject
{
    [System.Xml.Serialization.XmlIgnore]
    public Color OriginalColor;

    [System.Xml.Serialization.XmlIgnore]
    ButtonEventHandler eObjButton;

    public LevelColoredObject()
    {
        BoundingRect = new Rect();
        Type = this.GetType();
        CollisionRules = CollisionRules.Solid;
        DrawOrder = CTIngame.sortSolidObjects;
        IsSolidObject = true;
        Rotatable = true;
        Toggleable = true;
        Enabled = true;
        Colorable = true;
        // The tint is taken from CTIngame.ColorList by the block's ColorIndex.
        Color = CTIngame.ColorList[this.ColorIndex];
        IgnoreTinting = true;
    }
    public LevelColoredObject(Rect boundingRect, int texID)
    {
        this.BoundingRect = boundingRect;
        this.TextureID = texID;
        Type = this.GetType();
        CollisionRules = CollisionRules.Solid;
        DrawOrder = CTIngame.sortSolidObjects;
        // The origin is the centre of the rectangle; a 64 by 32 block gets (32, 16).
        Origin = new Vector2(BoundingRect.width / 2, BoundingRect.height / 2);
        IsSolidObject = true;
        Rotatable = true;
        Toggleable = true;
        Enabled = true;
        Colorable = true;
        Color = CTIngame.ColorList[this.ColorIndex];
        IgnoreTinting = true;
    }

    public override LevelObject Clone()
    {
        return new LevelColoredObject(BoundingRect, TextureID);
    }
    public override void Clone(Level level)
    {
        this.CloneType(new LevelColoredObject(), level);
    }

    public override void Unsubcribe()
    {
        Button.ButtonHandler -= eObjButton;
    }

    public override void LegacyActivate(Level level)
    {
        eObjButton = new ButtonEventHandler(OnButtonClick);
        Button.ButtonHandler += eObjButton;
        base.LegacyActivate(level);
    }

    public override void Update(Level level)
    {
        // First update only: makes the collision rules and texture match the loaded Enabled flag.
        if (OriginalColor.a == 0)
        {
            OriginalColor = Color;

            if (!Enabled)
            {
                CollisionRules = CollisionRules.Intangible;
                IsSolidObject = false;
                TextureID = 55;
            }
            else
            {
                CollisionRules = CollisionRules.Solid;
                IsSolidObject = true;
                TextureID = 23;
            }
        }

        base.Update(level);
    }

    public void OnButtonClick(Button button, ButtonAlert alert)
    {
        // Activator 0 means no explicit link, so only the colour match applies. Every alert
        // toggles the block, Down and Up alike.
        if (button.ColorIndex == this.ColorIndex || (Activator != 0 && Activator == button.UniqueID))
        {
            // The state is read from CollisionRules by exact equality, and Enabled flips with it;
            // any other CollisionRules value leaves the block unchanged.
            if (CollisionRules == CollisionRules.Intangible)
            {
                CollisionRules = CollisionRules.Solid;
                IsSolidObject = true;
                TextureID = 23;
                Enabled = !Enabled;
            }
            else if (CollisionRules == CollisionRules.Solid)
            {
                CollisionRules = CollisionRules.Intangible;
                IsSolidObject = false;
                TextureID = 55;
                Enabled = !Enabled;
            }
            // When the level has fluids, the fluid manager recomputes its permissible cells after
            // the block changes state.
            if (CTIngame.HasFluids)
            {
                FluidManager.UpdatePermissibleFluidCells();
            }
        }
    }
}

/// <summary>
/// A bomb that removes itself with an explosion effect when its Activator button is pressed down.
/// </summary>
public class Bomb : LevelObject
{
    [System.Xml.Serialization.XmlIgnore]
    ButtonEventHandler eBombButton;

    public Bomb()
    {
        BoundingRect = new Rect();
        Type = this.GetType();
        CollisionRules = CollisionRules.Solid;
        DrawOrder = CTIngame.sortDecalsFront;
        IsSolidObject = true;
        Toggleable = true;
        HP = 255;
        IsExplosive = true;
    }
    public Bomb(Rect boundingRect, int texID)
    {
        this.BoundingRect = boundingRect;
        this.TextureID = texID;
        Type = this.GetType();
        CollisionRules = CollisionRules.Solid;
        DrawOrder = CTIngame.sortDecalsFront;
        Origin = new Vector2(BoundingRect.width / 2, BoundingRect.height / 2);
        IsSolidObject = true;
        Toggleable = true;
        HP = 255;
        IsExplosive = true;
    }

    public override LevelObject Clone()
    {
        return new Bomb(BoundingRect, TextureID);
    }
    public override void Clone(Level level)
    {
        this.CloneType(new Bomb(), level);
    }

    public override void Unsubcribe()
    {
        Button.ButtonHandler -= eBombButton;
    }

   public override void LegacyActivate(Level level)
    {
        eBombButton = new ButtonEventHandler(OnButtonClick);
        Button.ButtonHandler += eBombButton;
        base.LegacyActivate(level);
    }

    /// <summary>
    /// EventSubscribed only marks the first update here: the bomb is resized to 48 by 48 and made
    /// intangible, overriding the Solid set in the constructor. base.Update is not called.
    /// </summary>
    public override void Update(Level level)
    {
        if (!EventSubscribed)
        {
            BoundingRect.width = 48;
            BoundingRect.height = 48;
            EventSubscribed = true;
            CollisionRules = CollisionRules.Intangible;
        }
    }

    public void OnButtonClick(Button button, ButtonAlert alert)
    {
        // The ScheduleRemoval check makes repeated presses explode only once.
        if (button.UniqueID == Activator && alert == ButtonAlert.Down && !ScheduleRemoval)
        {
            ScheduleRemoval = true;
            CTMain.ParticleManager.CreateFX_Explosion(this.Position);
        }
    }

    /// <summary>
    /// When ScheduleRemoval is already set, no explosion is made here; otherwise one is created at
    /// ScreenPosition, while the button path uses Position.
    /// </summary>
    public override void Destroy()
    {
        if (!ScheduleRemoval)
        {
            CTMain.ParticleManager.CreateFX_Explosion(ScreenPosition);
        }
    }
}

/// <summary>
/// Spawns fluid metaball prefabs in bursts while enabled; its Activator button toggles it on and
/// off.
/// </summary>
public class WaterPipe : LevelObject
{
    [System.Xml.Serialization.XmlIgnore]
    ButtonEventHandler ePipeButton;

    int[] FluidCellsX;
    int FluidCellsY;
    /// <summary>
    /// Each burst spawns Amount + 1 metaballs.
    /// </summary>
    public int Amount = 0;
    public static int MaxAmount = 2;

    float timer = 0;
    /// <summary>
    /// Seconds between bursts; the timer uses raw deltaTime, so unlike the other objects it ignores
    /// CTMain.GT.
    /// </summary>
    float threshold = 0.1f;

    public WaterPipe()
    {
        BoundingRect = new Rect();
        Type = this.GetType();
        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortPhysItems;
        IsSolidObject = false;
        Toggleable = true;
    }
    public WaterPipe(Rect boundingRect, int texID)
    {
        this.TextureID = texID;
        BoundingRect = boundingRect;
        Type = this.GetType();
        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortPhysItems;
        Origin = new Vector2(BoundingRect.width / 2, BoundingRect.height / 2);
        IsSolidObject = false;
        Toggleable = true;
    }

    public override LevelObject Clone()
    {
        return new WaterPipe(BoundingRect, TextureID);
    }
    public override void Clone(Level level)
    {
        this.CloneType(new WaterPipe(), level);
    }

    public override void Unsubcribe()
    {
        Button.ButtonHandler -= ePipeButton;
    }

    /// <summary>
    /// Any value other than 0 or 1, negative ones included, is labelled "High".
    /// </summary>
    public string GetAmount()
    {
        switch (Amount)
        {
            case 0:
                return "Low";
            case 1:
                return "Medium";
            default:
                return "High";
        }
    }

    public override void LegacyActivate(Level level)
    {
        ePipeButton = new ButtonEventHandler(OnButtonClick);
        Button.ButtonHandler += ePipeButton;
        base.LegacyActivate(level);
    }

    public override void Update(Level level)
    {
        //Init stuff
        if (!EventSubscribed)
        {
            EventSubscribed = true;
            CollisionRules = CollisionRules.Intangible;
        }

        if (Enabled)
        {
            // With Amount 2 and threshold 0.1, three metaballs spawn every 0.1 seconds, about 30
            // per second. Position is scaled by CTMain.ScreenFraction and Z is fixed at 32.
            if (timer <= 0)
            {
                for (int i = 0; i <= Amount; i++)
                {
                    UnityEngine.Object.Instantiate(Fluids.Instance.MetaballPrefab, new Vector3(this.Position.x * CTMain.ScreenFraction, this.Position.y * CTMain.ScreenFraction, 32), Quaternion.identity);
                }

                timer = threshold;
            }

            timer -= Time.deltaTime;
        }
        else
        {
            // Resetting to 0 while disabled makes the pipe emit at once when re-enabled.
            timer = 0;
        }
    }

    public void OnButtonClick(Button button, ButtonAlert alert)
    {
        if (button.UniqueID == Activator)
        {
            // Any alert from the matching button toggles the pipe, so Down and Up each flip it.
            Enabled = !Enabled;
        }
    }

    public override void Destroy()
    {
    }
}

/// <summary>
/// A target that Ammo detects by type and distance; it is intangible even though IsSolidObject is
/// true.
/// </summary>
public class Bullseye : LevelObject
{
    public Bullseye()
    {
        BoundingRect = new Rect();
        Type = this.GetType();
        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortSolidObjects;
        IsSolidObject = true;
        Toggleable = true;
    }
    public Bullseye(Rect boundingRect, int texID)
    {
        this.BoundingRect = boundingRect;
        this.TextureID = texID;
        Type = this.GetType();
        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortSolidObjects;
        Origin = new Vector2(BoundingRect.width / 2, BoundingRect.height / 2);
        IsSolidObject = true;
        Toggleable = true;
    }

    public override LevelObject Clone()
    {
        return new Bullseye(BoundingRect, TextureID);
    }
    public override void Clone(Level level)
    {
        this.CloneType(new Bullseye(), level);
    }
}

public class Ammo : PhysObject
{
    /// <summary>
    /// Its Enabled flag picks the side a hit counts for: disabled means player 1 and the Elevator2
    /// target, enabled means player 2 and Elevator1.
    /// </summary>
    public AmmoCreator Parent;
    float Timer = 0;
    /// <summary>
    /// Seconds of GT-scaled time before removal, counted only after a flick raises Bounce above
    /// 0.1.
    /// </summary>
    float Lifespan = 3;
    [System.Xml.Serialization.XmlIgnore]
    bool hasSubscribed = false;

    [System.Xml.Serialization.XmlIgnore]
    CTIngame.FlickEventHandler eAmmoFlick;

    public Ammo()
    {
        BoundingRect = new Rect();
        Type = this.GetType();
        CollisionRules = CollisionRules.Solid;
        DrawOrder = CTIngame.sortSprings;
        Bounce = 0.1f;
    }
    public Ammo(Rect boundingRect, int texID)
    {
        this.BoundingRect = boundingRect;
        this.TextureID = texID;
        Type = this.GetType();
        CollisionRules = CollisionRules.Solid;
        DrawOrder = CTIngame.sortSprings;
        Bounce = 0.1f;
    }

    public override LevelObject Clone()
    {
        return new Ammo(BoundingRect, TextureID);
    }
    public override void Clone(Level level)
    {
        this.CloneType(new Ammo(), level);
    }

    /// <summary>
    /// Receives every flick event; only the flick whose object carries this UniqueID raises Bounce
    /// to 0.5 and records the flicking player.
    /// </summary>
    public void WasFlicked(PhysObject p, int i)
    {
        if (p.UniqueID == UniqueID)
        {
            Bounce = 0.5f;
            PlayerLastFlicked = i;
        }
    }

    public override void Unsubcribe()
    {
        CTIngame.FlickHandler -= eAmmoFlick;
    }

    public override void Update(Level curLevel)
    {
        // The first update subscribes to flicks and picks a random UniqueID from 1 to 8095 that no
        // other listed object uses, retrying until it is unique; flick matching depends on this
        // ID.
        if (!hasSubscribed)
        {
            eAmmoFlick = new CTIngame.FlickEventHandler(WasFlicked);
            CTIngame.FlickHandler += eAmmoFlick;
            hasSubscribed = true;

            bool UIDunique = true;
            do
            {
                UIDunique = true;
                UniqueID = UnityEngine.Random.Range(1, 8096);
                foreach (LevelObject obj in curLevel.ListAllObjects)
                {
                    if (obj.UniqueID == this.UniqueID && obj != this)
                    {
                        UIDunique = false;
                    }
                }
            } while (!UIDunique);
        }

        base.Update(curLevel);
        // Spin is proportional to horizontal speed; with Velocity.x 300, deltaTime 0.016 and GT 1
        // that is about 7 degrees this frame.
        Rotation += MathHelper.ToRadians(1.4666667f * Velocity.x * Time.deltaTime * CTMain.GT);

        // On the first Bullseye within 56 units, spawns a critter, replaces the target, plays the
        // break effects and removes the ammo.
        for (int i = 0; i < curLevel.ListAllObjects.Count; i++)
        {
            if (curLevel.ListAllObjects[i].Type == typeof(Bullseye) &&
                Vector2.Distance(this.Position, curLevel.ListAllObjects[i].Position) <= 56)
            {
                Critter critter = new Critter(new Rect(0, 0, 50, 60), 30);
                critter.Position = curLevel.ListAllObjects[i].Position;
                critter.Player_MP = !Parent.Enabled ? 1 : 2;

                // The critter walks at 8 units toward the chosen elevator's X, is flipped when it
                // walks left, and stands still when already level with it.
                LevelObject targetElevator = Parent.Enabled ? CTIngame.LevelCurrent.Elevator2 : CTIngame.LevelCurrent.Elevator1;
                if (targetElevator != null)
                {
                    if (critter.Position.x == targetElevator.Position.x)
                    {
                        critter.Velocity.x = 0;
                    }
                    else if (critter.Position.x < targetElevator.Position.x)
                    {
                        critter.Velocity.x = 8;
                    }
                    else if (critter.Position.x > targetElevator.Position.x)
                    {
                        critter.Velocity.x = -8;
                        critter.SpriteEffects = SpriteEffects.FlipHorizontally;
                    }
                }
                curLevel.ListAllObjects.Add(critter);

                // A disabled bullseye counts for player 1 and an enabled one for player 2. The hit
                // target moves into that player's container and leaves the level list, then the
                // containers refill and the first active target, if any, is added to the level.
                if (!curLevel.ListAllObjects[i].Enabled)
                {
                    curLevel.Ruleset.P1TargetsContainer.Add((Bullseye)curLevel.ListAllObjects[i]);
                    curLevel.ListAllObjects.RemoveAt(i);
                    curLevel.TotalObjects--;

                    curLevel.Ruleset.mp_FillContainers(curLevel);
                    if (curLevel.Ruleset.P1TargetsActive.Count > 0)
                    {
                        curLevel.ListAllObjects.Add(curLevel.Ruleset.P1TargetsActive[0]);
                        curLevel.TotalObjects++;
                        curLevel.Ruleset.P1TargetsActive.RemoveAt(0);
                    }
                }
                else
                {
                    curLevel.Ruleset.P2TargetsContainer.Add((Bullseye)curLevel.ListAllObjects[i]);
                    curLevel.ListAllObjects.RemoveAt(i);
                    curLevel.TotalObjects--;

                    curLevel.Ruleset.mp_FillContainers(curLevel);
                    if (curLevel.Ruleset.P2TargetsActive.Count > 0)
                    {
                        curLevel.ListAllObjects.Add(curLevel.Ruleset.P2TargetsActive[0]);
                        curLevel.TotalObjects++;
                        curLevel.Ruleset.P2TargetsActive.RemoveAt(0);
                    }
                }

                CTMain.ParticleManager.CreateFX_BrokenBullseye(this.Position);
                CTMain.Audio.PlaySound(SoundType.BullseyeBreak);

                this.ScheduleRemoval = true;
                // Leaving the loop right away makes the RemoveAt(i) above harmless for the
                // iteration.
                break;
            }
        }

        // The lifespan only counts once a flick has raised Bounce above its starting 0.1.
        if (Bounce > 0.1f)
        {
            Timer += Time.deltaTime * CTMain.GT;
        }
        if (Timer > Lifespan)
        {
            ScheduleRemoval = true;
        }
    }
}

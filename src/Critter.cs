using System;
using System.Collections.Generic;
using UnityEngine;
using Extensions;
using System.Xml.Serialization;

/// <summary>
/// Base critter for the level. Every constructor subscribes to the static CTIngame.FlickHandler, so
/// each instance must be released through Unsubcribe. Otherwise the static event keeps it reachable
/// and it keeps receiving flick callbacks.
/// </summary>
public class Critter : PhysObject
{
    #region Character Textures

    [XmlIgnore]
    public static UnityEngine.Texture2D[] texCritterHalfL = new UnityEngine.Texture2D[3];

    [XmlIgnore]
    public static UnityEngine.Texture2D[] texCritterHalfR = new UnityEngine.Texture2D[3];

    [XmlIgnore]
    public static UnityEngine.Texture2D[] texCritterGib = new UnityEngine.Texture2D[3];

    #endregion
    #region Properties

    /// <summary>
    /// Set by WasFlicked. The decoy prediction in Update runs only for the critter whose instance
    /// matches this.
    /// </summary>
    [XmlIgnore]
    public static Critter CritterLastFlicked;

    #endregion
    #region Variables

    
    // The Critter is dead and no longer operates within the usual constraints
    public bool Dead;

    // Cached varaible to see if we should revert back to blinking
    [XmlIgnore]
    private bool wasBeingDragged;

    // The timer for blinking
    [XmlIgnore]
    private float blinkTimer;

    // Determines whether or not oil is streaming on the critter
    [XmlIgnore]
    public bool IsOiled;

    // Reference to the oil emitter
    [XmlIgnore]
    public ParticleEmitter OilEmitter;

    // Determines whether or not fire is on the critter
    [XmlIgnore]
    public bool IsOnFire;

    // The fire the critter is spawning
    [XmlIgnore]
    public Fire Fire;

    // How long the fire has been going
    [XmlIgnore]
    private float OnFireTimer = 0.0f;

    // Determines whether or not the critter is fading out / waiting to fade
    public float TimeFaded = -1.0f;

    /// <summary>
    /// Seconds of TimeFaded before Alpha starts dropping. Removal happens at TimeBeginFading +
    /// CTIngame.CritterFadeTime.
    /// </summary>
    public float TimeBeginFading = 4.0f;

  
    // Used to execute stop spin caused by collision
    [XmlIgnore]
    public bool NavigatingSpikes;

    [XmlIgnore]
    public int Player_MP;

    private System.Collections.Generic.List<int> yCoordList = new System.Collections.Generic.List<int>();

    // True if the critter is standing on ground
    [XmlIgnore]
    public bool isGrounded = true;


    // used to store the critter that will be simulating its death if flicked when in a spike area
    [XmlIgnore]
    private Critter DecoyCritter;

    [XmlIgnore]
    private Critter DecoyParent;

    // increments to determine if a decoy critter should be spun up
    [XmlIgnore]
    public float DecoyCheckTimer;

    // used to breakout of the decoy check loop if necessary
    [XmlIgnore]
    private bool BreakDecoyChecks;

    /// <summary>
    /// -5 is the "no predicted death" sentinel. A value above -5 is the seconds left until the
    /// decoy simulation expects this critter to die.
    /// </summary>
    [XmlIgnore]
    public float CountdownToDeath = -5.0f;

    [XmlIgnore]
    public AudioSource Vocalization;

    [XmlIgnore]
    public VocalsType VocalizationType;

    [XmlIgnore]
    public bool IsSkidding;

    #endregion

    #region Events

    [XmlIgnore]
    public PhysObject.CollisionEventHandler eCritterCollision;

    [XmlIgnore]
    public CTIngame.FlickEventHandler eCritterFlick;

    #endregion

    #region Constructors
    /// <summary>
    /// Creates a new Critter
    /// </summary>
    public Critter() 
    {
        this.BoundingRect = new Rect();
        this.Type = this.GetType();

        Gravity = 900;

        IsPhysical = true;

        this.CollisionRules = global::CollisionRules.Critter;

        this.DrawOrder = CTIngame.sortCritters;
        this.Toggleable = true;

        HP = 255;

        // Setup the animation framerate
        // This can be common
        // We start the animation on the page and substract one frame with + ( page # * frame pixels )
        LoadAnimations();

        // Initialize the collision event
        eCritterCollision = new CollisionEventHandler(EvaluateCollision);
        base.CollisionHandler += eCritterCollision;
 
        eCritterFlick = new CTIngame.FlickEventHandler(WasFlicked);
        CTIngame.FlickHandler += eCritterFlick;
    }
    
    /// <summary>
    /// Same setup as the parameterless constructor, but keeps the given rectangle and texture.
    /// Clone uses it.
    /// </summary>
    public Critter(Rect boundingRect, int texID)
    {
        this.BoundingRect = boundingRect;
        this.TextureID = texID;

        this.Type = this.GetType();

        Gravity = 900;

        IsPhysical = true;

        this.CollisionRules = global::CollisionRules.Critter;
        
        this.DrawOrder = CTIngame.sortCritters;
        this.Toggleable = true;

        HP = 255;

        // Setup the animation framerate
        // This can be common
        // We start the animation on the page and substract one frame with + ( page # * frame pixels )
        LoadAnimations();

        // Initialize the collision event
        eCritterCollision = new CollisionEventHandler(EvaluateCollision);
        base.CollisionHandler += eCritterCollision;

        eCritterFlick = new CTIngame.FlickEventHandler(WasFlicked);
        CTIngame.FlickHandler += eCritterFlick;
    }
	
	/// <summary>
	/// internal use only, used to determine if the new critter is a "decoy" critter
	/// </summary>
	public Critter(Rect boundingRect, int texID, bool isDecoy)
	{
		this.BoundingRect = boundingRect;
		this.TextureID = texID;
		
		this.Type = this.GetType();
		
		Gravity = 900;
		
		IsPhysical = true;
		
		this.CollisionRules = global::CollisionRules.Critter;
		
		this.DrawOrder = CTIngame.sortCritters;
		this.Toggleable = true;
		
		HP = 255;
		
		// Setup the animation framerate
		// This can be common
		// We start the animation on the page and substract one frame with + ( page # * frame pixels )
		LoadAnimations();
		
		// Initialize the collision event
		eCritterCollision = new CollisionEventHandler(EvaluateCollision);
		base.CollisionHandler += eCritterCollision;
		
		eCritterFlick = new CTIngame.FlickEventHandler(WasFlicked);
		CTIngame.FlickHandler += eCritterFlick;
		
		IsDecoyCritter = isDecoy;
	}
    #endregion

    #region Methods

    /// <summary>
    /// static event to allow for anyone to reference the critter death
    /// </summary>
    public static event DeathEventHandler DeathHandler;

    /// <summary>
    /// Must mirror the two subscriptions made in the constructors. The decoy path calls this on
    /// every throwaway copy.
    /// </summary>
    public override void Unsubcribe()
    {
        CollisionHandler -= eCritterCollision;
        CTIngame.FlickHandler -= eCritterFlick;

        UnityEngine.Object.Destroy(Vocalization);

    }

    /// <summary>
    /// Loads the multiple animation states of the Critter
    /// </summary>
    public void LoadAnimations()
    {
        // Frames are 64 wide and 63 high. Each row's Y offset below adds Clip (1), so row N is
        // sampled from N + 1.
        AnimationFrame.width = 64; // Width of sheet edge / 8 frames
        AnimationFrame.height = 63; // Width of sheet edge / 8 frames
        int Clip = 1;
        
        // 0 192
        AnimationList.Add("Idle",
            new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 30), 8, 8, (0 + Clip)));

        AnimationList.Add("Idle01",
            new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 30), 8, 8, (0 + Clip)));

        AnimationList.Add("Idle02",
            new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 30), 8, 8, (576 + Clip)));
        AnimationList.Add("Idle03",
            new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 30), 8, 8, (640 + Clip)));

        AnimationList.Add("Dead",
            new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 30), 1, 1, (64 + Clip)));
        AnimationList.Add("Flailing",
            new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 30), 36, 4, (128 + Clip)));
        AnimationList.Add("Annoyed",
            new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 30), 1, 1, (192 + Clip)));
        AnimationList.Add("Blinking",
            new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 30), 8, 8, (256 + Clip)));
        AnimationList.Add("Smug",
            new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 30), 1, 1, (320 + Clip)));
        AnimationList.Add("Eyebrows",
            new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 30), 12, 4, (384 + Clip)));
        AnimationList.Add("Exploded",
            new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 30), 1, 1, (448 + Clip)));


        // This sprite page is unrelated
        AnimationList.Add("Inflamed", new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 35), 12, 8, (0 + Clip)));


        AnimationList.Add("Zapped", new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 37), 12, 8, (0 + Clip)));

        // 512
        AnimationList.Add("Skull", new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 30), 1, 1, (512 + Clip)));
        AnimationList.Add("ImpaledEye", new Animation(AnimationFrame, CTMain.GetTexture(LevelStyle.Debug, 30), 1, 1, (704 + Clip)));
        
        

        // LoadAnimations uses Add. Calling it twice on one instance would hit duplicate keys.
        AnimationCurrent = (Animation)AnimationList["Idle"];
        AnimationCurrent.Play(true);
    }

    public override LevelObject Clone()
    {
        return new Critter(this.BoundingRect, TextureID);
    }

    public override void Clone(Level level)
    { 
       CloneType(new Critter(), level);
    }


    public override void Update(Level curLevel)
    {
        // This is used to initalize critter from level editor
        if (TextureID == 5)
        {
            int pick = UnityEngine.Random.Range(0, 3);
            TextureID = 30 + pick;
        }

        // Frames longer than a quarter second are skipped entirely, so a stall never turns into
        // one huge physics step.
        if (!CTMain.IsFocused || Time.deltaTime > 0.25f)
        {
            return;
        }
        TimeLapsed = Time.deltaTime;
        base.Update(CTIngame.LevelCurrent);
        // Reset every frame and recomputed from scratch. Prison platforms count as ground only
        // while this critter is Captured.
        this.isGrounded = false;

        // foeach rulset the critter has different ground check rules
        foreach (LevelObject platform in curLevel.ListAllObjects)
        {
            if (platform.IsSolidObject)
			{
				if (platform.CollisionRules == global::CollisionRules.Critter || 
					(platform.CollisionRules == global::CollisionRules.Prison && this.Captured))
				{
					if (GroundBoundingRect.Intersects(platform.BoundingRect))
					{
						this.isGrounded = true;
					}
				}
			}
        }

        // if the Critter has changed its position (because of velocity)
        if (this.ScreenPosition.y != this.fYPos)
        {
            this.fYPos = this.ScreenPosition.y;
        }

        // The Fire object is created lazily on the first Update after IsOnFire turns on. Its
        // position then follows the critter every frame.
        if (this.IsOnFire && this.Fire == null)
        {
			this.Fire = new Fire(curLevel, this.Position);
			
			this.Fire.Drawable = false;
			this.Fire.Scale = 1.0f;
			this.Fire.Permanent = true;
			
		    CTMain.ParticleManager.CreateFX_FireRadial(this);

        }
        if (IsOnFire == true && this.Fire != null)
        {
            this.Fire.Position = this.Position;

            OnFireTimer += Time.deltaTime * CTMain.GT;

            // After 4 seconds of game time burning, the critter switches to texture 36 and starts
            // the fade timer. The TimeFaded == -1 check makes this fire only once.
            if (OnFireTimer >= 4.0f && TimeFaded == -1)
            {
                TextureID = 36;
                Bounce = 0.25f;
                IsOnFire = false;
                TimeFaded = 0;
            }

        }

        if (this.Fire != null)
        {
            // Fire size follows the critter's fade. Once Alpha reaches 0 the fire is scheduled for
            // removal with it.
            this.Fire.Scale = (this.Alpha);

            this.Fire.Drawable = this.Visible;

            if (this.Fire.Scale <= 0.0f)
            {
                this.Fire.ScheduleRemoval = true;
            }
        }

        // Texture 37 is set by the Zapped death. After 2.4 seconds of game time the shock ends in
        // a skull, with frame size and origin put back to the 64x64 layout.
        if (this.TextureID == 37 && TimeFaded == -1)
        {
            OnFireTimer += Time.deltaTime * CTMain.GT;

            if (OnFireTimer >= 2.4f)
            {
                Gravity = 900;
                TimeFaded = 0;

				CTMain.ParticleManager.CreateFX_DeathExploded(this);

                TextureID = 30;

                AnimationCurrent = (Animation)AnimationList["Skull"];
                AnimationCurrent.Play();

                // Restore the original values
                AnimationCurrent.animationFrame.width = 64; // Width of sheet edge / 8 frames
                AnimationCurrent.animationFrame.height = 64; // Width of sheet edge / 8 frames

                Origin = new Vector2(32, 32);
            }
        }

        // If less then 8 blinks are still happening yet moving, disengage spaz
        if (Velocity.magnitude > 96.0f)
        {
            blinkTimer = 0.0f;
        }


        // Check for Emitters and set their position to ours
        for (int e = CTMain.ParticleManager.ActiveEmitters-1; e >= 0; e--)
        {
            // Deactivate Unlimited emitters
            if (e < CTMain.ParticleManager.ActiveEmitters)
            {
                if (CTMain.ParticleManager.ParticleEmitterList[e].Parent == this)
                {
                    if (CTMain.ParticleManager.ParticleEmitterList[e].eNoLimit == true)
                    {
                        if (ScheduleRemoval == true || this.Captured == true)
                        {
                            CTMain.ParticleManager.ParticleEmitterList[e].ScheduleRemoval = true;
                        }
                    }
                }
            }
        }
        
        
        
		// Critters almost never stand perfectly still after spawning. This fixes that.
		yCoordList.Add((int)BoundingRect.y);
		if (yCoordList.Count > 4) 
		{
			yCoordList.RemoveAt(0);
            
            if (yCoordList[0] == yCoordList[1] && yCoordList[2] == yCoordList[3] && yCoordList[1] == yCoordList[2] && 
                (this.isGrounded || this.LastBounceNormal.y == 1.0f))
            {
                if (!Dead && CTIngame.lvlDragObject[0] != this && CTIngame.lvlDragObject[1] != this)
                {
                    // Below 512 speed, a settled critter is given a 64 sideways walk, in its
                    // facing direction if it had no X speed. Faster, it skids, losing 1600 units
                    // per second of game time.
                    if (Velocity.magnitude < 512.0f)
                    {
                        if (Velocity.x != 0) Velocity.x = (64.0f * Math.Sign (Velocity.x));
                        else Velocity.x = 64.0f * ((this.SpriteEffects == SpriteEffects.None) ? 1 : -1);
                        IsSkidding = false;
                    }
                    else
                    {
                        Velocity.x -= (1600.0f * Math.Sign (Velocity.x) * Time.deltaTime * CTMain.GT);
                        IsSkidding = true;
                    }
                }
            }
		}

        // While the blink/eyebrow reaction plays, horizontal motion is held at zero.
        if (blinkTimer > 0.0f) Velocity.x = 0.0f;
		
        // Dragging is cleared here whenever neither drag slot holds this critter. Release is then
        // detected through wasBeingDragged below.
        if (CTIngame.lvlDragObject[0] != this && CTIngame.lvlDragObject[1] != this)
        {
            this.IsBeingDragged = false;
        }
			 
        if (this.IsBeingDragged == false && wasBeingDragged)
        {
            // Being let go starts a 4 second reaction, during which Eyebrows or Blinking is chosen
            // at random.
            blinkTimer = 4.0f;
        }

        // Drag response
        if (Dead == false && this.IsBeingDragged == true &&
            AnimationCurrent != (Animation)AnimationList["Annoyed"])
        {
            AnimationCurrent = (Animation)AnimationList["Annoyed"];
            AnimationCurrent.Play();
            CTMain.Audio.PlayVocals(this, VocalsType.Grabbed);
        }



        if (Dead == false && this.IsBeingDragged == false && blinkTimer > 0.0f )
        {
            if (AnimationCurrent != (Animation)AnimationList["Eyebrows"] &&
                AnimationCurrent != (Animation)AnimationList["Blinking"] )
            {
                int pick = UnityEngine.Random.Range(0, 2);
                if (pick == 0)
                {
                    AnimationCurrent = (Animation)AnimationList["Eyebrows"];
                }
                else
                {
                    AnimationCurrent = (Animation)AnimationList["Blinking"];
                }
                
                AnimationCurrent.Play();
            }

            blinkTimer -= Time.deltaTime * CTMain.GT;
        }


        if (Dead == false && this.IsBeingDragged == false && blinkTimer <= 0.0f)
        {
            if (this.Velocity.magnitude < 256.0f && isGrounded)
            {
                if (AnimationCurrent != (Animation)AnimationList["Idle01"] &&
                    AnimationCurrent != (Animation)AnimationList["Idle02"] &&
                    AnimationCurrent != (Animation)AnimationList["Idle03"])
                {
                    AnimationCurrent = (Animation)AnimationList["Idle"];
                    AnimationCurrent.Play(true);
                }
            }
            else if (AnimationCurrent != (Animation)AnimationList["Flailing"])
            {
                AnimationCurrent = (Animation)AnimationList["Flailing"];
                AnimationCurrent.Play();
            }
        }

        
        // "Idle" is only a dispatch state. On the same frame it is swapped for one of the three
        // real idle variants, each starting on a random frame.
        if (AnimationCurrent == (Animation)AnimationList["Idle"])
        {
            int pick = UnityEngine.Random.Range(0, 3);
            if (pick == 0)
            {
                AnimationCurrent = (Animation)AnimationList["Idle01"];
            }
            else if (pick == 1)
            {
                AnimationCurrent = (Animation)AnimationList["Idle02"];
            }
            else if (pick == 2)
            {
                AnimationCurrent = (Animation)AnimationList["Idle03"];
            }
            AnimationCurrent.Play(true);
        }
        



        if (this.TextureID == 37)
        {
            Velocity.x = 0;
            Velocity.y = 0;
        }


        // Make the critter fade after falling in a kill area
        if (TimeFaded >= 0.0f)
        {
            // TimeFaded counts up from 0 once any death or burn-out starts it. Alpha goes 1 to 0
            // over CritterFadeTime after TimeBeginFading. For example, with TimeBeginFading 4 and
            // fade time 2, Alpha is 0.5 at 5 seconds.
            TimeFaded += (Time.deltaTime * CTMain.GT);

            if (TimeFaded >= TimeBeginFading)
            {
                Alpha = 1.0f - Mathf.Clamp((TimeFaded - TimeBeginFading) / CTIngame.CritterFadeTime, 0.0f, 1.0f);
            }
        }

        // Shredded and Chopped deaths set TimeFaded straight to this total, so they are removed on
        // the next Update.
        if (TimeFaded >= CTIngame.CritterFadeTime + TimeBeginFading)
        {
            this.ScheduleRemoval = true;
        }


       
        
        // Update the Critter's animation sequences
        if (AnimationCurrent != null) AnimationCurrent.Update();
		
        if (!IsBeingDragged && wasBeingDragged && isGrounded == true)
        {
            CTMain.Audio.PlayVocals(this, VocalsType.Ungrabbed);
        }
			    

		
		// Must run after the release checks above, which compare the previous frame's drag state.
		if (IsBeingDragged) wasBeingDragged = true;
		else wasBeingDragged = false;
		
		// things below dont have to run if they are not needed, so lets not run them
		if (curLevel.RulesetType == RulesetType.Multiplayer || Dead || this.IsDecoyCritter || this.Captured)
		{
			return;
		}
		
		
		#region DECOY ON MOVEMENT IN KILL AREA CODE!
		// HOW IT WORKS:
		// this critter checks to see if it has been flicked and after a delay to see if it has hit the ground or not,
		// if the critters is NOT on the ground and the criter has been flicked then it shuld spin up a decoy critter and have it run around the scene for 2 seconds,
		// if while this Critter is moving it hits a kill area then we duplicate our critter to the position of the kill area (in code below after the "update" function)
		
		if (this.CountdownToDeath == -5f && Critter.CritterLastFlicked == this && isGrounded == false)
		{
			this.DecoyCheckTimer += (Time.deltaTime * CTMain.GT);
		}
		
		if (this.DecoyCheckTimer >= 0.5f && this.CountdownToDeath == -5f)
		{
			// The decoy copies size, texture, position, velocity and gravity, so its simulated
			// path matches this critter's.
			this.DecoyCritter = new Critter(BoundingRect, TextureID, true);
			DecoyCritter.isGrounded = this.isGrounded;
			DecoyCritter.Velocity.x = Velocity.x;
			DecoyCritter.Velocity.y = Velocity.y;
			DecoyCritter.Position = this.Position;
			DecoyCritter.Gravity = this.Gravity;
			
			this.DecoyCheckTimer = 0f;
		}
		
		if (DecoyCritter != null)
		{
			DecoyCritter.UniqueID = UnityEngine.Random.Range(2000, 8000);
			DecoyCritter.DecoyParent = this;
			
			// Steps the decoy synchronously for about 1.2 seconds at the current frame time. For
			// example, at 0.02 seconds per frame that is 60 updates within one real frame.
			for(int i=0; i < 1200 / (Time.deltaTime*1000); i++)
			{
				if (DecoyCritter != null)
				{
					DecoyCritter.blinkTimer = this.blinkTimer;
					DecoyCritter.isGrounded = this.isGrounded;
					DecoyCritter.IsOiled = false;
					DecoyCritter.IsOnFire = false;
					
					DecoyCritter.Fire = null;
					DecoyCritter.Visible = false;
					DecoyCritter.Update(curLevel);
				}
				if (DecoyCritter != null)
				{
					if (DecoyCritter.BreakDecoyChecks == true)
					{
						// The decoy's Kill sets BreakDecoyChecks. The elapsed simulated time
						// becomes the predicted seconds until this critter dies.
						CountdownToDeath = Time.deltaTime * i;
						break;
					}
				}
				else
				{
					break;
				}
			}
			
			// The decoy is always discarded after one run and must be unsubscribed from the static
			// events.
			if (DecoyCritter != null)
			{
				DecoyCritter.Unsubcribe();
				DecoyCritter = null;
			}
		}
		#endregion
		

        // The prediction counts down in real time and returns to the -5 sentinel once it reaches
        // zero, which re-arms the decoy check.
        if (Dead == false && this.CountdownToDeath > -5f)
        {
            this.CountdownToDeath -= Time.deltaTime;
        }

        if (Dead == false && this.CountdownToDeath <= 0f)
        {
            CountdownToDeath = -5f;
        }
    }

    /// <summary>
    /// Flick callback shared by all critters. Only the flicked object records itself and the
    /// flicking player.
    /// </summary>
    public void WasFlicked(PhysObject p, int i)
    {
        if (this == p)
        {
            Critter.CritterLastFlicked = this;
            base.PlayerLastFlicked = i;
			DecoyCheckTimer = 0.5f; //this should make the decoy check function work immedietly..
        }
    }

    /// <summary>
    /// Reports progress every 25 kills toward the next tier: 25, 50 and 75 toward 100, then toward
    /// 250, then toward 500. Nothing is reported from 500 kills on.
    /// </summary>
    public void SteamUpdateForKillCount()
    {
        if (CTMain.PlayerInfo.Ac_TotalKills < 100)
        {
            if (Mathf.Repeat(CTMain.PlayerInfo.Ac_TotalKills, 25) == 0)
            { //Kills milestone: 100
                SteamMgr.IndicateStat("achievement09", CTMain.PlayerInfo.Ac_TotalKills, 100);
            }
        }
        else
        {
            if (CTMain.PlayerInfo.Ac_TotalKills < 250)
            {
                if (Mathf.Repeat(CTMain.PlayerInfo.Ac_TotalKills, 25) == 0)
                { //Kills milestone: 250
                    SteamMgr.IndicateStat("achievement10", CTMain.PlayerInfo.Ac_TotalKills, 250);
                }
            }
            else
            { if (CTMain.PlayerInfo.Ac_TotalKills < 500)
                    if (Mathf.Repeat(CTMain.PlayerInfo.Ac_TotalKills, 25) == 0)
                    { //Kills milestone: 500
                        SteamMgr.IndicateStat("achievement11", CTMain.PlayerInfo.Ac_TotalKills, 500);
                    }
            }
        }
    }

    public void SteamSetKillTypes()
    {
        if (SteamMgr.IsRunning)
        {
            SteamMgr.SetStat("achievestat08", AchievementManager.BoolArrayToInt(CTMain.PlayerInfo.Ac_KillTypes), true);
        }
    }

    /// <summary>
    /// We are called from Level when the critter falls below the critter barrier
    /// </summary>
    public void NotifyOfFall() {

        if (IsOnFire == false)
        {
            CTMain.Audio.PlaySound(SoundType.CritterFall);
        }

        if (DeathHandler != null)
        {
            DeathHandler(this, DeathType.Fell);
        }

        // Preview mode and menu 2 do not touch player statistics. The same guard appears on every
        // stat change in Kill.
        if (CTMain.GameState != GameState.Preview && CTMainMenu.menuLastActive != 2)
        {
            CTMain.PlayerInfo.Ac_KillTypes[0] = true;
            CTMain.PlayerInfo.Ac_TotalKills++;
            if (SteamMgr.IsRunning == true)
            {
                SteamMgr.SetStat("achievestat09", CTMain.PlayerInfo.Ac_TotalKills, true);
                SteamUpdateForKillCount();
            }
        }
        // -1 means the level test timer has not started. The first death of any kind starts it.
        if (CTIngame.LevelCurrent != null && CTIngame.LevelCurrent.testTimer == -1.0f)
        {
            CTIngame.LevelCurrent.testTimer = 0.0f;
        }

    }

    /// <summary>
    /// The shared part runs for every call, including decoys and already dead critters. Only the
    /// first kill of a live, non-decoy critter adds to the total count.
    /// </summary>
    public void Kill(DeathType deathType, LevelObject obj = null)
    {
        if (CTIngame.LevelCurrent != null && CTIngame.LevelCurrent.testTimer == -1.0f)
        {
            CTIngame.LevelCurrent.testTimer = 0.0f;
        }
        if (deathType != DeathType.Fell && !Dead && IsDecoyCritter == false && 
            CTMain.GameState != GameState.Preview && CTMainMenu.menuLastActive != 2)
        {
            CTMain.PlayerInfo.Ac_TotalKills++;
            if (SteamMgr.IsRunning == true)
            {
                SteamMgr.SetStat("achievestat09", CTMain.PlayerInfo.Ac_TotalKills, true);
                SteamUpdateForKillCount();
            }
        }

        AnimationCurrent = (Animation)AnimationList["Dead"];
        AnimationCurrent.Play();
        DrawOrder = CTIngame.sortDeadCritters;

        // Release it from the players grasp
        if (CTIngame.lvlDragObject[0] == this)
        {
            CTIngame.lvlDragObject[0] = null;
        }

        if (CTIngame.lvlDragObject[1] == this)
        {
            CTIngame.lvlDragObject[1] = null;
        }

        // Kill the animal

        if (OilEmitter!=null)
        {
            OilEmitter.ScheduleRemoval = true;
        }


        // Propogate this information to the user
        if (DeathHandler != null)
        {
            DeathHandler(this, deathType);
        }


        // A death of player 1's critter is credited as a save to player 2, and the reverse.
        if (CTIngame.LevelCurrent.RulesetType == RulesetType.Multiplayer)
        {// Save tracking
            if (this.Player_MP == 1)
            {
                CTIngame.LevelCurrent.Ruleset.Tracker_P2Saves++;
            }
            else if(this.Player_MP == 2)
            {
                CTIngame.LevelCurrent.Ruleset.Tracker_P1Saves++;
            }
        }


        // For a decoy, the parent hears the about-to-die voice once. The flag then ends the
        // parent's simulation loop, and none of the real death handling below runs.
        if (IsDecoyCritter == true)
        {
            if (Dead == false)
            {
                // stop vocalizing
                if (this.DecoyParent.Vocalization != null)
                {
                    this.DecoyParent.Vocalization.Stop();
                }
                
                // play the about to die sound
                CTMain.Audio.PlayVocals(this.DecoyParent, VocalsType.AboutToDie);
            }
            
            this.BreakDecoyChecks = true;

            return;
        }

        // Disable voices
        if (this.Vocalization != null)
        {
            this.Vocalization.Stop();
        }
        


        if (CTIngame.LevelCurrent != null && CTIngame.LevelCurrent.RulesetType == RulesetType.Singleplayer && !CTIngame.LevelCurrent.SpecialLevel)
        {
            CTIngame.TotalDeadCritters += 1;
        }
        
        // Notify of Ragger
        this.CritterDeadCheck = true;
        
        // Kill-type flags used for the stat: 0 fell, 1 impaled, 2 chopped, 3 exploded, 4 burned, 5
        // zapped.
        switch (deathType)
        {
            // Animal was electrocuted by an electric onager
            case (DeathType.Zapped):
                {
                    this.Dead = true;
                    // With gravity and velocity zeroed, the zapped body hangs in place. Texture 37
                    // also makes Update keep its velocity at zero until the skull appears.
                    Gravity = 0.0f;
                    Velocity = Vector2.zero;

                    if (CTMain.GameState != GameState.Preview && CTMainMenu.menuLastActive != 2)
                    {
                        CTMain.PlayerInfo.Ac_KillTypes[5] = true;
                        SteamSetKillTypes();
                    }
                   
                    this.TextureID = 37;

                    AnimationCurrent = (Animation)AnimationList["Zapped"];
                    AnimationCurrent.Play();
                    
                    // Restore the original values
                    AnimationCurrent.animationFrame.width = 128; // Width of sheet edge / 8 frames
                    AnimationCurrent.animationFrame.height = 128; // Width of sheet edge / 8 frames
                    
                    Origin = new Vector2(64, 64);
                    Color = CTHUD.cWhite;

                    CTMain.ParticleManager.CreateFX_CritterShock(this);


                    CTMain.Audio.PlaySound(AudioManager.sndDeathShocked);

                    if (CTMain.PlayerInfo.DeathRumble == true)
                    {
                        Rumble.Vibrate(1.5f, 0.1f, 0.5f, 0.1f, 0.5f);
                    }
                    break;
                }

            case (DeathType.Burned):
                {
                    this.Dead = true;
                    this.IsOnFire = true;


                    if (CTMain.GameState != GameState.Preview && CTMainMenu.menuLastActive != 2)
                    {
                        CTMain.PlayerInfo.Ac_KillTypes[4] = true;
                        SteamSetKillTypes();
                    }
                    
                    
                    CTMain.Audio.PlayVocals(this, VocalsType.OnFire);
                    CTMain.Audio.PlaySound(AudioManager.sndIgnite);

                    this.TextureID = 35;
                    
                    AnimationCurrent = (Animation)AnimationList["Inflamed"];
                    AnimationCurrent.Play(true);
                    
                    // Restore the original values
                    AnimationCurrent.animationFrame.width = 128; // Width of sheet edge / 8 frames
                    AnimationCurrent.animationFrame.height = 128; // Width of sheet edge / 8 frames
                    
                    Origin = new Vector2(64, 64);
                    
                    // Gravity is positive downward, so -640 throws a grounded burning critter
                    // upward. It is given a 64 sideways push if it was still.
                    if (this.isGrounded)
                    {
                        Velocity.y = -640;
                        
                        if (this.Velocity.x == 0)
                        {
                            if (this.SpriteEffects == SpriteEffects.None)
                                this.Velocity.x = 64;
                            else
                                this.Velocity.x = -64;
                        }
                    }

                    if (CTMain.PlayerInfo.DeathRumble == true)
                    {
                        Rumble.Vibrate(0.25f, 0.5f, 0.1f, 0.0f, 0.0f);
                    }
                    break;
                    
                }

            case (DeathType.Impaled):
                {
                    this.Dead = true;
                    TimeFaded = 0.0f;
                    // All speed is turned into straight downward motion, with no bounce, so the
                    // body settles onto the spikes.
                    Velocity.y = Velocity.magnitude;
                    Velocity.x = 0.0f;
                    Bounce = 0.0f;

                    if (CTMain.GameState != GameState.Preview && CTMainMenu.menuLastActive != 2)
                    {
                        CTMain.PlayerInfo.Ac_KillTypes[1] = true;
                        SteamSetKillTypes();
                    }
                    

                    CTMain.ParticleManager.CreateFX_DeathSpikes(this);

                    // Blood is placed at the spike's height, not the critter's. This needs a
                    // non-null obj, unlike the other death types.
                    DecalManager.AddDecal(new Vector2(this.Position.x, obj.Position.y), CTIngame.texBloodSpatter01, DecalType.Blood);
                    DecalManager.AddDecal(new Vector2(this.Position.x, obj.Position.y + 32), CTIngame.texBloodSpatter01, DecalType.Blood);

                    CTMain.Audio.PlaySound(AudioManager.sndDeathSplat1);


                    // One chance in five of the popped-eye variant.
                    int pick = UnityEngine.Random.Range(0, 5);
                    if (pick == 0)
                    {
                        AnimationCurrent = (Animation)AnimationList["ImpaledEye"];
                        AnimationCurrent.Play();
                        CTMain.ParticleManager.CreateFX_DeathEyeballPop(this);
                    }
                    
                    

                    if (CTMain.PlayerInfo.DeathRumble == true)
                    {
                        Rumble.Vibrate(0.2f, 0.5f, 0.5f, 0.25f, 0.25f);
                    }
                    break;

                }
                
            case (DeathType.Shredded):
                {
                    this.Dead = true;
                    
                    TimeFaded = CTIngame.CritterFadeTime + this.TimeBeginFading;
                    
                    CTMain.ParticleManager.CreateFX_DeathShredding(this);


                    if (CTMain.PlayerInfo.DeathRumble == true)
                    {
                        Rumble.Vibrate(0.5f, 0.2f, 0.75f, 0.1f, 0.25f);
                    }
                    break;
                    
                }
                
            case (DeathType.Exploded):
                {
                    this.Dead = true;
                    TimeFaded = 0.0f;

                    Velocity.y = Velocity.magnitude;
                    Velocity.x = 0.0f;
                    Bounce = 0.0f;


                    if (CTMain.GameState != GameState.Preview && CTMainMenu.menuLastActive != 2)
                    {
                        CTMain.PlayerInfo.Ac_KillTypes[3] = true;
                        SteamSetKillTypes();
                    }
                    

                    AnimationCurrent = (Animation)AnimationList["Exploded"];
                    AnimationCurrent.Play();

                    CTMain.ParticleManager.CreateFX_DeathExploded(this);
                    CTMain.ParticleManager.CreateFX_DeathExplodeyBits(this);
                    
                    break ; 
                }
                
            case (DeathType.Chopped):
                {
                    this.Dead = true;
                    
                    TimeFaded = CTIngame.CritterFadeTime + this.TimeBeginFading;


                    if (CTMain.GameState != GameState.Preview && CTMainMenu.menuLastActive != 2)
                    {
                        CTMain.PlayerInfo.Ac_KillTypes[2] = true;
                        SteamSetKillTypes();
                    }
                    
                    
                    CTMain.ParticleManager.CreateFX_DeathBloodRadial(this);
                    CTMain.ParticleManager.CreateFX_DeathChopped(this);

                    CTMain.Audio.PlaySound(AudioManager.sndBuzzsaw);


                    if (CTMain.PlayerInfo.DeathRumble == true)
                    {
                        Rumble.Vibrate(0.5f, 0.15f, 0.4f, 0.05f, 0.1f);
                    }
                    break;
                }
        }
    }

    #region Collision Evaluation

    /// <summary>
    /// Evaluates a collision result between a collider and collidee.
    /// </summary>
    /// <param name="collider">The rectangle colliding</param>
    /// <param name="collidee">The level object being collided with</param>
    /// <param name="normal">The normal to the axis of collision</param>
    public void EvaluateCollision(PhysObject collider, LevelObject collidee, Vector2 normal)
    {
        
        // Colission with Oil Map
        if (collider == this && Dead == false && collidee.Type == typeof(Oildrum) && this.Color != CTHUD.cBlack)
        {
            this.Color = CTHUD.cBlack;
			// Decoys get the black colour so later checks match, but no emitter, since they are
			// discarded.
			if (!IsDecoyCritter)
			{
				this.OilEmitter = CTMain.ParticleManager.CreateFX_OilAnimal(this);
				this.IsOiled = true;
			}
        }

        // Collision with Spikes
        if (collider == this && Dead == false && collidee.Type == typeof(Spikes))
        {
            Kill(DeathType.Impaled, collidee);
        }


        if (collider == this && Dead == false && collidee.Type == typeof(Buzzsaw))
        {
            Buzzsaw bz = (Buzzsaw)collidee;
            
            // Chops selects the fade-immediately shredded death. Otherwise the saw gives the
            // chopped death.
            if (bz.Chops)
            {
                Kill(DeathType.Shredded, null);
            }
            else
            {
                Kill(DeathType.Chopped, null);
            }
            
			if (!IsDecoyCritter)
			{
	            // Manual change to animation for level editor support
	            collidee.AnimationCurrent = (Animation)collidee.AnimationList["Bloody"];
	            bz.Bloodied = true;
	            
	            collidee.AnimationCurrent.Play();
			}
        }

		

    }
    #endregion
	
	    /// <summary>
    /// Returns true of the texture is a texture associated with an animal having just
    /// been gorily chopped. We will use these to spawn blood when needed.
    /// </summary>
    /// <param name="tex"></param>
    /// <returns></returns>
    public static bool IsBloodGusherTexture(Texture2D tex)
    {
        bool b = false;
        
        for (int i = 0; i < texCritterGib.Length; i++)
        {
            if (tex == texCritterHalfL[i] || tex == texCritterHalfR[i])
            {
                b = true;
                break;
            }
        }
        return b;
    }

    /// <summary>
    /// Determines if the texture is a ridiculously gory dead body
    /// </summary>
    /// <param name="tex"></param>
    /// <returns></returns>
    public static bool IsGibTexture(Texture2D tex)
    {
        bool b = false;

        return b;
    }
	
	
    public delegate void DeathEventHandler(Critter critter, DeathType deathType);

    #endregion
}

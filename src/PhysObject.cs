/*
 * Simulates axis-aligned rigid bodies for level objects: each step adds gravity, moves the object,
 * then collides its bounding rectangle with every other level object. Update splits long frames
 * into sub-steps of at most 0.016 seconds, and update passes each one to HandleCollisions.
 * HandleCollisions gathers the overlapping objects, sorts them deepest overlap first, and resolves
 * each by the obstacle's CollisionRules. Solid obstacles push the object out on one axis and call
 * HandleBounce, which raises CollisionHandler and reflects and scales Velocity.
 * CustomCollisionList, rebuilt at the end of every step, lets springs, spikes, oil drums and stop
 * blocks act only on the step in which contact begins.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Extensions;
using UnityEngine;

public class PhysObject : LevelObject
{
    /// <summary>
    /// Static ghost state is shared by every PhysObject instance and is excluded from XML
    /// serialization.
    /// </summary>
    [XmlIgnore] public static Color GhostColor;
    [XmlIgnore] public static Vector2 GhostTargetPosition;
    [XmlIgnore] public static PhysObject GhostObject;
    [XmlIgnore] public static Vector2[] GhostVectors = new Vector2[8];
    [XmlIgnore] public static float GhostAlpha = 0.35f;
    [XmlIgnore] public static float GhostArrowAngle = 0f;
    [XmlIgnore] public static float GhostTimer = 0f;
    [XmlIgnore] public static float GhostTimerThreshold = 0.125f;
    [XmlIgnore] public static int GhostTimerStep = 0;
    [XmlIgnore] public static int GhostTimerStepThreshold = 8;
    [XmlIgnore] public static bool GhostAvailable = false;
    [XmlIgnore] public static float GhostTargetArrowAngle = 0f;
    [XmlIgnore] public static float GhostTargetArrowScale = 0f;
    [XmlIgnore] public static bool GhostVisible = false;
    /// <summary>
    /// Restitution used for solid collisions: the velocity component on the collided axis is
    /// multiplied by this after reflection.
    /// </summary>
    public float Bounce = 0.5f;
    /// <summary>
    /// Added to Velocity.y every step, so positive y points down the screen; bubble capture sets it
    /// to zero.
    /// </summary>
    public float Gravity;
    /// <summary>
    /// Reset to zero at the start of each HandleCollisions call, then holds the push-out direction
    /// of the last obstacle resolved in that step.
    /// </summary>
    public Vector2 LastBounceNormal = new Vector2();
    public Vector2 LastCollision = new Vector2();
    /// <summary>
    /// Penetration vector filled by CalculateDepth for the obstacle being resolved; one component
    /// is zeroed before it is added to Position.
    /// </summary>
    internal Vector2 CollisionDepth = new Vector2();
    public Vector2 Velocity;

    /// <summary>
    /// Rebuilt on every step with the objects whose rectangles overlap this one; it never contains
    /// this object.
    /// </summary>
    [XmlIgnore] public List<LevelObject> CollisionList = new List<LevelObject>();
    /// <summary>
    /// Objects of type Oildrum, Spring, Spikes or StopBlock that were overlapping at the end of the
    /// previous step; membership suppresses their effect until contact is broken.
    /// </summary>
    [XmlIgnore] public List<LevelObject> CustomCollisionList = new List<LevelObject>();
    /// <summary>
    /// Strip 4 units tall lying just below BoundingRect, realigned at the start of every update.
    /// </summary>
    [XmlIgnore] public Rect GroundBoundingRect;
    [XmlIgnore] public bool IsBeingDragged = false;
    [XmlIgnore] public bool IsGhostObject;
    [XmlIgnore] internal float TimeLapsed;
    [XmlIgnore] internal float fYPos;
    [XmlIgnore] internal float LastUpdate;

    /// <summary>
    /// Scratch values overwritten by every CalculateDepth call; they carry nothing from one call to
    /// the next.
    /// </summary>
    [XmlIgnore] private Vector2 centerA = Vector2.zero;
    [XmlIgnore] private Vector2 centerB = Vector2.zero;
    [XmlIgnore] private Vector2 depthCalc = Vector2.zero;
    [XmlIgnore] private Vector2 velocityStorage = Vector2.zero;
    private bool customPresent = false;
    private bool isinCustReturn;
    private Vector2 testReflect;

    /// <summary>
    /// Parameterless form used by Clone(Level) through CloneType; it starts with an empty
    /// rectangle, gravity 900 and solid collision rules.
    /// </summary>
    public PhysObject()
    {
        BoundingRect = new Rect();
        Type = GetType();
        Gravity = 900;
        IsPhysical = true;
        CollisionRules = CollisionRules.Solid;
        GroundBoundingRect = new Rect(BoundingRect.x, BoundingRect.yMax, BoundingRect.width, 4);
    }

    /// <summary>
    /// Places the ground strip right below the given rectangle; Bounce keeps its field default of
    /// 0.5.
    /// </summary>
    public PhysObject(Rect boundingRect, int texID)
    {
        BoundingRect = boundingRect;
        TextureID = texID;
        Type = GetType();
        Gravity = 900;
        IsPhysical = true;
        CollisionRules = CollisionRules.Solid;
        GroundBoundingRect = new Rect(BoundingRect.x, BoundingRect.yMax, BoundingRect.width, 4);
    }

    /// <summary>
    /// Copies only the rectangle and texture, so velocity, gravity and bounce come back to their
    /// constructor defaults.
    /// </summary>
    public override LevelObject Clone()
    {
        var result = new PhysObject(BoundingRect, TextureID);
        return result;
    }

    public override void Clone(Level level)
    {
        CloneType(new PhysObject(), level);
    }

    /// <summary>
    /// Sub-steps when the frame is longer than 0.045 s or the object would travel more than 8 units
    /// in it. For example, a 0.05 s frame runs steps of 0.016, 0.016, 0.016 and 0.002 s, because
    /// the last one is clipped to the time that remains.
    /// </summary>
    public override void Update(Level curLevel)
    {
        if (Time.deltaTime > 0.045f || Velocity.magnitude*Time.deltaTime > 8.0f)
        {
            for (float x = 0; x < Time.deltaTime; x += 0.016f)
            {
                update(curLevel, Mathf.Min(0.016f, Time.deltaTime - x));
            }
        }
        else
            update(curLevel, Time.deltaTime);
    }

    /// <summary>
    /// Runs exactly one step with the caller's timestep and never sub-steps.
    /// </summary>
    public void Update(Level curLevel, float timestep)
    {
        update(curLevel, timestep);
    }

    /// <summary>
    /// One physics step. The object stored in CTMain.CTIngame.lvlGhostObject always gets a fixed
    /// 0.016 s of gravity here and of movement in HandleCollisions, whatever timeStep says.
    /// </summary>
    private void update(Level curLevel, float timeStep)
    {
        // The ground strip follows the rectangle from before this step's movement, since the move
        // happens later in HandleCollisions.
        GroundBoundingRect.x = BoundingRect.x;
        GroundBoundingRect.width = BoundingRect.width;
        GroundBoundingRect.y = BoundingRect.yMax;
        //Handle Gravity
        if (this == CTMain.CTIngame.lvlGhostObject)
            Velocity.y += Gravity*0.016f;
        else
            Velocity.y += (Gravity*timeStep);
        HandleCollisions(curLevel, timeStep);
    }

    /// <summary>
    /// Finds how far this rectangle overlaps tempObj on each axis, signed so that adding it to
    /// Position pushes this object out. Example: this at (0,0,32,32) and tempObj at (20,0,32,32)
    /// give centres 16 and 36, difX -20 and a sum of half widths 32, so x is -32+20 = -12. With
    /// difY 0 the non-positive branch gives y = -32, so a sideways push of 12 is the smaller one.
    /// </summary>
    public void CalculateDepth(LevelObject tempObj, out Vector2 vec)
    {
        float width1 = BoundingRect.width/2;
        float height1 = BoundingRect.height/2;
        float width2 = tempObj.BoundingRect.width/2;
        float height2 = tempObj.BoundingRect.height/2;
        centerA.x = BoundingRect.x + width1;
        centerA.y = BoundingRect.y + height1;
        centerB.x = tempObj.BoundingRect.x + width2;
        centerB.y = tempObj.BoundingRect.y + height2;
        float difX = centerA.x - centerB.x;
        float difY = centerA.y - centerB.y;
        float mWidths = width1 + width2;
        float mHeights = height1 + height2;
        // A centre difference of exactly zero takes the negative branch, so an exact overlap
        // pushes toward negative x or y.
        depthCalc.x = difX > 0 ? mWidths - difX : -mWidths - difX;
        depthCalc.y = difY > 0 ? mHeights - difY : -mHeights - difY;
        vec = depthCalc;
    }

    /// <summary>
    /// Uses the same overlap maths but stores the negated sum of the absolute depths in
    /// tempObj.PreviousCollisionDepth, so deeper overlaps get more negative values; the collision
    /// sort reads it as its key.
    /// </summary>
    public void CalculateDepth(LevelObject tempObj)
    {
        float width1 = BoundingRect.width/2;
        float height1 = BoundingRect.height/2;
        float width2 = tempObj.BoundingRect.width/2;
        float height2 = tempObj.BoundingRect.height/2;
        centerA.x = BoundingRect.x + width1;
        centerA.y = BoundingRect.y + height1;
        centerB.x = tempObj.BoundingRect.x + width2;
        centerB.y = tempObj.BoundingRect.y + height2;
        float difX = centerA.x - centerB.x;
        float difY = centerA.y - centerB.y;
        float mWidths = width1 + width2;
        float mHeights = height1 + height2;
        tempObj.PreviousCollisionDepth = Math.Abs(difX > 0 ? mWidths - difX : -mWidths - difX) +
                                         Math.Abs(difY > 0 ? mHeights - difY : -mHeights - difY);
        tempObj.PreviousCollisionDepth = -tempObj.PreviousCollisionDepth;
    }

    /// <summary>
    /// Moves the object by its velocity, then resolves collisions in the order of the sorted
    /// overlap list. It ends by refreshing CustomCollisionList, which the spring, spike, oil drum
    /// and stop block rules read on the next step.
    /// </summary>
    public virtual void HandleCollisions(Level curLevel, float timeStep)
    {
        // Both the candidate list and the bounce normal start empty each step, so LastBounceNormal
        // stays zero when nothing solid is hit.
        CollisionList.Clear();
        LastBounceNormal.x = 0;
        LastBounceNormal.y = 0;
        if (this == CTMain.CTIngame.lvlGhostObject)
        {
            Position += Velocity*0.016f;
        }
        else
        {
            Position += Velocity*timeStep;
        }
        // Broad phase against the rectangle after the move, including objects of every rule type.
        foreach (LevelObject customObj in curLevel.ListAllObjects)
        {

            if (BoundingRect.Intersects(customObj.BoundingRect) && customObj != this)
            {
                CollisionList.Add(customObj);
            }
        }
        // Ascending order on the negated depth sum puts the deepest overlap first, so the largest
        // penetration is pushed out before shallower ones.
        CollisionList.Sort(delegate(LevelObject o1, LevelObject o2)
                               {
                                   CalculateDepth(o1);
                                   CalculateDepth(o2);
                                   return o1.PreviousCollisionDepth.CompareTo(o2.PreviousCollisionDepth);
                               });

        foreach (LevelObject tempObj in CollisionList)
        {
            // Overlap is tested again because pushes from earlier obstacles in this loop can
            // change Position before later entries are reached.
            if (BoundingRect.Intersects(tempObj.BoundingRect) && tempObj != this)
            {
                CalculateDepth(tempObj, out CollisionDepth);
                // An enabled Elevator that fully contains a live critter captures it once.
                // Captured is set before scoring, so later steps skip this block, and decoys and
                // ghosts never score.
                if (tempObj.Type == typeof (Elevator) && Type == typeof (Critter) &&
                    tempObj.BoundingRect.Contains2(BoundingRect) && tempObj.Enabled && !Captured && !IsDecoyCritter &&
                    !IsGhostObject)
                {
                    var critTest = (Critter) this;
                    if (!critTest.Dead)
                    {
                        Captured = true;
                        if (curLevel.RulesetType == RulesetType.Singleplayer)
                        {
                            curLevel.Ruleset.Tracker_CrittersSaved++;
                            curLevel.Ruleset.sp_IconFadeTimer = 2.0f;
                             new PlusOneNotice(Position);
                        }
                        else if (tempObj.UniqueID == curLevel.MP_Elevator1)
                        {
                            curLevel.Ruleset.Tracker_P1Saves++;
                            curLevel.Ruleset.mp_P1IconFadeTimer = 2.0f;
                            new PlusOneNotice(Position);
                            CTMain.Audio.PlaySound(AudioManager.sndBeepGreat);
                        }
                        else if (tempObj.UniqueID == curLevel.MP_Elevator2)
                        {
                            curLevel.Ruleset.Tracker_P2Saves++;
                            curLevel.Ruleset.mp_P2IconFadeTimer = 2.0f;
                            new PlusOneNotice(Position);
                            CTMain.Audio.PlaySound(AudioManager.sndBeepGreat);
                        }
                    }
                }
                // Grounded critters are marked as navigating spikes; airborne ones lose the mark
                // on contact with anything but Spikes and keep it when touching Spikes.
                if (Type == typeof (Critter))
                {
                    var cTemp = (Critter) this;
                    if (cTemp.isGrounded)
                        cTemp.NavigatingSpikes = true;
                    else if (tempObj.Type != typeof (Spikes))
                        cTemp.NavigatingSpikes = false;
                }
                // Prison obstacles act as walls only for objects that are already captured, which
                // keeps rescued critters inside.
                if (tempObj.CollisionRules == CollisionRules.Solid ||
                    tempObj.CollisionRules == CollisionRules.Prison && Captured)
                {
                    // Objects of type Target are only pushed out by obstacles flagged
                    // IsSolidObject; every other type is pushed out by any solid or prison
                    // obstacle.
                    if ((Type != typeof (Target)) || (Type == typeof (Target) && tempObj.IsSolidObject))
                    {
                        // Resolves along the axis of least penetration and zeroes the other
                        // component. In the CalculateDepth example (-12, -32) this pushes left by
                        // 12 with normal (-1, 0).
                        if (Mathf.Abs(CollisionDepth.x) < Mathf.Abs(CollisionDepth.y))
                        {
                            CollisionDepth.y = 0;
                            if (CTIngame.LoggingCollisions)
                            {
                                MonoBehaviour.print("Obstacle Position: " + tempObj.Position + ", Collider Position: " + Position +
                                      ", Uncollide Level: " + CollisionDepth +
                                      ", Prev: " + tempObj.PreviousCollisionDepth);
                                MonoBehaviour.print("Obstacle Type: " + tempObj.Type + ", Obstacle CollisionRules: " +
                                      tempObj.CollisionRules);
                            }
                            Position += CollisionDepth;
                            LastBounceNormal.x = 1*Mathf.Sign(CollisionDepth.x);
                            LastBounceNormal.y = 0;
                            HandleBounce(LastBounceNormal, Bounce, tempObj);
                        }
                        else
                        {
                            // Ties and deeper x overlaps resolve vertically; a negative y push
                            // gives normal (0, -1), meaning the object landed on top.
                            CollisionDepth.x = 0;
                            if (CTIngame.LoggingCollisions)
                            {
                                MonoBehaviour.print("Obstacle Position: " + tempObj.Position + ", Collider Position: " + Position +
                                      ", Uncollide Level: " + CollisionDepth +
                                      ", Prev: " + tempObj.PreviousCollisionDepth);
                                MonoBehaviour.print("Obstacle Type: " + tempObj.Type + ", Obstacle CollisionRules: " +
                                      tempObj.CollisionRules);
                            }
                            Position += CollisionDepth;
                            LastBounceNormal.x = 0;
                            LastBounceNormal.y = 1*Mathf.Sign(CollisionDepth.y);
                            HandleBounce(LastBounceNormal, Bounce, tempObj);
                        }
                    }
                }
                else
                {
                    // Stop blocks only affect critters that are not being dragged and that were
                    // not already touching this block on the previous step.
                    if (tempObj.CollisionRules == CollisionRules.StopBlock && (Type == typeof (Critter) &&
                                                                               !IsInCustomCollisionList(tempObj) &&
                                                                               !IsBeingDragged))
                    {
                        // Unity's Mathf.Sign returns 1 for zero, so a critter with zero horizontal
                        // velocity counts as moving right; the test compares that with the sign of
                        // the block's truncated Origin.x.
                        if (
                            (Mathf.Sign(Velocity.x) ==
                             Mathf.Sign(((int) tempObj.Origin.x))))
                        {
                            {
                                var cTemp = (Critter) this;
                                // Only a grounded critter moving at exactly 64 units per second
                                // horizontally is pushed back.
                                if (cTemp.isGrounded && Mathf.Abs(cTemp.Velocity.x) == 64)
                                {
                                    if (Mathf.Abs(CollisionDepth.x) < Mathf.Abs(CollisionDepth.y))
                                    {
                                        CollisionDepth.y = 0;
                                        Position += CollisionDepth;
                                        // The rectangle is re-centred on Position with truncation
                                        // to whole units; for example Position.x 100.7 with width
                                        // 32 gives x = 84.
                                        BoundingRect.x = (int) (Position.x - BoundingRect.width/2);
                                        BoundingRect.y = (int) (Position.y - BoundingRect.height/2);
                                        LastBounceNormal.x = 1*Mathf.Sign(CollisionDepth.x);
                                        LastBounceNormal.y = 0;
                                        HandleBounce(LastBounceNormal, Bounce, tempObj);
                                    }
                                    else
                                    {
                                        CollisionDepth.x = 0;
                                        Position += CollisionDepth;
                                        BoundingRect.x = (int) (Position.x - BoundingRect.width/2);
                                        BoundingRect.y = (int) (Position.y - BoundingRect.height/2);
                                        LastBounceNormal.x = 0;
                                        LastBounceNormal.y = 1*Mathf.Sign(CollisionDepth.y);
                                        HandleBounce(LastBounceNormal, Bounce, tempObj);
                                    }
                                }
                                // Whenever the direction test passes, the continue skips the other
                                // rule checks for this obstacle, even if no push was applied.
                                continue;
                            }
                        }
                    }
                    // A spring launches anything except a Target, but only on the first step of
                    // contact and only when the shallow axis is y and the object sits above the
                    // spring.
                    if (tempObj.CollisionRules == CollisionRules.Spring && Type != typeof (Target))
                    {
                        var sTemp = (Spring) tempObj;
                        if ((Mathf.Abs(CollisionDepth.y) < Mathf.Abs(CollisionDepth.x)) && CollisionDepth.y < 0
                            && !IsInCustomCollisionList(tempObj))
                        {
                            CollisionDepth.x = 0;
                            Position += CollisionDepth;
                            LastBounceNormal.x = 0;
                            LastBounceNormal.y = -1;
                            // A restitution of 1.1 returns more speed than came in; half of the
                            // spring's own vertical velocity is then added on top.
                            HandleBounce(LastBounceNormal, 1.1f, tempObj);
                            Velocity.y += sTemp.Velocity.y*0.5f;

                            if (!IsDecoyCritter && !IsGhostObject)
                            {
                                // The spring gets the opposite normal so it recoils away from the
                                // object; decoys and ghost objects leave the spring, its animation
                                // and the audio untouched.
                                sTemp.HandleBounce(-LastBounceNormal, 0.75f, this);
                            }

                            if (!IsDecoyCritter && !IsGhostObject)
                            {
                                sTemp.AnimationCurrent = sTemp.AnimationList["Bounce"];
                                sTemp.AnimationCurrent.Play();
                                sTemp.ResetTimer = 1.0f;
                            }
                            if (!IsDecoyCritter && !IsGhostObject)
                            {
                                CTMain.Audio.PlaySound(AudioManager.sndSpring, 0.5f);
                            }
                        }
                    }
                    else if (tempObj.CollisionRules == CollisionRules.Spikes && Type == typeof (Critter))
                    {
                        var sTemp = (Spikes) tempObj;
                        // Counts as a landing on the spikes only if the critter is above them,
                        // falling, overlapping them horizontally by more than 8 units, and newly
                        // in contact.
                        if ((Mathf.Abs(CollisionDepth.y) < Mathf.Abs(CollisionDepth.x)) && CollisionDepth.y < 0 &&
                            Velocity.y > 0 &&
                            Mathf.Abs(CollisionDepth.x) > 8 && !IsInCustomCollisionList(tempObj))
                        {
                            if (Type == typeof (Critter))
                            {
                                var critTest = (Critter) this;
                                // A critter that is grounded when it lands gets no collision event
                                // from the spikes.
                                if (!critTest.isGrounded)
                                {
                                    if (CollisionHandler != null)
                                        CollisionHandler(this, tempObj, Vector2.zero);
                                    if (!critTest.IsDecoyCritter)
                                    {
                                        MonoBehaviour.print("Death clock: " + critTest.TimeLapsed);
                                    }
                                }
                            }
                            else if (CollisionHandler != null)
                                CollisionHandler(this, tempObj, Vector2.zero);
                        }
                        else if (Type == typeof (Critter))
                        {
                            var critTest = (Critter) this;
                            // Any other contact with spikes, such as a side touch or a repeated
                            // step, marks the critter as navigating them.
                            if (!critTest.NavigatingSpikes)
                            {
                                critTest.NavigatingSpikes = true;
                            }
                        }
                    }
                    else if (tempObj.CollisionRules == CollisionRules.Buzzsaw)
                    {
                        var bTemp = (Buzzsaw) tempObj;
                        var va = new VertexInfo(this);
                        // Tests each vertex from VertexInfo against the saw's radius scaled by
                        // Scale, so CollisionHandler can fire once for every vertex inside the
                        // circle in the same step.
                        for (int x = 0; x < va.Vertex.Length; x++)
                            if (Vector2.Distance(va.Vertex[x], bTemp.Position) < bTemp.Radius*bTemp.Scale)
                                if (CollisionHandler != null)
                                    CollisionHandler(this, tempObj, Vector2.zero);
                    }
                    else if (tempObj.CollisionRules == CollisionRules.Oildrum && Type == typeof (Critter))
                    {
                        // Stricter than the spike test: the horizontal overlap must exceed half
                        // this object's width, so the critter must be mostly over the drum.
                        if ((Mathf.Abs(CollisionDepth.y) < Mathf.Abs(CollisionDepth.x)) && CollisionDepth.y < 0 &&
                            Velocity.y > 0 &&
                            Mathf.Abs(CollisionDepth.x) > BoundingRect.width/2 && !IsInCustomCollisionList(tempObj))
                        {
                            CollisionDepth.x = 0;
                            Position += CollisionDepth;
                            LastBounceNormal.x = 0;
                            LastBounceNormal.y = -1;
                            HandleBounce(LastBounceNormal, 1.0f, tempObj);

                            // Gives a minimum horizontal speed of 128 in the current direction: 50
                            // becomes 128, -50 becomes -128, and 0 becomes 128.
                            if (Mathf.Abs(Velocity.x) < 128 && Velocity.x != 0)
                            {
                                Velocity.x = 128*Mathf.Sign(Velocity.x);
                            }
                            else if (Velocity.x == 0)
                            {
                                Velocity.x = 128;
                            }
                            if (!IsDecoyCritter && !IsGhostObject)
                            {
                                CTMain.ParticleManager.CreateFX_OilSpray(tempObj.Position - new Vector2(0, 64));
                                CTMain.Audio.PlaySound(AudioManager.sndOildrumGlug);
                            }
                        }
                    }
                    else if (tempObj.CollisionRules == CollisionRules.Zapping && Type == typeof (Critter))
                    {
                        var oTemp = (ZapZone) tempObj;
                        var cTemp = (Critter) this;
                        // Kills only when the zone's parent is enabled and the critter is neither
                        // captured nor already dead.
                        if (oTemp.Parent.Enabled && !cTemp.Captured && !cTemp.Dead)
                        {
                            cTemp.Kill(DeathType.Zapped, null);
                        }
                    }
                }
            }
        }
        //Handle Bubbles
        if (BubbleManager.Bubbles.Count > 0 && !IsGhostObject)
        {
            // A bubble with no child captures the object: gravity goes to zero, the object snaps
            // to the bubble's centre, and both move at 64 along the object's former direction.
            // Objects whose gravity is already zero are ignored.
            foreach (Bubble testBubble in BubbleManager.Bubbles)
            {
                if (BoundingRect.Intersects(testBubble.BoundingRect))
                    if (Gravity != 0)
                    {
                        if (Type == typeof (Critter))
                        {
                            var tCheck = (Critter) this;
                            // This return leaves HandleCollisions completely, so the
                            // CustomCollisionList refresh below does not run for that step.
                            if (tCheck.Dead || tCheck.Captured || tCheck.IsDecoyCritter || tCheck.IsGhostObject)
                                return;
                        }
                        if (testBubble.Child == null)
                        {
                            Gravity = 0;
                            Position = testBubble.Position;
                            testBubble.Velocity = Helper.NormVec2(Velocity)*64;
                            Velocity = Helper.NormVec2(Velocity)*64;
                            testBubble.Child = this;
                        }
                        else
                        {
                            // A bubble that already carries a child is scheduled for removal when
                            // a second object with gravity touches it.
                            testBubble.ScheduleRemoval = true;
                        }
                    }
            }
        }
        // Keeps CustomCollisionList equal to the set of overlapping objects of the four
        // contact-once types. Because it runs after resolution, a new contact is still absent from
        // the list during its first step, which is the step its effect fires.
        foreach (LevelObject tempObj in curLevel.ListAllObjects)
        {
            if (tempObj.Type == typeof (Oildrum) || tempObj.Type == typeof (Spring) || tempObj.Type == typeof (Spikes) ||
                tempObj.Type == typeof (StopBlock))
            {
                if (tempObj.BoundingRect.Intersects(BoundingRect))
                {
                    // Appending only when the object is absent keeps the list free of duplicates.
                    customPresent = false;
                    foreach (LevelObject tempInner in CustomCollisionList)
                    {
                        if (tempInner == tempObj)
                            customPresent = true;
                    }
                    if (!customPresent)
                        CustomCollisionList.Add(tempObj);
                }
                else
                {
                    // Removes at most one entry, which is enough since duplicates are never added.
                    for (int x = CustomCollisionList.Count - 1; x >= 0; x--)
                    {
                        if (CustomCollisionList[x] == tempObj)
                        {
                            CustomCollisionList.RemoveAt(x);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear identity search through CustomCollisionList; it returns false for an empty list.
    /// </summary>
    public bool IsInCustomCollisionList(LevelObject obj)
    {
        isinCustReturn = false;
        foreach (LevelObject tempObj2 in CustomCollisionList)
        {
            if (tempObj2 == obj)
                isinCustReturn = true;
        }
        return isinCustReturn;
    }

    /// <summary>
    /// Responds to one resolved contact: it raises CollisionHandler, pops any bubble carrying this
    /// object, and reflects Velocity about the normal unless that would send the object back into
    /// the obstacle. It then scales the collided axis by bounce and applies per-type effects such
    /// as sounds, fire launches and stopping on landing.
    /// </summary>
    public void HandleBounce(Vector2 normal, float bounce, LevelObject tempObj)
    {
        if (CollisionHandler != null)
            CollisionHandler(this, tempObj, normal);
        if (BubbleManager.Bubbles.Count > 0)
        {
            foreach (Bubble itemp in BubbleManager.Bubbles)
            {
                if (this == itemp.Child)
                    itemp.ScheduleRemoval = true;
            }
        }
        //Lose all the velocity along the axis that was collided
        //Then add some of the opposite. bounce is percentage of returned force  

        testReflect = MyExtensions.Reflect(testReflect, Velocity, normal);
        // If the velocity already points the same way as the normal on an axis (Mathf.Sign treats
        // 0 as positive) and the reflected result would flip that sign, the object is already
        // separating. The method then returns after the event and bubble handling, leaving
        // Velocity unchanged.
        if ((Mathf.Sign(Velocity.x) == Mathf.Sign(normal.x) && Mathf.Sign(normal.x) != Mathf.Sign(testReflect.x)) ||
            (Mathf.Sign(Velocity.y) == Mathf.Sign(normal.y) && Mathf.Sign(normal.y) != Mathf.Sign(testReflect.y)))
            return;
        Velocity = MyExtensions.Reflect(Velocity, Velocity, normal);
        // Only the axis named by the normal is damped; for example a reflected y of -300 with
        // bounce 0.5 becomes -150 while x is kept.
        if (normal.x != 0)
            Velocity.x *= bounce;
        if (normal.y != 0)
            Velocity.y *= bounce;
        if (Type == typeof (Critter) && !IsDecoyCritter && !IsGhostObject)
        {
            var cTemp = (Critter) this;
            // Impact vocals need a post-bounce speed above 160 and a live, free, non-skidding
            // critter whose CountdownToDeath is exactly -5.
            if (Velocity.magnitude > 160)
            {
                if (!cTemp.IsOnFire && !cTemp.Dead && !cTemp.IsDecoyCritter && !cTemp.IsGhostObject && !cTemp.Captured
                    && !cTemp.IsSkidding && (cTemp.CountdownToDeath == -5))
                    CTMain.Audio.PlayVocals(cTemp, VocalsType.Impact);
            }
            // A burning critter landing on a floor with normal (0,-1) is thrown upward at 640,
            // whatever speed it had.
            if (cTemp.IsOnFire && normal.x == 0 && normal.y == -1)
            {
                cTemp.Velocity.y = -640;
            }
        }
        // Spring, BubbleMaker and Oildrum objects make a sound on hard impacts and stop dead when
        // they land on anything but a spring.
        if (Type == typeof (Spring) || Type == typeof (BubbleMaker) || Type == typeof (Oildrum))
        {
            if (Velocity.magnitude > 160 && tempObj.Type != typeof (Spring) && !IsDecoyCritter && !IsGhostObject)
            {
                if (Type == typeof (Oildrum))
                    CTMain.Audio.PlaySound(AudioManager.sndObjectThunk1, 1);
                else
                    CTMain.Audio.PlaySound(AudioManager.sndObjectTink1, 0.7f);
            }
            if (tempObj.Type != typeof (Spring) && normal.y < -0.9f)
            {
                Velocity.x = 0;
                Velocity.y = 0;
            }
        }
        // Critters with TextureID 36 lose horizontal speed by the Bounce factor each time they
        // land on a non-spring surface.
        if (Type == typeof (Critter) && TextureID == 36)
        {
            if (tempObj.Type != typeof (Spring) && normal.y < -0.9f)
            {
                Velocity.x *= Bounce;
            }
        }
        // Faces the sprite the way the critter is moving; zero horizontal velocity keeps the
        // current facing.
        if (Type == typeof (Critter))
        {
            if (Velocity.x > 0)
                SpriteEffects = SpriteEffects.None;
            else if (Velocity.x < 0)
                SpriteEffects = SpriteEffects.FlipHorizontally;
        }
    }

    /// <summary>
    /// Gives the same ordering as the delegate passed to CollisionList.Sort: deepest combined
    /// overlap first.
    /// </summary>
    private int CompareByDepth(LevelObject o1, LevelObject o2)
    {
        CalculateDepth(o1);
        CalculateDepth(o2);
        return o1.PreviousCollisionDepth.CompareTo(o2.PreviousCollisionDepth);
    }

    /// <summary>
    /// Raised from HandleBounce with the push-out normal, and directly with Vector2.zero for
    /// buzzsaws and spike landings.
    /// </summary>
    public event CollisionEventHandler CollisionHandler;
    public delegate void CollisionEventHandler(PhysObject collider, LevelObject collidee, Vector2 normal);
}

using UnityEngine;

public partial class CTIngame
{
    /// <summary>
    /// Runs one frame of play: the player's target and flicks, the level's objects, bubbles,
    /// explosions and fires, the Ruleset, and the end of the level. The world stands still while
    /// a message box, such as the pause box, is open.
    /// </summary>
    public void Update()
    {
        if (LevelCurrent == null || CTHUD.MessageBoxOpen)
        {
            return;
        }
        float dt = Time.deltaTime * CTMain.GT;
        LevelCurrent.InternalTimer += dt;
        // -1 means no critter has died yet; the first death starts the clock.
        if (LevelCurrent.testTimer >= 0)
        {
            LevelCurrent.testTimer += dt;
        }

        UpdateTargetCollisions();
        bool playing = !EndLevelCheck && !EndLevelMessageVisible && !LevelCurrent.Ruleset.Tracker_ElevatorDeparted;
        msgReadMessage.Visible = false;
        if (playing)
        {
            UpdatePlayer(dt);
        }

        // Objects fly in from their random offsets over half a second. Index loops, because
        // updates add objects to the list.
        for (int i = 0; i < LevelCurrent.ListAllObjects.Count; i++)
        {
            LevelObject lo = LevelCurrent.ListAllObjects[i];
            lo.InitOffsetAmount = Mathf.Max(0f, lo.InitOffsetAmount - 2048f * Time.deltaTime);
            lo.Update(LevelCurrent);
        }
        if (lvlDragObject[0] != null)
        {
            lvlDragObject[0].Position = TargetPlayer[0].Position;
            lvlDragObject[0].Velocity = Vector2.zero;
        }
        BubbleManager.Update();
        ExplosionManager.Update();
        for (int i = FireManager.Fires.Count - 1; i >= 0; i--)
        {
            FireManager.Fires[i].Update();
            if (FireManager.Fires[i].ScheduleRemoval)
            {
                FireManager.Fires.RemoveAt(i);
            }
        }
        FireManager.Update();
        LevelCurrent.Ruleset.Update(LevelCurrent);
        if (LevelCurrent.RulesetType == RulesetType.Singleplayer)
        {
            AchievementManager.CheckForEarnedAchievements(LevelCurrent);
        }
        RemoveObjects();
        RecordGhost(dt);

        ShakeLimit = Mathf.Max(0f, ShakeLimit - 16f * dt);
        ShakeOffset = ShakeLimit > 0 ? new Vector2(Random.Range(shakeBoundaries.xMin, shakeBoundaries.xMax), Random.Range(shakeBoundaries.yMin, shakeBoundaries.yMax)) : Vector2.zero;

        // Holding the restart key for half a second restarts the level the way the pause box's
        // restart button does.
        RestartTimer = Input.GetKey(CTMain.PlayerOptions.KeyRestartLevel) && !EndLevelCheck && !msgResetLevel.Visible ? RestartTimer + Time.deltaTime : 0f;
        if (RestartTimer >= 0.5f)
        {
            RestartTimer = 0f;
            CTHUD.RestartButton.WasClicked = true;
        }

        // Holding the end-level key for a second, with at least one critter saved, sends the
        // elevators off.
        YbuttonTimer = playing && Input.GetKey(CTMain.PlayerOptions.KeyEndLevel) && LevelCurrent.Ruleset.Tracker_CrittersSaved > 0 ? YbuttonTimer + Time.deltaTime : 0f;
        if (YbuttonTimer >= 1f)
        {
            YbuttonTimer = 0f;
            bVoluntarilyEndedLevel = true;
            EndLevel(false);
        }

        // A singleplayer level ends a second after no critter is left alive and free: the
        // elevators leave with the saved ones, or everything died.
        if (LevelCurrent.RulesetType == RulesetType.Singleplayer && !LevelCurrent.SpecialLevel && OriginalCritterCount > 0 && AutoLevelEndDelay < 1f
            && !LevelCurrent.ListAllObjects.Exists(lo => lo.Type == typeof(Critter) && !((Critter)lo).Dead && !lo.Captured))
        {
            AutoLevelEndDelay += dt;
            if (AutoLevelEndDelay >= 1f)
            {
                EndLevel(LevelCurrent.Ruleset.Tracker_CrittersSaved == 0);
            }
        }

        // The best is stored only once the ruleset has compared the result with it and written its verdict.
        if (msgSpecialComplete.Visible && msgSpecialComplete.Text != string.Empty && !HasCheckedSpecialScores)
        {
            CheckSpecialLevelScores();
        }
        UpdateEndButtons();
    }

    /// <summary>
    /// The target slides along its row with the mouse's x axis or the left and right keys, kept
    /// between the solid objects beside it. Pressing the left mouse button, the right one or the
    /// hold key over an object grabs it, and it follows the target while a button is held. While
    /// the left button is held, mouse movement aims instead, and releasing it flicks the object.
    /// The left button over nothing fires a held powerup the way the target last aimed.
    /// </summary>
    private void UpdatePlayer(float dt)
    {
        Target target = TargetPlayer[0];
        Vector2 mouse = new Vector2(Input.GetAxis("MouseX"), -Input.GetAxis("MouseY")) * CTMain.PlayerOptions.MouseSensitivity * Sensitivity[0];
        if (Input.GetKey(CTMain.PlayerOptions.KeyPrecision))
        {
            mouse *= 0.25f;
        }
        if (IgnoreRecentMouseMovement)
        {
            mouse = Vector2.zero;
            IgnoreRecentMouseMovement = false;
        }
        if (Input.GetMouseButtonDown(0))
        {
            RelativeMousePosition = Vector2.zero;
        }

        if (lvlDragObject[0] == null)
        {
            lvlHighlightObject[0] = LevelCurrent.ListAllObjects.Find(lo => lo.BoundingRect.Overlaps(target.BoundingRect) && (lo.Type == typeof(InfoPoint) || (lo is PhysObject
                && lo.IsPhysical && !lo.IsNotFlickable && !lo.Captured && lo.Type != typeof(Target) && lo.Type != typeof(BossBot) && !(lo is Critter && ((Critter)lo).Dead))));
            PhysObject grab = lvlHighlightObject[0] as PhysObject;
            if (grab != null && (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetKeyDown(CTMain.PlayerOptions.KeyHold)))
            {
                lvlDragObject[0] = grab;
                grab.IsBeingDragged = true;
            }
            else if (lvlHighlightObject[0] == null && Input.GetMouseButtonDown(0))
            {
                Powerup.UsePowerup(0, PowerupSlot1[0] != PowerupType.None ? 0 : 1, target.Position, new Vector2(Mathf.Sin(target.Rotation), -Mathf.Cos(target.Rotation)));
            }
        }
        ReadInfoPoint();

        PhysObject held = lvlDragObject[0];
        bool aiming = held != null && (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0));
        if (aiming)
        {
            RelativeMousePosition += mouse;
        }
        else
        {
            float move = (UseMouseToMove ? mouse.x : 0f) + ((Input.GetKey(CTMain.PlayerOptions.KeyRight) ? 1f : 0f) - (Input.GetKey(CTMain.PlayerOptions.KeyLeft) ? 1f : 0f)) * 512f * dt;
            target.Position = new Vector2(Mathf.Clamp(target.Position.x + move, MouseMovementTargetCollider.xMin + target.BoundingRect.width / 2f,
                MouseMovementTargetCollider.xMax - target.BoundingRect.width / 2f), target.Position.y);
        }
        posTargetPlayer[0] = target.Position;

        // Full power is 256 units of mouse travel. The flick goes the way the mouse moved, or the
        // opposite way for a player whose controls are inverted.
        Vector2 aim = CTMain.PlayerInfo.Invert == 1 || CTMain.PlayerInfo.Invert == 3 ? -RelativeMousePosition : RelativeMousePosition;
        fArrowScale[0] = aiming ? Mathf.Clamp01(RelativeMousePosition.magnitude / 256f) : 0f;
        Vector2 flick = aim.normalized * 1100f * fArrowScale[0];
        if (fArrowScale[0] > 0f)
        {
            target.Rotation = Mathf.Atan2(aim.y, aim.x) + Mathf.PI / 2f;
        }

        if (Input.GetKeyDown(CTMain.PlayerOptions.KeyPreview) && !Tutorial.DisallowPreview)
        {
            GhostVisible = !GhostVisible;
        }
        if (Input.GetKeyDown(CTMain.PlayerOptions.KeyGhost) && PhysObject.GhostAvailable)
        {
            PhysObject.GhostVisible = !PhysObject.GhostVisible;
            UsedAimingTools |= PhysObject.GhostVisible;
        }
        if (GhostVisible && fArrowScale[0] > 0f)
        {
            PreviewFlick(held, flick);
        }

        bool flicked = held != null && Input.GetMouseButtonUp(0) && fArrowScale[0] > 0.05f;
        if (flicked)
        {
            held.Velocity = flick;
            CTMain.Audio.PlaySound(SoundType.TargetFlick);
            StoreGhostColorAndScale(aim.normalized * fArrowScale[0]);
            PhysObject.GhostObject = held;
            PhysObject.GhostTimer = 0f;
            PhysObject.GhostTimerStep = 0;
            PhysObject.GhostVisible = false;
            if (FlickHandler != null)
            {
                FlickHandler(held, 0);
            }
        }
        if (held != null && (flicked || (!Input.GetMouseButton(0) && !Input.GetMouseButton(1) && !Input.GetKey(CTMain.PlayerOptions.KeyHold))))
        {
            held.IsBeingDragged = false;
            lvlDragObject[0] = null;
            RelativeMousePosition = Vector2.zero;
            fArrowScale[0] = 0f;
        }
    }

    /// <summary>
    /// Double clicking while the target is on an info point opens its message.
    /// </summary>
    private void ReadInfoPoint()
    {
        InfoPoint info = lvlHighlightObject[0] as InfoPoint;
        msgReadMessage.Visible = info != null;
        doubleClickTimer -= Time.deltaTime;
        if (info != null && Input.GetMouseButtonDown(0))
        {
            if (doubleClickTimer > 0f)
            {
                CTHUD.CurrentMessageBox = new MessageBox(info.Message, CTMain.Font36, MessageBoxPrompt.Okay, 640, 480);
            }
            doubleClickTimer = 0.5f;
        }
    }

    /// <summary>
    /// Steps a copy of the held object through about a second of flight and keeps one dot per
    /// eight steps. Using the preview costs the level's aiming tools penalty.
    /// </summary>
    private void PreviewFlick(PhysObject held, Vector2 flick)
    {
        UsedAimingTools = true;
        lvlGhostObject.IsGhostObject = true;
        lvlGhostObject.CustomCollisionList.Clear();
        lvlGhostObject.BoundingRect = held.BoundingRect;
        lvlGhostObject.Position = held.Position;
        lvlGhostObject.Velocity = flick;
        lvlGhostObject.Gravity = held.Gravity;
        lvlGhostObject.Bounce = held.Bounce;
        for (int i = 0; i < GhostDots * 8; i++)
        {
            lvlGhostObject.Update(LevelCurrent, 0.016f);
            if (i % 8 == 7)
            {
                GhostPosition[i / 8] = lvlGhostObject.Position;
            }
        }
        GhostArrowAngle = Mathf.Atan2(lvlGhostObject.Velocity.y, lvlGhostObject.Velocity.x);
    }

    /// <summary>
    /// Samples the last flicked object's path into the ghost every GhostTimerThreshold seconds;
    /// the ghost can be shown once all its points are taken.
    /// </summary>
    private static void RecordGhost(float dt)
    {
        if (PhysObject.GhostObject == null || PhysObject.GhostAvailable)
        {
            return;
        }
        PhysObject.GhostTimer += dt;
        if (PhysObject.GhostTimer >= PhysObject.GhostTimerThreshold)
        {
            PhysObject.GhostTimer = 0f;
            PhysObject.GhostVectors[PhysObject.GhostTimerStep++] = PhysObject.GhostObject.Position;
            PhysObject.GhostArrowAngle = Mathf.Atan2(PhysObject.GhostObject.Velocity.y, PhysObject.GhostObject.Velocity.x);
            PhysObject.GhostAvailable = PhysObject.GhostTimerStep >= PhysObject.GhostTimerStepThreshold;
        }
    }

    /// <summary>
    /// Physical objects that leave the screen at the sides or bottom are removed, critters as a
    /// fall. Then every object scheduled for removal leaves the level.
    /// </summary>
    private void RemoveObjects()
    {
        for (int i = LevelCurrent.ListAllObjects.Count - 1; i >= 0; i--)
        {
            LevelObject lo = LevelCurrent.ListAllObjects[i];
            if (lo is PhysObject && !lo.ScheduleRemoval && (lo.BoundingRect.Overlaps(BoundDown) || lo.BoundingRect.Overlaps(BoundLeft) || lo.BoundingRect.Overlaps(BoundRight)))
            {
                lo.ScheduleRemoval = true;
                if (lo.Type == typeof(Critter) && !((Critter)lo).Dead)
                {
                    ((Critter)lo).NotifyOfFall();
                }
            }
            if (lo.ScheduleRemoval)
            {
                lo.Unsubcribe();
                LevelCurrent.ListAllObjects.RemoveAt(i);
                if (lo == lvlDragObject[0])
                {
                    lvlDragObject[0] = null;
                }
            }
        }
    }

    private void EndLevel(bool everythingDied)
    {
        if (everythingDied)
        {
            msgEverythingDied.Visible = msgFailureRestart.Visible = msgFailureQuit.Visible = true;
            return;
        }
        foreach (LevelObject lo in LevelCurrent.ListAllObjects)
        {
            if (lo.Type == typeof(Elevator))
            {
                ((Elevator)lo).LevelEnding = true;
            }
        }
    }

    /// <summary>
    /// Each end-of-level button shows left of its message. Next ends the level into the next one;
    /// retry and the menu buttons work as the pause box's restart and quit buttons.
    /// </summary>
    private void UpdateEndButtons()
    {
        PlaceButton(btnRestart, msgSpecialRetry.Visible ? msgSpecialRetry : msgFailureRestart);
        PlaceButton(btnQuit, msgSpecialQuit.Visible ? msgSpecialQuit : msgFailureQuit);
        PlaceButton(btnNext, msgVictoryNext);
        PlaceButton(btnMenu, msgVictoryMenu);
        PlaceButton(btnInsufficient, msgVictoryIns);
        if (!btnRestart.WasClicked && !btnQuit.WasClicked && !btnNext.WasClicked && !btnMenu.WasClicked && !btnInsufficient.WasClicked)
        {
            return;
        }
        CTHUD.RestartButton.WasClicked |= btnRestart.WasClicked;
        CTHUD.QuitButton.WasClicked |= btnQuit.WasClicked || btnMenu.WasClicked || btnInsufficient.WasClicked;
        EndLevelCheck |= btnNext.WasClicked;
        msgEverythingDied.Visible = msgSpecialComplete.Visible = msgSpecialRetry.Visible = msgSpecialQuit.Visible = msgFailureRestart.Visible
            = msgFailureQuit.Visible = msgVictoryNext.Visible = msgVictoryMenu.Visible = msgVictoryIns.Visible = false;
    }

    private static void PlaceButton(MenuButton button, Message msg)
    {
        button.Visible = msg.Visible;
        button.Position = new Vector2(msg.Position.x - button.RectClickArea.width - 16f, msg.Position.y + (msg.Dimensions.y - button.RectClickArea.height) / 2f);
        button.Update();
        // The buttons are taller than their rows are apart: a click counts for the row it falls in.
        button.WasClicked &= Mathf.Abs(CTMain.MousePoint.y - msg.Position.y - msg.Dimensions.y / 2f) < msg.Dimensions.y / 2f + 8f;
    }
}

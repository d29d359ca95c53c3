/*
 * Runs the on-screen prompts of two tutorial levels as step machines, choosing between them by the
 * current level's name. ActuallyStart fills in the prompt texts once the main menu is up; after
 * that, Update either resets both tutorials or hands each frame to UpdateTut1 or UpdateTut2. Each
 * step waits for a player action and then calls Nudge, which pushes the prompt off to the right.
 * Once the prompt has slid far enough, the step index advances and the next prompt slides in from
 * the left. Both tutorials share vecXOffset and the three timers, and the meaning of the timers
 * changes from step to step.
 */
using UnityEngine;
using System.Collections;
using System;

public class Tutorial : MonoBehaviour {
    /// <summary>
    /// Scratch values whose meaning depends on the step: elapsed seconds, pixels travelled, a
    /// remembered x position, a latch or an elevator height. ResetTimers clears all three.
    /// </summary>
    private float timer;
    private float timer2;
    private float timer3;
	/// <summary>
	/// Raised when the second tutorial starts. It is lowered when a non-pause message box opens at
	/// step 1, or when Update resets the tutorials.
	/// </summary>
	internal static bool DisallowPreview;
    /// <summary>
    /// Pixels per second at which prompts slide in and out. At 512, a prompt starting at -(512 +
    /// 128) = -640 comes to rest in 1.25 s.
    /// </summary>
    public float SwooshSpeed = 512;
    public float Tut1Width = 512;
    public Vector2 Tut1Pos = new Vector2(128, 128);
    public float Tut2Width = 512;
    public Vector2 Tut2Pos = new Vector2(256, 256);
    string strLevel1 = "Introduction to Dysfunction";
    string strLevel2 = "Another Euphorial Tutorial";
    /// <summary>
    /// The Highlights and Endlights arrays run parallel to the texts, one pair per step, and are
    /// passed along with the text to CTHUD.AddRichColor when drawing.
    /// </summary>
    string[] strTut1 = new string[6];       //introduction
    string[] strTut1Highlights = new string[6];
    string[] strTut1Endlights = new string[6];
    /// <summary>
    /// Current step of the first tutorial. A value of -1 means not started, and UpdateTut1 then
    /// sets up the first slide-in.
    /// </summary>
    int iTut1 = -1;
    string[] strTut2 = new string[5];       //dialog boxes, previsualizadores
    string[] strTut2Highlights = new string[5];
    string[] strTut2Endlights = new string[5];
    int iTut2 = -1;
    public static Tutorial Instance = null;
    /// <summary>
    /// Horizontal offset of the prompt from its resting place: negative while sliding in from the
    /// left, zero at rest, positive while swooshing out to the right.
    /// </summary>
    Vector2 vecXOffset = Vector2.zero;
    /// <summary>
    /// Waits frame by frame until CTMain.Instance exists and the game is at the main menu, so the
    /// player's key bindings can be read. The key names are read once here and built into the
    /// texts.
    /// </summary>
    IEnumerator ActuallyStart() {
        while (CTMain.Instance == null || CTMain.GameState != GameState.MainMenu) {
            yield return new WaitForEndOfFrame();
        }
        strTut1[0] = "This is a Critter. Your job is to save him and his friends.";
        strTut1Highlights[0] = "Critter";
        strTut1Endlights[0] = "Critter";
        strTut1[1] = "Move your target over the Critter and hold Right Click or hold the " + CTMain.PlayerOptions.KeyHold + " key keep him in place.";
        strTut1Highlights[1] = CTMain.PlayerOptions.KeyHold + " ";
        strTut1Endlights[1] = " key";
        strTut1[2] = "Good job!\n\nNow wiggle your mouse a bit while you hold him. Shake the poor bastard around.";
        strTut1Highlights[2] = "BUTTS";
        strTut1Endlights[2] = "POOP";
        strTut1[3] = "Excellent!\n\nWhile holding him, hold down Left Click and move the mouse to start powering up a flick.";
        strTut1Highlights[3] = "Left";
        strTut1Endlights[3] = "Click";
        strTut1[4] = "Aim the arrow at the Elevator and then let go of the mouse button to flick the Critter into the Elevator.";
        strTut1Highlights[4] = "Elevator";
        strTut1Endlights[4] = "Elevator";
        strTut1[5] = "Bangin'.\n\nYou end levels by getting Critters to the Elevator.";
        strTut1Highlights[5] = "Bangin'.";
        strTut1Endlights[5] = "Bangin'.";
        // Each text goes through FormatString with Font36 and Tut1Width only after the key name
        // has been inserted.
        for (int i = 0; i < strTut1.Length; i++) {
            strTut1[i] = CTMain.Instance.FormatString(strTut1[i],CTMain.Font36,Tut1Width);
        }
        strTut2[0] = "Some levels have orange dialog boxes that you can read in lieu of the game assaulting you with tutorial text.";
        strTut2Highlights[0] = "dialog";
        strTut2Endlights[0] = "boxes";
        strTut2[1] = "Double click the dialog box to read it now.";
        strTut2Highlights[1] = "Double";
        strTut2Endlights[1] = "click";
        strTut2[2] = "Saving the Critters will require a tough dropping angle.\n\nTap the " + CTMain.PlayerOptions.KeyPreview + " key to turn on Preview Mode.";
        strTut2Highlights[2] = " " + CTMain.PlayerOptions.KeyPreview;
        strTut2Endlights[2] = "key";
        strTut2[3] = "Start aiming. You can see your trajectory now, but using Preview gives you a -1 Critter Penalty for the level.";
        strTut2Highlights[3] = "-1";
        strTut2Endlights[3] = "Penalty";
        strTut2[4] = "Since this is a magnanimous tutorial level, we'll ignore the penalty this one time.\n\nWe're the best.";
        strTut2Highlights[4] = "We're";
        strTut2Endlights[4] = "best.";
        for (int i = 0; i < strTut2.Length; i++) {
            strTut2[i] = CTMain.Instance.FormatString(strTut2[i], CTMain.Font36, Tut2Width);
        }
    }
    /// <summary>
    /// Registers the singleton and leaves the text setup to the coroutine, which waits for CTMain.
    /// </summary>
    void Start() {
        Instance = this;
        StartCoroutine(ActuallyStart());
    }
    /// <summary>
    /// True only between a Nudge and the end of the slide-out. The step checks in UpdateTut1 are
    /// skipped while a prompt is leaving.
    /// </summary>
    bool SwooshingOut {
        get {
            if (vecXOffset.x > 0) {
                return true;
            }
            return false;
        }
    }
    void Update() {
        if (CTMain.CTIngame != null && CTIngame.LevelCurrent != null) {
            if (CTMain.GameState == GameState.Ingame || CTMain.GameState == GameState.Preview) {
                // Until the second tutorial reaches step 1, colored objects are painted
                // transparent black and Critters are hidden. UpdateTut2 shows the Critters again
                // at step 2.
                if (CTIngame.LevelCurrent.Name == strLevel2 && iTut2 < 1) {
                    foreach (LevelObject lo in CTIngame.LevelCurrent.ListAllObjects) {
                        if (lo.Type == typeof(LevelColoredObject)) {
                            lo.Color = CTHUD.cBlackA0;
                        } else if (lo.Type == typeof(Critter)) {
                            lo.Visible = false;
                        }
                    }
                }
            }
        }
        // Because && binds tighter than ||, an active transition on its own resets both tutorials,
        // while the death and reset messages count only when a level is loaded. Both indices
        // return to -1, so each tutorial starts over on its next frame.
        if (Transition.Instance.TransitionRenderer.enabled || CTIngame.LevelCurrent != null && (CTMain.CTIngame.msgEverythingDied.Visible || CTMain.CTIngame.msgResetLevel.Visible)) {
            iTut1 = iTut2 = -1;
            // Cancels pending Nudge calls, so a start delay scheduled earlier cannot advance the
            // restarted tutorial.
            for (int i = 0; i < 128; i++) {
                CancelInvoke("Nudge");
            }
            ResetTimers();
			DisallowPreview = false;
            return;
        }
        if (CTMain.CTIngame != null && CTIngame.LevelCurrent != null) {
            if (CTMain.GameState == GameState.Ingame || CTMain.GameState == GameState.Preview) {
                // Leaving a tutorial level sets its index back to -1, so coming back replays it
                // from the first step.
                if (CTIngame.LevelCurrent.Name == strLevel1) {
                    UpdateTut1();
                } else {
                    iTut1 = -1;
                }
                if (CTIngame.LevelCurrent.Name == strLevel2) {
                    UpdateTut2();
                } else {
                    iTut2 = -1;
                }
            }
        }
    }
    /// <summary>
    /// Setting the offset to 1 makes SwooshingOut true and starts the slide-out. The step itself
    /// advances only once the offset passes 1290.
    /// </summary>
    void Nudge() {
        vecXOffset.x = 1;
        if (!CTHUD.MessageBoxOpen) {
            CTMain.Audio.PlaySound(AudioManager.sndMenuMove);
        }
    }
    void ResetTimers() {
        timer = timer2 = timer3 = 0;
    }
    void UpdateTut1() {
        // First frame on the level: the prompt is placed fully off-screen to the left, for example
        // at -(512 + 128) = -640, and the first advance is scheduled three seconds later.
        if (iTut1 == -1) {
            vecXOffset.x = -Tut1Width - Tut1Pos.x;
            this.iTut1 = 0;
            Invoke("Nudge",3);
        }
        // Step 1 needs an object held by right mouse or the hold key for 0.5 s without letting go.
        // Releasing, or having nothing dragged, clears the timer.
        if (iTut1 == 1 && !SwooshingOut) {
            if (CTIngame.lvlDragObject[0]!= null) {
                if (Input.GetKey(KeyCode.Mouse1) || Input.GetKey(CTMain.PlayerOptions.KeyHold)) {
                    timer += Time.deltaTime;
                    if (timer >= 0.5f) {
                        ResetTimers();
                        Nudge();
                    }
                } else {
                    ResetTimers();
                }
            } else {
                ResetTimers();
            }
        }
        // Step 2 adds up the horizontal travel of the dragged object: timer3 holds the last x and
        // timer the total. Moving from x 100 to 160 and back to 100 counts 120 pixels, and 256
        // pixels advance the step.
        if (iTut1 == 2 && !SwooshingOut) {
            // A remembered x of 0 means none yet, so the first frame only records the position.
            if (timer3 == 0 && CTIngame.lvlDragObject[0] != null) {
                timer3 = CTIngame.lvlDragObject[0].Position.x;
            }
            if (CTIngame.lvlDragObject[0] != null && timer3 != 0) {
                timer2 = CTIngame.lvlDragObject[0].Position.x;
                timer += Mathf.Abs(timer2 - timer3);
                timer3 = timer2;
                if (timer >= 256) {
                    Nudge();
                    ResetTimers();
                }
            }
        }
        // Step 3 counts time while the arrow scale is above 0.33 and advances after 0.67 s. The
        // count is kept, not cleared, when the scale drops back.
        if (iTut1 == 3 && !SwooshingOut) {
            if (CTIngame.fArrowScale[0] > 0.33f) {
                timer += Time.deltaTime;
            }
            if (timer > 0.67f) {
                Nudge();
                ResetTimers();
            }
        }
        // Step 4 adds the frame time once per captured Critter each frame, so two captured
        // Critters reach 0.67 s in half the time.
        if (iTut1 == 4 && !SwooshingOut) {
            foreach (LevelObject lo in CTIngame.LevelCurrent.ListAllObjects) {
                if (lo.Type == typeof(Critter)) {
                    Critter c = (Critter)lo;
                    if (c.Captured) {
                        timer += Time.deltaTime;
                        if (timer > 0.67f) {
                            Nudge();
                            ResetTimers();
                        }
                    }
                }
            }
        }
        // The elevator is disabled up to step 2 and enabled for steps 3 and 4. Later steps leave
        // it as it is.
        if (iTut1 < 3) {
            CTIngame.LevelCurrent.Elevator1.Enabled = false;
        } else if (iTut1 >= 3 && iTut1 < 5) {
            CTIngame.LevelCurrent.Elevator1.Enabled = true;
        }
        // While a message box is open, the slide animation and the drawing both stop, so the
        // prompt freezes in place.
        if (CTHUD.MessageBoxOpen) { return; }
        if (vecXOffset.x < 0) {
            vecXOffset.x += SwooshSpeed * Time.deltaTime;
            if (vecXOffset.x >= 0) {
                vecXOffset.x = 0;
            }
        }
        // The slide-out runs to 1290 pixels, about 2.5 s at 512 px/s. Then the step advances and
        // the next prompt restarts off-screen left.
        if (vecXOffset.x > 0) {
            vecXOffset.x += SwooshSpeed * Time.deltaTime;
            if (vecXOffset.x >= 1290) {
                iTut1++;
				vecXOffset.x = -Tut1Width - Tut1Pos.x;
				CTMain.Audio.PlaySound(AudioManager.sndMenuMove);
            }
        }
        // Draws a black outline first, then the text with its highlight span in red, and only
        // until the elevator has departed.
        if (!CTIngame.LevelCurrent.Ruleset.Tracker_ElevatorDeparted) {
            CTMain.CTHUD.DrawOutline(CTMain.Font36, strTut1[iTut1], Tut1Pos + vecXOffset, CTHUD.cBlack, 1);
            CTMain.SpriteBatch.DrawString(CTMain.Font36,CTHUD.AddRichColor(strTut1[iTut1],strTut1Highlights[iTut1],strTut1Endlights[iTut1],Color.red), Tut1Pos + vecXOffset, CTHUD.cWhite);
        }
    }
    void UpdateTut2() {
        // Start of the second tutorial: the first advance waits six seconds, and preview is
        // blocked from the start.
        if (iTut2 == -1) {
            vecXOffset.x = -Tut2Width - Tut2Pos.x;
            iTut2 = 0;
            Invoke("Nudge", 6);
			DisallowPreview = true;
        }
        // While no message box is open, step 1 destroys every breakable object each frame and
        // schedules it for removal.
        if (iTut2 == 1 && !CTHUD.MessageBoxOpen) {
            foreach (LevelObject lo in CTIngame.LevelCurrent.ListAllObjects) {
                if (lo.Type == typeof(LevelBreakableObject)) {
                    LevelBreakableObject lbo = (LevelBreakableObject)lo;
                    lbo.Destroy();
                    lbo.ScheduleRemoval = true;
                }
            }
        }
		// Opening any message box except the pause box ends step 1 and allows preview again. The
		// slide-out waits until the box closes, because the animation below returns early while a
		// box is open.
		if (iTut2 == 1 && CTHUD.MessageBoxOpen && CTHUD.CurrentMessageBox != CTMain.CTIngame.mboxPause) {
			ResetTimers();
			Nudge ();
			DisallowPreview = false;
		}
        if (iTut2 == 2 && Input.GetKeyDown(CTMain.PlayerOptions.KeyPreview)) {
			ResetTimers ();
			// Records the elevator height when preview is turned on. The elevator check below uses it.
			timer3 = CTIngame.LevelCurrent.Elevator1.Position.y;
			Nudge ();
        }
        // Step 3 advances once the first Critter is saved, but only while the prompt is at rest,
        // so it cannot cut off a prompt still sliding in.
        if (iTut2 == 3 && CTIngame.LevelCurrent.Ruleset.Tracker_FirstCritterSaved && vecXOffset.x == 0) {
            timer = timer2 = 0;
            Nudge();
        }
        // Once the elevator's y drops below the height recorded at step 2, one Critter is added to
        // the saved count. Setting timer2 to 1 stops this repeating until ResetTimers or step 3's
        // advance clears it.
        if (CTIngame.LevelCurrent.Elevator1.Position.y < timer3 && timer2 == 0) {
            timer2 = 1;
            CTIngame.LevelCurrent.Ruleset.Tracker_CrittersSaved += 1;
        }
        if (CTHUD.MessageBoxOpen) { return; }
		if (vecXOffset.x < 0) {
			vecXOffset.x += SwooshSpeed * Time.deltaTime;
			if (vecXOffset.x >= 0) {
				vecXOffset.x = 0;
			}
		}
        if (vecXOffset.x > 0) {
            vecXOffset.x += SwooshSpeed * Time.deltaTime;
            if (vecXOffset.x >= 1290) {
                iTut2++;
				vecXOffset.x = -Tut2Width - Tut2Pos.x;
				CTMain.Audio.PlaySound(AudioManager.sndMenuMove);
            }
        }
        // Here the elevator is enabled only at step 3. From step 4 on, it keeps whatever state it
        // had.
        if (iTut2 < 3) {
            CTIngame.LevelCurrent.Elevator1.Enabled = false;
        } else if (iTut2 == 3) {
            CTIngame.LevelCurrent.Elevator1.Enabled = true;
        }
        // During step 2, every frame, colored objects are disabled, made non-solid and intangible,
        // and the Critters hidden by Update are shown again.
        if (iTut2 == 2) {
            foreach (LevelObject lo in CTIngame.LevelCurrent.ListAllObjects) {
                if (lo.Type == typeof(LevelColoredObject)) {
                    lo.Enabled = false;
                    lo.IsSolidObject = false;
                    lo.CollisionRules = CollisionRules.Intangible;
                } if (lo.Type == typeof(Critter)) {
                    lo.Visible = true;
                }
            }
        }
        // The length check stops drawing once the last step has swooshed out and the index has run
        // past the texts.
        if (!CTIngame.LevelCurrent.Ruleset.Tracker_ElevatorDeparted && !CTHUD.MessageBoxOpen && iTut2 < strTut2.Length) {
            CTMain.CTHUD.DrawOutline(CTMain.Font36, strTut2[iTut2], Tut2Pos + vecXOffset, CTHUD.cBlack, 1);
            CTMain.SpriteBatch.DrawString(CTMain.Font36, CTHUD.AddRichColor(strTut2[iTut2], strTut2Highlights[iTut2], strTut2Endlights[iTut2], Color.red), Tut2Pos + vecXOffset, CTHUD.cWhite);
        }
    }
}

/*
 * Reads mouse and keyboard state each frame and writes the results into shared static state on
 * CTMain, CTHUD, CTIngame and other managers; no events are raised here. Update first handles
 * clicks on three link areas inside the about box, records the game state and mouse point, and
 * marks which clickable HUD messages were clicked this frame. It then runs a developer console:
 * holding A and L enables it, backquote opens and closes a prompt box, and the entered text is
 * lowercased, matched against fixed command words, run once and cleared. Static helpers scale the
 * mouse position and adjust velocity input.
 */
using UnityEngine;
using System;

using Extensions;

/// <summary>
/// InputManager receives user input and passes it along to other classes that are
/// listening for events.
/// </summary>
public class InputManager : MonoBehaviour
{
    #region About links

    /// <summary>
    /// Only the sizes of these three link areas are fixed; their x and y are placeholders that
    /// Update moves each frame to sit inside the current message box.
    /// </summary>
    private Rect AboutLink1 = new Rect(0, 0, 142, 32);
    private Rect AboutLink2 = new Rect(0, 0, 170, 32);
    private Rect AboutLink3 = new Rect(0, 0, 286, 32);

    #endregion


    #region Constructors

    public InputManager()
    {
    }

    #endregion


    #region Fields

    /// <summary>
    /// Set to true by StoreInputStates; nothing in this class resets it.
    /// </summary>
    public static bool RecentChange;
    public static string DebugCommand = string.Empty;
    /// <summary>
    /// Flipped by the "wm" console command.
    /// </summary>
    public static bool ShowWaterMask = true;

    /// <summary>
    /// Static, so one prompt box is shared by every InputManager and built lazily on the first
    /// Update.
    /// </summary>
    public static MessageBox mboxCommand;

    private static bool inputCheckP1 = false;
    private static bool inputCheckP2 = false;

    #endregion


    #region Unity Methods

    /// <summary>
    /// Unity calls this when spawned.
    /// </summary>
    void Start()
    {
        // Registers this instance in CTMain.
        CTMain.InputManager = this;
    }

    /// <summary>
    /// Update is called once per frame; processes input for this frame.
    /// </summary>
    public void Update()
    {
        // The box is created on the first frame and then reused for every console session, so the
        // prompt's settings stay the same across openings.
        if (mboxCommand == null)
        {
            mboxCommand = new MessageBox("Enter dev console command:", CTMain.Font24,
                MessageBoxPrompt.OkayAndCancel,
                512, 256);
        }

        if (CTHUD.CurrentMessageBox != null)
        {
            // Each link is 26 px in from the box's left edge and 321, 354 and 386 px below its
            // top. For a front rect at (100, 50), AboutLink1 lands at (126, 371), AboutLink2 at
            // (126, 404) and AboutLink3 at (126, 436).
            AboutLink1.x = CTHUD.CurrentMessageBox.DrawRectFront.x + 26;
            AboutLink1.y = CTHUD.CurrentMessageBox.DrawRectFront.y + 40 + 281;

            AboutLink2.x = CTHUD.CurrentMessageBox.DrawRectFront.x + 26;
            AboutLink2.y = CTHUD.CurrentMessageBox.DrawRectFront.y + 40 + 314;

            AboutLink3.x = CTHUD.CurrentMessageBox.DrawRectFront.x + 26;
            AboutLink3.y = CTHUD.CurrentMessageBox.DrawRectFront.y + 40 + 346;

            // Links react only when the About box is showing and its current image index is 2.
            if (CTHUD.CurrentMessageBox == CTMain.CTMainMenu.mboxInAbout && CTHUD.CurrentMessageBox.TexCurrentImage == 2)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // The checks run in the order link 2, link 1, link 3, and only the first area
                    // that contains the mouse opens a page, so one click opens at most one page.
                    if (MyExtensions.Contains2(AboutLink2, CTMain.MousePoint))
                    {
                        // Opens the page for the second link area.
                        PCOperations.OpenWebpage("https://twitter.com/#!/ExampleDeveloper");
                    }
                    else if (MyExtensions.Contains2(AboutLink1, CTMain.MousePoint))
                    {
                        // Opens the page for the first link area.
                        PCOperations.OpenWebpage("http://www.studio.example");
                    }
                    else if (MyExtensions.Contains2(AboutLink3, CTMain.MousePoint))
                    {
                        // Opens the page for the third link area.
                        PCOperations.OpenWebpage("http://www.facebook.com/ExampleStudio/");
                    }
                }
            }

        }

        // Copied each frame, so OldState holds the state as it was when this Update ran.
        CTHUD.OldState = CTMain.GameState;

        // MousePoint is not changed in this method, so after this line the two points are equal
        // for the rest of the frame.
        CTMain.OldMousePoint = CTMain.MousePoint;

        foreach (Message msg in CTHUD.MessageList)
        {
            // Every message's click flag is cleared first, so WasClicked is true for at most the
            // one frame in which the button went down.
            msg.WasClicked = false;

            //Ignore message clicks when a message box is open
            if (CTHUD.CurrentMessageBox == null || !CTHUD.CurrentMessageBox.Visible)
            {
                // A click counts only on the frame the left button goes down, while the message is
                // visible and clickable and its ClickZone contains the mouse point.
                if (msg.Visible && msg.IsClickable &&
                    MyExtensions.Contains2(msg.ClickZone, CTMain.MousePoint) && Input.GetMouseButtonDown(0))
                {
                    msg.WasClicked = true;
                }
            }
        }

        // The trial flag is copied again every frame, so a change reported by GuideLink reaches
        // the main menu on the next Update.
        CTMainMenu.TrialModeStatus = GuideLink.IsTrialMode;


        #region DevConsole commands

        // Both keys must be held in the same frame; this only turns the console on, and nothing
        // here turns it off.
        if (Input.GetKey(KeyCode.A) && Input.GetKey(KeyCode.L))
        {
            CTMain.DevConsole = true;
        }

        //Debug console toggling
        if (CTMain.GameState != GameState.MainMenu && CTMain.DevConsole)
        {
            // Backquote with no open message box shows the console prompt and its text box, then
            // returns at once, so no command is run on the frame the console opens.
            if (CTMain.CTHUD != null && CTHUD.CurrentMessageBox == null
                && Input.GetKeyDown(KeyCode.BackQuote))
            {
                CTHUD.CurrentMessageBox = mboxCommand;

                CTMain.UIShowTextbox();

                StoreInputStates();

                return;
            }
            else if (CTMain.CTHUD != null && CTHUD.CurrentMessageBox != null
               && CTHUD.CurrentMessageBox == mboxCommand
               && Input.GetKeyDown(KeyCode.BackQuote))
            {
                // A second backquote while the console box is showing reads the typed text, closes
                // the box and hides its buttons. The command then runs further down in this same
                // frame.
                DebugCommand = CTMain.UIRetrieveText();

                CTHUD.CurrentMessageBox = null;
                CTHUD.OkayButton.Visible = CTHUD.CancelButton.Visible = false;
                CTHUD.CloseButton.ResetWasClicked();
                CTHUD.CancelButton.ResetWasClicked();
            }

            #region Command tyree

            // Commands are compared after lowercasing, so "TSA" and "tsa" both match. Separate ifs
            // are used, but exact words cannot match each other, so at most one command runs per
            // entry.
            if (DebugCommand != string.Empty)
            {
                DebugCommand = DebugCommand.ToLower();

                if (DebugCommand == "unlocked")
                {
                    CTMain.CTMainMenu.bDebugUnlocked = !CTMain.CTMainMenu.bDebugUnlocked;
                    print("Levels unlocked set to: " + CTMain.CTMainMenu.bDebugUnlocked);
                }

                if (DebugCommand == "tsa")
                {
                    CTHUD.ShowTitleSafeArea = !CTHUD.ShowTitleSafeArea;
                }

                if (DebugCommand == "fluids")
                {
                    FluidManager.Debugging = !FluidManager.Debugging;
                }

                //Enables all elevators and moves waiting critters to one of them
                if (DebugCommand == "perfect")
                {
                    // Ends up holding the last elevator found in the list; disabled critters are
                    // moved to its position below.
                    LevelObject ele = null;

                    foreach (LevelObject obj in CTIngame.LevelCurrent.ListAllObjects)
                    {
                        //Enable all elevators, cache one for later
                        if (obj.Type == typeof(Elevator))
                        {
                            ele = obj;
                            obj.Enabled = true;
                        }
                    }

                    //after cache, bring all critters to safety...
                    foreach (LevelObject obj in CTIngame.LevelCurrent.ListAllObjects)
                    {
                        if (obj.Type == typeof(Critter))
                        {
                            Critter c = (Critter)obj;

                            // Critters that are not enabled are moved to the elevator. Enabled
                            // critters that are not Permanent are killed with the Impaled death
                            // type, and the elevator is passed to Kill.
                            if (!c.Enabled)
                            {
                                c.Position = ele.Position;
                            }
                            else if (c.Enabled && !c.Permanent)
                            {
                                c.Kill(DeathType.Impaled, ele);
                            }
                        }
                    }
                }

                if (DebugCommand == "wm")
                {
                    ShowWaterMask = !ShowWaterMask;
                }

                if (DebugCommand == "uniqueid")
                {
                    // Each campaign level is scheduled for loading and the frame blocks in the
                    // empty loop until StorageHandler reports the load is finished; the retrieved
                    // level is held only in a local variable.
                    foreach (String strLevel in CTMainMenu.SPCampaignShadowList)
                    {
                        StorageHandler.ScheduleLoadLevel(strLevel, LoadLevelType.Campaign, false);
                        while (StorageHandler.LoadInProcess)
                        {
                            // wait...
                        }

                        Level lvl = null;
                        StorageHandler.RetrieveLevelSP(ref lvl);
                    }
                }

                if (DebugCommand == "bloom")
                {
                    CTMain.PlayerOptions.BloomEnabled = !CTMain.PlayerOptions.BloomEnabled;
                }

                if (DebugCommand == "bb")
                {
                    CTHUD.ShowBoundingBoxes = !CTHUD.ShowBoundingBoxes;
                }

                if (DebugCommand == "q")
                {
                    if (CTIngame.LevelCurrent != null)
                    {
                        // Plays the test fade-in effect at the centre of SCREENAREA, only while a
                        // level is loaded.
                        CTMain.ParticleManager.CreateFX_TestFadeIn(
                            new Vector2(CTMain.SCREENAREA.center.x, CTMain.SCREENAREA.center.y));
                    }
                }


                if (DebugCommand == "mousemove")
                {
                    CTIngame.UseMouseToMove = !CTIngame.UseMouseToMove;
                }

                // Matches "setcritterssaved" plus one separator character and at least one more
                // character. For "setcritterssaved 25" the text from index 17 is "25", so
                // PlayerCrittersSaved becomes 25. Text that is not a number, or lies outside
                // -32768 to 32767, is caught and ignored.
                if (DebugCommand.Length >= 18 && DebugCommand.Substring(0, 16) == "setcritterssaved")
                {
                    try
                    {
                        string cutString = DebugCommand.Substring(17, DebugCommand.Length - 17);
                        int amt = Convert.ToInt16(cutString);

                        CTMain.PlayerCrittersSaved = amt;
                    }
                    catch (FormatException) { }
                    catch (OverflowException) { }
                }

                if (DebugCommand == "ignoremouse")
                {
                    // Always sets the flag to false; this is not a toggle.
                    CTIngame.IgnoreRecentMouseMovement = false;
                }

                // Same layout as setcritterssaved: "hurtboss 50" takes the text from index 9,
                // giving 50, which becomes the HP of the last BossBot in the object list. The loop
                // stops after the first boss it finds.
                if (DebugCommand.Length >= 10 && DebugCommand.Substring(0, 8) == "hurtboss")
                {
                    try
                    {
                        string cutString = DebugCommand.Substring(9, DebugCommand.Length - 9);
                        float num = (float)Convert.ToInt16(cutString);

                        if (CTIngame.LevelCurrent != null)
                        {
                            for (int i = CTIngame.LevelCurrent.ListAllObjects.Count - 1; i >= 0; i--)
                            {
                                if (CTIngame.LevelCurrent.ListAllObjects[i].Type == typeof(BossBot))
                                {
                                    BossBot boss = (BossBot)CTIngame.LevelCurrent.ListAllObjects[i];

                                    boss.HP = num;
                                    break;
                                }
                            }
                        }
                    }
                    catch (FormatException) { }
                    catch (OverflowException) { }
                }

                if (DebugCommand == "killboss")
                {
                    if (CTIngame.LevelCurrent != null)
                    {
                        for (int i = CTIngame.LevelCurrent.ListAllObjects.Count - 1; i >= 0; i--)
                        {
                            if (CTIngame.LevelCurrent.ListAllObjects[i].Type == typeof(BossBot))
                            {
                                BossBot boss = (BossBot)CTIngame.LevelCurrent.ListAllObjects[i];

                                // Sets HP to 1 and then calls TakeDamage on the last BossBot in
                                // the list; no other boss is affected.
                                boss.HP = 1;
                                boss.TakeDamage();
                                break;
                            }
                        }
                    }
                }
               
                if (DebugCommand == "wb")
                {
                    // Creates a water balloon at the centre of SCREENAREA with zero velocity; the
                    // new object is not stored here.
                    puWaterBalloon pu = new puWaterBalloon(
                        new Vector2(CTMain.SCREENAREA.center.x, CTMain.SCREENAREA.center.y),
                        Vector2.zero);
                }

                // Cleared after every entry, so each command runs once even when no word matched
                // it.
                DebugCommand = string.Empty;
            }

            #endregion

        }

        #endregion
    }

    #endregion


    #region Input methods

    public static void StoreMouseInputStates()
    {
        // Divides the raw Unity mouse position by ScreenMatrixMultiplier and truncates the result;
        // with a multiplier of 1.5, a raw x of 960 becomes 640.
        CTMain.MousePoint = new Point(
           (int)(Input.mousePosition.x / CTMain.ScreenMatrixMultiplier.x),
           (int)(Input.mousePosition.y / CTMain.ScreenMatrixMultiplier.y));

        // Setting the old point equal to the new one means that no mouse movement is seen between
        // the two values right after this call.
        CTMain.OldMousePoint = CTMain.MousePoint;
    }

    /**
     * This method marks input as recently changed.
     */
    public static void StoreInputStates()
    {
        RecentChange = true;
    }

    /// <summary>
    /// Computes the center of where the button appears on screen; the mouse cursor is not moved.
    /// </summary>
    /// <param name="button">Button to center on</param>
    public static void CenterMouseOnButton(CommandButton button)
    {
        Point mouse;
        mouse.x = (int)(button.RectClickArea.center.x * CTMain.ScreenFraction);
        mouse.y = (int)(button.RectClickArea.center.y * CTMain.ScreenFraction);
    }

    /// <summary>
    /// Corrects velocity to ensure drop control is always used (if not indicating some other direction)
    /// </summary>
    /// <param name="velocity">Velocity to adjust if invalid</param>
    public static void CorrectVelocityInput(ref Vector2 velocity)
    {
        // Only an exactly zero vector is replaced, becoming (0, -1); any other vector, however
        // small, is left unchanged.
        if (velocity.x == 0.0f && velocity.y == 0.0f)
        {
            velocity.x = 0.0f;
            velocity.y = -1.0f;
        }
    }

    #endregion
}

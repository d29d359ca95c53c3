using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class controls a tutorial for a level in which some text is displayed
/// and you have to drag the critter to advance these texts.
/// </summary>
public class TutorialMobile : MonoBehaviour
{
    /// <summary>
    /// We need to have a reference of the canvas, since we need to change worldCamera 
    /// to get Mobile. Even though the camera reference is static there would be some
    /// lag happening if done in awake, so we do it in start.
    /// </summary>
    public Canvas Canvas;

    /// <summary>
    /// The RectTransform of the texts that need to be displayed on the event that a critter is being
    /// attempted to be dragged.
    /// </summary>
    public RectTransform[] Tutorial1Rects;

    /// <summary>
    /// The RectTransform of the texts that need to be displayed for the second step of
    /// the tutorial: a Banshee.
    /// </summary>
    public RectTransform[] Tutorial2Rects;

    /// <summary>
    /// The names of the levels in which a tutorial must be started
    /// </summary>
    public string[] TutorialLevels;

    /// <summary>
    /// The names of the routines in which other functions are called
    /// for completing the tutorial
    /// </summary>
    public string[] TutorialRoutines;

    /// <summary>
    /// The info dialog that opens at the end
    /// </summary>
    public Canvas InfoDialogCanvas;

    /// <summary>
    /// The time in seconds a tutorial text takes to slide in or out
    /// </summary>
    public float TextSpeed = 0.5f;

    #region For Tutorials1

    /// <summary>
    /// The game object(s) of the hand setup: a small smart-device or a large tablet
    /// </summary>
    public GameObject SpartanSmallDevice;
    public GameObject SpartanLargeDevice;

    /// <summary>
    /// All of the thumb indicators
    /// </summary>
    public Text[] SpartanThumbTexts;

    /// <summary>
    /// The variable to display which hand is pressed; there are two indices
    /// for when there are second thumbs, in principle it's not used.
    /// </summary>
    public Image[] SpartanHandsLR;
    public Image[] SpartanHandsLRLarge;
    private Image[] SpartanCurrentHands;

    /// <summary>
    /// The pointer that indicates where to press
    /// </summary>
    public Image SpartanPointerImage;

    #endregion

    #region Internal members

    /// <summary>
    /// A flag that is true when the current tutorial text is sliding in or out.
    /// This is to prevent multiple routines in the same state calling 
    /// slideTutorial.
    /// </summary>
    private bool isSlidingText;

    /// <summary>
    /// The text messaging system
    /// </summary>
    private string strMessage = string.Empty;
    private string strTemp = string.Empty;
    internal string strHand = "right";

    /// <summary>
    /// We need to remember the height of the critter whenAiming for the banshee
    /// jump, that is why here a field.
    /// </summary>
    float bansheeHeight = -1000f;

    /// <summary>
    /// Integer index of the active finger controlling the pointer; 0=left, 1=right
    /// </summary>
    private int iActiveHand;

    /// <summary>
    /// The timer that is used to pulse the active hand
    /// </summary>
    private float timerHand;

    #endregion

    /// <summary>
    /// Hides the critters and colored objects on the second tutorial level
    /// and sets up the camera of the canvas.
    /// </summary>
    void Awake()
    {
        // TutorialLevels must have at least two entries, because index 1 is read here whenever a
        // level is loaded.
        if (LevelLoader.LevelCurrent != null && LevelLoader.LevelCurrent.Name == TutorialLevels[1])
        {
            var critterChildren = LevelLoader.Instance.LevelContainer.GetComponentsInChildren<Critter2>();

            // Hacky but works. The critter breaks and explodes if you let it fall too early...
            foreach (var child in critterChildren)
            { child.Renderer.enabled = false; }
            var koChildren = LevelLoader.Instance.LevelContainer.GetComponentsInChildren<ColoredObject2>();
            foreach (var child in koChildren)
            { child.Renderer.enabled = false; }
        }

        // Start sets worldCamera again to the camera's second child, so the camera set here is
        // only used until then.
        Canvas.worldCamera = CamMobile.Instance.Camera;
        Canvas.renderMode = RenderMode.ScreenSpaceCamera;
    }

    /// <summary>
    /// This function checks if we need to be doing a tutorial on first
    /// level load based on the string array of level names.
    /// </summary>
    void Start()
    {
        if (LevelLoader.LevelCurrent != null)
        {
            for (int i = 0; i < TutorialLevels.Length; i++)
            {
                // TutorialRoutines is indexed in parallel with TutorialLevels, so it must be at
                // least as long. Only the first matching level starts a routine.
                if (TutorialLevels[i] == LevelLoader.LevelCurrent.Name && !string.IsNullOrEmpty(TutorialRoutines[i]))
                {
                    StartCoroutine(StartTutorialRoutine(TutorialRoutines[i]));
                    break;
                }
            }
        }
        Canvas.worldCamera = CamMobile.Instance.transform.GetChild(1).GetComponent<Camera>();

        // Disable the Invert and Trajectory buttons during the tutorial
        PauseIngame.Instance.OuterInvertButton.gameObject.SetActive(false);
        PauseIngame.Instance.OuterTrajectoryButton.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        // The guard handles PauseIngame or its button being gone already when this object is
        // destroyed, for example during scene teardown. Only the invert button is checked before
        // the trajectory button is used.
        if (PauseIngame.Instance && PauseIngame.Instance.OuterInvertButton)
        {
            PauseIngame.Instance.OuterInvertButton.gameObject.SetActive(true);
            PauseIngame.Instance.OuterTrajectoryButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Stores a message that a tutorial routine will pick up.
    /// </summary>
    /// <param name="message">The message to store.</param>
    public void QueueMessage(string message)
    {
        strMessage = message;
    }

    /// <summary>
    /// Returns the stored message and clears it.
    /// </summary>
    /// <returns>The stored message, or an empty string if there is none.</returns>
    internal string ParseMessage()
    {
        // The message is read and cleared in one step, so each queued message is handled once. A
        // newer QueueMessage before it is read replaces the older one.
        strTemp = strMessage;
        strMessage = string.Empty;
        return strTemp;
    }

    /// <summary>
    /// This function scrolls the text during the game state.
    /// </summary>
    /// <param name="text">The text that needs to be moved.</param>
    /// <param name="slideStyle">The way the text slides in or out.</param>
    private void SlideTutorial(Text text, TutorialSlide slideStyle)
    {
        StartCoroutine(slideTutorial(text, slideStyle));
    }

    /// <summary>
    /// These are the ways a Tutorial canvas slides in or out during the game state.
    /// </summary>
    internal enum TutorialSlide
    {
        InFromLeft,
        InFromRight,
        OutLeft,
        OutRight
    }

    /// <summary>
    /// The routine that lerps a text to show on screen
    /// </summary>
    /// <param name="text"></param>
    /// <param name="slideStyle"></param>
    /// <returns></returns>
    private IEnumerator slideTutorial(Text text, TutorialSlide slideStyle)
    {
        // The flag is shared by every slide, so callers that wait on it only know that the slide
        // started last has finished. If two slides overlap, the first to finish clears the flag
        // while the other is still moving.
        isSlidingText = true;
        Vector2 center = Vector2.zero;
        Vector2 left = new Vector2(-1f * Screen.width, 0);
        Vector2 right = new Vector2(1f * Screen.width, 0);
        bool disableWhenDone = false;

        // Calculate which way to go.
        Vector2 start;
        Vector2 end;
        if (slideStyle == TutorialSlide.InFromLeft)
        {
            start = left;
            end = center;
        }
        else if (slideStyle == TutorialSlide.InFromRight)
        {
            start = center;
            end = left;
        }
        else if (slideStyle == TutorialSlide.OutLeft)
        {
            start = center;
            end = left;
            disableWhenDone = true;
        }
        else
        {
            start = center;
            end = right;
            disableWhenDone = true;
        }

        text.rectTransform.anchoredPosition = start;
        // The panel is put at the start point and one frame passes before the text is enabled, so
        // it never shows for a frame at its old position.
        yield return null;
        text.enabled = true;

        float timer = 0f;
        // The loop runs while timer <= TextSpeed, so the last lerp step can use t slightly above
        // 1; Vector2.Lerp clamps t, and the position is set to end again after the loop. With
        // TextSpeed 0.5 and 60 fps this takes about 31 frames. A TextSpeed of zero makes timer /
        // TextSpeed NaN on the first frame (0 / 0), but the assignment after the loop still places
        // the panel at end.
        while (timer <= this.TextSpeed)
        {
            text.rectTransform.anchoredPosition = Vector2.Lerp(start, end, timer / TextSpeed);
            yield return null;
            timer += Time.deltaTime;
        }

        text.rectTransform.anchoredPosition = end;

        if (disableWhenDone)
        { text.enabled = false; }
        isSlidingText = false;
    }

    /// <summary>
    /// Overload version to do the job with a RectTransform
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="slideStyle"></param>
    private void SlideTutorial(RectTransform rect, TutorialSlide slideStyle)
    {
        StartCoroutine(slideTutorial(rect, slideStyle));
    }

    /// <summary>
    /// The routine that lerps a text to show on screen
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="slideStyle"></param>
    /// <returns></returns>
    private IEnumerator slideTutorial(RectTransform rect, TutorialSlide slideStyle)
    {
        isSlidingText = true;
        Vector2 center = Vector2.zero;
        Vector2 left = new Vector2(-1f * Screen.width, 0);
        Vector2 right = new Vector2(1f * Screen.width, 0);
        bool disableWhenDone = false;
        
        // Calculate which way to go.
        Vector2 start;
        Vector2 end;
        if (slideStyle == TutorialSlide.InFromLeft)
        {
            start = left;
            end = center;
        }
        else if (slideStyle == TutorialSlide.InFromRight)
        {
            start = center;
            end = left;
        }
        else if (slideStyle == TutorialSlide.OutLeft)
        {
            start = center;
            end = left;
            disableWhenDone = true;
        }
        else
        {
            start = center;
            end = right;
            disableWhenDone = true;
        }

        // The panel has to be active before the first frame, otherwise the In styles would slide
        // an invisible object.
        rect.gameObject.SetActive(true);
        rect.anchoredPosition = start;
        yield return null;
        // The panel may be under an inactive parent. It is activated once more and given an extra
        // frame before the lerp starts, so the slide is not spent on a panel that cannot be seen.
        if (!rect.gameObject.activeInHierarchy)
        {
            rect.gameObject.SetActive(true);
            yield return null;
        }
            
        float timer = 0f;
        while (timer <= this.TextSpeed)
        {
            rect.anchoredPosition = Vector2.Lerp(start, end, timer / TextSpeed);
            yield return null;
            timer += Time.deltaTime;
        }

        rect.anchoredPosition = end;

        if (disableWhenDone)
        { rect.gameObject.SetActive(false); }
        isSlidingText = false;
    }

    #region Tutorial Spartans

    /// <summary>
    /// We stand here until the critter is being dragged
    /// </summary>
    /// <returns></returns>
    internal IEnumerator spartan1_0()
    {
        SlideTutorial(Tutorial1Rects[0], TutorialSlide.InFromLeft);

        while (isSlidingText)
        { yield return null; }

        Tutorial1Rects[0].GetComponent<Animator>().Play("spartan1.1");
        this.StartCoroutine(spartan1_1());
    }

    /// <summary>
    /// We stand here until the critter has been dragged far enough to 
    /// complete the tutorial
    /// </summary>
    /// <returns></returns>
    internal IEnumerator spartan1_1()
    {
        float distanceToFulfill = 160f;
        float distance = 0f;
        float lastX = -1f;
        // Only horizontal movement while the critter is held is counted. Dropping it sets the
        // total back to zero, so the 160 world units have to come from one continuous drag. lastX
        // uses -1 to mean "no sample yet", so a critter held at exactly x = -1 would lose that
        // frame's distance.
        do
        {
            // Check how far the critter has been dragged
            if (lastX == -1f && Target2.Instance.DragObject)
            { lastX = Target2.Instance.DragObject.transform.position.x; }

            if (Target2.Instance.DragObject)
            { distance += Mathf.Abs(Target2.Instance.DragObject.transform.position.x - lastX); }

            // Check if the critter has been dropped
            if (!Target2.Instance.DragObject)
            { distance = 0f; }

            // The sample is stored after adding, so each frame adds only the change since the last
            // frame: moving 4 units per frame reaches 160 in 40 frames.
            if (Target2.Instance.DragObject)
            { lastX = Target2.Instance.DragObject.transform.position.x; }
            else
            { lastX = -1f; }

            yield return null;
        }
        while (distance < distanceToFulfill);

        SoundManager.PlayOnce("alertGoodUp");

        SlideTutorial(Tutorial1Rects[0], TutorialSlide.OutRight);

        while (isSlidingText)
        { yield return null; }

        Tutorial1Rects[0].gameObject.SetActive(false);
        this.StartCoroutine(spartan1_2());
    }

    /// <summary>
    /// We stand here until the tapping had been done for fulfilling this
    /// part of the job
    /// </summary>
    /// <returns></returns>
    internal IEnumerator spartan1_2()
    {
        // The animator is enabled and given a frame before Play is called.
        Tutorial1Rects[1].GetComponent<Animator>().enabled = true;
        yield return null;
        Tutorial1Rects[1].GetComponent<Animator>().Play("spartan1.2 doubletap idle");

        SlideTutorial(Tutorial1Rects[1], TutorialSlide.InFromLeft);
        Tutorial1Rects[1].gameObject.SetActive(true);

        while (isSlidingText)
        { yield return null; }

        Tutorial1Rects[1].GetComponent<Animator>().Play("spartan1.2 doubletap");
        Critter2 crit =
            LevelLoader.Instance.LevelContainer.GetComponentInChildren<Critter2>();
        // Await until the critter has moved a certain amount up from the startposition AND
        // the critter has a lot of velocity (otherwise direct tap without drag is possible)
        float startYpos = crit.transform.position.y;
        // Both a rise of 32 units above the start height and a speed of at least 256 (16 * 16) are
        // needed. A tap without a drag can move the critter up, but it does not build up that much
        // speed.
        while (crit.transform.position.y < startYpos + 32f ||
            crit.Rigidbody.velocity.magnitude < 16f * 16f)
        { yield return null; }

        SoundManager.PlayOnce("alertGoodUp");

        SlideTutorial(Tutorial1Rects[1], TutorialSlide.OutRight);

        while (isSlidingText)
        { yield return null; }

        Tutorial1Rects[1].gameObject.SetActive(false);
        this.StartCoroutine(spartanIntermezzo());
    }

    /// <summary>
    /// This is the break between the first part of the tutorial (slide and double-tap) and
    /// second part (air-control/guidance).
    /// </summary>
    /// <returns></returns>
    internal IEnumerator spartanIntermezzo()
    {
        SlideTutorial(Tutorial1Rects[3], TutorialSlide.InFromLeft);

        while (isSlidingText)
        { yield return null; }

        yield return new WaitForSeconds(4f);

        SlideTutorial(Tutorial1Rects[3], TutorialSlide.OutRight);

        while (isSlidingText)
        { yield return null; }

        this.StartCoroutine(spartan1_3());
    }

    /// <summary>
    /// Tutorial about hand setup selection and the guidance/air-control
    /// </summary>
    /// <returns></returns>
    internal IEnumerator spartan1_3()
    {
        Critter2 crit = LevelLoader.Instance.LevelContainer.GetComponentInChildren<Critter2>();

        // Await critter landing
        float totalTime = 0f;
        // Waiting for landing gives up after 2 seconds, so the hand setup step begins even if the
        // critter never reports being grounded.
        while (!crit.IsGrounded && totalTime < 2f)
        {
            totalTime += Time.deltaTime;
            yield return null;
        }

        // A large device means a screen of more than 7.5 inches with an aspect below 1.6. Both
        // must hold, so a wide 10-inch screen at 16:9 (aspect 1.78) still uses the small-device
        // hand layout.
        bool largeDevice = CamMobile.CalculateScreenInches() > 7.5f && CamMobile.Instance.Camera.aspect < 1.6f;
        if (largeDevice)
        {
            SpartanLargeDevice.SetActive(true);
            SpartanSmallDevice.SetActive(false);
            // pulseHands reads SpartanCurrentHands, so this must be set before any pointer method
            // runs. Each array needs at least two entries, indexed as 0 for left and 1 for right.
            SpartanCurrentHands = SpartanHandsLRLarge;
        }
        else
        {
            SpartanLargeDevice.SetActive(false);
            SpartanSmallDevice.SetActive(true);
            SpartanCurrentHands = SpartanHandsLR;
        }

        SlideTutorial(Tutorial1Rects[2], TutorialSlide.InFromLeft);

        while (isSlidingText)
        { yield return null; }

        RectTransform rtCanvas = SpartanPointerImage.rectTransform.parent.GetComponent<RectTransform>();

        bool allDone = false;
        bool part1done = false;
        bool part2done = false;
        bool part3done = false;

        // These are three nested stages. If a later stage fails, it clears an earlier flag and
        // breaks out, and the outer loop then starts again from the first unfinished stage. Only
        // stage three sets allDone.
        do
        {
            // Part 1 is to drag the critter
            if (!part1done)
            {
                do
                {
                    if (!SpartanThumbTexts[0].enabled)
                    {
                        SpartanThumbTexts[0].enabled = true;
                        SpartanThumbTexts[1].enabled = SpartanThumbTexts[2].enabled = false;
                    }

                    pointerFollowCritter(rtCanvas, crit);

                    // Is the object being dragged?
                    if (Target2.Instance.DragObject == crit)
                    {
                        SoundManager.PlayOnce("alertGoodUp");
                        part1done = true;
                    }

                    yield return null;
                }
                while (!part1done);
            }

            if (part1done && !part2done)
            {
                // Change text description
                do
                {
                    if (!SpartanThumbTexts[1].enabled)
                    {
                        SpartanThumbTexts[1].enabled = true;
                        SpartanThumbTexts[0].enabled = SpartanThumbTexts[2].enabled = false;
                    }

                    // move pointer
                    pointerShowAimArea(rtCanvas, crit);

                    // Got interrupted while at it -> disregard flag and check for drag again
                    if (!Target2.Instance.DragObject)
                    {
                        part1done = false;
                        SoundManager.PlayOnce("alertBad");
                        break;
                    }

                    // Check for drag & hold of the AIM AREA
                    if ((Input2.Instance.TouchAim != null && Input2.Instance.TouchAim.IsDown))
                    {
                        SoundManager.PlayOnce("alertGoodUp");
                        part2done = true;
                    }
                    else if (!Application.isMobilePlatform)
                    {
                        // in Editor allow progress after 2s
                        yield return new WaitForSeconds(2f);
                        SoundManager.PlayOnce("alertGoodUp");
                        part2done = true;
                    }

                    yield return null;
                }
                while (!part2done);
            }

            if (part2done && !part3done)
            {
                // Change text description
                do
                {
                    if (!SpartanThumbTexts[2].enabled)
                    {
                        SpartanThumbTexts[2].enabled = true;
                        SpartanThumbTexts[1].enabled = SpartanThumbTexts[0].enabled = false;
                    }

                    // move pointer
                    pointerFollowCritter(rtCanvas, crit);
                    // The stage-three text takes the pointer's color, which pointerFollowCritter
                    // has just set to the active hand.
                    SpartanThumbTexts[2].color = SpartanPointerImage.color;

                    // The critter left the ground -> this part is done
                    if (!crit.IsGrounded)
                    {
                        SoundManager.PlayOnce("alertGoodUp");
                        allDone = part3done = true;
                    }
                    else
                    {
                        if (!Target2.Instance.DragObject)
                        {
                            // Dragging an object had to be done, so it's a fail if nothing is being
                            // dragged anymore.
                            SoundManager.PlayOnce("alertBad");
                            part1done = false;
                            break;
                        }
                        // Releasing the aim hold only counts as a failure on mobile, which matches
                        // the shortcut taken in stage two.
                        if (Application.isMobilePlatform)
                        {
                            if (!Input2.Instance.TouchAim.IsDown)
                            {
                                SoundManager.PlayOnce("alertBad");
                                part2done = false;
                                break;
                            }
                        }
                    }

                    yield return null;
                }
                while (!part3done);
            }
            yield return null;
        }
        while (!allDone);

        SlideTutorial(Tutorial1Rects[2], TutorialSlide.OutRight);

        while (isSlidingText)
        { yield return null; }

        Tutorial1Rects[2].gameObject.SetActive(false);
        this.StartCoroutine(spartan1_4());
    }

    /// <summary>
    /// Selects the corresponding thumb text based on the position of the critter in the level
    /// </summary>
    /// <param name="rtCanvas"></param>
    /// <param name="crit"></param>
    private void pointerFollowCritter(RectTransform rtCanvas, Critter2 crit)
    {
        Camera cam = CamMobile.Instance.Camera;
        // The point used is the top middle of the critter's collider, not its pivot.
        Vector2 tempCoord = cam.WorldToScreenPoint(crit.Collider.bounds.center + 
            (Vector3.up * crit.Collider.bounds.extents.y));

        Vector2 point = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rtCanvas, tempCoord,
            CamMobile.Instance.Camera, out point);

        SpartanPointerImage.rectTransform.anchoredPosition = point;

        // Adjust pointer
        if (tempCoord.x <= Screen.width * 0.5f &&
            SpartanPointerImage.color != SpartanHandsLR[0].color)
        {
            iActiveHand = 0;
            SpartanThumbTexts[0].color = SpartanPointerImage.color = SpartanHandsLR[0].color;
        }
        if (tempCoord.x > Screen.width * 0.5f &&
            SpartanPointerImage.color != SpartanHandsLR[1].color)
        {
            iActiveHand = 1;
            SpartanThumbTexts[0].color = SpartanPointerImage.color = SpartanHandsLR[1].color;
        }

        pulseHands();
    }

    /// <summary>
    /// Selects the corresponding thumb text based on the position of the critter in the level
    /// </summary>
    /// <param name="rtCanvas"></param>
    /// <param name="crit"></param>
    private void pointerShowAimArea(RectTransform rtCanvas, Critter2 crit)
    {
        Camera cam = CamMobile.Instance.Camera;
        Vector2 tempCoord = cam.WorldToScreenPoint(crit.Collider.bounds.center +
            (Vector3.up * crit.Collider.bounds.extents.y));

        // Adjust pointer
        if (tempCoord.x <= Screen.width * 0.5f &&
            SpartanPointerImage.color != SpartanHandsLR[1].color)
        {
            iActiveHand = 1;
            SpartanThumbTexts[1].color = SpartanPointerImage.color = SpartanHandsLR[1].color;
        }
        
        if (tempCoord.x > Screen.width * 0.5f &&
            SpartanPointerImage.color != SpartanHandsLR[0].color)
        {
            iActiveHand = 0;
            SpartanThumbTexts[1].color = SpartanPointerImage.color = SpartanHandsLR[0].color;
        }

        // The pointer is placed on the opposite side from the critter, at a quarter or three
        // quarters of the screen width. Its height is a quarter of the screen width, not the
        // height. For example, on a screen 1080 wide with the critter on the right, the point is
        // (270, 270).
        Vector2 pos = tempCoord.x > Screen.width * 0.5f ? 
            new Vector2(Screen.width * 0.25f, Screen.width * 0.25f) :
            new Vector2(Screen.width * 0.75f, Screen.width * 0.25f);

        // Move pointer around the AimArea to indicate it's the aim area the player must 
        // hold-press.
        Vector2 friendlyDir = Vector2.zero;
        // 360 degrees per second means one full circle each second with a radius of 32 pixels.
        // normalize has no effect on a vector that is already a unit vector.
        friendlyDir.x = Mathf.Cos(Time.time * 360f * Mathf.Deg2Rad);
        friendlyDir.y = Mathf.Sin(Time.time * 360f * Mathf.Deg2Rad);
        friendlyDir = friendlyDir.normalized;

        pos += (friendlyDir * 32);

        Vector2 point = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rtCanvas, pos,
            CamMobile.Instance.Camera, out point);

        SpartanPointerImage.rectTransform.anchoredPosition = point;

        pulseHands();
    }

    /// <summary>
    /// Pulses the scale of the active hand and resets the scale of the other hand.
    /// </summary>
    private void pulseHands()
    {
        // With iActiveHand at 0 or 1, this gives the other hand's index (0 -> 1, 1 -> 0).
        int temp = Mathf.Abs(iActiveHand - 1);
        SpartanCurrentHands[temp].rectTransform.localScale = Vector3.one;

        timerHand += Time.deltaTime;
        // The scale moves between 1 and 1.15. Because of Abs(sin(4t)) it peaks about every 0.785
        // seconds (pi / 4).
        SpartanCurrentHands[iActiveHand].rectTransform.localScale =
                Vector3.Lerp(Vector3.one, Vector3.one * 1.15f, Mathf.Abs(Mathf.Sin(timerHand * 4f)));
    }

    /// <summary>
    /// Opens the elevator, adds a sparkle effect over it and waits until
    /// the critter has been captured.
    /// </summary>
    /// <returns></returns>
    internal IEnumerator spartan1_4()
    {
        Critter2 crit = LevelLoader.Instance.LevelContainer.GetComponentInChildren<Critter2>();

        // Await critter landing
        float totalTime = 0f;
        while (!crit.IsGrounded && totalTime < 2f)
        {
            totalTime += Time.deltaTime;
            yield return null;
        }

        Elevator2 elevator = LevelLoader.Instance.LevelContainer.GetComponentInChildren<Elevator2>();
        elevator.Enabled = true;

        SoundManager.PlayOnce("elevatorOpen");

        // Add a nice effect over the elevator
        GameObject emit = (GameObject)GameObject.Instantiate(LevelPrefabs.Instance.FXSparkleBox);
        emit.transform.position = elevator.transform.position;
        var emitter = emit.GetComponent<ParticleSystem>();
        // The sparkle object is handed to LevelLoader.Grab. Only its emission is turned off here
        // once the critter is captured; the object itself is not destroyed here.
        LevelLoader.Grab(emit);

        while (!crit.Captured)
        { yield return null; }

        emitter.enableEmission = false;
    }

    #endregion

    #region Tutorial Banshee

    /// <summary>
    /// We loop here until the critter has been dragged once.
    /// </summary>
    /// <returns></returns>
    internal IEnumerator banshee1()
    {
        // Show tutorial text about how to use the banshee
        SlideTutorial(Tutorial2Rects[0], TutorialSlide.InFromLeft);

        while (isSlidingText)
        { yield return null; }

        // Despite its name, this value is a time: the critter must be held for 0.5 seconds in a
        // row, and any frame without a drag resets it.
        float distanceToFulfill = 0.5f;
        float timer = 0f;
        do
        {
            // Check how long the critter has been dragged
            if (Target2.Instance.DragObject)
            { timer += Time.deltaTime; }
            else
            { timer = 0f; }

            yield return null;
        }
        while (timer < distanceToFulfill);

        SoundManager.PlayOnce("alertGoodUp");

        SlideTutorial(Tutorial2Rects[0], TutorialSlide.OutRight);

        while (isSlidingText)
        { yield return null; }

        this.StartCoroutine(banshee2());
    }

    /// <summary>
    /// We loop here until the banshee has been panned far enough to fulfill the
    /// tutorial step
    /// </summary>
    /// <returns></returns>
    internal IEnumerator banshee2()
    {
        SlideTutorial(Tutorial2Rects[1], TutorialSlide.InFromLeft);

        while (isSlidingText)
        { yield return null; }

        float distanceToFulfill = 160f;
        float distance = 0f;
        float lastX = -1f;
        do
        {
            // Check how far the critter has been dragged
            if (lastX == -1f && Target2.Instance.DragObject)
            { lastX = Target2.Instance.DragObject.transform.position.x; }

            if (Target2.Instance.DragObject)
            { distance += Mathf.Abs(Target2.Instance.DragObject.transform.position.x - lastX); }

            // Check if the critter has been dropped
            if (!Target2.Instance.DragObject)
            {
                SoundManager.PlayOnce("alertBad");
                SlideTutorial(Tutorial2Rects[1], TutorialSlide.OutLeft);

                while (isSlidingText)
                { yield return null; }

                this.StartCoroutine(banshee1());
                yield break;
            }
                
            if (Target2.Instance.DragObject)
            { lastX = Target2.Instance.DragObject.transform.position.x; }
            else
            { lastX = -1f; }

            yield return null;
        }
        while (distance < distanceToFulfill);

        SoundManager.PlayOnce("alertGoodUp");

        SlideTutorial(Tutorial2Rects[1], TutorialSlide.OutRight);

        while (isSlidingText)
        { yield return null; }

        this.StartCoroutine(banshee3());
    }


    /// <summary>
    /// We loop here until the flick power is at least 65%, meaning that
    /// the banshee power has been maxed out.
    /// </summary>
    /// <returns></returns>
    IEnumerator banshee3()
    {
        SlideTutorial(Tutorial2Rects[2], TutorialSlide.InFromLeft);

        while (isSlidingText)
        { yield return null; }
        
        while (Target2.Instance.FlickPower < 0.65f)
        { yield return null; }

        SoundManager.PlayOnce("alertGoodUp");

        // The height is recorded as the power is reached. If nothing is being dragged, it stays at
        // -1000 and banshee4 samples it again.
        if (Target2.Instance.DragObject)
        { bansheeHeight = Target2.Instance.DragObject.transform.position.y; }

        SlideTutorial(Tutorial2Rects[2], TutorialSlide.OutRight);

        while (isSlidingText)
        { yield return null; }

        this.StartCoroutine(banshee4());
    }

    /// <summary>
    /// We stand here until the critter has jumped far enough 
    /// with the Banshee, then move on.
    /// </summary>
    /// <returns></returns>
    private IEnumerator banshee4()
    {
        SlideTutorial(Tutorial2Rects[3], TutorialSlide.InFromLeft);

        while (isSlidingText)
        { yield return null; }

        // Any value below zero is read as "unset", so a real drag height below zero is also
        // sampled again here. That sample needs DragObject to be non-null at this point.
        if (bansheeHeight < 0)
        { bansheeHeight = Target2.Instance.DragObject.transform.position.y; }

        Critter2 crit = LevelLoader.Instance.LevelContainer.GetComponentInChildren<Critter2>();

        // Await correct jump
        while (crit.transform.position.y < bansheeHeight + 64f || crit.IsGrounded)
        { yield return null; }

        SoundManager.PlayOnce("alertGoodUp");

        SlideTutorial(Tutorial2Rects[3], TutorialSlide.OutRight);

        // banshee4 does not wait for its slide-out before starting spartan1_4, so the two routines
        // run at the same time.
        this.StartCoroutine(spartan1_4());
    }

    #endregion

    /// <summary>
    /// This function is called at the end; when the dialog overlay canvas object has been closed
    /// </summary>
    /// <returns></returns>
    internal IEnumerator spartan2_1()
    {
        InfoDialog diag = LevelLoader.Instance.LevelContainer.GetComponentInChildren<InfoDialog>();

        // Have to wait until diag is closed...
        while (diag)
        {
            yield return null;
        }

        // Show critters and ingredients
        foreach (var critter in LevelLoader.Instance.LevelContainer.GetComponentsInChildren<Critter2>())
        { critter.Renderer.enabled = true; }
        foreach (var co2 in LevelLoader.Instance.LevelContainer.GetComponentsInChildren<ColoredObject2>())
        {
            // Colored objects are not shown again by enabling their renderer as in Awake; instead
            // they are disabled and SetState is called.
            co2.Enabled = false;
            co2.SetState();
        }
    }

    /// <summary>
    /// we need to wait one frame until level has updated
    /// </summary>
    /// <param name="routine"></param>
    /// <returns></returns>
    private IEnumerator StartTutorialRoutine(string routine)
    {
        // Waiting for the loader, the current level and the end of any camera transition comes
        // before the extra 1-second wait.
        while (!LevelLoader.Instance ||
            LevelLoader.LevelCurrent == null ||
            CamTransition.IsTransitioning)
        {
            yield return null;
        }

        // Also wait one second abit to ensure the correct level stuff is loaded
        yield return new WaitForSeconds(1.0f);
        Canvas.enabled = true;

        // The routine is started by name, so each entry in TutorialRoutines must exactly match the
        // name of an IEnumerator method on this class.
        this.StartCoroutine(routine);
    }

    /// <summary>
    /// This is the message that talks about what hand configuration to press
    /// </summary>
    /// <returns></returns>
    private IEnumerator Tutorial_i1()
    {
        SlideTutorial(Tutorial1Rects[0], TutorialSlide.InFromLeft);
        var buttons = Tutorial1Rects[0].GetComponentsInChildren<UnityEngine.UI.Button>();
        foreach (UnityEngine.UI.Button b in buttons)
        { b.interactable = false; }
        while (isSlidingText) { yield return null; }
        foreach (UnityEngine.UI.Button b in buttons)
        { b.interactable = true; }

        string parsedMessage = string.Empty;
        do
        {
            parsedMessage = ParseMessage();
            yield return null;
        }
        while (string.IsNullOrEmpty(parsedMessage));

        strHand = parsedMessage;

        foreach (UnityEngine.UI.Button b in buttons)
        { b.interactable = false; }

        SlideTutorial(Tutorial1Rects[0], TutorialSlide.OutRight);
        while (isSlidingText) { yield return null; }

        this.StartCoroutine(Tutorial_i2());
    }

    /// <summary>
    /// This is the message that describes the drag action you have
    /// to do.
    /// </summary>
    /// <returns></returns>
    private IEnumerator Tutorial_i2()
    {
        SlideTutorial(Tutorial1Rects[1], TutorialSlide.InFromLeft);
        var button = Tutorial1Rects[1].GetComponentInChildren<UnityEngine.UI.Button>();
        button.interactable = false;

        if (CamMobile.CalculateScreenInches() <= 5f)
        {
            // Small phone: show one hand example
            Tutorial1Rects[1].transform.GetChild(2).GetComponent<Image>().enabled = true;
        }
        else
        {
            // Tablet: show two hand example
            Tutorial1Rects[1].transform.GetChild(3).GetComponent<Image>().enabled = true;

            // Any value other than "left" keeps the two-hand image unmirrored.
            if (strHand == "left")
            {
                Tutorial1Rects[1].transform.GetChild(3).GetComponent<Image>().rectTransform.rotation = 
                    Quaternion.Euler(0f, 180f, 0f);
            }
        }
        
        while (isSlidingText) { yield return null; }
        button.interactable = true;

        string parsedMessage = string.Empty;
        do
        {
            parsedMessage = ParseMessage();
            yield return null;
        }
        while (string.IsNullOrEmpty(parsedMessage));

        button.interactable = false;

        SlideTutorial(Tutorial1Rects[1], TutorialSlide.OutRight);
        while (isSlidingText) { yield return null; }

        this.StartCoroutine(Tutorial_i3());
    }

    /// <summary>
    /// Intermezzo message between two tutorial sections
    /// </summary>
    /// <returns></returns>
    private IEnumerator Tutorial_i3()
    {
        SlideTutorial(Tutorial1Rects[2], TutorialSlide.InFromLeft);

        while (isSlidingText) { yield return null; }

        yield return new WaitForSeconds(4f);

        SlideTutorial(Tutorial1Rects[2], TutorialSlide.OutRight);

        while (isSlidingText) { yield return null; }

        this.StartCoroutine(Tutorial_i4());
    }

    /// <summary>
    /// Tutorial about the flick (SMS easy control)
    /// </summary>
    /// <returns></returns>
    private IEnumerator Tutorial_i4()
    {
        SlideTutorial(Tutorial1Rects[3], TutorialSlide.InFromLeft);
        InsertCorrectHandPlacement(Tutorial1Rects[3]);

        while (isSlidingText) 
        { yield return null; }

        float totalTime = 0f;
        // The critter must be held for just over one second without a break; letting go resets the
        // count.
        while (totalTime <= 1f)
        {
            totalTime += Time.deltaTime;

            if (!Target2.Instance.DragObject)
            { totalTime = 0f; }

            yield return null;
        }

        SoundManager.PlayOnce("alertGoodUp");

        SlideTutorial(Tutorial1Rects[3], TutorialSlide.OutRight);

        while (isSlidingText) 
        { yield return null; }

        this.StartCoroutine(Tutorial_i5());
    }

    /// <summary>
    /// Converts the standard phrases with the trigger words by ones relevant to the chosen
    /// hand setup.
    /// </summary>
    /// <param name="rect"></param>
    private void InsertCorrectHandPlacement(RectTransform rect)
    {
        Text[] list = rect.GetComponentsInChildren<Text>();
        for (int i = 0; i < list.Length; i++)
        {
           // The chosen hand is inserted as red rich text and the other placeholder gets the
           // opposite hand. Any strHand other than "right" maps the opposite to "right". This
           // overwrites the text, so calling it a second time on the same panel does nothing more.
           list[i].text = list[i].text.Replace("[BUTTS]", "<color=red>" + strHand + "</color>");
           list[i].text = list[i].text.Replace("[DICKS]", 
                (strHand == "right" ? "<color=red>left</color>" : "<color=red>right</color>"));
        }
    }

    /// <summary>
    /// This is where we stand until critter has moved some distance
    /// </summary>
    /// <returns></returns>
    private IEnumerator Tutorial_i5()
    {
        SlideTutorial(Tutorial1Rects[4], TutorialSlide.InFromLeft);

        while (isSlidingText) 
        { yield return null; }

        float dist = 0f;
        float old, curX;
        // Every frame uses FindObjectOfType, so it tracks whichever Critter2 is found first, not
        // the one being dragged. The target is 96 units of horizontal travel (80 + 16).
        old = curX = FindObjectOfType<Critter2>().transform.position.x;

        do
        {
            // Losing the drag goes back to Tutorial_i4, which injects the hand text again (nothing
            // to replace the second time) and waits for a new 1-second hold.
            if (!Target2.Instance.DragObject)
            {
                // If drag has been lost; back to old message
                SlideTutorial(Tutorial1Rects[4], TutorialSlide.OutLeft);
                SoundManager.PlayOnce("alertBad");

                while (isSlidingText) 
                { yield return null; }
                this.StartCoroutine(Tutorial_i4());
                yield break;
            }

            curX = FindObjectOfType<Critter2>().transform.position.x;

            dist += Mathf.Abs(curX - old);
            old = curX;

            yield return null;
        }
        while (dist < 80f + 16f);

        SoundManager.PlayOnce("alertGoodUp");

        SlideTutorial(Tutorial1Rects[4], TutorialSlide.OutRight);

        while (isSlidingText) 
        { yield return null; }

        this.StartCoroutine(Tutorial_i6());
    }

    /// <summary>
    /// Intermezzo between two tutorial texts
    /// </summary>
    /// <returns></returns>
    private IEnumerator Tutorial_i6()
    {
        SlideTutorial(Tutorial1Rects[5], TutorialSlide.InFromLeft);

        while (isSlidingText) 
        { yield return null; }

        yield return new WaitForSeconds(4f);

        SlideTutorial(Tutorial1Rects[5], TutorialSlide.OutRight);

        while (isSlidingText) 
        { yield return null; }

        this.StartCoroutine(Tutorial_i7());
    }

    /// <summary>
    /// At this point the critter must be moved in order to start guiding it
    /// thru the air.
    /// We check if the hand configuration is properly executed
    /// </summary>
    /// <returns></returns>
    private IEnumerator Tutorial_i7()
    {
        SlideTutorial(Tutorial1Rects[6], TutorialSlide.InFromLeft);
        var star1 = Tutorial1Rects[6].transform.GetChild(1).GetComponent<Image>();
        var star2 = Tutorial1Rects[6].transform.GetChild(2).GetComponent<Image>();
        var star3 = Tutorial1Rects[6].transform.GetChild(3).GetComponent<Image>();

        star1.enabled = star2.enabled = star3.enabled = false;

        InsertCorrectHandPlacement(Tutorial1Rects[6]);

        while (isSlidingText) 
        { yield return null; }

        bool loop = false;

        do
        {
            // The step succeeds when all three stars are lit in the same frame and the player then
            // lets go. Because the release check comes first, that counts as the flick, not as the
            // "alertBad" reset below.
            if (star1.enabled && star2.enabled && star3.enabled && !Target2.Instance.DragObject)
            {
                loop = true;
                break;
            }

            if (!star1.enabled && Target2.Instance.DragObject)
            {
                SoundManager.PlayOnce("alertGoodUp");
                star1.enabled = true;
            }

            // Letting go before all three stars are lit resets every star.
            if (star1.enabled && !Target2.Instance.DragObject)
            {
                SoundManager.PlayOnce("alertBad");
                star1.enabled = star2.enabled = star3.enabled = false;
            }

            if (!star2.enabled &&
                (XNAGame.IsMobile && Input2.Instance.TouchAim.IsDown ||
                !XNAGame.IsMobile && Input.GetMouseButton(1)))
            {
                SoundManager.PlayOnce("alertGoodUp");
                star2.enabled = true;
            }

            if (star2.enabled)
            {
                if (XNAGame.IsMobile && Input2.Instance.TouchAim.IsUp ||
                    !XNAGame.IsMobile && !Input.GetMouseButton(1))
                {
                    SoundManager.PlayOnce("alertBad");
                    star2.enabled = false;
                }
            }

            // Star three follows FlickPower at a 0.5 threshold and goes off again if the power
            // drops below it.
            if (!star3.enabled && Target2.Instance.FlickPower >= 0.5f)
            {
                SoundManager.PlayOnce("alertGoodUp");
                star3.enabled = true;
            }

            if (star3.enabled && Target2.Instance.FlickPower < 0.5f)
            {
                SoundManager.PlayOnce("alertBad");
                star3.enabled = false;
            }

            yield return null;
        }
        while (!loop);

        SlideTutorial(Tutorial1Rects[6], TutorialSlide.OutRight);

        while (isSlidingText) 
        { yield return null; }

        this.StartCoroutine(Tutorial_i8());
    }

    /// <summary>
    /// Last level that wraps up the tutorial.
    /// Once called, we assume the player has been able to do a successful flick.
    /// </summary>
    /// <returns></returns>
    private IEnumerator Tutorial_i8()
    {
        // wait for critter to be grounded -> arrived for first time
        Critter2 crit = LevelLoader.Instance.LevelContainer.GetComponentInChildren<Critter2>();
        // This loop has no timeout, unlike the landing waits in spartan1_3 and spartan1_4.
        while (!crit.IsGrounded)
        { yield return null; }

        Elevator2 elevator = LevelLoader.Instance.LevelContainer.GetComponentInChildren<Elevator2>();
        elevator.Enabled = true;

        SlideTutorial(Tutorial1Rects[7], TutorialSlide.InFromLeft);

        while (isSlidingText) 
        { yield return null; }

        while (!crit.Captured)
        { yield return null; }

        SlideTutorial(Tutorial1Rects[7], TutorialSlide.OutRight);
    }
}

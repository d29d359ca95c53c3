/*
 * Turns mouse or touch input into picking, sideways dragging and flicking of physics objects, all
 * shared through the Target2 singleton. Each frame Update sends input to the mouse path (update)
 * or the touch path (updateMobile). Both raycast under the pointer and rank the hits by sorting
 * layer and order. InterceptedClick can swallow the press; otherwise a grounded PhysObject2 starts
 * selection. A second input (right button, an aim finger or double-tap aiming) sets IsFlicking,
 * and releasing it calls Flick and then SelectionEnd. Four red border sprites built in Start slide
 * in and out through coroutines while aiming. Start sets Instance, which SortLayerDepth needs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Input2 : MonoBehaviour
{
	/// <summary>
	/// Thickness of each aim border in world units, which is also how far each border slides
	/// inward; AimBorderTime is the slide's duration in seconds.
	/// </summary>
	public float AimBorderWidth = 16f;
	public float AimBorderTime = 0.5f;
	public DialogBox DefaultInfoDialogBox;
	public LayerMask PhysObjectMask;
	private UnityEngine.UI.Button FlickButton;
	private RectTransform FlickTrans;
	private Rect FlickRect;
	/// <summary>
	/// Indexed left, right, top, bottom, in the same order as aimPos and vecAimBorderMove.
	/// </summary>
	private SpriteRenderer[] AimBorderRenderer = new SpriteRenderer[4];
	public string[] SortingLayers;
	/// <summary>
	/// Sorting layer ids ordered by depth; a layer's index here is the rank SortLayerDepth returns.
	/// </summary>
	public int[] SortLayerIDs;
	/// <summary>
	/// Name the FlickButton's GameObject carries while pressed; ReadyToFlick and bOldFlickState
	/// compare against it.
	/// </summary>
	private string strDown = "down";
	/// <summary>
	/// TouchGrab follows the finger that landed on an object, and TouchAim follows any other
	/// finger; updateMobile assigns each one's Index to a touch slot.
	/// </summary>
	internal Touch TouchGrab;
	internal Touch TouchAim;
	private bool bAimBordersVisible;
	private bool Touching;
	private bool bOldFlickState;
	private int iOldTouchCount;
	private bool bPopDown;
	/// <summary>
	/// Pointer position in world space with z forced to 0; on the touch path it is written only
	/// while aiming.
	/// </summary>
	public static Vector3 MouseWorldPosition;
	public static Vector3 OldMouseWorldPosition;
	internal static float fDragHeight;
	private Vector3[] aimPos;
	/// <summary>
	/// World point that InputOutOfLitArea and IsAreaOffLimits test against; updated on every press
	/// and during drags.
	/// </summary>
	private Vector3 vecWorldLastTouch = Vector3.zero;
	/// <summary>
	/// Inward slide direction for each border: the left one moves right, the right one left, the
	/// top one down and the bottom one up.
	/// </summary>
	private Vector3[] vecAimBorderMove = new Vector3[] { Vector3.right, -Vector3.right, Vector3.down, Vector3.up };
	/// <summary>
	/// Slide progress shared by every showAimBorders coroutine, kept between 0 and AimBorderTime,
	/// so a reversed slide starts from wherever the last one stopped.
	/// </summary>
	private float fAim;
	/// <summary>
	/// Most recent ShowAimBorders request; a running coroutine whose direction no longer matches it
	/// quits.
	/// </summary>
	private bool bLastAimCommand;
	private bool bWatchingAimBorders;
	public static InfoDialog LastInfoDialog;
	/// <summary>
	/// Set while the left button is up, so the next fMouseDelta read rebases and yields 0 instead
	/// of a jump on the first drag frame.
	/// </summary>
	private bool bResetDelta;
	public static Input2 Instance = null;

	private void SetAimBorderVisibility(bool enable)
	{
		bAimBordersVisible = enable;
		for (int ii = 0; ii < 4; ++ii)
			AimBorderRenderer[ii].enabled = enable;
	}

	/// <summary>
	/// Returns the renderer's layer index in SortLayerIDs, or 0 when the layer is not listed, so
	/// unlisted layers tie with the first entry.
	/// </summary>
	public static int SortLayerDepth(SpriteRenderer sr)
	{
		for (int ii = 0; ii < Instance.SortLayerIDs.Length; ++ii)
		{
			if (sr.sortingLayerID == Instance.SortLayerIDs[ii])
				return ii;
		}
		return 0;
	}

	/// <summary>
	/// Each border centre sits half a border width outside its screen edge. A slide of one full
	/// width brings it half onto the screen.
	/// </summary>
	private void Start()
	{
		Instance = this;
		aimPos = new Vector3[4];
		aimPos[0] = new Vector3(-AimBorderWidth * 0.5f, CamMobile.Height * 0.5f, 0f);
		aimPos[1] = new Vector3(CamMobile.Width + AimBorderWidth * 0.5f, CamMobile.Height * 0.5f, 0f);
		aimPos[2] = new Vector3(CamMobile.Width * 0.5f, CamMobile.Height + AimBorderWidth * 0.5f, 0f);
		aimPos[3] = new Vector3(CamMobile.Width * 0.5f, -AimBorderWidth * 0.5f, 0f);
		Vector3[] aimScale = new Vector3[4];
		// The scale is the screen extent divided by the border width; for example, a width of 320
		// with AimBorderWidth 16 gives an x scale of 20.
		aimScale[2] = aimScale[3] = new Vector3(CamMobile.Width / AimBorderWidth, 1f, 1f);
		aimScale[0] = aimScale[1] = new Vector3(1f, CamMobile.Height / AimBorderWidth, 1f);
		for (int ii = 0; ii < 4; ++ii)
		{
			GameObject gob = new GameObject("Aim Border");
			gob.transform.parent = transform;
			gob.transform.position = aimPos[ii];
			gob.transform.localScale = aimScale[ii];
			SpriteRenderer sr = gob.AddComponent<SpriteRenderer>();
			sr.sprite = LevelPrefabs.Instance.SpriteBasicWhite;
			sr.color = Color.red;
			sr.sortingLayerName = "HUD";
			AimBorderRenderer[ii] = sr;
		}
		SetAimBorderVisibility(false);
		// The grab and aim trackers exist only on mobile; updateMobile and ResetTouches depend on
		// them.
		if (XNAGame.IsMobile)
		{
			TouchGrab = new Touch();
			TouchAim = new Touch();
		}
		if (XNAGame.IsMobile)
		{
			print("Location services started.");
			// Asks the platform location service for about 10 m accuracy, with updates after 1 m
			// of movement.
			Input.location.Start(10f, 1f);
		}
		else
		{
			print("Location services NOT started.");
		}
		Application.targetFrameRate = 60;
	}

	/// <summary>
	/// True only when FlickButton exists and its GameObject is currently named strDown.
	/// </summary>
	private bool ReadyToFlick()
	{
		if (!FlickButton)
			return false;
		if (FlickButton.gameObject.name == strDown)
			return true;
		return false;
	}

	/// <summary>
	/// Returns true for the first touch that began outside FlickRect. The screen point goes to
	/// world space and then into FlickTrans local space before the test. It also sets Touching.
	/// </summary>
	private bool TouchDown()
	{
		for (int ii = 0; ii < Input.touchCount; ++ii)
		{
			if (Input.touches[ii].phase == TouchPhase.Began &&
				!FlickRect.Contains(FlickTrans.InverseTransformPoint(
					CamMobile.Instance.Camera.ScreenToWorldPoint(Input.touches[ii].position))))
			{
				Touching = true;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same local-space test as TouchDown, but for touches that ended or were cancelled; it clears
	/// Touching.
	/// </summary>
	private bool TouchUp()
	{
		for (int ii = 0; ii < Input.touchCount; ++ii)
		{
			if (Input.touches[ii].phase == TouchPhase.Ended || Input.touches[ii].phase == TouchPhase.Canceled)
			{
				if (!FlickRect.Contains(FlickTrans.InverseTransformPoint(
					CamMobile.Instance.Camera.ScreenToWorldPoint(Input.touches[ii].position))))
				{
					Touching = false;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the screen-pixel position, not a world point, of the first live touch outside
	/// FlickRect, or zero when there is none.
	/// </summary>
	private Vector3 TouchPos()
	{
		for (int ii = 0; ii < Input.touchCount; ++ii)
		{
			if (Input.touches[ii].phase != TouchPhase.Canceled && Input.touches[ii].phase != TouchPhase.Ended &&
				!FlickRect.Contains(FlickTrans.InverseTransformPoint(
					CamMobile.Instance.Camera.ScreenToWorldPoint(Input.touches[ii].position))))
			{
				return Input.touches[ii].position;
			}
		}
		return Vector3.zero;
	}

	private bool InputTwoTouch
	{
		get
		{
			if (Input.GetMouseButton(1) || Input.touchCount > 1)
				return true;
			return false;
		}
	}

	/// <summary>
	/// Edge detection compares against iOldTouchCount, which update stores at the end of each
	/// frame.
	/// </summary>
	private bool InputTwoTouchDown
	{
		get
		{
			if (Input.GetMouseButtonDown(1) || (InputTwoTouch && iOldTouchCount < 2))
				return true;
			return false;
		}
	}

	private bool InputTwoTouchUp
	{
		get
		{
			if (Input.GetMouseButtonUp(1) || (!InputTwoTouch && iOldTouchCount >= 2))
				return true;
			return false;
		}
	}

	/// <summary>
	/// Input stops once the level is done. Mobile-simulation modes use the mouse path, so only real
	/// touch devices reach updateMobile.
	/// </summary>
	private void Update()
	{
		if (Rules2.LevelDone)
			return;
		if (!XNAGame.IsMobile || CamMobile.Instance.SimulateMobileMode != SimMobileMode.Off)
		{
			update();
		}
		else
		{
			updateMobile();
		}

		if (LevelLoader.Instance && LevelLoader.LevelCurrent != null && Input.GetKeyDown(KeyCode.Escape) && PauseIngame.Instance)
		{
			PauseIngame.Instance.Click();
		}
	}

	internal void ResetTouches()
	{
		TouchAim.Reset();
		TouchGrab.Reset();
	}

	/// <summary>
	/// New touches are sorted into grab and aim first, then the trackers update. After that come
	/// border visibility, the sideways drag, aiming, dropping ungrounded objects, flick on release,
	/// and a full release when no fingers remain.
	/// </summary>
	private void updateMobile()
	{
		if (LevelLoader.LevelCurrent == null & AimBorderRenderer[0].enabled)
			SetAimBorderVisibility(false);
		if (!Target2.Instance)
		{
			TouchGrab.Reset();
			TouchAim.Reset();
			return;
		}
		if (Input.touchCount > 0)
		{
			// Only the first two touch slots are considered. While no grab finger is down, a new
			// touch that hits something becomes the grab touch, and a miss becomes the aim touch.
			for (int ii = 0; ii < Input.touchCount && ii < 2; ++ii)
			{
				if (Input.touches[ii].phase == TouchPhase.Began && !TouchGrab.IsDown)
				{
					Vector3 vecMouse = vecWorldLastTouch = CamMobile.Instance.Camera.ScreenToWorldPoint(Input.touches[ii].position);
					// Collects every collider in PhysObjectMask stacked under the point along 100
					// units of +z.
					RaycastHit2D[] aHits = Physics2D.LinecastAll(vecMouse, vecMouse + Vector3.forward * 100f, PhysObjectMask.value);
					SpriteRenderer srHit = null;
					// Keeps the topmost renderer: a higher layer depth wins, and equal depths go
					// to the larger sortingOrder. For example, depths 1 and 2 pick the depth-2
					// hit, and depth 2 with orders 3 and 5 picks order 5.
					if (aHits.Length > 1)
					{
						srHit = aHits[0].collider.gameObject.GetComponent<SpriteRenderer>();
						for (int jj = 1; jj < aHits.Length; ++jj)
						{
							SpriteRenderer sr = aHits[jj].collider.gameObject.GetComponent<SpriteRenderer>();
							if (sr != srHit)
							{
								if (SortLayerDepth(sr) > SortLayerDepth(srHit) ||
									(SortLayerDepth(sr) == SortLayerDepth(srHit) && sr.sortingOrder > srHit.sortingOrder))
									srHit = sr;
							}
						}
					}
					else if (aHits.Length == 1)
						srHit = aHits[0].collider.gameObject.GetComponent<SpriteRenderer>();
					if (!srHit)
						srHit = CheckHandicapZone(vecMouse);
					if (srHit)
					{
						// Returning here also skips the tracker updates for this frame.
						if (InterceptedClick(srHit))
							return;
						PhysObject2 po = srHit.gameObject.GetComponent<PhysObject2>();
						if (po && po.IsGrounded)
						{
							print ("Grabbing " + srHit.gameObject.name + " @ " + Time.time);
							po.SelectionStart(po);
						}
						else if (!po)
						{
							print ("Accidentally intercepted " + srHit.gameObject.name + " @ " + Time.time);
						}
						// The finger becomes the grab touch even when the object was ungrounded or
						// had no PhysObject2.
						TouchGrab.Index = ii;
					}
					else
					{
						TouchAim.Index = ii;
					}
				}
				else if (Input.touches[ii].phase == TouchPhase.Began && TouchGrab.IsDown)
				{
					TouchAim.Index = ii;
				}
			}
		}
		else
		{
			ResetTouches();
		}
		// With double-tap aiming and one finger, slot 0 becomes the grab touch so that finger
		// steers the aim.
		if (Target2.Instance.DoubleTapAiming && Input.touchCount == 1)
			TouchGrab.Index = 0;
		// The trackers update after the indices are assigned so JustDown and JustUp reflect this
		// frame.
		TouchGrab.Update();
		TouchAim.Update();
		if (TouchAim.JustDown)
			ShowAimBorders(true);
		else if (TouchAim.JustUp)
			ShowAimBorders(false);
		// Borders stay shown for as long as double-tap aiming lasts, and hide once it ends with no
		// aim finger down.
		if (Target2.Instance.DoubleTapAiming && !bAimBordersVisible)
			ShowAimBorders(true);
		else if (!Target2.Instance.DoubleTapAiming && bAimBordersVisible && !TouchAim.IsDown)
			ShowAimBorders(false);
		// Dragging needs the grab finger alone, with horizontal motion and no double-tap aiming.
		// Target2 then follows the rigidbody, offset by Origin with y negated when
		// InitAdjustOrigin is set.
		if (Target2.Instance.DragObject && !TouchAim.IsDown && TouchGrab.IsDown && TouchGrab.Delta.x != 0f &&
			!Target2.Instance.DoubleTapAiming)
		{
			DragObject(Target2.Instance.DragObject, TouchGrab.Delta.x);
			Target2.Instance.transform.position = Target2.Instance.DragObject.Rigidbody.transform.position;
			if (Target2.Instance.DragObject.InitAdjustOrigin)
			{
				Target2.Instance.transform.position += new Vector3(Target2.Instance.DragObject.Origin.x,
					-Target2.Instance.DragObject.Origin.y);
			}
			vecWorldLastTouch = TouchGrab.WorldPos;
			if (IsAreaOffLimits())
			{
				Target2.Instance.DragObject.SelectionEnd();
				Target2.Instance.DragObject = null;
				Target2.Instance.IsFlicking = false;
			}
		}
		else if (Target2.Instance.DragObject && TouchGrab.Delta.x == 0f)
		{
			HaltLateralMovement(false);
		}
		if (Target2.Instance.DragObject)
		{
			// While aiming, the grab finger's world position becomes the aim point.
			if (TouchAim.IsDown || Target2.Instance.DoubleTapAiming)
			{
				MouseWorldPosition = TouchGrab.WorldPos;
				MouseWorldPosition.z = 0f;
				Target2.Instance.IsFlicking = true;
			}
		}
		// An object that leaves the ground is released; LateSelectionEnd runs before SelectionEnd.
		if (Target2.Instance.DragObject && !Target2.Instance.DragObject.IsGrounded)
		{
			Target2.Instance.DragObject.LateSelectionEnd();
			Target2.Instance.DragObject.SelectionEnd();
			Target2.Instance.DragObject = null;
			Target2.Instance.IsFlicking = false;
		}
		if (Target2.Instance.IsFlicking)
		{
			// Lifting either finger while flicking fires the flick, then ends selection. Flick
			// must run while DragObject is still set.
			if (TouchAim.JustUp || TouchGrab.JustUp)
			{
				Target2.Instance.DragObject.Flick();
				Target2.Instance.DragObject.SelectionEnd();
				Target2.Instance.DragObject = null;
				Target2.Instance.IsFlicking = false;
			}
		}
		// With every finger lifted, sideways motion stays suppressed for 0.2 s after release.
		if (Input.touchCount == 0)
		{
			if (Target2.Instance.DragObject)
			{
				HaltLateralMovement(true);
				Target2.Instance.DragObject.SelectionEnd();
			}
			Target2.Instance.DragObject = null;
		}
	}

	/// <summary>
	/// Alternative touch scheme. The object moves only while both fingers are down, and it moves
	/// straight through MovePosition with no blocking box cast. The grab finger alone sets
	/// IsFlicking, both fingers down clear it, and lifting the grab finger flicks.
	/// </summary>
	private void updateMobile2()
	{
		if (LevelLoader.LevelCurrent == null & AimBorderRenderer[0].enabled)
			SetAimBorderVisibility(false);
		if (!Target2.Instance)
		{
			TouchGrab.Reset();
			TouchAim.Reset();
			return;
		}
		if (Input.touchCount > 0)
		{
			for (int ii = 0; ii < Input.touchCount && ii < 2; ++ii)
			{
				if (Input.touches[ii].phase == TouchPhase.Began && !TouchGrab.IsDown)
				{
					Vector3 vecMouse = vecWorldLastTouch = CamMobile.Instance.Camera.ScreenToWorldPoint(Input.touches[ii].position);
					RaycastHit2D[] aHits = Physics2D.LinecastAll(vecMouse, vecMouse + Vector3.forward * 100f, PhysObjectMask.value);
					SpriteRenderer srHit = null;
					if (aHits.Length > 1)
					{
						srHit = aHits[0].collider.gameObject.GetComponent<SpriteRenderer>();
						for (int jj = 1; jj < aHits.Length; ++jj)
						{
							SpriteRenderer sr = aHits[jj].collider.gameObject.GetComponent<SpriteRenderer>();
							if (sr != srHit)
							{
								if (SortLayerDepth(sr) > SortLayerDepth(srHit) ||
									(SortLayerDepth(sr) == SortLayerDepth(srHit) && sr.sortingOrder > srHit.sortingOrder))
									srHit = sr;
							}
						}
					}
					else if (aHits.Length == 1)
						srHit = aHits[0].collider.gameObject.GetComponent<SpriteRenderer>();
					if (!srHit)
						srHit = CheckHandicapZone(vecMouse);
					if (srHit)
					{
						if (InterceptedClick(srHit))
							return;
						PhysObject2 po = srHit.gameObject.GetComponent<PhysObject2>();
						if (po && po.IsGrounded)
						{
							print ("Grabbing " + srHit.gameObject.name + " @ " + Time.time);
							po.SelectionStart(po);
						}
						else if (!po)
						{
							print ("Accidentally intercepted " + srHit.gameObject.name + " @ " + Time.time);
						}
						TouchGrab.Index = ii;
					}
					else
					{
						TouchAim.Index = ii;
					}
				}
				else if (Input.touches[ii].phase == TouchPhase.Began && TouchGrab.IsDown)
				{
					TouchAim.Index = ii;
				}
			}
		}
		else
		{
			ResetTouches();
		}
		TouchGrab.Update();
		TouchAim.Update();
		if (TouchAim.JustDown)
			ShowAimBorders(true);
		else if (TouchAim.JustUp)
			ShowAimBorders(false);
		if (Target2.Instance.DragObject && TouchAim.IsDown && TouchGrab.IsDown && TouchGrab.Delta.x != 0f)
		{
			Target2.Instance.DragObject.Rigidbody.MovePosition(Target2.Instance.DragObject.transform.position +
				Vector3.right * TouchGrab.Delta.x);
			Target2.Instance.transform.position = Target2.Instance.DragObject.Rigidbody.transform.position;
			if (Target2.Instance.DragObject.InitAdjustOrigin)
			{
				Target2.Instance.transform.position += new Vector3(Target2.Instance.DragObject.Origin.x,
					-Target2.Instance.DragObject.Origin.y);
			}
			vecWorldLastTouch = TouchGrab.WorldPos;
			if (IsAreaOffLimits())
			{
				Target2.Instance.DragObject.SelectionEnd();
				Target2.Instance.DragObject = null;
				Target2.Instance.IsFlicking = false;
			}
		}
		if (Target2.Instance.DragObject && TouchGrab.IsDown && !TouchAim.IsDown)
		{
			MouseWorldPosition = TouchGrab.WorldPos;
			MouseWorldPosition.z = 0f;
			Target2.Instance.IsFlicking = true;
		}
		if (Target2.Instance.DragObject && TouchGrab.IsDown && TouchAim.IsDown && Target2.Instance.IsFlicking)
		{
			Target2.Instance.IsFlicking = false;
		}
		if (Target2.Instance.DragObject && !Target2.Instance.DragObject.IsGrounded)
		{
			Target2.Instance.DragObject.SelectionEnd();
			Target2.Instance.DragObject = null;
			Target2.Instance.IsFlicking = false;
		}
		if (Target2.Instance.IsFlicking && TouchGrab.JustUp)
		{
			Target2.Instance.DragObject.Flick();
			Target2.Instance.DragObject.SelectionEnd();
			Target2.Instance.DragObject = null;
			Target2.Instance.IsFlicking = false;
		}
		if (Input.touchCount == 0)
		{
			if (Target2.Instance.DragObject)
				Target2.Instance.DragObject.SelectionEnd();
			Target2.Instance.DragObject = null;
		}
	}

	/// <summary>
	/// Box-casts the object's collider, shrunk by 4 units on each axis, along the move direction
	/// against layer 16 only. For example, amount -3 casts 3 units left. Any hit cancels the whole
	/// step rather than shortening it. Steps larger than 1 unit also notify Target2 for double-tap
	/// detection.
	/// </summary>
	private void DragObject(PhysObject2 po, float amount)
	{
		RaycastHit2D rayHit = Physics2D.BoxCast(po.BoxCollider.bounds.center, po.BoxCollider.size - new Vector2(4f, 4f),
			0f, Vector2.right * Mathf.Sign(amount), Mathf.Abs(amount), 1 << 16);
		if (!rayHit.collider)
		{
			po.Rigidbody.MovePosition(po.transform.position + Vector3.right * amount);
			if (Mathf.Abs(amount) > 1f)
				Target2.Instance.HandleDragForDoubleTap();
		}
	}

	/// <summary>
	/// Zeroes only horizontal velocity, keeping the fall speed. When perpetual is set, halt keeps
	/// zeroing it for 0.2 s.
	/// </summary>
	private void HaltLateralMovement(bool perpetual)
	{
		if (Target2.Instance.DragObject)
		{
			Target2.Instance.DragObject.Rigidbody.velocity = new Vector2(0f, Target2.Instance.DragObject.Rigidbody.velocity.y);
			if (perpetual)
				StartCoroutine(halt(Target2.Instance.DragObject, 0.2f));
		}
	}

	/// <summary>
	/// Stops early if the object is destroyed. The time counter advances after each frame's
	/// zeroing, so the loop spans at least the given time.
	/// </summary>
	private IEnumerator halt(PhysObject2 po2, float time)
	{
		float ftime = 0f;
		while (ftime <= time)
		{
			if (!po2)
				yield break;
			po2.Rigidbody.velocity = new Vector2(0f, po2.Rigidbody.velocity.y);
			yield return null;
			ftime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Same topmost ranking as the main pick, but over layer 25, with each renderer taken from its
	/// HandicapZone; returns null when nothing is hit.
	/// </summary>
	private SpriteRenderer CheckHandicapZone(Vector3 vecMouse)
	{
		RaycastHit2D[] aHits = Physics2D.LinecastAll(vecMouse, vecMouse + Vector3.forward * 100f, 1 << 25);
		SpriteRenderer srHit = null;
		if (aHits.Length > 1)
		{
			srHit = aHits[0].collider.gameObject.GetComponent<HandicapZone>().SpriteRenderer;
			for (int jj = 1; jj < aHits.Length; ++jj)
			{
				SpriteRenderer sr = aHits[jj].collider.gameObject.GetComponent<HandicapZone>().SpriteRenderer;
				if (sr != srHit)
				{
					if (SortLayerDepth(sr) > SortLayerDepth(srHit) ||
						(SortLayerDepth(sr) == SortLayerDepth(srHit) && sr.sortingOrder > srHit.sortingOrder))
						srHit = sr;
				}
			}
		}
		else if (aHits.Length == 1)
			srHit = aHits[0].collider.gameObject.GetComponent<HandicapZone>().SpriteRenderer;
		return srHit;
	}

	/// <summary>
	/// Recording the request first makes any slide running in the other direction quit on its next
	/// frame.
	/// </summary>
	public void ShowAimBorders(bool enable)
	{
		bLastAimCommand = enable;
		StartCoroutine(showAimBorders(enable));
	}

	/// <summary>
	/// Borders are visible throughout a slide in either direction, and a slide in also starts the
	/// level watcher. Each frame fAim moves toward AimBorderTime or toward 0, and each border lerps
	/// from its rest position to one width inward. With AimBorderTime 0.5 at 60 fps, a full slide
	/// takes about 30 frames. The do-while body runs at least once even when fAim is already at the
	/// limit.
	/// </summary>
	private IEnumerator showAimBorders(bool enable)
	{
		SetAimBorderVisibility(true);
		if (enable)
			StartCoroutine(watchAimBorders());
		do
		{
			if (enable != bLastAimCommand)
				yield break;
			fAim += enable ? Time.deltaTime : -Time.deltaTime;
			if (fAim > AimBorderTime)
				fAim = AimBorderTime;
			else if (fAim < 0f)
				fAim = 0f;
			for (int ii = 0; ii < 4; ++ii)
			{
				AimBorderRenderer[ii].gameObject.transform.position = Vector3.Lerp(aimPos[ii], aimPos[ii] +
					vecAimBorderMove[ii] * AimBorderWidth, fAim / AimBorderTime);
			}
			yield return null;
		}
		while (fAim < AimBorderTime && fAim > 0f);
		SetAimBorderVisibility(enable);
	}

	/// <summary>
	/// The flag allows only one watcher at a time; it hides the borders once the level is unloaded.
	/// </summary>
	private IEnumerator watchAimBorders()
	{
		if (bWatchingAimBorders)
			yield break;
		bWatchingAimBorders = true;
		while (LevelLoader.LevelCurrent != null)
			yield return null;
		SetAimBorderVisibility(false);
		bWatchingAimBorders = false;
	}

	/// <summary>
	/// Mouse path. Either button picks, and the left button drags using fMouseDelta. Holding the
	/// right button arms a flick and releasing it fires. Releasing the left button while not
	/// flicking lets go.
	/// </summary>
	private void update()
	{
		if (!Target2.Instance)
			return;
		// The camera-shake offset is subtracted so shaking does not move the pointer in world
		// space.
		MouseWorldPosition = CamMobile.Instance.Camera.ScreenToWorldPoint(Input.mousePosition) -
			CamShake2.Instance.CurrentOffset;
		MouseWorldPosition.z = 0f;
		vecWorldLastTouch = MouseWorldPosition;
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
		{
			Vector3 vecMouse = MouseWorldPosition;
			RaycastHit2D[] aHits = Physics2D.LinecastAll(vecMouse, vecMouse + Vector3.forward * 100f, PhysObjectMask.value);
			SpriteRenderer srHit = null;
			if (aHits.Length > 1)
			{
				srHit = aHits[0].collider.gameObject.GetComponent<SpriteRenderer>();
				for (int jj = 1; jj < aHits.Length; ++jj)
				{
					SpriteRenderer sr = aHits[jj].collider.gameObject.GetComponent<SpriteRenderer>();
					if (sr != srHit)
					{
						if (SortLayerDepth(sr) > SortLayerDepth(srHit) ||
							(SortLayerDepth(sr) == SortLayerDepth(srHit) && sr.sortingOrder > srHit.sortingOrder))
							srHit = sr;
					}
				}
			}
			else if (aHits.Length == 1)
				srHit = aHits[0].collider.gameObject.GetComponent<SpriteRenderer>();
			// The handicap-zone fallback applies only on mobile, that is, when simulating mobile
			// on the mouse path.
			if (!srHit && XNAGame.IsMobile)
				srHit = CheckHandicapZone(vecMouse);
			if (srHit)
			{
				if (InterceptedClick(srHit))
					return;
				PhysObject2 po = srHit.gameObject.GetComponent<PhysObject2>();
				if (po && po.IsGrounded)
				{
					po.SelectionStart(po);
				}
			}
		}

		if (Target2.Instance.DragObject && fMouseDelta != 0f && !Input.GetMouseButton(1))
		{
			// The world delta is scaled by Screen.width / CamMobile.Width before dragging; for
			// example, 1280 / 320 multiplies it by 4.
			DragObject(Target2.Instance.DragObject, fMouseDelta * (Screen.width / CamMobile.Width));
			Target2.Instance.transform.position = Target2.Instance.DragObject.Rigidbody.transform.position;
			if (Target2.Instance.DragObject.InitAdjustOrigin)
			{
				Target2.Instance.transform.position += new Vector3(Target2.Instance.DragObject.Origin.x,
					-Target2.Instance.DragObject.Origin.y);
			}
			if (IsAreaOffLimits())
			{
				Target2.Instance.DragObject.SelectionEnd();
				Target2.Instance.DragObject = null;
			}
		}
		else if (Target2.Instance.DragObject && fMouseDelta == 0f)
		{
			HaltLateralMovement(false);
		}
		if (Target2.Instance.DragObject && Input.GetMouseButton(1))
		{
			Target2.Instance.IsFlicking = true;
		}
		// Clears the selection and flicking when nothing is held or the object has left the
		// ground.
		if (!Target2.Instance.DragObject || !Target2.Instance.DragObject.IsGrounded)
		{
			if (Target2.Instance.DragObject)
			{
				if (!Target2.Instance.DragObject.IsGrounded)
					Target2.Instance.DragObject.LateSelectionEnd();
				Target2.Instance.DragObject.SelectionEnd();
			}
			Target2.Instance.DragObject = null;
			Target2.Instance.IsFlicking = false;
		}
		if (Input.GetMouseButtonUp(1) && Target2.Instance.IsFlicking)
		{
			Target2.Instance.DragObject.Flick();
			Target2.Instance.DragObject.SelectionEnd();
			Target2.Instance.DragObject = null;
			Target2.Instance.IsFlicking = false;
		}
		if (!Target2.Instance.IsFlicking)
		{
			if (!Input.GetMouseButton(0))
			{
				if (Target2.Instance.DragObject)
				{
					HaltLateralMovement(true);
					Target2.Instance.DragObject.SelectionEnd();
				}
				Target2.Instance.DragObject = null;
			}
			if (Target2.Instance.DragObject && !Target2.Instance.DragObject.IsGrounded){
				Target2.Instance.DragObject = null;
			}
		}
		// Old values are stored last so the next frame's fMouseDelta and two-touch edge checks
		// compare against this frame.
		if (!Input.GetMouseButton(0))
			bResetDelta = true;
		OldMouseWorldPosition = MouseWorldPosition;
		iOldTouchCount = Input.touchCount;
		if (FlickButton)
			bOldFlickState = FlickButton.gameObject.name == strDown ? true : false;
	}

	/// <summary>
	/// Returns true when the press is consumed. That happens in an unlit area, on glass, which
	/// jitters, or on an info dialog, which shows its text and plays a sound. LastInfoDialog is
	/// overwritten on each call that gets past those first checks, and becomes null when the
	/// renderer has no InfoDialog.
	/// </summary>
	public bool InterceptedClick(SpriteRenderer curRend)
	{
		// for deligth's sake, even clicking AND HOLDING to drag should not OPERATE anything
		if (InputOutOfLitArea())
			return true;
		Glass2 glass = curRend.GetComponent<Glass2>();
		if (glass)
		{
			glass.Jitter();
			return true;
		}
		LastInfoDialog = curRend.GetComponent<InfoDialog>();
		if (LastInfoDialog)
		{
			DefaultInfoDialogBox.Show(LastInfoDialog.Text);
			DefaultInfoDialogBox.AudioSource.Play();
			return true;
		}
		return false;
	}

	/// <summary>
	/// While a light source is active, a point with no layer-24 collider beneath it counts as
	/// unlit. It never counts as unlit during a drag.
	/// </summary>
	private bool InputOutOfLitArea()
	{
		if (Target2.Instance && Target2.Instance.DragObject)
			return false; // because you can be dragging it over empty area
		if (LightSource2.Active)
		{
			if (!Physics2D.Raycast(vecWorldLastTouch, Vector3.forward, 1000f, 1 << 24).collider)
				return true;
		}
		return false;
	}

	/// <summary>
	/// During drags this tests the topmost object under vecWorldLastTouch. Info dialogs are
	/// excluded so dragging over one does not open it, but glass still jitters through
	/// InterceptedClick.
	/// </summary>
	public bool IsAreaOffLimits()
	{
		if (InputOutOfLitArea())
			return true;
		RaycastHit2D[] aHits = Physics2D.LinecastAll(vecWorldLastTouch, vecWorldLastTouch + Vector3.forward * 100f, PhysObjectMask.value);
		SpriteRenderer srHit = null;
		if (aHits.Length > 1)
		{
			srHit = aHits[0].collider.gameObject.GetComponent<SpriteRenderer>();
			for (int jj = 1; jj < aHits.Length; ++jj)
			{
				SpriteRenderer sr = aHits[jj].collider.gameObject.GetComponent<SpriteRenderer>();
				if (sr != srHit)
				{
					if (SortLayerDepth(sr) > SortLayerDepth(srHit) ||
						(SortLayerDepth(sr) == SortLayerDepth(srHit) && sr.sortingOrder > srHit.sortingOrder))
						srHit = sr;
				}
			}
		}
		else if (aHits.Length == 1)
			srHit = aHits[0].collider.gameObject.GetComponent<SpriteRenderer>();
		if (srHit && !srHit.GetComponent<InfoDialog>() && InterceptedClick(srHit))
			return true;
		return false;
	}

	/// <summary>
	/// Horizontal world movement since the previous frame; for example, x of 10.5 now after 10 last
	/// frame gives 0.5. After a rebase it returns 0.
	/// </summary>
	private float fMouseDelta
	{
		get
		{
			if (bResetDelta)
			{
				OldMouseWorldPosition = MouseWorldPosition;
				bResetDelta = false;
			}
			return (MouseWorldPosition.x - OldMouseWorldPosition.x);
		}
	}
}

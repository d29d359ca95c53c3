/*
 * Keeps a vertical list of text entries with one selected entry and a window of visible rows,
 * spaced TextHeight plus TextSpacing apart from OffsetY. Update runs the slide-in and slide-out
 * transition and the bounce animations, then reads the scroll wheel, scrollbar, mouse hover and
 * keys; Draw renders the scrollbar frame, the visible rows and, off PC, up and down arrows. The
 * navigation methods change currentSelection, CheckBoundaries moves the dispStart/dispEnd window
 * to keep that entry visible, and PositionScrollBar moves the thumb to match. RectList holds hit
 * rectangles for the visible rows only; Clicked and hover detection index it relative to
 * dispStart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Extensions;

/// <summary>
/// Entries are structs, so any change to one must be made on a copy and written back into
/// MenuEntryList, as UpdateEntryPositions and Update do.
/// </summary>
public struct MenuEntry {
	
	public string Text {
			get;
			set;
	}
	
	public float DefaultScale {
			get;
			set;
	}

	public float CurrentScale {
			get;
			set;
	}
	
	public Vector2 Origin {
			get;
			set;
	}
	
	/// <summary>
	/// Position is a field rather than a property, so a local copy's Position.x and Position.y can
	/// be assigned directly.
	/// </summary>
	public Vector2 Position;

	// Some entries can be disabled (eg, unfinished menu items).	
	public bool Enabled;
	
	public bool Special;
	
	/// <summary>
	/// Above zero means this entry's bounce is running; Update adds frame time to it and zeroes it
	/// once sin(value*5) turns negative, so a bounce lasts about 0.63 s (pi/5).
	/// </summary>
	public float UpdateBounceAmount;
	/// <summary>
	/// Horizontal offset, peaking at 32, that Draw adds to rows other than the selected one.
	/// </summary>
	public float BouncePosition;
	public float PrevBouncePosition;
	
	/// <summary>
	/// Update clears this on the first frame of a bounce and plays the unlock sound, so the sound
	/// plays once per bounce.
	/// </summary>
	public bool JustUpdated;
	
	/// <summary>
	/// Draw places an icon on the row, scaled to the text height divided by 64.
	/// </summary>
	public bool WorkshopItem;

	/// <summary>
	/// Chaining this() zero-fills every field first, as a struct constructor must assign them all
	/// before using auto-properties; Position and JustUpdated rely on that here.
	/// </summary>
	public MenuEntry (string text) : this() {
		Text = text;
		DefaultScale = 1.0f;
		CurrentScale = 1.0f;
		Origin = Vector2.zero;
		Enabled = true;
		Special = false;
		UpdateBounceAmount = 0.0f;
		BouncePosition = 0.0f;
		PrevBouncePosition = 0.0f;
		WorkshopItem = false;
	}	
	
	/// <summary>
	/// Same defaults as the single-argument constructor, but with the enabled and special flags
	/// taken from the caller.
	/// </summary>
	public MenuEntry (string text, bool enabled, bool special) : this() {
		Text = text;
		DefaultScale = 1.0f;
		CurrentScale = 1.0f;
		Origin = Vector2.zero;
		Enabled = enabled;
		Special = special;
		UpdateBounceAmount = 0.0f;
		BouncePosition = 0.0f;
		PrevBouncePosition = 0.0f;
		JustUpdated = false;
		WorkshopItem = false;
	}
	
}

public class MenuSystem {
	
	/// <summary>
	/// When set, Update stops after the transition step, so no input, bounce or scrollbar work
	/// runs, and Draw shows every row in ColorDim.
	/// </summary>
	public bool StaticList;
	
	/// <summary>
	/// Scrollbar thumb in screen pixels; y comes from PositionScrollBar or dragging, x and height
	/// from UpdateScrollBar.
	/// </summary>
	private Rect rectScrollBar;
	private bool ScrollBarIsDragging;
	private Color ScrollBarColor;
	
	bool active;
	public bool Active {
		get {
			return active;
		}
		set {
			active = value;
		}
	}
	
	/// <summary>
	/// Limits the move sound: set when it plays and cleared by Update after 0.1 s of scaled time,
	/// so moves within that span are silent.
	/// </summary>
	bool justPlayedClick = false;
	float justPlayedClickTimer = 0.0f;
	
	/// <summary>
	/// Horizontal offset of the selected row, |sin(BounceTime*5)|*32; each move zeroes both values
	/// so the bounce restarts from rest.
	/// </summary>
	float BounceAmount = 0.0f;
	float BounceTime = 0.0f;
	
	float JoyDownTime = 0.0f;
	float JoyUpTime = 0.0f;
	float DPadDownTime = 0.0f;
	float DPadUpTime = 0.0f;
	float PDownTime = 0.0f;
	float PUpTime = 0.0f;
	int delayInit = 200;
	
    /// <summary>
    /// Every index in currentSelection, dispStart and dispEnd refers to this list; with zero
    /// entries the CurrentSelection getter returns -1.
    /// </summary>
    public List<MenuEntry> MenuEntryList; // must make public, I had to set "Special" var
    private SpriteFont spriteFont;
    public float HalfHeight = 0.0f;
	/// <summary>
	/// The setter also re-measures HalfHeight from the new font, so the value must not be null.
	/// </summary>
	public SpriteFont SpriteFont {
		get {
			return spriteFont;
		}
		set {
			spriteFont = value;
			HalfHeight = spriteFont.MeasureString("|").y / 2.0f;
		}
	}
	
	public float OffsetX {
		get;
		set;
	}

	private float offsetY;
	/// <summary>
	/// The setter moves the scrollbar thumb to follow the list's top edge; PositionScrollBar reads
	/// MenuEntryList, so the list must exist before this is set.
	/// </summary>
	public float OffsetY {
		get {
			return offsetY;
		}
		set {
			offsetY = value;
			PositionScrollBar();
		}
	}
	
	public float TextSpacing {
		get;
		set;
	}

	public float TextHeight {
		get;
		set;
	}
	
	public Color Color;
	
	public Color ColorDim;
	
	public Color ColorDisabled;
	
	public Color ColorDropShadow;
	
	public bool DropShadow;
	
	Vector2 textDrawPos;
	
	public int MaxDisplayEntries {
		get;
		set;
	}
	
	int currentSelection;
	/// <summary>
	/// The getter clamps without storing and the setter clamps what it stores; with 5 entries,
	/// setting 9 stores 4.
	/// </summary>
	public int CurrentSelection {
		get {
			if(currentSelection < 0) return 0;
			else if(currentSelection >= MenuEntryList.Count) return MenuEntryList.Count-1;
			return currentSelection;
		}
		set {
			currentSelection = value;
			if(currentSelection < 0)
				currentSelection = 0;
			else if(currentSelection >= MenuEntryList.Count)
				currentSelection = MenuEntryList.Count - 1;
		}
	}
    // The entire menu contains n total items.
    // The menu will display m <= n items in a single screen. These items will be
    // indices dispStart to dispEnd in MenuEntryList.
	private int dispS;
    /// <summary>
    /// The getter turns a negative stored value into 0 while dispS keeps it, so a raw -3 reads as
    /// 0.
    /// </summary>
    private int dispStart {
        get {
            return ( ( dispS < 0 ) ? 0 : dispS );
        }
        set {
            dispS = value;
        }
    }
	private int dispE;
    /// <summary>
    /// The getter caps at Count, so with 3 entries and dispE 8 the loops in RefreshRectList and
    /// Draw stop at 3.
    /// </summary>
    private int dispEnd {
        get {
            return ( ( dispE > MenuEntryList.Count ) ? MenuEntryList.Count : dispE );
        }
        set {
            dispE = value;
        }
    }
	public int BoundStart {
	    get {
			return dispStart;
		}
		set {
			dispStart = value;
		}
	}
	public int BoundEnd {
	    get {
			return dispEnd;
		}
		set {
			dispEnd = value;
		}
	}
	
	/// <summary>
	/// offset2 is the drop-shadow displacement used in Draw.
	/// </summary>
	private Vector2 offset0 = Vector2.zero, offset2 = new Vector2(2.0f, 2.0f);
	
	/// <summary>
	/// One Rect per visible row; RectList[i] belongs to entry dispStart + i.
	/// </summary>
	private List<Rect> RectList;
	/// <summary>
	/// Update compares this entry count with the previous frame's and rebuilds RectList when it
	/// changed.
	/// </summary>
	private int RectCount;
	private int OldRectCount;
	
	private bool Updating = false;
	private bool FastScrolling;
	private float FastScrollTimer;
	
	public int FirstUnlock = 999;
	public bool ContainsUnlockables = false;
	public bool FilterBestResults = false;
	
	int firstUnbeaten;
	int checkUpdates;
	float testT;
	
	/// <summary>
	/// e is the number of rows shown at once and the initial dispEnd. SpriteFont is set before
	/// TextHeight because TextHeight is measured with it, and MenuEntryList is created before
	/// OffsetY because its setter reads the list.
	/// </summary>
	public MenuSystem(int e) {
		MenuEntryList = new List<MenuEntry>();
		SpriteFont = CTMain.Font48;
		OffsetX = 0.0f;
		OffsetY = 0.0f;
		TextHeight = SpriteFont.MeasureString("|||").y;
		TextSpacing = 8.0f;
		textDrawPos = Vector2.zero;
		Color = new Color(0.5f, 0.0f, 0.0f, 1.0f);
		ColorDim = Color.black;
		ColorDisabled = Color.black;
		ColorDropShadow = new Color(0.0f, 0.0f, 0.0f, 48.0f/255.0f);
		DropShadow = true;
		currentSelection = 0;
		MaxDisplayEntries = e;
		dispStart = 0;
		dispEnd = e;
		FastScrolling = false;
		FastScrollTimer = 0.0f;
		UnlockStatus = UnlockStatus.NotUnlocking;
		RectList = new List<Rect>();
		RectCount = 0;
		OldRectCount = 0;
		StaticList = false;
	}
	
	/// <summary>
	/// True only on the frame the left button goes down on PC, with no visible message box, when
	/// the selection is on screen and the pointer is inside its rect; selection 7 with dispStart 5
	/// tests RectList[2].
	/// </summary>
	public bool Clicked() {
		if(CTHUD.CurrentMessageBox != null && CTHUD.CurrentMessageBox.Visible) {
			return false;
		}
		if(!CTMain.IsOnPC)
			return false;
		if(Input.GetMouseButtonDown(0))
			if(CurrentSelection >= dispStart && CurrentSelection < dispEnd)
				if(RectList.Count > 0)
					if(RectList[CurrentSelection-dispStart].Contains2(CTMain.MousePoint))
						return true;
		
		return false;
	}
	
	/// <summary>
	/// An empty or null list returns early and leaves the previous rectangles. y uses count, the
	/// row on screen, not the list index, so rects line up with where Draw puts the text.
	/// </summary>
	void RefreshRectList()
	{
		if(MenuEntryList == null || MenuEntryList.Count == 0) {
			return;
		}
		UpdateEntryPositions();
		RectList.Clear();
		int count = 0;
		for(int i=dispStart;i<dispEnd;i++)
		{
			if(i < MenuEntryList.Count)
			{
				Rect tempRect = new Rect();
				MenuEntry mEntry = MenuEntryList[i];
				tempRect.x = (int)mEntry.Position.x;
				tempRect.y = (int)(OffsetY + (TextHeight + TextSpacing) * count);
				count++;
				Vector2 DrawStringSize = SpriteFont.MeasureString(MenuEntryList[i].Text);
				tempRect.width = (int)DrawStringSize.x;
				// The hit box is 6 px shorter than the measured text and shifted 3 px right.
				tempRect.height = (int)DrawStringSize.y - 6;
tempRect.x += 3;
				RectList.Add(tempRect); 
			}
		}
	}
	
	/// <summary>
	/// Puts the selection and window back at the top without rebuilding RectList.
	/// </summary>
	public void ResetPosition()
	{
		currentSelection = 0;
		dispStart = 0;
		dispEnd = MaxDisplayEntries;
		
		PositionScrollBar();
	}
	
	/// <summary>
	/// Wraps from the first entry to the last; with 10 entries and 4 visible, selection 0 becomes 9
	/// and CheckBoundaries shows rows 6 to 9.
	/// </summary>
	public void MoveUp()
	{
		if(CTHUD.MessageBoxOpen || CTMain.bTransitioning)
			return;
		if(!justPlayedClick && !FastScrolling)
		{
			CTMain.Audio.PlaySound(AudioManager.sndMenuMove, 0.5f);
			justPlayedClick = true;
		}
		
		currentSelection--;
		if(currentSelection < 0)
			currentSelection = MenuEntryList.Count-1;
		BounceTime = 0.0f;
		BounceAmount = 0.0f;
		CheckBoundaries();
		
		PositionScrollBar();
	}
	
	/// <summary>
	/// Wraps from the last entry to the first, after which CheckBoundaries resets the window to
	/// 0..MaxDisplayEntries.
	/// </summary>
	public void MoveDown()
	{
		if(CTHUD.MessageBoxOpen || CTMain.bTransitioning)
			return;
		
		currentSelection++;
		if(currentSelection == MenuEntryList.Count)
			currentSelection = 0;
		
		if(!justPlayedClick)
		{
			CTMain.Audio.PlaySound(AudioManager.sndMenuMove, 0.5f);
			justPlayedClick = true;
		}
		BounceTime = 0.0f;
		BounceAmount = 0.0f;
		CheckBoundaries();
		
		PositionScrollBar();
	}
	
	/// <summary>
	/// Going below zero jumps to the last entry rather than stopping at 0; with 10 entries, 4
	/// visible and selection 2, it becomes 9.
	/// </summary>
	public void PageUp() {
		if(CTHUD.MessageBoxOpen || CTMain.bTransitioning)
			return;
		if(!justPlayedClick && !FastScrolling) {
			CTMain.Audio.PlaySound(AudioManager.sndMenuMove, 0.5f);
			justPlayedClick = true;
		}
		currentSelection -= MaxDisplayEntries;
		if(currentSelection < 0)
			currentSelection = MenuEntryList.Count-1;
		BounceTime = 0.0f;
		BounceAmount = 0.0f;
		CheckBoundaries();
		PositionScrollBar();
	}
	
	/// <summary>
	/// Going past the end jumps to the first entry; with 10 entries, 4 visible and selection 8, it
	/// becomes 0.
	/// </summary>
	public void PageDown() {
		if(CTHUD.MessageBoxOpen || CTMain.bTransitioning)
			return;
		currentSelection += MaxDisplayEntries;
		if(currentSelection >= MenuEntryList.Count)
			currentSelection = 0;
		if(!justPlayedClick) {
			CTMain.Audio.PlaySound(AudioManager.sndMenuMove, 0.5f);
			justPlayedClick = true;
		}
		BounceTime = 0.0f;
		BounceAmount = 0.0f;
		CheckBoundaries();
		PositionScrollBar();
	}
	
	/// <summary>
	/// Skipped while the thumb is dragged so the drag keeps control of the window. A selection
	/// above the window starts the window there; one below ends the window just after it (window
	/// 0..4, selection 4 gives 1..5); the first and last entries pin the window to the list's ends;
	/// then both bounds are clamped. Each change rebuilds RectList.
	/// </summary>
	public void CheckBoundaries() {
		if(ScrollBarIsDragging) {
			return;
		}
		MonoBehaviour.print ("CurSel = " + currentSelection + "\ndispStart = " + dispStart);
		if(currentSelection < dispStart) {
			dispStart = currentSelection;
			dispEnd = currentSelection+MaxDisplayEntries;
			RefreshRectList();
		}
		if(currentSelection >= dispEnd) {
			dispEnd = currentSelection+1;
			dispStart = currentSelection+1-MaxDisplayEntries;
			if(dispStart < 0) dispStart = 0;
			RefreshRectList();
		}
		if(currentSelection == 0) {
			dispStart = 0;
			dispEnd = MaxDisplayEntries;
			RefreshRectList();
		}
		if(currentSelection == MenuEntryList.Count-1) {
			// Only when the list holds at least a full window; a shorter list keeps its window.
			if(MenuEntryList.Count-MaxDisplayEntries >= 0) {
				dispEnd = MenuEntryList.Count;
				dispStart = dispEnd-MaxDisplayEntries;
				RefreshRectList();
			}
		}
		if(dispStart < 0) {
			dispStart = 0;
			RefreshRectList();
		}
		if(dispEnd > MenuEntryList.Count) {
			dispEnd = MenuEntryList.Count;
			RefreshRectList();
		}
	}
	
	/// <summary>
	/// Height of the visible block; with TextHeight 40, spacing 8, 10 entries and 4 visible it is
	/// 48*4 = 192.
	/// </summary>
	public int VerticalHeightInt {
		get {
			return (int)((TextHeight + TextSpacing) * Mathf.Min(MenuEntryList.Count, MaxDisplayEntries) );
		}
	}
	
	public float VerticalHeightFloat {
		get {
			return (TextHeight + TextSpacing) * Mathf.Min(MenuEntryList.Count, MaxDisplayEntries);
		}
	}
	
	/// <summary>
	/// Lower edge of the visible block; Draw puts the scrollbar frame's bottom line here.
	/// </summary>
	public int BottomInt {
		get {
			return (int)(OffsetY + VerticalHeightInt);
		}
	}
	
	public float BottomFloat {
		get {
			return OffsetY + VerticalHeightFloat;
		}
	}
	/// <summary>
	/// Positions every entry as if index i were row i from the top, whatever dispStart is; Draw
	/// takes only Position.x for rows, while the arrows off PC read Position.y. TextHeight is
	/// measured again after the loop, so the positions above use the previous height.
	/// </summary>
	public void UpdateEntryPositions() {
		MenuEntry me;
		for(int i=0;i<MenuEntryList.Count;i++)
		{
			me = MenuEntryList[i];
			me.Position.x = OffsetX;
			me.Position.y = OffsetY + (TextHeight + TextSpacing)*i;
			MenuEntryList[i] = me;
		}
		TextHeight = SpriteFont.MeasureString("Iy").y;
	}
	
	/// <summary>
	/// With enough entries below, the selection becomes the top row (10 entries, 4 visible,
	/// selection 3 gives 3..7); if it is the last entry and at least MaxDisplayEntries precede it,
	/// the last full window is shown; otherwise nothing changes.
	/// </summary>
	public void MoveSelectionToTop() 
    {
		if(CurrentSelection + MaxDisplayEntries < MenuEntryList.Count)
		{
			BoundStart = CurrentSelection;
			BoundEnd = CurrentSelection + MaxDisplayEntries;
			RefreshRectList();
			PositionScrollBar();
		}
		else if(CurrentSelection == MenuEntryList.Count - 1 && CurrentSelection - MaxDisplayEntries >= 0)
		{
			BoundStart = CurrentSelection - MaxDisplayEntries + 1;
			BoundEnd = CurrentSelection + 1;
			RefreshRectList();
			PositionScrollBar();
		}	
	}
	
	// Sets OffsetY for the first entry so that the displayed entries are centered
	// in this area, and spaces the rest out from there.
	// If AdjustMaxDisplayEntries is set, this will change MaxDisplayEntries to the
	// number of entries that fit into the area.
	public void FitToVerticalArea(float UpperY, float LowerY, bool AdjustMaxDisplayEntries = true ) {
		// Truncates to whole rows: UpperY 100, LowerY 620 and rows of 50 give 10 rows, centre 360
		// and OffsetY 360 - 250 = 110.
		if(AdjustMaxDisplayEntries) {
			MaxDisplayEntries = (int)((LowerY - UpperY) / (TextHeight + TextSpacing));
			
		}
		float avg = (UpperY + (LowerY-UpperY)/2.0f); // center of vertical area
		OffsetY = avg - (TextHeight + TextSpacing)*MaxDisplayEntries/2.0f;
		
		UpdateEntryPositions();
	}
	
	public bool Transitioning {
		get {
			if(TransitionIn || TransitionOut)
				return true;
			return false;
		}
	}
	
	public void Update() {
			
		// Slides right at 4096 px/s times CTMain.GT. The title and bottom graphic move by the
		// fraction TransitionOffset.x / (SCREENAREA.xMax + 16 - OffsetX).
		if(TransitionOut) {
			TransitionOffset.x += 4096.0f*Time.deltaTime*CTMain.GT;
			testT = CTMain.TITLESAFEAREA.y + 128;
			CTHUD.vecTitlePos.y = 
				-64 + testT*((1.0f - TransitionOffset.x/((CTMain.SCREENAREA.xMax+16.0f)-OffsetX)));
			
			CTMain.vecMenuBottom.y = CTMain.SCREENAREA.yMax - Mathf.Min(CTMain.SCREENAREA.height, CTMain.texMenuBottom[CTMain.MenuBottomIndex].height)*
				(1.0f - TransitionOffset.x/((CTMain.SCREENAREA.xMax+16.0f)-OffsetX));
			
			// When the rows' left edge passes the screen edge by 16 px, the menu turns inactive,
			// raises bMenuTransitionIn for the next menu, switches game state if requested, and
			// draws random bottom indices until one differs from the old one.
			if(OffsetX + TransitionOffset.x >= CTMain.SCREENAREA.xMax + 16.0f)
			{
				TransitionOut = false;
				Active = false;
				CTMain.bMenuTransitionIn = true;
				if(CTMain.bAssignNewGameState)
					CTMain.GameState = CTMain.TransitionState;
				int ol = CTMain.MenuBottomIndex;
				do {
					CTMain.MenuBottomIndex = UnityEngine.Random.Range(0, CTMain.texMenuBottom.Length);
				} while(CTMain.MenuBottomIndex == ol);
			}
		}
		// Moves only after bMenuTransitionIn is raised, as at the end of an outgoing slide, then
		// slides back left toward zero.
		if(TransitionIn) {
			if(CTMain.bMenuTransitionIn) {
				TransitionOffset.x -= 4096.0f*Time.deltaTime*CTMain.GT;
				testT = CTMain.TITLESAFEAREA.y + 128;
				CTHUD.vecTitlePos.y = CTMain.TITLESAFEAREA.y + 64 - 
					testT*((TransitionOffset.x/((CTMain.SCREENAREA.xMax+16.0f)-OffsetX)));
				CTMain.vecMenuBottom.y = CTMain.SCREENAREA.yMax - Mathf.Min(CTMain.SCREENAREA.height, CTMain.texMenuBottom[CTMain.MenuBottomIndex].height)*
				(1.0f - TransitionOffset.x/((CTMain.SCREENAREA.xMax+16.0f)-OffsetX));
			
				// Keeps the bottom graphic from rising above its resting height.
				if(CTMain.vecMenuBottom.y < CTMain.SCREENAREA.yMax - Mathf.Min(CTMain.SCREENAREA.height, CTMain.texMenuBottom[CTMain.MenuBottomIndex].height)) {
					CTMain.vecMenuBottom.y = CTMain.SCREENAREA.yMax - Mathf.Min(CTMain.SCREENAREA.height, CTMain.texMenuBottom[CTMain.MenuBottomIndex].height);
				}
				// Reaching zero snaps the offset there and clears all three transition flags,
				// ending the slide.
				if(TransitionOffset.x <= 0.0f) {
					TransitionOffset.x = 0.0f;
					CTMain.bMenuTransitionIn = false;
					TransitionIn = false;
					CTMain.MenuTransitioning = false;
				}
			}
		}
		
		// When no slide runs and no global menu transition is flagged, any leftover offset is
		// dropped so rows draw in place.
		if(!Transitioning)
		{
			if(TransitionOffset.x != 0.0f)
				if(!CTMain.MenuTransitioning)
					TransitionOffset.x = 0.0f;
		}
		
		if(TransitionIn || TransitionOut || StaticList)
			return;
		
		if(justPlayedClick) {
			justPlayedClickTimer += Time.deltaTime*CTMain.GT;
			if(justPlayedClickTimer > 0.1f) {
				justPlayedClick = false;
				justPlayedClickTimer = 0.0f;
			}
		}
		
		// The selected row's bounce uses unscaled frame time, unlike the sound timer above.
		BounceTime += Time.deltaTime;
		BounceAmount = Mathf.Abs(Mathf.Sin(BounceTime*5.0f)*32.0f);
		
		// Set when any visible entry is bouncing; input below waits until those bounces end.
		Updating = false;
		
		for(int i=0;i<MenuEntryList.Count;i++)
		{
			if(MenuEntryList[i].UpdateBounceAmount > 0.0f)
			{
				MenuEntry me = MenuEntryList[i];
				me.UpdateBounceAmount += Time.deltaTime;
				me.BouncePosition = Mathf.Sin(me.UpdateBounceAmount*5.0f)*32.0f;
				if(me.JustUpdated)
				{
					me.JustUpdated = false;
					CTMain.Audio.PlaySound(AudioManager.sndLevelUnlock);
				}
				if(me.BouncePosition < 0.0f)
				{
					me.BouncePosition = 0.0f;
					me.UpdateBounceAmount = 0.0f;
				}
				MenuEntryList[i] = me;
				if(i >= BoundStart && i < BoundEnd) {
					Updating = true;
				}
			}
		}
		
		UpdateScrollBar();
		
		if(Updating)
			return;
		if(UnlockStatus != UnlockStatus.NotUnlocking)
			return;
		if(GuideLink.GuideIsVisible || (CTHUD.CurrentMessageBox != null && CTHUD.CurrentMessageBox.Visible)) {
			return;
		}
		
		// Input Tracking
		RectCount = MenuEntryList.Count; // Change this to a measure in height (used for scrollwheel)
		if(CTMain.IsOnPC) {
		if(!CTMain.bTransitioning && !CTMain.MenuTransitioning) {
		// Wheel up shifts the window one row without moving the selection; at the top it wraps to
		// the last window, Count - MaxDisplayEntries.
		if(Input.GetAxis("Mouse ScrollWheel") > 0)
		{
			if(dispStart == 0)
			{
				dispEnd = MenuEntryList.Count;
				dispStart = MenuEntryList.Count-MaxDisplayEntries;
			}
			else
			{
				dispStart--;
				dispEnd--;
			}
			
			PositionScrollBar();
			RefreshRectList();
		}
		
		// Wheel down shifts the window one row; once it shows the last entry it wraps to the top
		// window.
		if(Input.GetAxis("Mouse ScrollWheel") < 0)
		{
			if(dispEnd == MenuEntryList.Count)
			{
				dispEnd = MaxDisplayEntries;
				dispStart = 0;
			}
			else
			{
				dispStart++;
				dispEnd++;
			}
			
			PositionScrollBar();				
			RefreshRectList();
		}
		
		if(RectCount != OldRectCount) {
			RefreshRectList();
		}
	
		if(!Transition.IsTransitioning && !CTMain.MenuTransitioning)
		{
			// Selecting entries
			if(CTMain.MousePoint.x != CTMain.OldMousePoint.x || CTMain.MousePoint.y != CTMain.OldMousePoint.y)
			{	
				for(int i=0;i<RectList.Count;i++)
				{
					if(RectList[i].Contains2(CTMain.MousePoint) && currentSelection != dispStart + i) {
						currentSelection = dispStart + i;
						BounceAmount = 0.0f;
						BounceTime = 0.0f;
						CTMain.Audio.PlaySound(AudioManager.sndMenuMove, 0.5f);
						justPlayedClick = true;
						break;
					}
				}
			}
		}
		}
		}
		
		// pTest is how many passes the loop below makes; each pass zeroes any timer above
		// delayInit.
		if(CTMain.Player2Active && (CTMultiplayerMenu.menuCustomLevels.Active || CTMultiplayerMenu.menuOfficialLevels.Active || CTMultiplayerMenu.menuPowerups.Active))
		   pTest = 2;
		else
			pTest = 1;
		
		for(int a=0;a<pTest;a++) {
			if(JoyUpTime > delayInit) {
				JoyUpTime = 0.0f;
			}
			
			if(JoyDownTime > delayInit) {
				JoyDownTime = 0.0f;
			}
			
			if(DPadUpTime > delayInit) {			
				DPadUpTime = 0.0f;
			}
			
			if(DPadDownTime > delayInit) {
				DPadDownTime = 0.0f;
			}
			
			if(PDownTime > delayInit) {
				PDownTime = 0.0f;
			}
			
			if(PUpTime > delayInit) {
				PUpTime = 0.0f;
			}
		}
		
		// Moving Up and Down the page
		if(Input.GetKeyDown(KeyCode.DownArrow))
			MoveDown();
		
		if(Input.GetKeyDown(KeyCode.UpArrow))
			MoveUp();
		
		// Insert and Delete act as page up and page down.
		if(Input.GetKeyDown(KeyCode.Insert))
			PageUp();
		
		if(Input.GetKeyDown(KeyCode.Delete))
			PageDown();
		
		// Saved only on frames that reach input handling, for the next frame's comparison with
		// RectCount.
		OldRectCount = RectCount;
	}
	
	/// <summary>
	/// Any value other than NotUnlocking blocks input in Update and, in Draw, holds the selected
	/// row still unless its own bounce runs.
	/// </summary>
	public UnlockStatus UnlockStatus;
	
	/// <summary>
	/// Added to every drawn row; only x changes here.
	/// </summary>
	public Vector2 TransitionOffset;
	public bool TransitionOut = false;
	public bool TransitionIn = false;
	
	/// <summary>
	/// Runs only on PC with more entries than rows shown. Thumb height is the track minus one row
	/// per hidden entry, at most MaxDisplayEntries-1 rows; rows of 48 with 4 visible give 96 for 6
	/// entries and 48 for 20.
	/// </summary>
	private void UpdateScrollBar() {
		if(!CTMain.IsOnPC)
			return;
		if(MenuEntryList.Count > MaxDisplayEntries) {
			rectScrollBar.x = CTMain.TITLESAFEAREA.xMax + 16f;
			rectScrollBar.width = 16;
			rectScrollBar.height = (int)((TextSpacing + TextHeight)*MaxDisplayEntries) - (int)((TextSpacing + TextHeight)*Mathf.Min(MenuEntryList.Count-MaxDisplayEntries, MaxDisplayEntries-1));
			if(CTMain.MenuTransitioning || CTMain.bTransitioning)
				return;
			// A press on the thumb starts a drag and the button's release ends it.
			if(Input.GetMouseButtonDown(0)) {
				if(rectScrollBar.Contains2(CTMain.MousePoint)) {
					ScrollBarIsDragging = true;
				}
			}
			else {
				if(!Input.GetMouseButton(0) && ScrollBarIsDragging)
					ScrollBarIsDragging = false;
			}
			
			if(Input.GetMouseButton(0)) {
				if(ScrollBarIsDragging) {
					rectScrollBar.y += CTMain.MousePoint.y - CTMain.OldMousePoint.y;
				}
			}
			
			// rectTemp is the track padded by barWidth, which Draw sets to 4, so a press anywhere
			// in it counts as a press next to the thumb.
			rectTemp.x = rectScrollBar.x - barWidth;
			rectTemp.y = (int)OffsetY - barWidth;
			rectTemp.width = rectScrollBar.width + barWidth*2;
			rectTemp.height = VerticalHeightInt + barWidth*2;
			if(Input.GetMouseButtonDown(0)) {
				if(!rectScrollBar.Contains2(CTMain.MousePoint)) {
					// Centres the thumb on the pointer and maps its fraction of the track times
					// Count+1 to the first row; OffsetY 100, height 192, thumb y 196 and 20
					// entries give 0.5*21 = 10.5, so rows 10..14.
					if(rectTemp.Contains2(CTMain.MousePoint)) { // user clicked next to the scrollbar
						rectScrollBar.y = CTMain.MousePoint.y - (int)(rectScrollBar.height/2.0f);
						float ted = (rectScrollBar.y-OffsetY)/VerticalHeightInt;
						ted *= (MenuEntryList.Count+1);
						dispStart = Mathf.Min((int)ted, MenuEntryList.Count - MaxDisplayEntries);
						dispEnd = dispStart + MaxDisplayEntries;
						if(dispEnd >= MenuEntryList.Count)
						{
							dispEnd = MenuEntryList.Count+1;
							dispStart = dispEnd - MaxDisplayEntries;
						}
						RefreshRectList();
					}
				}
			}
			
			// Clamps the thumb inside the track.
			if(rectScrollBar.y < OffsetY)
				rectScrollBar.y = (int)OffsetY;
			if(rectScrollBar.y + rectScrollBar.height > OffsetY + (TextHeight + TextSpacing)*MaxDisplayEntries)
				rectScrollBar.y = (int)(OffsetY + (TextHeight + TextSpacing)*MaxDisplayEntries - rectScrollBar.height);
		
			if(rectScrollBar.Contains2(CTMain.MousePoint) || ScrollBarIsDragging) {
				if(CTHUD.CurrentMessageBox == null)
					ScrollBarColor = CTHUD.cDarkGray;
				else
					ScrollBarColor = Color.grey;
			}
			else
				ScrollBarColor = Color.grey;
			
			// Maps the thumb to the window, adding 0.5 in the lower half before rounding; with 20
			// entries a fraction of 0.75 gives 15.75 + 0.5, rounded to 16, so the window is
			// 16..20.
			if(ScrollBarIsDragging) {
				float pos = (rectScrollBar.y - OffsetY)/VerticalHeightInt;
				pos *= (MenuEntryList.Count+1);
				if(pos > MenuEntryList.Count/2) {
					pos += 0.5f;
				}
				dispStart = Mathf.Min((int)Mathf.Round(pos), MenuEntryList.Count+1-MaxDisplayEntries);
				dispEnd = dispStart + MaxDisplayEntries;
				if(dispEnd >= MenuEntryList.Count)
				{
					dispEnd = MenuEntryList.Count;
					dispStart = dispEnd - MaxDisplayEntries;
				}
				RefreshRectList();
			}
		}
	}
	
	/// <summary>
	/// Inverse of the drag mapping: dispStart 10 of 20 entries with height 192 puts the thumb
	/// 10/21*192 = 91 px below OffsetY. Only y is set here.
	/// </summary>
	private void PositionScrollBar() {
		float dxd = (dispStart)/((float)MenuEntryList.Count+1);
		rectScrollBar.y = (int)(OffsetY + dxd*VerticalHeightFloat);
	}
	
	int pTest = 1;
	
	int a = 0;
	
	Vector2 tempVec;
	// DRAW
	public void Draw() {	
		if(CTMain.IsOnPC && !CTMain.MenuTransitioning) {
			if(MenuEntryList.Count > MaxDisplayEntries) {
				barWidth = 4;
				
				rectTemp.x = rectScrollBar.x - barWidth;
				rectTemp.y = (int)OffsetY - barWidth;
				rectTemp.width = 16 + barWidth*2;
				rectTemp.height = VerticalHeightInt + barWidth*2;
				CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite, rectTemp, CTHUD.cGrayMedium);
				
				rectTemp.x = rectScrollBar.x - barWidth;
				rectTemp.y = (int)OffsetY - barWidth;
				rectTemp.width = 16 + barWidth*2;
				rectTemp.height = 1;
				CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite, rectTemp, Color.grey);
				
				rectTemp.y = BottomInt+barWidth;
				CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite, rectTemp, Color.grey);
				
				rectTemp.y = (int)OffsetY - barWidth;
				rectTemp.width = 1;
				rectTemp.height = VerticalHeightInt + barWidth*2;
				CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite, rectTemp, Color.grey);
				
				rectTemp.x = rectScrollBar.x + rectScrollBar.width + barWidth;
				CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite, rectTemp, Color.grey);
				
				CTMain.SpriteBatch.Draw(CTLevelEditor.texWhite, rectScrollBar, ScrollBarColor);
			} // if greater than max disp entries
		}
		
		// temp2 counts screen rows, so the first visible entry always sits at OffsetY, as in
		// RefreshRectList.
		temp2 = 0;
		for(int i=dispStart;i<dispEnd;i++) {
			if(i < MenuEntryList.Count) {
				// The selected row moves by BounceAmount, or stays still while unlocking unless
				// its own bounce runs; other rows use their BouncePosition.
				if(i == currentSelection) {
					float tx;
					if(UnlockStatus == UnlockStatus.NotUnlocking) {
						MenuEntry tempEntry = MenuEntryList[i];
						tx = tempEntry.Position.x;
					}
					else {
						if(MenuEntryList[i].UpdateBounceAmount > 0.0f) {
							tx = MenuEntryList[i].Position.x;
						}
						else
							tx = MenuEntryList[i].Position.x - 0;
					}
					float ty;
					if(UnlockStatus != UnlockStatus.NotUnlocking && MenuEntryList[i].UpdateBounceAmount <= 0.0f)
						ty = 0;
					else
						ty = BounceAmount;
					textDrawPos.x = tx + ty;
				}
				else {
					MenuEntry me = MenuEntryList[i];
					textDrawPos.x = me.Position.x + MenuEntryList[i].BouncePosition;
				}
				textDrawPos.y = OffsetY + (TextHeight + TextSpacing)*temp2;
				
				temp2++;
				
				// The shadow is drawn 2 px down and right at depth 0.5, behind the text at 0.25;
				// with outlines on, an outline replaces it.
				if(DropShadow) {
					if(!CTMainMenu.DrawOutlines) {
						CTMain.SpriteBatch.DrawString(SpriteFont, MenuEntryList[i].Text, textDrawPos + offset2 + TransitionOffset, ColorDropShadow,
			                0.0f, MenuEntryList[i].Origin, MenuEntryList[i].CurrentScale, SpriteEffects.None, 0.5f);
					}
					else {
						CTMain.CTHUD.DrawOutline(SpriteFont, MenuEntryList[i].Text, textDrawPos + TransitionOffset, CTHUD.cWhite, 1.0f);
					}
				}
				
				if(MenuEntryList[i].Enabled) {
					CTMain.SpriteBatch.DrawString(SpriteFont, MenuEntryList[i].Text, textDrawPos + TransitionOffset, i == CurrentSelection && !StaticList ? Color : ColorDim,
	                    0.0f, MenuEntryList[i].Origin, MenuEntryList[i].CurrentScale, SpriteEffects.None, 0.25f);
				}
				else {
					CTMain.SpriteBatch.DrawString(SpriteFont, MenuEntryList[i].Text, textDrawPos + TransitionOffset, ColorDisabled,
	                    0.0f, MenuEntryList[i].Origin, MenuEntryList[i].CurrentScale, SpriteEffects.None, 0.25f);
				}
				if(MenuEntryList[i].WorkshopItem && !CTMain.MenuTransitioning) {
					// Text height 48 gives scale 0.75 and x = SCREENAREA.width - OffsetX - 264.
					float imageScale = SpriteFont.MeasureString(MenuEntryList[i].Text).y;
					imageScale /= 64f;
					CTMain.SpriteBatch.Draw(CTHUD.texSteamWorkshopIcon, new Vector2(CTMain.SCREENAREA.width-OffsetX-352f*imageScale, textDrawPos.y),
						null, CTHUD.cWhite, 0.0f,Vector2.zero, imageScale, SpriteEffects.None, 0.5f);
				}
			}
		}
		if(!Transitioning) {
			// Off PC, arrows mark hidden rows above and below, placed from entries 0 and
			// MaxDisplayEntries-1, whose positions are the top and bottom rows.
			if(!CTMain.IsOnPC) {
				if(BoundStart > 0 && MenuEntryList.Count > 0) {
					tempVec.x = (MenuEntryList[0].Position.x + 8);
					tempVec.y = (MenuEntryList[0].Position.y) - 24f;
					CTMain.SpriteBatch.Draw(CTHUD.texArrowUp, tempVec, CTHUD.cWhite);
				}
				if(MenuEntryList.Count > 0 && BoundEnd < MenuEntryList.Count) {
					tempVec.x = MenuEntryList[MaxDisplayEntries-1].Position.x + 8;
					tempVec.y = MenuEntryList[MaxDisplayEntries-1].Position.y + TextHeight + TextSpacing - 8;
					CTMain.SpriteBatch.Draw(CTHUD.texArrowDown, tempVec, CTHUD.cWhite);
				}
			}
		}
	}
	
	/* Transition the menu out:
(1) Move the bottom segment.
(2) Move the title, in whatever way looks good.
(3) Move the entries out.*/
	Rect rectTemp;
	/// <summary>
	/// Padding around the track; it stays 0 until Draw first runs.
	/// </summary>
	int barWidth;
	
	int temp2 = 0;
}

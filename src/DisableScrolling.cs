/*
 * Sizes a scroll view to its content. After a frame, a coroutine waits for the canvas and for
 * ScrollArea to get a width. If the content fits one screen, or on mobile when asked, it hides the
 * scrollbar and widens the area to the parent's full width. Otherwise it shows the bar, narrows
 * the area by the bar's width and sets a per-tick mouse-wheel step. It also records whether a
 * BlockUI object blocks it, through OnReceiveBlockingUpdate.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

[ExecuteInEditMode]
public class DisableScrolling : MonoBehaviour, IBlockable
{
	public bool DisableOnMobile;
	public bool Dynamic = true;
	public bool ManualMouseTick;

	public RectTransform ScrollArea;
	internal ScrollRect Scroller;
	public RectTransform ScrollRect;
	public Scrollbar ScrollBar;
	internal RectTransform ScrollBarRectTransform;
	internal RectTransform AvailableRect;
	public Canvas Canvas;

	public int TickCount;
	public bool DisableForSingleScreen = true;

	public void OnReceiveBlockingUpdate(BlockInfo info)
	{
		if (!info.IsBlocked)
		{
			IsBlocked = false;
			return;
		}
		int i = 0;
		// Depth is counted as BlockUI counts it, capped at 12, so the two values can be compared.
		checkTransform = transform;
		for (i = 0; i < 12; i++)
		{
			if (!checkTransform.parent)
				break;
			checkTransform = checkTransform.parent;
		}
		// Blocked when shallower than the blocker, or at the same depth with a higher blocker
		// sibling index; this at depth 3, sibling 1 is blocked by depth 3, sibling 2.
		if (i < info.Depth)
			IsBlocked = true;
		else if (i == info.Depth && info.Sibling > transform.GetSiblingIndex())
			IsBlocked = true;
		else
			IsBlocked = false;
	}

	string strMouseWheel = "Mouse ScrollWheel";

	void Awake()
	{
		raycaster = GetComponentInParent<GraphicRaycaster>();
		if (!ScrollRect)
			ScrollRect = GetComponent<RectTransform>();
		if (!ScrollBar)
			ScrollBar = GetComponent<Scrollbar>();

		Scroller = ScrollArea.GetComponent<ScrollRect>();
		ScrollBarRectTransform = ScrollBar.GetComponent<RectTransform>();
		AvailableRect = ScrollArea.parent.GetComponent<RectTransform>();
	}

	void Start()
	{
		Adjust();
	}

	bool IsBlocked;

	//raycast
	GraphicRaycaster raycaster;

	Transform checkTransform;
	bool bAdjusted;

	void Update()
	{
		// With Dynamic on, bAdjusted is never set, so a new adjust coroutine starts every frame
		// the canvas is shown.
		if (!bAdjusted && Canvas.enabled)
		{
			Adjust();
		}

		if (!Dynamic)
			bAdjusted = true;
	}

	public float MouseWheelScrollAmount;
	#region methods

	public void Adjust()
	{
		StartCoroutine(adjust());
	}

	IEnumerator adjust()
	{
		yield return null;
		// Dynamic views skip adjusting while hidden; non-dynamic ones wait until the canvas is
		// shown.
		if (Dynamic && Canvas && !Canvas.enabled)
			yield break;
		if (!Dynamic && Canvas)
		{
			while (!Canvas.enabled)
				yield return null;
		}

		// A width of zero means layout has not run yet, so the sizes below would be wrong.
		while (ScrollArea.rect.width == 0)
			yield return null;
		if (DisableOnMobile && XNAGame.IsMobile || (DisableForSingleScreen && IsSingleScreen()))
		{
			ScrollBar.gameObject.SetActive(false);
			ScrollArea.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, AvailableRect.rect.width);
			ScrollRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, ScrollArea.rect.width);

			// On mobile with content taller than the area, dragging stays on though the bar is
			// hidden.
			if (DisableOnMobile && XNAGame.IsMobile && !IsSingleScreen())
				Scroller.enabled = true;
			else
				Scroller.enabled = false;
		}
		else
		{
			ScrollBar.gameObject.SetActive(true);
			ScrollArea.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, AvailableRect.rect.width - ScrollBarRectTransform.rect.width);
			ScrollRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, ScrollArea.rect.width);
			Scroller.enabled = true;


			if (!ManualMouseTick)
			{
                // A positive TickCount sets the number of wheel ticks; otherwise there is one tick
                // per child.
                if (TickCount > 0)
				    SetMouseWheelScrollAmount(TickCount);
                else
                    SetMouseWheelScrollAmount(ScrollRect.transform.childCount);
			}
		}
	}

	public void SetMouseWheelScrollAmount(int tickCount)
	{
		MouseWheelScrollAmount = 0;
		if (ScrollRect.transform.childCount > 0)
		{
			// The step is content height divided by ticks; 1200 high with 10 children gives 120.
			// With no children the step stays 0.
			MouseWheelScrollAmount = ScrollRect.rect.height;
			MouseWheelScrollAmount /= tickCount;
		}
	}

	public bool IsSingleScreen()
	{
		// Content no taller than the visible area counts as a single screen.
		if (ScrollRect.rect.height > ScrollArea.rect.height)
			return false;
		return true;
	}

	#endregion
}

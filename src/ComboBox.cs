/*
 * Builds a dropdown list from Entries by cloning the header's text object once per entry into a
 * scroll area, and attaches a ComboBoxItem to each clone so it can report hover and clicks back
 * here. Refresh starts a coroutine that caches RectTransforms by fixed child positions, waits for
 * the Canvas to be enabled, rebuilds the rows, sizes the list, shows or hides the scrollbar and
 * then hides the list. Click and Set open or close the list. Closing after the selection changed
 * starts TargetCoroutine on TargetBehavior. While the list is open, Update closes it when the
 * mouse is released outside both the list and the header.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ComboBox : MonoBehaviour {
	
	/// <summary>
	/// Indexes Entries and is also used as the sibling index of a row under rtVertArea, so row
	/// order must match Entries order.
	/// </summary>
	public int CurrentIndex;
	public string[] Entries;
	public Scrollbar Scrollbar;
	ScrollRect ScrollRect;
	public MonoBehaviour TargetBehavior;
	public string TargetCoroutine;
	
	/// <summary>
	/// Caps the visible rows: with 10 entries, a row height of 30 and a cap of 4, the list is 120
	/// tall, the content is 300 tall and the scrollbar is shown.
	/// </summary>
	public int MaxVisibleItems = 99;
	
	// Runtime
	internal string CurrentString = string.Empty;
	
	public Color UnselectedBackgroundColor = Color.white;
	public Color UnselectedFontColor = Color.black;
	public Color SelectedBackgroundColor = Color.red;
	public Color SelectedFontColor = Color.white;
	
	internal List<object> Values = new List<object>();
	internal List<ComboBoxItem> Items = new List<ComboBoxItem>();
	
	/// <summary>
	/// Only Click flips this flag, so calling Set directly opens or closes the list without
	/// changing it.
	/// </summary>
	bool IsOpen = false;
	
	// Components for the RectTransforms.
	RectTransform rtCanvas;
	RectTransform rtDownButton;
	
	RectTransform rtHome;
	RectTransform rtGraphics;
	RectTransform rtDropdown;
	RectTransform rtVertArea;
	RectTransform rtClickableArea;
	internal RectTransform rtText;
	internal Text MasterText;

	Font Font;
	int FontSize;
	
	internal Text HighlightText;
	internal Image HighlightBack;

	internal AudioSource AudioSource;
	Canvas Canvas;
	
	void Start() {
		Canvas = GetComponentInParent<Canvas>();
		Refresh(CurrentIndex);
	}
	
	public void Refresh(int setIndex) {
		StartCoroutine("refresh", setIndex);
	}
	
	/// <summary>
	/// Set by SetIndex when the index changes, and cleared once TargetCoroutine has been started on
	/// close.
	/// </summary>
	bool didUpdate = false;
	
	/// <summary>
	/// Expects a fixed hierarchy: child 0 is the graphics root, holding the list at child 0 (its
	/// child 0 holds the rows) and the clickable header at child 1 (button at child 0, text at
	/// child 1).
	/// </summary>
	IEnumerator refresh(int setIndex) {
		AudioSource = GetComponentInChildren<AudioSource>();
		// Cache RectTransforms.
		rtCanvas = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
		rtHome = GetComponent<RectTransform>();
		rtGraphics = transform.GetChild(0).GetComponent<RectTransform>();
		rtDownButton = rtGraphics.GetChild(1).GetChild(0).GetComponent<RectTransform>();
		rtDropdown = rtGraphics.GetChild(0).GetComponent<RectTransform>();
		rtVertArea = rtDropdown.GetChild(0).GetComponent<RectTransform>();
		rtClickableArea = rtGraphics.GetChild(1).GetComponent<RectTransform>();
		rtText = rtGraphics.GetChild(1).GetChild(1).GetComponent<RectTransform>();
		MasterText = rtText.GetComponentInChildren<Text>();
		// An empty or null Entries becomes one placeholder entry, so index 0 is always valid
		// below.
		if(Entries == null || Entries.Length == 0) {
			Entries = new string[1];
			Entries[0] = "(Empty)";
		}
		// Building waits a frame at a time until the parent Canvas is enabled.
		while(!Canvas.enabled)
			yield return null;
		
		// The list is turned on while rows are built and sized, and turned off again at the end of
		// the coroutine.
		rtGraphics.GetChild(0).gameObject.SetActive(true);
		// Kill children.
		for(int i = rtDropdown.GetChild(0).childCount-1; i >= 0; i--)
			Destroy(rtDropdown.GetChild(0).GetChild(i).gameObject);
		float maxsize = rtText.rect.height * Mathf.Min(Entries.Length,MaxVisibleItems);
		rtDropdown.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, rtText.rect.height, maxsize);
		// The scroll content is tall enough for every entry, while the list itself was capped at
		// MaxVisibleItems rows.
		rtVertArea.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, rtText.rect.height * Entries.Length);
		
		Items.Clear();
		// Create Children.
		for(int i = 0; i < Entries.Length; i++) {
			// Each row is a copy of the header text object. It is reparented keeping its world
			// position, and then its scale is reset to 1.
			var go = Instantiate(rtText.gameObject);
			go.transform.SetParent(rtDropdown.GetChild(0), true);
			go.transform.localScale = Vector3.one;
			
			// We don't make these.
			if(i == -1) {
				go.GetComponentInChildren<Text>().text = string.Empty;
				go.name = "(Placeholder)";
				continue;
			}
			
			
			var text = go.GetComponentInChildren<Text>();
			text.text = Entries[i];
			go.name = "Item: " + Entries[i];
			var item = go.AddComponent<ComboBoxItem>();
			item.cFontSel = SelectedFontColor;
			item.cFontUnsel = UnselectedFontColor;
			item.cBackSel = SelectedBackgroundColor;
			item.cBackUnsel = UnselectedBackgroundColor;
			item.Font = text;	
			Items.Add(item);
			
			var img = go.GetComponentInChildren<Image>();
			img.enabled = true;
			
			// Rows are coloured against the CurrentIndex in effect before setIndex is applied at
			// the end.
			if(i == CurrentIndex) {
				img.color = SelectedBackgroundColor;
				text.color = SelectedFontColor;
				HighlightText = text;
				HighlightBack = img;
			}
			item.Background = img;
			item.Parent = this;
		}
		
		// Scroller
		ScrollRect = GetComponentInChildren<ScrollRect>();
		// The scrollbar is shown only when the entries exceed the cap, and it is sized to the down
		// button's width.
		if(Entries.Length > MaxVisibleItems) {
			if(!Scrollbar.gameObject.activeInHierarchy)
				Scrollbar.gameObject.SetActive(true);
			Scrollbar.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, rtDownButton.rect.width);
			ScrollRect.enabled = true;
		}
		else {
			if(Scrollbar.gameObject.activeInHierarchy)
				Scrollbar.gameObject.SetActive(false);
			ScrollRect.enabled = false;
		}
		
		
		rtDropdown.gameObject.SetActive(false);
		CurrentIndex = setIndex;
		// setIndex must lie within Entries, or this lookup throws.
		MasterText.text = CurrentString = Entries[CurrentIndex];
	}
	
	void Update() {
		if(Input.GetMouseButtonDown(0) && IsOpen) {
			StartCoroutine(waitForMouseUp());
		}
	}
	
	IEnumerator waitForMouseUp() {
		while(!Input.GetMouseButtonUp(0))
			yield return null;
		// The list closes only if the release point falls outside both the list and the header.
		// Clicks on a row are handled by ComboBoxItem, and the header handles its own clicks.
		if(!RectTransformUtility.RectangleContainsScreenPoint(rtDropdown,(Vector2)Input.mousePosition, CamMobile.Instance.Camera) && !RectTransformUtility.RectangleContainsScreenPoint(rtClickableArea, (Vector2)Input.mousePosition, CamMobile.Instance.Camera)) {
			Click();			
		}
	}
	
	public void Click() {
		IsOpen = !IsOpen;
		Set(IsOpen);
	}
	
	public void Set(bool open) {
		rtDropdown.gameObject.SetActive(open);
		if(open) {
			ResetHighlights();
			rtVertArea.GetChild(CurrentIndex).GetComponent<ComboBoxItem>().Highlight(true);
			// While open, the graphics sit directly under the canvas, and world positions stay
			// unchanged.
			rtGraphics.SetParent(rtCanvas,true);
		}
		else {
			rtGraphics.SetParent(rtHome,true);
			// The flag is cleared only when a coroutine name is set, so an empty name leaves it
			// set for the next close.
			if(didUpdate && TargetBehavior) {
				if(!string.IsNullOrEmpty(TargetCoroutine)) {
					TargetBehavior.StartCoroutine(TargetCoroutine);
					didUpdate = false;
				}
			}
		}
	}
	
	/// <summary>
	/// A row click passes its index and text here, and Click then closes the list that is open.
	/// </summary>
	public void SetIndex(int i, string text) {
		if(CurrentIndex != i)
			didUpdate = true;
		CurrentIndex = i;
		MasterText.text = CurrentString = text;
		Click();
	}
	
	/// <summary>
	/// This overload records the index and change flag only, leaving the header text unchanged.
	/// </summary>
	public void SetIndex(int i) {
		if(CurrentIndex != i)
			didUpdate = true;
		CurrentIndex = i;
	}
	
	internal void ResetHighlights() {
		foreach(var it in rtDropdown.GetComponentsInChildren<ComboBoxItem>())
			it.Highlight(false);
	}
}

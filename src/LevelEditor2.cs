using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine.UI;

public class LevelEditor2 : MonoBehaviour
{
	public static LevelEditor2 Instance;

	public CreateLevels CreateMenu;
	public RectTransform ToolbarPanel;
	public DragPanel ToolbarDragPanel;
	public GameObject ObjectPanel;
	public Text ObjectText;
	public RectTransform EditPanel;
	private bool isEditing = false;
	public UnityEngine.UI.Button EditColor;
	public UnityEngine.UI.Button EditRotation;
	public UnityEngine.UI.Button EditLink;
	public UnityEngine.UI.Button EditToggle;
	public UnityEngine.UI.Button EditCritter;
	public UnityEngine.UI.Button EditText;
	public UnityEngine.UI.Button EditHateBot;
	public Canvas TextEntryCanvas;
	public Image ActiveImage;
	public Image Trash;
	public Color TrashEnabled;
	public Color TrashDisabled;
	public Text[] Tooltips;

	private GameObject ActiveObject;
	private GameObject SelectedObject;
	Vector3 vecDragCurrent = Vector3.zero;
	Vector3 vecDragStart = Vector3.zero;
	Vector3 vecDragObjectStart = Vector3.zero;

	private List<GameObject> PrefabList = new List<GameObject>();
	LevelStyle[] LevelStyles = new LevelStyle[]{ LevelStyle.Tropics, LevelStyle.Desert, LevelStyle.Swamp, LevelStyle.Autumn, LevelStyle.Snowy, LevelStyle.Storm };
	public UnityEngine.UI.Button DefaultButton;

	private List<GameObject> Links = new List<GameObject>();
	public GameObject LinkTemplate;
	public GameObject LinkIndicatorTemplate;

	public RectTransform LetterboxTop;
	public RectTransform LetterboxBottom;
	public RectTransform rtPermissible;		// In between letterboxes
	public float fHalfBeyond720p = 0;

	internal static Level LevelCurrent;
	internal GameObject Container;
	private bool bPreppedButtons;
	private InfoDialog loLastDialog;
	private Vector2 mousePos;
	private Vector2 oldMousePos;
	private Vector2 deltaMousePos;
	private RectTransform rectCanvasArea;
	private bool isDraggingToolbar;
	private int iStyleIndex;
	private int iCurrentPrefab;
	private EnvironmentSwitch lastButtonClicked;
	private bool isCreatingNewObject;
	private bool bTrashCanPop;
	public bool isDeleting;
	private bool deleteInProcess;
	private bool bResolveDrag;
	private bool bResolveButtonPress;
	bool isLinking;
	private bool bLinkSetup;
	GameObject[] linkIndicators;
	private List<SpriteRenderer> transparencies = new List<SpriteRenderer>();
	private List<Color> colors = new List<Color>();
	internal Canvas Canvas;

	private void Grab(GameObject go)
	{
		go.transform.parent = Container.transform;
		LevelLoader.SortObjects(Container.transform);
	}

	void Awake()
	{
		// 720 will be min, letterbox needed for e.g. iPhone X

		float fExcessHeight = CamMobile.Height - 720;
		if (fExcessHeight > 0)
		{
			// Only half of the excess is kept, because the letterbox splits it into equal top and
			// bottom bars.
			fExcessHeight *= 0.5f;
			fHalfBeyond720p = fExcessHeight;
		}
	}

	void Start()
	{
		Instance = this;
		Canvas = GetComponent<Canvas>();
		rectCanvasArea = Canvas.GetComponent<RectTransform>();

		StartCoroutine(setupRects());
	}

	IEnumerator setupRects()
	{
		// Rect sizes are not valid until the canvas is enabled and one more frame has run its
		// layout, so the rects are measured only after both waits.
		while (!Canvas.enabled) { yield return null; }
		yield return null;

		// Special letterbox case
		if (fHalfBeyond720p > 0)
		{
			// Each bar's height is half of the canvas height left over after a 16:9 band (1.7777 =
			// 16/9) that spans the full width. On a 1280x900 canvas the band is 720 tall, which
			// leaves bars of 90.
			float newHeight = (rectCanvasArea.rect.height * 0.5f) - ((rectCanvasArea.rect.width / 1.7777f) * 0.5f);
			
			rtPermissible.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, rectCanvasArea.rect.width);
			rtPermissible.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, newHeight, rectCanvasArea.rect.width / 1.7777f);
			
			LetterboxTop.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, newHeight);
			LetterboxBottom.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, newHeight);
		}
		else
		{
			rtPermissible.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, rectCanvasArea.rect.width);
			rtPermissible.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, rectCanvasArea.rect.height);

			LetterboxTop.gameObject.SetActive(false);
			LetterboxBottom.gameObject.SetActive(false);
		}
	}

	public void TurnOn()
	{
		// Create a container to hold the level items.
		if (!Container) { Container = new GameObject("Container"); }

		// Init tooltip, guide text
		SetTooltips(false, string.Empty);
		
		// Prep the object panel when launching for first time
		if (bPreppedButtons == false)
		{
			LayoutRebuilder.MarkLayoutForRebuild(ObjectPanel.GetComponent<RectTransform>());
			PrepObjects();
			LayoutRebuilder.MarkLayoutForRebuild(ObjectPanel.GetComponent<RectTransform>());
			
			float width = ObjectPanel.GetComponent<RectTransform>().rect.width / 8;
			ObjectPanel.GetComponent<GridLayoutGroup>().cellSize = new Vector2(width, width);
			ObjectPanel.SetActive(false);

			bPreppedButtons = true;
		}
		
		// Get the enviro button ready and set initial indexes
		ButtonClick(DefaultButton);
		LevelPrefabs prefab = FindObjectOfType<LevelPrefabs>();
		
		// This must stay in step with the order of LevelStyles. An unmatched style leaves the
		// previous index in place.
		if (LevelCurrent.LevelStyle == LevelStyle.Tropics) { iStyleIndex = 0; }
		else if (LevelCurrent.LevelStyle == LevelStyle.Desert) { iStyleIndex = 1; }
		else if (LevelCurrent.LevelStyle == LevelStyle.Swamp) { iStyleIndex = 2; }
		else if (LevelCurrent.LevelStyle == LevelStyle.Autumn) { iStyleIndex = 3; }
		else if (LevelCurrent.LevelStyle == LevelStyle.Snowy) { iStyleIndex = 4; }
		else if (LevelCurrent.LevelStyle == LevelStyle.Storm) { iStyleIndex = 5; }
			
		// Create the background 
		GameObject goEnvironment = Instantiate(prefab.Background,
		                                       CamMobile.Instance.Camera.ViewportToWorldPoint(new Vector3(0, 1, 100)),
		                                       prefab.Background.transform.rotation) as GameObject;
		
		// Move environment to the Z plane and add it to the container
		goEnvironment.transform.position = new Vector3(goEnvironment.transform.position.x, goEnvironment.transform.position.y, 0);
		Grab(goEnvironment);
		ChangeBackground();
	}

	#region Init/Load/Save/Close/Play

	public void Quit()
	{
		// A pending drag resolution blocks quitting, saving, style changes and play, so a press
		// that started elsewhere can't trigger them.
		if (bResolveDrag) { return; }

		Save(false);
		
		// Kill container
		Destroy(Container);
		LevelCurrent = null;
		((Behaviour)gameObject.GetComponent<Canvas>()).enabled = false;
		CreateMenu.Activate();
	}

	public void Save(bool notify)
	{
		if (bResolveDrag) { return; }

		// This Save just reads the objects and their states into the LevelCurrent, and serializes it
		LevelCurrent.DateModified = System.DateTime.Now;
		LevelCurrent.ListAllObjects.Clear();
		
		// Read in all the children
		LevelObject2[] loNow = Container.GetComponentsInChildren<LevelObject2>();
		foreach (LevelObject2 obj in loNow)
		{
			// Store them to a light object
			LevelObject lo = obj.ToLevelObject();
			// On tall screens every object was raised by the letterbox half-height when placed, so
			// that offset is removed before storing. With a screen height of 800 the offset is
			// (800 - 720) * 0.5 = 40.
			lo.Position -= Vector2.up * fHalfBeyond720p;
			lo.Position = Snap16(lo.Position);
			
			LevelCurrent.ListAllObjects.Add(lo);
		}
		
		// Merge it in to the current level
		if (System.IO.File.Exists(Application.persistentDataPath + "/levels/" + LevelCurrent.Name + ".xml"))
		{ System.IO.File.Delete(Application.persistentDataPath + "/levels/" + LevelCurrent.Name + ".xml"); }
		// The old file is deleted first because OpenWrite does not truncate, and a shorter XML
		// output would otherwise leave stale bytes at the tail.
		FileStream fs = System.IO.File.OpenWrite(Application.persistentDataPath + "/levels/" + LevelCurrent.Name + ".xml");
		
		try
		{
			XmlSerializer serializer = new XmlSerializer(typeof(Level));
			serializer.Serialize(fs, LevelCurrent);
		}
		finally
		{
			print("File written to: " + Application.persistentDataPath + "/levels/" + LevelCurrent.Name + ".xml");
			fs.Close();
		}

		// In case of Editor, copy to the mobile folder for future embeds
		if (Application.isEditor)
		{
			string Etarget = Application.dataPath + "/MOBILE/Levels/CustomCopy/" + LevelCurrent.Name + ".xml";
			if (File.Exists(Etarget)) { File.Delete(Etarget); }
			File.Copy(Application.persistentDataPath + "/levels/" + LevelCurrent.Name + ".xml", Etarget);
		}
		
		// If notify, show a message indicating save
		if (notify) { StartCoroutine(notifyOfSave()); }
	}

	System.Collections.IEnumerator notifyOfSave()
	{
		SetTooltips(true, "Saved at " + System.DateTime.Now);
		yield return new WaitForSeconds(2);
		SetTooltips(false);
	}

	public void NewLevel(string name)
	{
		LevelCurrent = new Level(RulesetType.Singleplayer);	
		LevelCurrent.LevelStyle = LevelStyle.Tropics;
		LevelCurrent.Name = name;
	}

	public void LoadLevel(string name)
	{
		// Load up the XML and deserialize it
		FileStream fs = null;
		Level load = null;
		try 
		{
			fs = File.OpenRead(Application.persistentDataPath + "/levels/" + name + ".xml");
			XmlSerializer serializer = new XmlSerializer(typeof(Level));
			XmlReaderSettings settings = new XmlReaderSettings();
			// DTDs and external entity resolution are both turned off, so a level file can't pull
			// in outside content.
			settings.DtdProcessing = DtdProcessing.Prohibit;
			settings.XmlResolver = null;
			load = serializer.Deserialize(XmlReader.Create(fs, settings)) as Level;
		}
		finally
		{
			if (fs != null) { fs.Close(); }
		}
		
		if (load == null) { print("Couldn't deserialize level."); return; }
		LevelCurrent = load;
		
		// Enable post-processing
		CamMobile.TogglePostProcess(true);
		
		// Create a container to hold the level items.
		if (!Container) { Container = new GameObject("Container"); }
		
		// Replace LevelObjects with the prefabs using persistent data
		foreach (LevelObject lo in load.ListAllObjects)
		{
			// Each object that fails to load is skipped on its own, so one bad entry does not
			// abort the whole level.
			try
			{
				GameObject go = LevelObject2.InstantiateMobile(lo).gameObject;
				
				// This mirrors the subtraction in Save and Play, plus an extra 16 only when a
				// letterbox is present, which makes up for Snap16 dropping the remainder: with an
				// offset of 40, 160 loads at 216, snaps to 208 and saves back as 160.
				go.transform.position += Vector3.up * (fHalfBeyond720p + (fHalfBeyond720p > 0 ? 16 : 0));	// Bump up 16 for level editor bad layouts
				go.transform.position = Snap16(go.transform.position);
				
				// Level Editor needs to disable stuff
				DisableForEditor(go);
				
				LevelObject2 lo2 = go.GetComponent<LevelObject2>();
				if (lo2)
				{
					lo2.ToggleInEditor();
					lo2.RotateInEditor();
				}
				
				Grab(go);
			}
			catch
			{
				print("RUH ROH");
			}
		}
		
		// Create links
		Links.Clear();
		LevelObject2[] allObjects = Container.GetComponentsInChildren<LevelObject2>();
		foreach (LevelObject2 lo in allObjects)
		{
			// Only positive Activator values are links. When an ID matches nothing, no indicator
			// is created.
			if (lo.Activator > 0)
			{
				foreach (LevelObject2 lo2 in allObjects)
				{
					if (lo2.UniqueID == lo.Activator)
					{
						CreateLinkIndicator(lo.Activator, lo2.gameObject, lo.gameObject);
						break;
					}
				}
			}
		}
	}

	private void PrepObjects()
	{
		// Set up the prefab list to be part of the menu
		PrefabList = LevelObject2.GetPrefabList();
		
		float width = ObjectPanel.GetComponent<RectTransform>().rect.width;
		ObjectPanel.GetComponent<GridLayoutGroup>().cellSize = new Vector2(width * 0.125f, width * 0.125f);
		
		int useFirstButton = 0;
		foreach (GameObject prefab in PrefabList)
		{
			// The panel's first child is the button template. It is reused for the first prefab
			// and cloned for the rest, so the sibling index equals the PrefabList index, which
			// ButtonClick and ObjectTextSet rely on.
			GameObject newButton = ObjectPanel.transform.GetChild(0).gameObject; // Take the first one
			if (useFirstButton++ > 0) { newButton = Instantiate(newButton) as GameObject; } // The second time around, start creating new ones
			
			newButton.transform.parent = ObjectPanel.transform;
			newButton.GetComponent<RectTransform>().localScale = Vector3.one; 
			
			// Set the image portion (maintaining ratio)
			Image im = newButton.transform.GetChild(0).GetComponent<Image>();
			im.sprite = prefab.GetComponent<SpriteRenderer>().sprite;
			if (prefab.GetComponent<LevelObject2>().LevelEditorSprite)
			{ im.sprite = prefab.GetComponent<LevelObject2>().LevelEditorSprite; }

			// Perform special crafting of Environment Button
			EnvironmentSwitch es = prefab.GetComponent<EnvironmentSwitch>();
			if (es)
			{
				// Bring the environment switch component over (for the style names too)
				EnvironmentSwitch es2 = im.gameObject.AddComponent<EnvironmentSwitch>();
				
				// Copy over the binary (hacky)
				es2.Versions = new Sprite[es.Versions.Length];
				for (int i = 0; i < es2.Versions.Length; i++) { es2.Versions[i] = es.Versions[i]; }
				es2.LevelEditorImage = im;
			}
			
			// Scale every prefab the same size for the buttons (scale is based on biggest dimension)
			im.GetComponent<RectTransform>().localScale = (Vector3.one) * 0.75f * prefab.GetComponent<LevelObject2>().ScaleLevelEditor;			
		}
		
		LayoutRebuilder.MarkLayoutForRebuild(ObjectPanel.GetComponent<RectTransform>());
	}

	internal void SetTooltips(string str)
	{
		foreach (Text tip in Tooltips)
		{
			tip.enabled = true;
			tip.text = str;
		}
	}

	internal void SetTooltips(bool visible)
	{
		foreach (Text tip in Tooltips)
		{
			tip.enabled = visible;
			tip.text = string.Empty;
		}
	}

	internal void SetTooltips(bool visible, string str)
	{
		foreach (Text tip in Tooltips)
		{
			tip.enabled = visible;
			tip.text = str;
		}
	}

	#endregion

	#region Pick, Drag, Rectify, Go!
	void Update()
	{
		// Update button sizes
		Rect rectUI = ObjectPanel.GetComponent<RectTransform>().rect;
		float width = rectUI.width / 8;
		ObjectPanel.GetComponent<GridLayoutGroup>().cellSize = new Vector2(width, width);
		
		// Mouse Positions
		if (RectTransformUtility.RectangleContainsScreenPoint(rtPermissible, Input.mousePosition, CamMobile.Instance.Camera))
		{ mousePos = Input.mousePosition; }
		// On a device with no touch, the previous position is pinned to the current one so the
		// delta is zero. This keeps the last touch point from jumping the next drag.
		if (XNAGame.IsMobile && !Application.isEditor && Input.touchCount == 0) { oldMousePos = mousePos; }
		deltaMousePos = mousePos - oldMousePos;
		
		// Prevent issues
		if (bResolveButtonPress) { if (!Input.GetMouseButton(0)) { bResolveButtonPress = false; } return; }
		if (bResolveDrag && !Input.GetMouseButton(0)) { bResolveDrag = false; }


		// Toggle just the links on and off
		if (Links.Count > 0)
		{
			// Links are hidden while the object panel is open and shown otherwise. Only Links[0]
			// is checked, on the assumption that all links share one state.
			if (ObjectPanel.activeInHierarchy && Links[0].activeInHierarchy)
			{ foreach (GameObject go in Links) { go.SetActive(false); } }
			else if (!ObjectPanel.activeInHierarchy && !Links[0].activeInHierarchy)
			{ foreach (GameObject go in Links) { go.SetActive(true); } }
		}

		// LINKING MODE
		if (isLinking)
		{
			UpdateLinkMode();
			return;
		}

		// LINK DRAWING
		if (Links.Count > 0)
		{
			for (int i = Links.Count - 1; i >= 0; i--)
			{
				// The loop runs backwards so RemoveAt does not skip entries. A link is dropped
				// once its activator is gone or its parent's Activator no longer matches its ID,
				// which covers relinking and clearing.
				if (Links[i] == null) { Destroy(Links[i]); Links.RemoveAt(i); continue; }
				if (!Links[i].GetComponent<LinkIndicator>().Activator) { Destroy(Links[i]); Links.RemoveAt(i); continue; }
				if (Links[i].transform.parent.GetComponent<LevelObject2>().Activator != Links[i].GetComponent<LinkIndicator>().ActivatorID)
				{ Destroy(Links[i]); Links.RemoveAt(i); continue; }
			
				// Get objects
				LineRenderer lrTemp = Links[i].GetComponent<LineRenderer>();
				LinkIndicator liTemp = Links[i].GetComponent<LinkIndicator>();
				
				// Update positions
				lrTemp.SetPosition(0, Links[i].transform.parent.position);
				lrTemp.SetPosition(1, liTemp.Activator.transform.position);
				
				// Update rotation
				Vector3 diff = Vector3.Normalize(Links[i].transform.parent.position - liTemp.Activator.transform.position);
				Links[i].transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg);
				
				// Update positions - one last time in order to properly adjust for rotate
				lrTemp.SetPosition(0, Links[i].transform.parent.position - Vector3.forward * 5);
				lrTemp.SetPosition(1, liTemp.Activator.transform.position - Vector3.forward * 5);
			}
		}
		
		// TOOLBAR DRAG
		if (isDraggingToolbar)
		{
			// The mouse delta is in screen pixels and is scaled into canvas units. For example, a
			// 1920-wide canvas on a 960-pixel screen moves 2 units per pixel.
			ToolbarPanel.anchoredPosition += new Vector2(deltaMousePos.x * (rectCanvasArea.rect.width / Screen.width),
			                                             deltaMousePos.y * (rectCanvasArea.rect.height / Screen.height));
			ToolbarDragPanel.ManualClamp();
			SaveMousePosValues();
			return;
		}
		
		// TRASH FOR DELETION
		if (ActiveObject && Input.GetMouseButtonUp(0) && isDeleting)
		{
			ConfirmDelete();
			ActiveObject = null;
			Trash.color = TrashDisabled;
		}
		
		// CLICK ON OBJECT
		if (Input.GetMouseButtonDown(0) && !isDraggingToolbar && !isCreatingNewObject)
		{
			Vector3 vecMousePosTemp = CamMobile.Instance.Camera.ScreenToWorldPoint(mousePos);
			RaycastHit2D[] hits = Physics2D.LinecastAll(vecMousePosTemp, vecMousePosTemp + Vector3.forward * 2000);
			if (hits.Length > 0)
			{
				// Figure out the top one that isn't a terrain
				SpriteRenderer srTemp = null;
				foreach (RaycastHit2D hit in hits)
				{
					if (hit.collider.gameObject.GetComponent<LevelObject2>()) // You can only hit objects that are LevelObjects (which should also give you sprites)
					{
						if (!srTemp && hit.collider.gameObject.GetComponent<SpriteRenderer>()) { srTemp = hit.collider.gameObject.GetComponent<SpriteRenderer>(); }
						else if (srTemp) // Compare
						{
							SpriteRenderer srComp = hit.collider.gameObject.GetComponent<SpriteRenderer>();
							// The top sprite is chosen by sort layer depth and then by
							// sortingOrder, so a click always grabs what is drawn on top, not what
							// the raycast hit first.
							if (srComp && ((Input2.SortLayerDepth(srComp) > Input2.SortLayerDepth(srTemp))  
							    		  || (Input2.SortLayerDepth(srComp) == Input2.SortLayerDepth(srTemp) && srComp.sortingOrder > srTemp.sortingOrder)))
							{ srTemp = srComp; }
						}
					}
				}
				
				if (srTemp) // Found something
				{
					ActiveObject = SelectedObject = srTemp.gameObject;
					
					// Store initial positions
					vecDragStart = vecDragCurrent = CamMobile.Instance.Camera.ScreenToWorldPoint(mousePos);
					vecDragObjectStart = ActiveObject.transform.position;
				}
				else
				{ ActiveObject = SelectedObject = null; }
			}
			else
			{ ActiveObject = SelectedObject = null; }			
		}
		
		// DRAGGING OBJECT
		if (ActiveObject && Input.GetMouseButton(0) && !isCreatingNewObject)
		{
			vecDragCurrent = CamMobile.Instance.Camera.ScreenToWorldPoint(mousePos);
			// Both Z values are set to 1 so the drag offset is purely 2D. Snap16 also forces Z
			// back to 1.
			vecDragCurrent.z = vecDragStart.z = 1;
			Snap16(ActiveObject, vecDragObjectStart + (vecDragCurrent - vecDragStart));
			SelectedObject = ActiveObject;
			
			if (Input.GetAxis("MouseX") != 0 || Input.GetAxis("MouseY") != 0) { Trash.color = TrashEnabled; }
		}
		else if (!Input.GetMouseButton(0))
		{
			if (Trash.color.a == 1) { Trash.color = TrashDisabled; }
		}
		
		// Move Edit Panel (no prime allowed)
		if (SelectedObject && !isEditing && SelectedObject.GetComponent<LevelObject2>().IsEditable && !Input.GetMouseButton(0))
		{ MoveEditPanel(); }
		
		SaveMousePosValues();
	}

	private void MoveEditPanel()
	{
		// If the object panel is active, we want to not be active, and leave
		if (ObjectPanel.gameObject.activeInHierarchy)
		{
			if (EditPanel.gameObject.activeInHierarchy) { EditPanel.gameObject.SetActive(false); }
			return;
		}

		// Turn me on, op
		EditPanel.gameObject.SetActive(true);
		LayoutRebuilder.MarkLayoutForRebuild(EditPanel);
		
		// Default options
		EditColor.interactable = EditRotation.interactable = EditLink.interactable = EditToggle.interactable = false;
		EditToggle.transform.parent.GetChild(2).GetComponent<Image>().color = Color.black;
		EditToggle.gameObject.SetActive(true);
		EditCritter.gameObject.SetActive(false);
		EditHateBot.gameObject.SetActive(false);
		EditText.gameObject.SetActive(false);
		
		// Object options
		LevelObject2 lo2 = SelectedObject.GetComponent<LevelObject2>();
		if (lo2.Colorable) { EditColor.interactable = true; }
		if (lo2.Rotatable) { EditRotation.interactable = true; }
		if (lo2.Linkable) { EditLink.interactable = true; }
		if (lo2.Toggleable)
		{ // Including special: critter
			EditToggle.gameObject.SetActive(false);
			if (lo2.GetType() == typeof(Critter2))
			{
				EditCritter.gameObject.SetActive(true);
				int iTemp = 0;
				if (lo2.Enabled) { iTemp = 1; }
				else if (lo2.Permanent) { iTemp = 2; }
				EditCritter.transform.parent.GetComponentInChildren<IncrementButtonImage>().Set(iTemp);
			}
			else if (lo2.GetType() == typeof(InfoDialog))
			{
				loLastDialog = (InfoDialog)lo2;
				EditText.gameObject.SetActive(true);
			}
			else if (lo2.GetType() == typeof(HateBot2))
			{
				EditHateBot.gameObject.SetActive(true);
				HateBot2 hb = (HateBot2)lo2;
				EditHateBot.transform.parent.GetComponentInChildren<IncrementButtonImage>().Set((int)hb.Type);
			}
			else
			{
				EditToggle.gameObject.SetActive(true);
				EditToggle.interactable = true;
				EditToggle.transform.GetChild(2).GetComponent<Image>().color = lo2.Enabled ? Color.green : Color.black;
			}
		}
		else
		{
			EditToggle.transform.GetChild(2).GetComponent<Image>().color = Color.black;
		}
		
		// Align and position the edit menu
		Bounds boBounds = BoundsToRectTransform(SelectedObject.transform.GetComponent<Collider2D>().bounds, rtPermissible);
		
		// Vertical Y alignment
		float newY = rtPermissible.rect.height - boBounds.center.y - (boBounds.extents.y + EditPanel.rect.height);
		// When the panel would go above the top of the area, it is placed below the object
		// instead.
		if (newY < 0) { newY = rtPermissible.rect.height - boBounds.center.y + boBounds.extents.y; }
		EditPanel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, newY, EditPanel.rect.height);
		
		// Horizontal X alignment
		float newX = boBounds.center.x - EditPanel.rect.width * 0.5f;
		if (newX < 0) { newX = 0; } // Force it onto the screen
		else if (newX + EditPanel.rect.width > rtPermissible.rect.width) { newX = rtPermissible.rect.width - EditPanel.rect.width; }
		EditPanel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, newX, EditPanel.rect.width);
		
		// Edit menu is currently up :)
		isEditing = true;
	}

	internal static Bounds BoundsToRectTransform(Bounds bounds, RectTransform rt)
	{
		// Convert bounds center & extents to screen
		Vector2 candidatePositionOnRectMin = Vector2.zero;
		Vector2 candidatePositionOnRectMax = Vector2.zero;
		Vector3 ScreenMin = bounds.center - bounds.extents;
		ScreenMin = CamMobile.Instance.Camera.WorldToScreenPoint(ScreenMin);
		Vector3 ScreenMax = bounds.center + bounds.extents;
		ScreenMax = CamMobile.Instance.Camera.WorldToScreenPoint(ScreenMax);
		
		// Shrink to local rect boundaries
		RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, ScreenMin, CamMobile.Instance.Camera, out candidatePositionOnRectMin);
		RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, ScreenMax, CamMobile.Instance.Camera, out candidatePositionOnRectMax);
		// The size is taken from the screen-space difference, while the center is in local rect
		// space. This is correct only while rt's scale matches screen pixels.
		Bounds boBounds = new Bounds((candidatePositionOnRectMin + candidatePositionOnRectMax) * 0.5f, ScreenMax - ScreenMin);
		
		// For some reason it creates the bounds at the center to the rect, but we need it at the bottom left 
		boBounds.center += new Vector3(rt.rect.width * 0.5f, rt.rect.height * 0.5f);
		return boBounds;
	}

	public void StartEditText()
	{
		// Suspend everything
		FindObjectOfType<TextEntry>().SuspendWhenShown(this);
		FindObjectOfType<TextEntry>().SuspendWhenShown(FindObjectOfType<RestartLevelEditor>());
		FindObjectOfType<TextEntry>().ResolveWith(this, "DoneEditText", string.Empty);
		FindObjectOfType<TextEntry>().Show(loLastDialog ? loLastDialog.Text : string.Empty);
	}

	public void DoneEditText()
	{
		loLastDialog.Text = FindObjectOfType<TextEntry>().Text;
	}

	private void SaveMousePosValues() { oldMousePos = mousePos; }

	void LateUpdate()
	{
		if (isEditing)
		{
			// The panel closes when a delete is running, the selection is gone, or a new object
			// press begins. A pending button press keeps it open so that the button's own click
			// can finish.
			if (deleteInProcess || (!SelectedObject || (ActiveObject && Input.GetMouseButtonDown(0))))
			{
				if (!bResolveButtonPress)
				{
					print("Closing Edit Panel (LateUpdate) at " + Time.time);
					EditPanel.gameObject.SetActive(false);
					isEditing = false;
				}
			}
		}
	}

	public void AssignUniqueID(GameObject go)
	{
		// First thing's first, make sure it's a button
		LevelObject2 lo = go.GetComponent<LevelObject2>();
		if (!lo) { print("Can't find LO2."); return; }
		
		// Generate a random, non-matching number
		LevelObject2[] loCurrent = Container.gameObject.GetComponentsInChildren<LevelObject2>();
		int rand = 0;
		bool allGood = true;
		
		do
		{
			allGood = true;
			// IDs are drawn from 1 to 9998 because Random.Range with ints excludes the upper
			// bound; 0 never appears, so a positive Activator always means a real link, as
			// LoadLevel and ConfirmLink assume.
			rand = Random.Range(1, 9999);
			
			foreach (LevelObject2 lo2 in loCurrent)
			{
				// The object being stamped is already a child of Container, so it must skip
				// itself, or an ID it already holds could never be kept.
				if (lo2 == lo) { continue; }
				if (rand == lo2.UniqueID) { allGood = false; break; }
				else { continue; }
			}
		}
		while (!allGood);
		
		lo.UniqueID = rand;
	}

	public void DragToolbar(bool isStarting)
	{
		if (!isDraggingToolbar && isStarting) // Grab mouse position
		{ oldMousePos = mousePos; }
		
		isDraggingToolbar = isStarting;
	}

	public void ChangeBackground(bool increment)
	{
		if (bResolveDrag) { return; }

		// Increment the index
		iStyleIndex++;
		// The index wraps around the six styles in LevelStyles.
		if (iStyleIndex == LevelStyles.Length) { iStyleIndex = 0; }
		LevelCurrent.LevelStyle = LevelStyles[iStyleIndex];
		
		// Loop through all objects in the level to see which to change
		EnvironmentSwitch[] objects = Container.GetComponentsInChildren<EnvironmentSwitch>();
		foreach (EnvironmentSwitch obj in objects)
		{ obj.SetStyle(); }
		
		EnviroSwitchActiveImage();
	}

	public void ChangeBackground()
	{
		LevelCurrent.LevelStyle = LevelStyles[iStyleIndex];
		
		EnvironmentSwitch[] objs = Container.GetComponentsInChildren<EnvironmentSwitch>();
		foreach (EnvironmentSwitch obj in objs)
		{ obj.SetStyle(); }
	}

	private void EnviroSwitchActiveImage()
	{
		if (lastButtonClicked) { ActiveImage.sprite = lastButtonClicked.GetStyle(); }
	}

	#endregion

	#region Toolbar methods
	public void ObjectTextSet(UnityEngine.UI.Button button)
	{
		if (Application.isMobilePlatform) { return; }
		
		ObjectText.enabled = true;
		int idx = button.transform.GetSiblingIndex();
		ObjectText.text = PrefabList[idx].name;
	}

	public void ObjectTextClear() { ObjectText.enabled = false; }

	public void ButtonClick(UnityEngine.UI.Button button)
	{
		// This allows us to use the button to set the active object
		
		// Reset drag flag
		isCreatingNewObject = false;
		
		// Scrape off the sprite to know which prefab this is
		iCurrentPrefab = button.transform.GetSiblingIndex();
		GameObject objTemp = PrefabList[iCurrentPrefab];
		
		// Set the active image
		if (button == DefaultButton)
		{ ActiveImage.sprite = objTemp.GetComponent<SpriteRenderer>().sprite; }
		else
		{ ActiveImage.sprite = button.transform.GetChild(0).GetComponent<Image>().sprite; }
		ActiveImage.enabled = true;
		
		// Set the last clicked button in order to set the trash can to it later
		lastButtonClicked = objTemp.GetComponent<EnvironmentSwitch>();
		
		// Clear the object UI and hie the panel
		ObjectText.enabled = false;
		ObjectPanel.SetActive(false);
		ToolbarPanel.gameObject.SetActive(true);			
	}

	private GameObject SpriteToPrefab(Sprite sprite)
	{
		GameObject goTemp = null;
		foreach (GameObject prefab in PrefabList)
		{
			if (prefab.GetComponent<SpriteRenderer>().sprite == sprite) { goTemp = prefab; break; }
		}
		return goTemp;
	}

	internal void Snap16(GameObject go, Vector3 position)
	{
		position.x = Mathf.Round(position.x);
		position.y = Mathf.Round(position.y);
		// Integer division truncates toward zero, so negative coordinates snap upward: -20 rounds
		// to -20 and then to -1 * 16 = -16, while 20 snaps to 16. Z is always forced to 1.
		int round = (int)position.x / 16;
		int roundy = (int)position.y / 16;
		go.transform.position = new Vector3(round * 16, roundy * 16, 1);
		
		// At least for the level editor, set this every time
		go.GetComponent<LevelObject2>().Position = go.transform.position;
	}

	internal void Snap16(GameObject go)
	{ Snap16(go, go.transform.position); }

	/// <summary>
	/// This uses the same rounding as the GameObject overload but only returns the snapped vector;
	/// nothing is moved and Position is not written.
	/// </summary>
	internal Vector3 Snap16(Vector3 position)
	{
		position.x = Mathf.Round(position.x);
		position.y = Mathf.Round(position.y);
		int round = (int)position.x / 16;
		int roundy = (int)position.y / 16;
		return new Vector3(round * 16, roundy * 16, 1);
	}

	public void StartDragObject() { isCreatingNewObject = true; }

	public void ConfirmDragObject()
	{
		// Create the object at the location UNLESS you spawn at the Toolbox
		if (isCreatingNewObject && Input.GetMouseButton(0))
		{
			// Only one elevator allowed
			if (PrefabList[iCurrentPrefab].name.Contains("Elevator") && Container.GetComponentInChildren<Elevator2>())
			{
				// Raise early warning flag != drag in progress
				StartCoroutine(Warn("Only one Elevator per level.", 3));
				isCreatingNewObject = false;
				return;
			}

			// Max of 200
			if (Container.transform.childCount >= 201)
			{ // Warn the playah that hell is coming
				StartCoroutine(Warn("Object limit of <color=red>200</color> has been reached.", 3));
				isCreatingNewObject = false;
				return;
			}
			
			// Create a prefab instance
			ActiveObject = Instantiate(PrefabList[iCurrentPrefab]);
			Grab(ActiveObject);

			// Stamp it uniquely
			AssignUniqueID(ActiveObject);

			// Disable scripts in the level editor
			DisableForEditor(ActiveObject);
			
			// Clearing drag flag
			isCreatingNewObject = false;
		}
	}

	private IEnumerator Warn(string str, float timer)
	{
		SetTooltips(true, str);
		yield return new WaitForSeconds(timer);
		SetTooltips(false);
	}

	#endregion

	#region Level editor disable methods
	public void DisableForEditor(GameObject go)
	{
		// Deactivate scripts
		MonoBehaviour[] scripts = go.GetComponentsInChildren<MonoBehaviour>();
		foreach (MonoBehaviour script in scripts) { script.enabled = false; }
		
		// Rigidbodies
		Rigidbody2D[] bodies = go.GetComponentsInChildren<Rigidbody2D>();
		foreach (Rigidbody2D body in bodies) { body.isKinematic = true; }
		
		// Animators
		Animator[] animes = go.GetComponentsInChildren<Animator>();
		foreach (Animator anime in animes) { anime.enabled = false; }
		
		// Particle Systems
		ParticleSystem[] ps = go.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particle in ps) { particle.playOnAwake = false; particle.Stop(); }

		// PhysGround - disable the collider on this object
		PhysGround pg = go.GetComponentInChildren<PhysGround>();
		if (pg) { ((Behaviour)pg.GetComponent<Collider2D>()).enabled = false; }
	}

	public void TrashCanPop(bool start)
	{
		// Only one pop animation runs at a time. The new one starts from the current scale, so a
		// reversed pop continues smoothly.
		if (bTrashCanPop) { StopCoroutine("trashCanPop"); }
		StartCoroutine("trashCanPop", start);
	}

	private IEnumerator trashCanPop(bool start)
	{
		bTrashCanPop = true;
		float begin = ((UnityEngine.UI.Graphic)Trash).rectTransform.localScale.x;
		float start2 = 0.75f;
		float end = start ? 1 : start2;
		float span = 0.2f;
		// The elapsed time is derived from the current scale. For example, a scale of 0.875 with
		// start set gives (0.875 - 0.75) / 0.25 = 0.5. Because this is compared against a span of
		// 0.2, any partly popped state skips straight to the end value.
		float stamp = (begin - start2) / (1 - start2);
		if (!start) { stamp = 1 - stamp; }
		while (stamp <= span)
		{
			((UnityEngine.UI.Graphic)Trash).rectTransform.localScale = Vector3.one * Mathf.Lerp(begin, end, stamp / span);
			yield return null;
			stamp += Time.deltaTime;
		}
		((UnityEngine.UI.Graphic)Trash).rectTransform.localScale = Vector3.one * end;
		bTrashCanPop = false;
	}

	public void StartDelete()
	{
		if (ActiveObject) { isDeleting = true; TrashCanPop(true); }
	}

	public void CancelDelete() { StartCoroutine(cancelDelete()); }
	/// <summary>
	/// Waiting two frames lets a release over the trash reach ConfirmDelete in Update before the
	/// pointer-exit cancel clears isDeleting.
	/// </summary>
	IEnumerator cancelDelete()
	{
		yield return null;
		yield return null;
		if (isDeleting) { isDeleting = false; TrashCanPop(false); }
	}

	public void ConfirmDelete()
	{
		if (isDeleting && ActiveObject)
		{
			TrashCanPop(false);
			isDeleting = false;
			StartCoroutine(delete(ActiveObject));
			ActiveObject = null;
			Trash.color = TrashDisabled;	
		}
	}

	private IEnumerator delete(GameObject go)
	{
		deleteInProcess = true;
		// The scale is read from ActiveObject, so the caller must still hold ActiveObject when the
		// coroutine starts; it yields for the first time only after this line.
		Vector3 vecScale = ActiveObject.transform.localScale;
		float length = 0.2f;
		ActiveObject = null;
		float stamp = 0;
		while (stamp <= length)
		{
			go.transform.localScale = Vector3.Lerp(vecScale, Vector3.zero, stamp / length);
			yield return null;
			stamp += Time.deltaTime;
		}			
		
		// Kill it
		Destroy(go);
		
		// Reset colors
		Trash.color = new Color(1, 1, 1, 0.25f);
		deleteInProcess = false;
	}

	public void ResolveDrag() { bResolveDrag = true; }

	public void ResolveButtonPress()
	{
		print("Resolved button press at " + Time.time);
		bResolveButtonPress = true;		
	}
	
	public void EditObject(string command)
	{
		// This method responds to arbitrary commands from the Edit Panel
		
		print("Received edit command at " + Time.time + " of type " + command);
		LevelObject2 lo2 = SelectedObject.GetComponent<LevelObject2>();
		if (command == "toggle")
		{
			// Current 'Enabled' is the ON toggle starting point
			if (lo2.GetType() == typeof(Critter2))
			{
				// Critters cycle through off, then enabled, then permanent, then back to off. This
				// matches the 0/1/2 image index used in MoveEditPanel.
				if (lo2.Permanent) { lo2.Permanent = lo2.Enabled = false; }
				else if (!lo2.Enabled) { lo2.Enabled = true; }
				else if (lo2.Enabled) { lo2.Enabled = false; lo2.Permanent = true; }
				
				// Set the image also
				EditCritter.transform.parent.GetComponentInChildren<IncrementButtonImage>().Increment();
			}
			else if (lo2.GetType() == typeof(HateBot2))
			{
				HateBot2 hb2 = (HateBot2)lo2;
				int iTemp = (int)hb2.Type;
				iTemp++;
				// This wraps after six BossBotType values; a change to that enum's count must
				// change this limit as well.
				if (iTemp >= 6) { iTemp = 0; }
				hb2.Type = (BossBotType)iTemp;
				EditHateBot.transform.parent.GetComponentInChildren<IncrementButtonImage>().Set(iTemp);
			}
			else
			{ // Set the Enabled flag
				lo2.Enabled = !lo2.Enabled;
				lo2.ToggleInEditor();

				// Set the toggle iamge
				EditToggle.transform.GetChild(2).GetComponent<Image>().color = lo2.Enabled ? Color.green : Color.black;		
			}
		}
		else if (command == "rotate")
		{
			// Increment Rot (2D) by 90 degrees & apply it to the transform
			lo2.Rotation += 90;
			// Rotation steps by 90 degrees and wraps to 0 at 360, so it always stays 0, 90, 180 or
			// 270.
			if (lo2.Rotation >= 360) { lo2.Rotation = 0; }
			lo2.transform.rotation = Quaternion.Euler(0, 0, lo2.Rotation);
			lo2.RotateInEditor();
		}
		else if (command == "color")
		{
			LevelEmulation laEmulation = FindObjectOfType<LevelEmulation>();
			
			// Increment the color index
			lo2.ColorIndex++;
			if (lo2.ColorIndex >= laEmulation.Colors.Length) { lo2.ColorIndex = 0; }
			
			// Update the view
			SpriteRenderer sr = null;
			if (lo2.Renderer) { sr = lo2.Renderer; }
			else { sr = lo2.GetComponent<SpriteRenderer>(); }
			
			sr.color = laEmulation.Colors[lo2.ColorIndex];
			lo2.ColorInEditor();
		}
		else if (command == "link")
		{
			isLinking = true;
		}
	}

	public void Play()
	{
		// This Play Test for level editor throws us over, we inherit everything from this Editor level to the new one
		if (bResolveDrag) { return; }

		// Move data (1) to a new speedy level (not sure if critical)
		LevelCurrent.ListAllObjects.Clear();
		
		// Read in all the children
		LevelObject2[] loNow = Container.GetComponentsInChildren<LevelObject2>();
		foreach (LevelObject2 obj in loNow)
		{
			// Store them to a light object
			LevelObject lo = obj.ToLevelObject();
			// This must match the offset handling in Save, because play-testing builds the level
			// from the same LevelCurrent data.
			lo.Position -= Vector2.up * fHalfBeyond720p;
			lo.Position = Snap16(lo.Position);
			
			LevelCurrent.ListAllObjects.Add(lo);
		}
		
		// Hide the editor
		Container.SetActive(false);
		((Behaviour)GetComponent<Canvas>()).enabled = false;
		ToolbarPanel.gameObject.SetActive(false);
		ObjectPanel.SetActive(false);
		EditPanel.gameObject.SetActive(false);
		enabled = false;
		
		// end up at mobile-level-loader, and bounce back
		LevelCurrent.IsFromLevelEditor = true;
		// The editor is hidden and disabled rather than destroyed, so the loader can return to it
		// after the test.
		LevelLoader.LoadLevel(LevelCurrent);
	}	
	#endregion

	#region Link Mode Methods
	private IEnumerator changeLinkIndicatorSize(Transform t, Vector3 start, Vector3 end)
	{
		float timer = 0;
		while (timer < 0.25f)
		{
			t.localScale = Vector3.Lerp(start, end, timer / 0.25f);
			yield return null;
			timer += Time.deltaTime;
		}
		t.localScale = end;

		// In case it is zero
		if (end.sqrMagnitude == 0) { Destroy(t.gameObject); }
	}

	public void UpdateLinkMode()
	{
		// Just in case we already have this above, for this frame
		if (!bLinkSetup)
		{
			bLinkSetup = true;
			StopCoroutine("clearTooltip");
			SetTooltips(true, "Touch a button to complete the link, or anywhere else to cancel/clear.");
			ToolbarPanel.gameObject.SetActive(false);
			EditPanel.gameObject.SetActive(false);

			// Turn off everything transparent
			transparencies.Clear();
			colors.Clear();
			LevelObject2[] lo2s = Container.GetComponentsInChildren<LevelObject2>();
			foreach (LevelObject2 lo2 in lo2s)
			{
				// Every sprite except the button's main Renderer is dimmed, so only buttons stand
				// out as link targets. The colors list is kept parallel to transparencies so the
				// originals can be restored by index.
				if (lo2.GetType() != typeof(Button2))
				{
					foreach (SpriteRenderer sr in lo2.GetComponentsInChildren<SpriteRenderer>())
					{
						colors.Add(sr.color);
						Color cTemp = sr.color;
						cTemp.a = 0.25f;
						sr.color = cTemp;
						transparencies.Add(sr);
					}
				}
				else
				{
					foreach (SpriteRenderer sr in lo2.GetComponentsInChildren<SpriteRenderer>())
					{
						if (sr != lo2.Renderer)
						{
							colors.Add(sr.color);
							Color cTemp = sr.color;
							cTemp.a = 0.25f;
							sr.color = cTemp;
							transparencies.Add(sr);
						}
					}
				}
			}

			// Create linkydoos
			Button2[] b2s = Container.GetComponentsInChildren<Button2>();
			linkIndicators = new GameObject[b2s.Length];
			for (int i = 0; i < linkIndicators.Length; i++)
			{
				// Each indicator is offset 32 units along the button's right and 16 units down
				// from its own up vector, so it follows the button's rotation.
				linkIndicators[i] = Instantiate(LinkIndicatorTemplate, b2s[i].transform.position + b2s[i].transform.right * 32 - b2s[i].transform.up * 16, Quaternion.identity) as GameObject;
				StartCoroutine(changeLinkIndicatorSize(linkIndicators[i].transform, Vector3.zero, Vector3.one));
			}
		}
		
		if (Input.GetMouseButtonDown(0))
		{
			Vector3 vecMousePosTemp = CamMobile.Instance.Camera.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit2D[] hits = Physics2D.LinecastAll(vecMousePosTemp, vecMousePosTemp + Vector3.forward * 2000);
			// Buttons are clicked through the link overlay, so a tap normally hits two or more
			// colliders; the top sprite is then picked by comparing sort layer depth and
			// sortingOrder, and only children parented directly to Container count as candidates.
			if (hits.Length > 1)
			{ // Normally you will still hit the button itself at least once, which means that we need to compare min(2) 
				Button2 srTemp = null;
				SpriteRenderer srComp = null;
				for (int i = 0; i < hits.Length; i++)
				{ // For object placement, must be a LO that's not in the toolbox (most important), then find the top layer one, use that to determine button hit
					SpriteRenderer srObs = hits[i].collider.gameObject.GetComponent<SpriteRenderer>();
					if (srObs && srObs.gameObject.transform.parent == Container.transform)
					{
						if (!srComp || Input2.SortLayerDepth(srObs) > Input2.SortLayerDepth(srComp)
						    || (Input2.SortLayerDepth(srObs) == Input2.SortLayerDepth(srComp) && srObs.sortingOrder > srComp.sortingOrder))
						{
							srComp = srObs;
							if ((srObs).GetComponent<Button2>())
							{ srTemp = srObs.GetComponent<Button2>(); }
						}
					}
				}
				if (srTemp)
				{ ConfirmLink(srTemp.UniqueID, srTemp.gameObject); }
				else { ConfirmLink(-1, null); }
			}
			else if (hits.Length == 1 && hits[0].collider.gameObject.GetComponent<Button2>())
			{ ConfirmLink(hits[0].collider.gameObject.GetComponent<Button2>().UniqueID, hits[0].collider.gameObject); }
			else { ConfirmLink(-1, null); }

			EndLinking();
		}
	}

	private void ConfirmLink(int activator, GameObject actObj)
	{
		// The activator argument is -1 for a miss, which clears the link; any other value,
		// including 0, is stored as the selected object's Activator.
		if (activator >= 0) // Valid
		{
			SelectedObject.GetComponent<LevelObject2>().Activator = activator;
			SetTooltips("Link confirmed!");
			CreateLinkIndicator(activator, actObj, SelectedObject);
		}
		else // Set to -1 means clear the link
		{
			if (SelectedObject.GetComponent<LevelObject2>().Activator > 0)
			{ SetTooltips("Link cleared."); }
			else { SetTooltips("Linking canceled."); }
			SelectedObject.GetComponent<LevelObject2>().Activator = -1;
		}
	}

	public void CreateLinkIndicator(int activator, GameObject button, GameObject activeObject)
	{
		GameObject linkTemp = Instantiate(LinkTemplate, activeObject.transform.position, Quaternion.identity) as GameObject;
		linkTemp.GetComponent<LinkIndicator>().Activator = button;
		linkTemp.GetComponent<LinkIndicator>().ActivatorID = activator;
		linkTemp.transform.parent = activeObject.transform;
		Links.Add(linkTemp);
	}

	private void EndLinking()
	{
		isLinking = false;
		bLinkSetup = false;
		
		ToolbarPanel.gameObject.SetActive(true);
		EditPanel.gameObject.SetActive(true);
		
		// Restore renders - just clear them
		for (int i = 0; i < transparencies.Count; i++)
		{
			transparencies[i].color = colors[i];
		}
		
		// Collapse link indicators in a moment
		if (linkIndicators != null && linkIndicators.Length > 0)
		{
			for (int i = 0; i < linkIndicators.Length; i++)
			{
				StartCoroutine(changeLinkIndicatorSize(linkIndicators[i].transform, Vector3.one, Vector3.zero));
			}
		}
		
		// This swallows the rest of the tap that ended linking, so it does not also select or drag
		// an object.
		ResolveButtonPress();
		StartCoroutine("clearTooltip", 2.0f); // Slight delay (so Input doesn't stick)
	}

	private IEnumerator clearTooltip(float delay)
	{
		yield return new WaitForSeconds(delay);
		SetTooltips(false);
	}
	#endregion
}

/*
 * Builds a scrolling credits roll at Start. It clones TextTemplate once per line, lays the clones
 * out in rows on ScrollPanel, then hides the canvas. Begin resets the panel to its stored start
 * position and shows the canvas. Update then moves the panel upward until Escape calls Close,
 * which also brings back the main menu. Right-aligned lines share a row with the line before them,
 * so a role and a name sit side by side. iSpaces counts rows, not clones, and sets the panel
 * height.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Credits : MonoBehaviour
{
	public static Credits Instance;
	/// <summary>
	/// One entry per clone in creation order; the layout loop assigns rows in this order.
	/// </summary>
	List<Text> ListCredits = new List<Text>();
	/// <summary>
	/// Fraction of the canvas height scrolled each second; 0.1 scrolls one full screen every 10
	/// seconds.
	/// </summary>
	public float ScrollPercentPerSecond = .1f;
	internal Canvas Canvas;

	public Text TextTemplate;

	public RectTransform ScrollArea;
	public RectTransform ScrollPanel;
	public Canvas MainMenuCanvas;

	/// <summary>
	/// Row count: each line except right-aligned ones, which reuse the row before.
	/// </summary>
	int iSpaces;

	void Awake()
	{
		Canvas = GetComponent<Canvas>();
		// The canvas stays enabled during Start while the clones are laid out, and is disabled
		// again at the end of Start.
		Canvas.enabled = true;
		Instance = this;
	}

	RectTransform rtDefault;

	/// <summary>
	/// Panel position after layout; Begin restores it so each showing starts at the top.
	/// </summary>
	Vector2 vecStoredAnchorPos;

	void Start()
	{
		
		//This is just for formatting
		for (int i = 0; i < (int)(ScrollArea.rect.height / TextTemplate.rectTransform.rect.height) + 1; i++)
		{
			AddCredits(true);
		}

		AddCredits("<color=red>Cute Things Dying Violently</color>", HorizontalPosition.Center, CTMain.Font24);
		AddCredits("Copyright 2015 Sam Porter", HorizontalPosition.Center, CTMain.Font24);
		AddCredits("www.studio.example", HorizontalPosition.Center, CTMain.Font24);

		AddCredits(true);
		AddCredits("Concept and Writing", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Sam Porter", HorizontalPosition.Right, CTMain.Font24, -7);
		AddCredits("Programming", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Sam Porter", HorizontalPosition.Right, CTMain.Font24, -7);
		AddCredits("Critter Design", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Sam Porter", HorizontalPosition.Right, CTMain.Font24, -7);
		AddCredits("Backgrounds and Tile Art", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Lena Marsh", HorizontalPosition.Right, CTMain.Font24, -7);
		AddCredits("Object Art", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Sam Porter", HorizontalPosition.Right, CTMain.Font24, -7);
		AddCredits("Voices", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Sam Porter", HorizontalPosition.Right, CTMain.Font24, -7);
		AddCredits("Box Art", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Tom Porter", HorizontalPosition.Right, CTMain.Font24, -7);

		AddCredits(true);
		AddCredits(true);
		AddCredits("Music copyright 2011 Reed Calloway", HorizontalPosition.Center, CTMain.Font24);
		AddCredits("Check out the rest of his work at:", HorizontalPosition.Center, CTMain.Font24);
		AddCredits("www.soundcloud.com/reed-calloway", HorizontalPosition.Center, CTMain.Font24);

		AddCredits(true);
		AddCredits(true);
		AddCredits(true);
		AddCredits(true);
		AddCredits("Sound Effects purchased from", HorizontalPosition.Center, CTMain.Font24);
		AddCredits("Sound-Effect.com and SoundDogs.com", HorizontalPosition.Center, CTMain.Font24);


		AddCredits(true);
		AddCredits(true);
		AddCredits("Additional Sound Effects courtesy of:", HorizontalPosition.Center, CTMain.Font24);

		AddCredits(true);
		AddCredits("Victor Hale", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Agent Comet", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Oskar", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Nexo Inc.", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("FalconQ", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Milo Branch", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Jasper Lowe", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Tavorino", HorizontalPosition.Left, CTMain.Font24);

		AddCredits(true);
		AddCredits(true);
		AddCredits(true);
		AddCredits(true);
		AddCredits("Royalty free fonts courtesy of Fontmaster.com", HorizontalPosition.Center, CTMain.Font24);

		AddCredits(true);
		AddCredits("UI blood designs are thanks to the work of", HorizontalPosition.Center, CTMain.Font24);
		AddCredits("Noel R. Archer at uidesigner.example", HorizontalPosition.Center, CTMain.Font24);

		AddCredits(true);
		AddCredits(true);
		AddCredits(true);
		AddCredits(true);
		AddCredits("Thank you to all my alpha and beta testers!", HorizontalPosition.Center, CTMain.Font24);

		AddCredits(true);
		AddCredits(true);
		AddCredits(true);
		AddCredits(true);
		AddCredits("Special thanks to Glen Hartley and Rory Vance", HorizontalPosition.Center, CTMain.Font24);
		AddCredits("for organizing the Indie Games Summer Uprising!", HorizontalPosition.Center, CTMain.Font24);

		AddCredits(true);
		AddCredits("A huge shout out to Evan Brooks at gamereview.example", HorizontalPosition.Center, CTMain.Font24);
		AddCredits("for advice, testing, and the idea to make the Special Levels!", HorizontalPosition.Center, CTMain.Font24);

		AddCredits(true);
		AddCredits(true);
		AddCredits(true);
		AddCredits(true);
		AddCredits("Special mention:", HorizontalPosition.Center, CTMain.Font24);
		AddCredits(true);
		AddCredits("Eenie", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Meenie", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Minie", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Moe", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Ray", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Peter", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Egon", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Winston", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Billy Joe", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Mike", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Tre", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Picker", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Grinner", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Lover", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Sinner", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Joker", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Smoker", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Midnight Toker", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("hodor", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Hodor", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("HODOR", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("HODOR!!!", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Frank", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Joe", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Hank", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Dean", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Rosencrantz", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Guildenstern", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Vladimir", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Estragon", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Paul", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("John", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("George", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Ringo", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("d'Artagnan", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Athos", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Porthos", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Aramis", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Leonardo", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Donatello", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Raphael", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Michelangelo", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Jeremy", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("Richard", HorizontalPosition.Left, CTMain.Font24);
		AddCredits("James", HorizontalPosition.Left, CTMain.Font24);
		AddCredits(true);
		AddCredits(true);
		AddCredits(true);
		AddCredits(true);
		AddCredits("Thanks for playing!", HorizontalPosition.Center, CTMain.Font24);

		// The panel is pinned to the top-left and made iSpaces rows tall; 100 rows of height 30
		// give 3000.
		ScrollPanel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, ScrollPanel.rect.width);
		ScrollPanel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, TextTemplate.rectTransform.rect.height * iSpaces);

		// y is the row index. A right-aligned line steps y back one, so it takes the previous
		// line's row, and y++ then moves past that shared row.
		float y = 0;
		for (int i = 0; i < ListCredits.Count; i++)
		{
			if (ListCredits[i].alignment == TextAnchor.MiddleRight)
				y--;
			// The clones move from the template's parent to the panel; the insets that follow set
			// their position.
			ListCredits[i].transform.SetParent(ScrollPanel.transform, true);
			// The top inset is rows times row height, so row 5 with height 30 sits 150 below the
			// panel top.
			ListCredits[i].rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, ListCredits[i].rectTransform.rect.height * y, ListCredits[i].rectTransform.rect.height);
			ListCredits[i].rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, ListCredits[i].rectTransform.rect.width);

			// Blank spacer rows are disabled but still take up their row.
			if (string.IsNullOrEmpty(ListCredits[i].text))
			{
				ListCredits[i].enabled = false;
			}
			y++;
		}
		vecStoredAnchorPos = ScrollPanel.anchoredPosition;
		// The template is hidden so only the clones show.
		TextTemplate.enabled = false;
		Canvas.enabled = false;

		// The canvas rect gives the height that Update's scroll speed scales by.
		rtDefault = Canvas.GetComponent<RectTransform>();
	}

	void Update()
	{
		if (!Canvas.enabled)
			return;

		// The speed is canvasHeight × ScrollPercentPerSecond per second; 1080 × 0.1 moves 108
		// units a second.
		ScrollPanel.anchoredPosition += Vector2.up * rtDefault.rect.height * ScrollPercentPerSecond * Time.deltaTime;

		// Escape does nothing while a camera transition is running.
		if (Input.GetKeyDown(KeyCode.Escape) && !CamTransition.IsTransitioning)
		{
			Close();
			// The main menu is shown again through LevelLoader's canvas reference.
			LevelLoader.Instance.MainMenuCanvas.enabled = true;

			return;
		}
	}

	public void Begin()
	{
		// Both must be on: Update returns early unless the canvas is enabled.
		enabled = Canvas.enabled = true;
		ScrollPanel.anchoredPosition = vecStoredAnchorPos;
	}
	public void Close()
	{
		// Update stops first; hiding the canvas is left to CamTransition.Fling.
		enabled = false;
		CamTransition.Instance.Fling(Canvas);
	}


	/// <summary>
	/// Adds a blank centered row whatever b is; it counts toward iSpaces.
	/// </summary>
	public void AddCredits(bool b)
	{
		AddCredits(string.Empty, HorizontalPosition.Center, null);
	}
	public void AddCredits(string text, HorizontalPosition hpos, SpriteFont font)
	{
		AddCredits(text, hpos, font, 0);
	}
	/// <summary>
	/// Lines are cloned at the template's position under the template's parent, then moved onto the
	/// panel in Start.
	/// </summary>
	public void AddCredits(string text, HorizontalPosition hpos, SpriteFont font, int i)
	{
		GameObject obj = Instantiate(TextTemplate.gameObject, TextTemplate.transform.position, Quaternion.identity) as GameObject;
		Text t = obj.GetComponent<Text>();
		t.text = text;
		if (hpos == HorizontalPosition.Left)
		{
			t.alignment = TextAnchor.MiddleLeft;
		}
		else if (hpos == HorizontalPosition.Center)
		{
			t.alignment = TextAnchor.MiddleCenter;
		}
		else
		{
			// Any value other than Left or Center is right-aligned, which the layout treats as
			// sharing the previous row.
			t.alignment = TextAnchor.MiddleRight;
		}

		obj.transform.SetParent(TextTemplate.transform.parent, true);
		RectTransform r = obj.GetComponent<RectTransform>();
		// Scale is reset to one after reparenting so each clone keeps the template's size.
		r.localScale = Vector3.one;
		r.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, TextTemplate.rectTransform.rect.height);
		r.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, TextTemplate.rectTransform.rect.width);

		ListCredits.Add(t);

		// Only lines that take a new row are counted.
		if (hpos != HorizontalPosition.Right)
			iSpaces++;
	}
}

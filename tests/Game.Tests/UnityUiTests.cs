/*
 * Builds the scene components directly on new GameObjects and checks what each one computes or
 * stores: the campaign's level list, saved progress, a counting achievement, the downloaded news,
 * and a level saved by the editor and listed by the create menu. Each test runs under Isolated.Run
 * and advances the engine one step per frame. Values saved through PlayerPrefs are checked by key
 * and in the prefs data file, whose lines are key, tab, value. Fields are wired before the first
 * step so start-up code sees them, and objects whose start-up would run on AddComponent stay
 * inactive until wiring is done.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Unity-UI path, reached only through scenes and prefabs: each component made as a scene would make it.</summary>
public class UnityUiTests
{
	/// <summary>
	/// Every UI object needs a RectTransform, so it is given at creation rather than added later.
	/// </summary>
	static T Make<T>(string name) where T : Component
	{
		return new GameObject(name, typeof(RectTransform)).AddComponent<T>();
	}

	/// <summary>
	/// Passing false keeps the child's local layout values instead of adjusting them to keep its
	/// world position.
	/// </summary>
	static RectTransform Ui(string name, Transform parent)
	{
		RectTransform rt = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
		rt.SetParent(parent, false);
		return rt;
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) EngineHost.Step();
	}

	[Fact]
	public void CampaignBuildsTheLevelListAndTrialHandoffsFromItsText() { Isolated.Run(CampaignList); }

	static void CampaignList()
	{
		Campaign campaign = Make<Campaign>("Campaign");
		// The text mixes markers, a blank line, a comma and an arrow line. The test expects four
		// names: the markers and comma are gone, "ab" and the blank line are dropped, and only
		// "Wide" is kept from the arrow line. The starred and tilde entries, at indices 0 and 2,
		// become trial handoffs.
		campaign.CampaignList = new TextAsset("First Steps*\r\nab\r\n\r\nSecond, Helping\r\nThird Time~\r\nWide,SMALL->Narrow\r\n");
		Frames(1);

		Assert.Same(campaign, Campaign.Instance);
		Assert.Equal(new[] { "First Steps", "Second Helping", "Third Time", "Wide" }, campaign.LevelList);
		Assert.Equal(new[] { 0, 2 }, campaign.TrialHandoffList);
		Assert.Equal(2, campaign.LevelsPerDemo);
	}

	[Fact]
	public void ProgressManagerStoresProgressAndPerfectStringsAndReadsThemBack() { Isolated.Run(Progress); }

	static ProgressManager WorldMap()
	{
		ProgressManager progress = Make<ProgressManager>("World Map");
		// A disabled Canvas gives the world map what it needs without drawing it.
		progress.gameObject.AddComponent<Canvas>().enabled = false;
		Frames(1);
		return progress;
	}

	static void Progress()
	{
		Make<Campaign>("Campaign").CampaignList = new TextAsset("Level One\nLevel Two\nLevel Three\n");
		ProgressManager progress = WorldMap();
		// Three campaign levels give three zeroed best scores.
		Assert.Equal(new[] { 0, 0, 0 }, progress.iBestScore);

		progress.SaveProgressSP(1, 12, true);
		progress.SaveProgressSP(2, 7, false);

		// Each level takes two digits, so scores 0, 12 and 7 give "00" "12" "07". The perfect
		// flags give one digit each.
		Assert.Equal("001207", PlayerPrefs.GetString("progressSP"));
		Assert.Equal("010", PlayerPrefs.GetString("perfectSP"));
		Assert.Contains("progressSP\t001207", File.ReadAllText(Play.DataFile("prefs")));
		// A second world map reads the strings back, which checks the round trip rather than just
		// the stored text.
		ProgressManager again = WorldMap();
		Assert.Equal(new[] { 0, 12, 7 }, again.iBestScore);
		Assert.Equal(new[] { false, true, false }, again.bPerfectScore);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnAchievementCountsOnFromItsStoredValueAndUnlocks() { Isolated.Run(AchievementCounts); }

	static void AchievementCounts()
	{
		// A stored count of 1 is where the achievement's progress starts once loading finishes.
		PlayerPrefs.SetInt("Restarts", 1);
		Achievement2 restarts = new GameObject("Restarts").AddComponent<Achievement2>();
		restarts.CoroutineName = "routine03";
		restarts.MaxProgress = 2;
		// Loading takes many frames, so 70 steps give it room before Loaded is checked.
		Frames(70);
		Assert.True(restarts.Loaded);
		Assert.Equal(1, restarts.Progress);

		// Without bConfirmRestart, Evaluate neither counts nor unlocks. With it set, progress goes
		// from 1 to MaxProgress 2, the achievement unlocks, and the new count reaches the prefs
		// file after one more frame.
		restarts.Evaluate();
		Assert.False(restarts.Achieved);
		Achievement2.bConfirmRestart = true;
		restarts.Evaluate();
		Frames(1);

		Assert.True(restarts.Achieved);
		Assert.Equal(2, restarts.Progress);
		Assert.Contains("Restarts\t2", File.ReadAllText(Play.DataFile("prefs")));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LatestNewsReadsItsSevenLines() { Isolated.Run(News); }

	static void News()
	{
		// Port 0 lets the OS pick a free port. The default proxy is pointed at it, so the
		// component's request reaches this listener whatever host it names.
		TcpListener server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		IWebProxy proxy = HttpClient.DefaultProxy;
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
		Task.Run(() =>
		{
			try
			{
				using (TcpClient c = server.AcceptTcpClient())
				{
					NetworkStream s = c.GetStream();
					// One read takes the request, with no parsing. The reply closes the connection
					// and gives Content-Length so the client knows where the body ends.
					s.Read(new byte[4096], 0, 4096);
					// The expected results map this body as follows: the first, third and fourth
					// lines give the date 14 March 2014, "New levels!" is shown as the text, and
					// the last two lines are the URLs.
					byte[] body = Encoding.UTF8.GetBytes("3\n\n14\n2014\n  --\nNew levels!\nNew levels on phones!\nhttp://news.example/pc\nhttp://news.example/phone\n");
					byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
					s.Write(head, 0, head.Length);
					s.Write(body, 0, body.Length);
				}
			}
			catch (Exception)
			{
			}
		});
		try
		{
			LatestNews news = Make<LatestNews>("News");
			news.Text = news.gameObject.AddComponent<Text>();
			OpenWebpage page = news.gameObject.AddComponent<OpenWebpage>();
			// This polls until URL is set, at most 300 frames with a 5 ms sleep each, so the reply
			// on the other thread has time to arrive.
			for (int i = 0; i < 300 && news.URL == null; i++)
			{
				Frames(1);
				Thread.Sleep(5);
			}

			Assert.Equal(new DateTime(2014, 3, 14).ToString(), news.Date);
			Assert.Equal("New levels!", news.Text.text);
			Assert.Equal(new[] { "http://news.example/pc", "http://news.example/phone" }, news.URL);
			// The page opener gets the first URL.
			Assert.Equal("http://news.example/pc", page.webpage);
			Assert.Empty(EngineHost.Exceptions);
		}
		finally
		{
			// The proxy is process-wide, so it is restored even when an assertion fails.
			HttpClient.DefaultProxy = proxy;
			server.Stop();
		}
	}

	[Fact]
	public void TheEditorSavesALevelThatTheCreateMenuLists() { Isolated.Run(EditorSaves); }

	static void EditorSaves()
	{
		CreateLevels menu = Make<CreateLevels>("Create Levels");
		Canvas menuCanvas = menu.gameObject.AddComponent<Canvas>();
		menu.ScrollRect = Ui("Content", menu.transform);
		menu.ScrollRect.gameObject.AddComponent<ScrollRect>();
		menu.OffsetRect = Ui("Offset", menu.transform);
		menu.LevelEntryTemplate = Ui("Entry", menu.ScrollRect);
		Ui("Icon", menu.LevelEntryTemplate);
		Ui("Date", menu.LevelEntryTemplate);
		// The template's children are ordered Icon, Date, Button. The assertion below reaches the
		// name text by index 2, then 0, so this order must hold.
		Ui("Name", Ui("Button", menu.LevelEntryTemplate)).gameObject.AddComponent<Text>();
		menu.ScrollChildren = new GameObject[0];
		menu.EditAndDeleteButtons = new UnityEngine.UI.Button[0];
		RectTransform area = Ui("Scroll Area", menu.transform);
		// The area is inactive while it is wired, so DisableScrolling's start-up runs only when it
		// is activated again below, after ScrollArea, ScrollBar and Canvas are set.
		area.gameObject.SetActive(false);
		menu.DisableScrolling = area.gameObject.AddComponent<DisableScrolling>();
		menu.DisableScrolling.ScrollArea = area;
		menu.DisableScrolling.ScrollBar = Ui("Scrollbar", menu.transform).gameObject.AddComponent<Scrollbar>();
		menu.DisableScrolling.Canvas = menuCanvas;
		area.gameObject.AddComponent<ScrollRect>();
		area.gameObject.SetActive(true);

		GameObject camera = new GameObject("Main Camera");
		// The camera works the same way: CamMobile must have its Camera before it starts.
		camera.SetActive(false);
		camera.AddComponent<CamMobile>().Camera = camera.AddComponent<Camera>();
		camera.SetActive(true);
		LevelEditor2 editor = Make<LevelEditor2>("Level Editor");
		editor.gameObject.AddComponent<Canvas>().enabled = false;
		editor.ObjectPanel = Ui("Objects", editor.transform).gameObject;
		editor.ObjectPanel.AddComponent<GridLayoutGroup>();
		editor.rtPermissible = Ui("Permissible", editor.transform);
		editor.Trash = Ui("Trash", editor.transform).gameObject.AddComponent<Image>();
		editor.CreateMenu = menu;
		editor.Tooltips = new Text[0];
		menu.Editor = editor;
		Frames(1);
		menu.Activate();
		Frames(3);

		editor.NewLevel("My Level");
		editor.Container = new GameObject("Container");
		GameObject block = new GameObject("Block");
		block.AddComponent<BoxCollider2D>().size = new Vector2(64f, 32f);
		block.AddComponent<LevelSolidObject2>();
		block.transform.SetParent(editor.Container.transform);
		// The block goes in at (100, 37) and the saved file has it at (96, 32), so saving changes
		// the position and the test pins the result.
		block.transform.position = new Vector3(100f, 37f, 1f);
		editor.Save(true);
		editor.Quit();
		Frames(3);

		Level saved;
		using (FileStream s = File.OpenRead(Play.DataFile("levels/My Level.xml")))
			saved = (Level)new XmlSerializer(typeof(Level)).Deserialize(s);
		Assert.Equal("My Level", saved.Name);
		Assert.Equal(new Vector2(96f, 32f), Assert.IsType<LevelSolidObject>(Assert.Single(saved.ListAllObjects)).Position);
		// The newest entry is the last child of the content, after the template. The template
		// stays inactive while its clones are shown.
		Transform entry = menu.ScrollRect.GetChild(menu.ScrollRect.childCount - 1);
		Assert.Equal("My Level", entry.GetChild(2).GetChild(0).GetComponent<Text>().text);
		Assert.True(entry.gameObject.activeSelf);
		Assert.False(menu.LevelEntryTemplate.gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}
}

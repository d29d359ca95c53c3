/*
 * Drives the level editor through scripted input and checks what lands on disk and in the menus.
 * ToEditor reaches the editor's level list, NewLevel and SaveAndQuit wrap the create and save
 * steps, and WriteLevel plants a level file first so a test can open, delete or collide with it.
 * Each body runs through Isolated.Run, so it starts from first static values and an empty data
 * folder, and must walk from the start again. Script lines read "frame verb arguments".
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level editor from the main menu, behind the trial check, and its custom level files.</summary>
public class EditorTests
{
	/// <summary>
	/// Builds one click line with y turned into Screen.height - y, so callers pass y counted as
	/// button positions are. For example, on a 720-high screen, y 100 goes out as 620.
	/// </summary>
	static string At(int frame, float x, float y)
	{
		return frame + " click " + x + " " + (Screen.height - y);
	}

	/// <summary>
	/// Aims 10 pixels in from the button's Position on both axes, so the click falls inside the
	/// button rather than on its corner.
	/// </summary>
	static string Click(int frame, CommandButton button)
	{
		return At(frame, button.Position.x + 10, button.Position.y + 10);
	}

	/// <summary>From the start to the editor's level list: up from Singleplayer wraps to Exit, then Options, then "Level Editor".</summary>
	static void ToEditor()
	{
		GuideLink.IsTrialMode = false;
		// Start's script frames count from the start. With ToMainMenu + 100, the UpArrow taps at
		// 700 to 710 come just as the menu is reached.
		Play.Start(Play.ToMainMenu + 100, "700 tap UpArrow\n705 tap UpArrow\n710 tap UpArrow\n720 tap KeypadEnter");
		Assert.Equal(GameState.LevelEditor, CTMain.GameState);
		Assert.Equal(LevelEditorStatus.LevelSelect, CTLevelEditor.LevelEditorStatus);
	}

	/// <summary>"(Create a new level)", a typed name and Return, then Okay on the first-time welcome.</summary>
	static void NewLevel(string typed, bool welcome)
	{
		Play.Frames(30, "0 tap KeypadEnter\n10 type " + typed + "\n20 tap Return");
		if (welcome)
			Play.Frames(10, Click(0, CTHUD.OkayButton));
		Assert.Equal(LevelEditorStatus.Editing, CTLevelEditor.LevelEditorStatus);
	}

	static void SaveAndQuit()
	{
		Play.Frames(10, "0 tap Escape");
		// Escape gets its own call because Click reads QuitSaveButton's Position when the script
		// string is built, which must happen after Escape has taken effect.
		Play.Frames(20, Click(0, CTHUD.QuitSaveButton));
		Assert.Equal(LevelEditorStatus.LevelSelect, CTLevelEditor.LevelEditorStatus);
	}

	static string[] Rows()
	{
		return CTLevelEditor.menuLevelEditor.MenuEntryList.Select(e => e.Text).ToArray();
	}

	/// <summary>A custom level file with critters at x 288 and 592, as the editor saves them.</summary>
	static void WriteLevel(string name)
	{
		string critter = "<LevelObject xsi:type=\"Critter\"><TextureID>5</TextureID><Position><x>{0}</x><y>416</y></Position>"
			+ "<BoundingRectangle><Width>50</Width><Height>60</Height></BoundingRectangle></LevelObject>";
		// A fresh data folder has no CustomSP, so the folder is made before writing.
		Directory.CreateDirectory(Play.DataFile("CustomSP"));
		// The xsi namespace is declared so that XmlSerializer reads each xsi:type="Critter" entry
		// as a Critter.
		File.WriteAllText(Play.DataFile("CustomSP/" + name + ".xml"), "<Level xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><Name>" + name
			+ "</Name><RulesetType>Singleplayer</RulesetType><ListAllObjects>" + string.Format(critter, 288) + string.Format(critter, 592) + "</ListAllObjects></Level>");
	}

	[Fact]
	public void ANewLevelWithTwoObjectsIsSavedAndListed() { Isolated.Run(NewLevelSaved); }

	static void NewLevelSaved()
	{
		ToEditor();
		NewLevel("My Level", true);
		// With the sums done, x is the title-safe centre x + 256 (-448 + 640 + 64) and y is the
		// centre y - 192 (-256 + 64), before At flips y.
		float x = CTMain.TITLESAFEAREA.center.x - 448 + 128 * 5 + 64, y = CTMain.TITLESAFEAREA.center.y - 256 + 64;
		// Mouse1 at frames 0 and 40 brackets the pick at (x, y) and the clicks at x 300 and 600.
		// The asserts expect those two objects to be saved at x 288 and 592, in that order.
		Play.Frames(60, "0 tap Mouse1\n" + At(10, x, y) + "\n20 click 300 300\n30 click 600 300\n40 tap Mouse1");
		SaveAndQuit();

		Level saved = Play.Read<Level>("CustomSP/My Level.xml");
		Assert.Equal("My Level", saved.Name);
		Assert.Equal(RulesetType.Singleplayer, saved.RulesetType);
		Assert.Equal(2, saved.ListAllObjects.Count);
		Assert.All(saved.ListAllObjects, o => Assert.IsType<Critter>(o));
		Assert.Equal(new[] { 288f, 592f }, saved.ListAllObjects.Select(o => o.Position.x));
		Assert.Contains("My Level", Rows());
		// The new level shows in the main menu's custom list within the same run.
		Assert.Contains("My Level", CTMain.CTMainMenu.menuCustomLevels.MenuEntryList.Select(e => e.Text));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnOpenedLevelLosesTheDeletedObjectWhenSavedAgain() { Isolated.Run(OpenDeleteSave); }

	static void OpenDeleteSave()
	{
		WriteLevel("Two");
		ToEditor();
		// Row 0 is the create entry, so DownArrow lands on Two, the only planted file.
		Play.Frames(20, "0 tap DownArrow\n10 tap KeypadEnter");
		Play.Frames(10, Click(0, CTHUD.OkayButton));
		Assert.Equal("Two", CTLevelEditor.LevelCurrent.Name);
		// The pointer rests near the critter at x 288 before Delete, so that critter goes and the
		// one at 592 stays.
		Play.Frames(10, "0 move 293 299\n2 tap Delete");
		SaveAndQuit();

		Level saved = Play.Read<Level>("CustomSP/Two.xml");
		Assert.Equal(592f, Assert.Single(saved.ListAllObjects).Position.x);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheRowDeleteButtonRemovesTheLevelFile() { Isolated.Run(DeleteLevel); }

	static void DeleteLevel()
	{
		WriteLevel("Gone");
		ToEditor();
		// Delete icons are indexed like the rows. A name that is not listed gives -1, and the
		// index throws.
		int row = System.Array.IndexOf(Rows(), "Gone");
		Play.Frames(10, Click(0, CTLevelEditor.IconButtonDelete[row]));
		// The first click only asks to confirm. The file goes on Okay.
		Assert.StartsWith("Are you sure", CTHUD.CurrentMessageBox.Message.Text);
		Play.Frames(10, Click(0, CTHUD.OkayButton));

		Assert.False(File.Exists(Play.DataFile("CustomSP/Gone.xml")));
		Assert.DoesNotContain("Gone", Rows());
		Assert.Null(CTHUD.CurrentMessageBox);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ATakenNameGetsANumberAndIllegalCharactersBecomeUnderscores() { Isolated.Run(Names); }

	static void Names()
	{
		WriteLevel("Dup");
		ToEditor();
		NewLevel("Dup", true);
		SaveAndQuit();
		// The typed name collides with the planted Dup.xml, so the save takes the suffix " (1)".
		Assert.True(File.Exists(Play.DataFile("CustomSP/Dup (1).xml")));

		// The box shows "Enter text" the second time; backspace clears it.
		Play.Frames(30, "0 tap KeypadEnter\n" + string.Join("\n", Enumerable.Range(0, 10).Select(i => (10 + 2 * i) + " tap Backspace")));
		// Each of the three characters becomes one underscore. The welcome flag is false because
		// this run's first NewLevel already dismissed the welcome.
		NewLevel("<>?", false);
		Assert.Equal("___", CTLevelEditor.LevelCurrent.Name);
		SaveAndQuit();
		Assert.True(File.Exists(Play.DataFile("CustomSP/___.xml")));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void OpeningACorruptLevelFileShowsFileNotFoundAndGoesOn() { Isolated.Run(CorruptLevel); }

	static void CorruptLevel()
	{
		Directory.CreateDirectory(Play.DataFile("CustomSP"));
		// The XML is cut off mid-element, so it cannot be read.
		File.WriteAllText(Play.DataFile("CustomSP/Broken.xml"), "<Level><Name>Bro");
		ToEditor();
		Play.Frames(20, "0 tap DownArrow\n10 tap KeypadEnter");
		// The shared box instance itself is checked, not just some box.
		Assert.Same(StorageHandler.mboxFileNotFound, CTHUD.CurrentMessageBox);
		Play.Frames(10, Click(0, CTHUD.OkayButton));

		Assert.NotSame(StorageHandler.mboxFileNotFound, CTHUD.CurrentMessageBox);
		Assert.Equal(GameState.LevelEditor, CTMain.GameState);
		// Opening the bad file leaves its text unchanged.
		Assert.Equal("<Level><Name>Bro", File.ReadAllText(Play.DataFile("CustomSP/Broken.xml")));
		Assert.Empty(EngineHost.Exceptions);
	}
}

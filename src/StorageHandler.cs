using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Saves and loads the options, the player's progress and the levels. Schedule* calls only record
/// the work; Update, called by CTMain each frame, carries it out. The flags are true only while a
/// file is being read or written, so the callers' busy-waits cannot hang.
/// </summary>
public static class StorageHandler
{
	public static bool SaveInProcess, LoadInProcess, ReadyToRetrieveLevel, UpdateCustomLevels;
	public static bool AcquireStorage, DidntDetectStorage, TriedNewDetectStorage;
	public static float SaveMsgTimer, LoadMsgTimer;
	public static MessageBox mboxDeviceNotDetected, mboxDeviceRemoved, mboxFileNotFound, mboxLateStorageDetect, mboxBuy_DisabledFeature;

	static bool saveOptions, saveProgress;
	static Level levelToSave, loadedLevel;
	static string loadName;
	static LoadLevelType loadType;
	static bool loadMultiplayer;

	public static bool IsSaving
	{
		get { return SaveInProcess; }
	}

	static string OptionsFile
	{
		get { return CTMain.Instance.ApplicationCustomPath + "/options.xml"; }
	}

	static string ProgressFile
	{
		get { return CTMain.Instance.ApplicationCustomPath + "/progress.xml"; }
	}

	static string CustomFolder(bool multiplayer)
	{
		return CTMain.Instance.ApplicationCustomPath + (multiplayer ? "/CustomMP/" : "/CustomSP/");
	}

	public static void Update()
	{
		// The boxes need the fonts and HUD colours, which exist only once CTMain has started.
		if (mboxFileNotFound == null)
		{
			mboxDeviceNotDetected = new MessageBox("No place to save was found, so your progress, options and custom levels will not be kept. Make sure the game's save folder can be written to.", CTMain.Font36, MessageBoxPrompt.Okay, 640, 480);
			mboxDeviceRemoved = new MessageBox("Saving failed! The save folder has gone missing or refuses to be written to, so your latest progress was not saved.", CTMain.Font36, MessageBoxPrompt.Okay, 640, 480);
			mboxFileNotFound = new MessageBox("That level could not be found, or its file is too mangled to read. It may have been moved or deleted.", CTMain.Font36, MessageBoxPrompt.Okay, 640, 480);
			mboxLateStorageDetect = new MessageBox("A place to save was found after all! Your progress, options and custom levels will be saved from now on.", CTMain.Font36, MessageBoxPrompt.Okay, 640, 480);
			mboxBuy_DisabledFeature = new MessageBox("Sorry, this feature is disabled in the trial version. Buy the full game to unlock it, along with the rest of the campaign and all of the Special Levels!", CTMain.Font36, MessageBoxPrompt.BuyAndCancel, 800, 600);
		}

		if (AcquireStorage)
		{
			AcquireStorage = false;
			try
			{
				Directory.CreateDirectory(CustomFolder(false));
				Directory.CreateDirectory(CustomFolder(true));
			}
			catch (Exception e)
			{
				MonoBehaviour.print("Storage not available: " + e.Message);
				CTHUD.CurrentMessageBox = mboxDeviceNotDetected;
			}
		}

		if (!CTMain.isWebPlayer)
		{
			if (saveOptions)
				Write(OptionsFile, CTMain.PlayerOptions);
			if (saveProgress)
				Write(ProgressFile, CTMain.PlayerInfo);
			if (levelToSave != null)
			{
				Write(CustomFolder(levelToSave.RulesetType == RulesetType.Multiplayer) + levelToSave.Name + ".xml", levelToSave);
				UpdateCustomLevels = true;
			}
		}
		saveOptions = saveProgress = false;
		levelToSave = null;

		if (loadName != null)
			CarryOutLoad();
	}

	public static void ScheduleSavePlayerProgress()
	{
		saveProgress = true;
	}

	public static void ScheduleSavePlayerOptions()
	{
		saveOptions = true;
	}

	public static void ScheduleSaveLevel(Level level)
	{
		levelToSave = level;
	}

	public static void ScheduleLoadLevel(string name, LoadLevelType type = LoadLevelType.Campaign, bool multiplayer = false)
	{
		loadName = name;
		loadType = type;
		loadMultiplayer = multiplayer;
		loadedLevel = null;
		ReadyToRetrieveLevel = false;
	}

	/// <summary>
	/// Hands over the scheduled level, loading it now if Update has not yet. A level that could not
	/// be read comes back empty and nameless, which the callers treat as a failed load.
	/// </summary>
	public static void RetrieveLevelSP(ref Level level)
	{
		if (loadName != null)
			CarryOutLoad();

		if (loadedLevel != null)
		{
			level = loadedLevel;
		}
		else
		{
			CTHUD.CurrentMessageBox = mboxFileNotFound;
			level = new Level();
			level.Name = string.Empty;
		}
		loadedLevel = null;
		ReadyToRetrieveLevel = false;
	}

	/// <summary>
	/// Custom levels are files in CustomSP or CustomMP; campaign (Levels/SP, Levels/MP) and special
	/// (Levels/Special) levels come only from the streamed asset bundle, preferring the "PC/" copy.
	/// </summary>
	static void CarryOutLoad()
	{
		LoadInProcess = true;
		if (loadType == LoadLevelType.Custom)
		{
			loadedLevel = Read<Level>(CustomFolder(loadMultiplayer) + loadName + ".xml", null);
		}
		else
		{
			string folder = "Levels/" + (loadType == LoadLevelType.Special ? "Special" : (loadMultiplayer ? "MP" : "SP")) + "/";
			AssetBundle bundle = AssetStreamer.Instance ? AssetStreamer.Instance.Assets : null;
			TextAsset asset = null;
			if (bundle != null)
			{
				asset = bundle.LoadAsset<TextAsset>((folder + "PC/" + loadName).ToLower());
				if (asset == null)
					asset = bundle.LoadAsset<TextAsset>((folder + loadName).ToLower());
			}
			loadedLevel = asset != null ? Read<Level>(folder + loadName, asset.text) : null;
			if (loadedLevel != null && loadType == LoadLevelType.Special)
				loadedLevel.SpecialLevel = true;
		}
		if (loadedLevel == null)
			MonoBehaviour.print("Level not found: " + loadName);
		loadName = null;
		LoadInProcess = false;
		LoadMsgTimer = 0.5f;
		ReadyToRetrieveLevel = true;
	}

	public static PlayerStoredInfo LoadPlayerInfo()
	{
		return Read<PlayerStoredInfo>(ProgressFile, null) ?? new PlayerStoredInfo();
	}

	public static PlayerOptionsInfo LoadPlayerOptions()
	{
		return Read<PlayerOptionsInfo>(OptionsFile, null) ?? new PlayerOptionsInfo();
	}

	public static void LoadIllegalChars()
	{
		CTLevelEditor.IllegalChars = "\\/:*?\"<>|".Union(Path.GetInvalidFileNameChars()).ToArray();
	}

	/// <summary>
	/// Opens a custom level for the editor; a single-player file is preferred over a multiplayer one.
	/// </summary>
	public static Level LoadLevel(string name)
	{
		string path = CustomFolder(false) + name + ".xml";
		Level level = Read<Level>(File.Exists(path) ? path : CustomFolder(true) + name + ".xml", null);
		if (level == null)
		{
			CTHUD.CurrentMessageBox = mboxFileNotFound;
			level = new Level();
		}
		return level;
	}

	/// <summary>
	/// The file of the level editor's row index; CTLevelEditor.ListSPorMP says which folder it is in.
	/// </summary>
	public static string GetLevelPath(string name, int index)
	{
		return CustomFolder(CTLevelEditor.ListSPorMP[index] > 0) + name + ".xml";
	}

	public static bool FileExists(string name, bool multiplayer)
	{
		return File.Exists(CustomFolder(multiplayer) + name + ".xml");
	}

	/// <summary>
	/// Deletes the level the editor's delete button was last clicked on, with its screenshot.
	/// </summary>
	public static void DeleteFiles(string fileName)
	{
		string path = GetLevelPath(Path.GetFileNameWithoutExtension(fileName), CTLevelEditor.DeleteButtonLastClicked);
		File.Delete(path);
		File.Delete(Path.ChangeExtension(path, ".png"));
	}

	/// <summary>
	/// The single-player custom level files, as "name.xml".
	/// </summary>
	public static string[] RefreshCustomLevelList()
	{
		string folder = CustomFolder(false);
		if (!Directory.Exists(folder))
			return new string[0];
		return Directory.GetFiles(folder, "*.xml").Select(f => Path.GetFileName(f)).ToArray();
	}

	static T Read<T>(string path, string text) where T : class
	{
		try
		{
			using (TextReader reader = text != null ? (TextReader)new StringReader(text) : new StreamReader(path))
			{
				return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
			}
		}
		catch (Exception e)
		{
			MonoBehaviour.print("Could not read " + path + ": " + e.Message);
			return null;
		}
	}

	static void Write<T>(string path, T value)
	{
		SaveInProcess = true;
		try
		{
			// Serialised in memory first, so a failure cannot leave a half-written file.
			MemoryStream stream = new MemoryStream();
			new XmlSerializer(typeof(T)).Serialize(stream, value);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, stream.ToArray());
			SaveMsgTimer = 0.5f;
		}
		catch (Exception e)
		{
			MonoBehaviour.print("Could not save " + path + ": " + e.Message);
			CTHUD.CurrentMessageBox = mboxDeviceRemoved;
		}
		SaveInProcess = false;
	}
}

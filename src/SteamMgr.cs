/*
 * Connects the game to Steam: Awake starts the client and asks for the player's stats, and Update
 * pumps Steam's callbacks each frame. Update copies achievements into the profile once both the
 * stats and the game's load are ready. The stat and achievement helpers do nothing, or return
 * defaults, unless IsRunning is true. The Workshop helpers are asynchronous: each sets a
 * CallResult whose handler runs later inside RunCallbacks. Those handlers keep the static
 * publishedLevels and subscribedLevels lists up to date, and many of them delete the level's Token
 * and refresh the custom-level menus.
 */
using UnityEngine;
using Steamworks;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The game's gateway to Steam: stats and achievements, and the levels shared on and subscribed from the Steam
/// Workshop. A level is published as the cloud file "levels/name.xml", titled with the level's name.
/// </summary>
public class SteamMgr : MonoBehaviour
{
	public static SteamMgr Instance;
	/// <summary>
	/// This is false until SteamAPI.Init succeeds, and again after OnApplicationQuit.
	/// </summary>
	public static bool IsRunning;

	public GameObject LoadingWheel;
	public int MaxSharedLevels = 10;
	public int iConvertToBoolsDM;
	public int iConvertToBoolsKT;

	/// <summary>
	/// The levels this player has published. EnumeratePublished fills it at start, and publishing
	/// and deleting keep it current; names are compared without case.
	/// </summary>
	private static List<PublishedLevel> publishedLevels = new List<PublishedLevel>();
	/// <summary>
	/// The levels downloaded from subscriptions. DownloadSubscribed fills it, and
	/// DeleteSubscribedFile uses it to find a level's Workshop id.
	/// </summary>
	private static List<PublishedLevel> subscribedLevels = new List<PublishedLevel>();
	/// <summary>
	/// Kept in a static field so the listener stays referenced for as long as the game runs.
	/// </summary>
	private static Callback<UserStatsReceived_t> userStatsReceived;
	/// <summary>
	/// Set from Steam's stats answer; Update uses it up once the game's initial load is over.
	/// </summary>
	private static bool statsToRead;

	void Awake()
	{
		Instance = this;
		IsRunning = SteamAPI.Init();
		if (!IsRunning)
		{
			print("Steam is not running.");
			return;
		}
		// Only an OK answer marks the stats as ready to be copied into the profile.
		userStatsReceived = Callback<UserStatsReceived_t>.Create(result => statsToRead = result.m_eResult == EResult.k_EResultOK);
		SteamUserStats.RequestCurrentStats();
		publishedLevels.Clear();
		// Starts paging through the player's published files from index 0; the list fills over
		// later frames as the answers arrive.
		EnumeratePublished(0);
	}

	void Update()
	{
		if (!IsRunning)
			return;
		// Without this pump, none of the CallResult or Callback handlers in this class would ever
		// run.
		SteamAPI.RunCallbacks();
		// Steam's achievements go into the profile once both have come in: the profile is settled after the load.
		if (statsToRead && CTMain.LoadState > LoadState.InitialLoad)
		{
			// Cleared first, so achievements are copied once for each stats answer.
			statsToRead = false;
			AchievementManager.GetSteamAchievements(CTMain.PlayerInfo);
		}
	}

	void OnApplicationQuit()
	{
		if (IsRunning)
			SteamAPI.Shutdown();
		IsRunning = false;
	}

	/// <summary>
	/// The value stays 0 when Steam is not running.
	/// </summary>
	public static void GetStat(string name, out int value)
	{
		value = 0;
		if (IsRunning)
			SteamUserStats.GetStat(name, out value);
	}

	public static void SetStat(string name, int value, bool store)
	{
		if (!IsRunning)
			return;
		// With store set to false, a caller can set several stats before one StoreStats.
		SteamUserStats.SetStat(name, value);
		if (store)
			SteamUserStats.StoreStats();
	}

	public static void IndicateStat(string name, int current, int max)
	{
		if (IsRunning)
			SteamUserStats.IndicateAchievementProgress(name, (uint)current, (uint)max);
	}

	public static bool GetAchievement(string name)
	{
		bool achieved = false;
		if (IsRunning)
			SteamUserStats.GetAchievement(name, out achieved);
		return achieved;
	}

	public static void SetAchievement(string name)
	{
		if (!IsRunning)
			return;
		SteamUserStats.SetAchievement(name);
		// Stored at once, unlike SetStat, so the unlock does not wait for a later store.
		SteamUserStats.StoreStats();
	}

	public static void ShowWorkshop()
	{
		if (IsRunning)
			SteamFriends.ActivateGameOverlayToWebPage("http://steamcommunity.com/app/" + SteamUtils.GetAppID() + "/workshop/");
	}

	/// <summary>The lowercased names of the player's published levels.</summary>
	public static string[] GetSharedLevels()
	{
		return publishedLevels.ConvertAll(l => l.LevelName.ToLower()).ToArray();
	}

	/// <summary>
	/// The level's path in remote storage, lowercased: for example, "Bridge" becomes
	/// "levels/bridge.xml".
	/// </summary>
	private static string CloudFile(string levelName)
	{
		return "levels/" + levelName.ToLower() + ".xml";
	}

	/// <summary>The name of the Token a LoadingWheel waits on for this level.</summary>
	private static string TokenName(string levelName)
	{
		// This is the same prefix as CloudFile but without the extension: for example, "Bridge"
		// gives "levels/bridge".
		return ("levels/" + levelName).ToLower();
	}

	private static string SubscribedFolder
	{
		// Reads CTMain.Instance, so it works only once CTMain exists.
		get { return CTMain.Instance.ApplicationCustomPath + "/Subscribed/"; }
	}

	private static PublishedLevel FindPublished(string levelName)
	{
		// Matches without case, and returns null if the level was never published or the
		// enumeration has not reached it yet.
		return publishedLevels.Find(l => l.LevelName.ToLower() == levelName.ToLower());
	}

	private static bool WriteCloudFile(string path, string levelName)
	{
		// A missing local file counts as a failure, and nothing is written to the cloud.
		if (!File.Exists(path))
			return false;
		byte[] data = File.ReadAllBytes(path);
		return SteamRemoteStorage.FileWrite(CloudFile(levelName), data, data.Length);
	}

	/// <summary>
	/// Ends an upload that adds no shared level: a failed one, or the update of a level already shared. The editor
	/// counted the level when the upload began, so the count is taken back.
	/// </summary>
	private static void EndShare(string levelName, bool succeeded, IconButton button)
	{
		if (!succeeded)
		{
			print("Steam Workshop upload of " + levelName + " failed.");
			if (button != null)
				button.IsDown = false;
		}
		// Taken back on every path through here, whether the upload succeeded or failed.
		CTLevelEditor.iSharedLevels--;
		// Removing this token releases the LoadingWheel that waits on this level.
		Token.Delete(TokenName(levelName), false);
	}

	public static void WriteLevelToCloud(string path, string levelName, IconButton button)
	{
		// The cloud file has to exist before PublishWorkshopFile names it.
		if (!WriteCloudFile(path, levelName))
		{
			EndShare(levelName, false, button);
			return;
		}
		// Published as a public community file, titled with the level's name, with no preview file
		// or description.
		SteamAPICall_t call = SteamRemoteStorage.PublishWorkshopFile(CloudFile(levelName), string.Empty, SteamUtils.GetAppID(), levelName, string.Empty,
			ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic, null, EWorkshopFileType.k_EWorkshopFileTypeCommunity);
		new CallResult<RemoteStoragePublishFileResult_t>((result, failure) =>
		{
			if (failure || result.m_eResult != EResult.k_EResultOK)
			{
				EndShare(levelName, false, button);
				return;
			}
			// Only this path adds to publishedLevels, and the editor's count stays raised because
			// EndShare is not called here.
			publishedLevels.Add(new PublishedLevel(levelName, result.m_nPublishedFileId));
			Token.Delete(TokenName(levelName), false);
			CTMain.UpdateCustomLevels();
		}).Set(call);
	}

	public static void CreatePublishedLevelUpdate(string levelName)
	{
		PublishedLevel level = FindPublished(levelName);
		// The editor row is needed because it decides which folder, single-player or multiplayer,
		// holds the file.
		int row = CTLevelEditor.menuLevelEditor.MenuEntryList.FindIndex(e => e.Text == levelName);
		// The upload ends as failed in any of these cases: the level was never published, it is
		// not in the editor list, or its file could not be written.
		if (level == null || row < 0 || !WriteCloudFile(StorageHandler.GetLevelPath(levelName, row), levelName))
		{
			EndShare(levelName, false, null);
			return;
		}
		// Only the file is replaced; the title and Workshop id stay the same.
		PublishedFileUpdateHandle_t update = SteamRemoteStorage.CreatePublishedFileUpdateRequest(level.ID);
		SteamRemoteStorage.UpdatePublishedFileFile(update, CloudFile(levelName));
		// EndShare runs on success as well, because an update adds no new shared level.
		new CallResult<RemoteStorageUpdatePublishedFileResult_t>((result, failure) =>
			EndShare(levelName, !failure && result.m_eResult == EResult.k_EResultOK, null)).Set(SteamRemoteStorage.CommitPublishedFileUpdate(update));
	}

	public static void DeleteLevelFromCloud(string levelName)
	{
		// The cloud copy is removed first, whether or not the level was ever published.
		SteamRemoteStorage.FileDelete(CloudFile(levelName));
		PublishedLevel level = FindPublished(levelName);
		if (level == null)
		{
			// An unpublished level only needs its wheel released.
			Token.Delete(TokenName(levelName), true);
			return;
		}
		new CallResult<RemoteStorageDeletePublishedFileResult_t>((result, failure) =>
		{
			if (failure || result.m_eResult != EResult.k_EResultOK)
				print("Steam Workshop removal of " + levelName + " failed.");
			else
				publishedLevels.Remove(level);
			// The token is deleted and the menus refreshed on failure too; a failed removal leaves
			// the level in publishedLevels.
			Token.Delete(TokenName(levelName), true);
			CTMain.UpdateCustomLevels();
		}).Set(SteamRemoteStorage.DeletePublishedFile(level.ID));
	}

	/// <summary>
	/// Calls then only for an OK answer. A failed lookup is dropped without notice, so that file is
	/// neither listed nor downloaded.
	/// </summary>
	private static void GetDetails(PublishedFileId_t id, System.Action<RemoteStorageGetPublishedFileDetailsResult_t> then)
	{
		new CallResult<RemoteStorageGetPublishedFileDetailsResult_t>((result, failure) =>
		{
			if (!failure && result.m_eResult == EResult.k_EResultOK)
				then(result);
		}).Set(SteamRemoteStorage.GetPublishedFileDetails(id, 0));
	}

	private static void EnumeratePublished(uint start)
	{
		new CallResult<RemoteStorageEnumerateUserPublishedFilesResult_t>((result, failure) =>
		{
			if (failure || result.m_eResult != EResult.k_EResultOK)
				return;
			// Each details lookup answers on its own, so the list fills in no fixed order.
			for (int i = 0; i < result.m_nResultsReturned; i++)
				GetDetails(result.m_rgPublishedFileId[i], details => publishedLevels.Add(new PublishedLevel(details.m_rgchTitle, details.m_nPublishedFileId)));
			// Keeps paging until every file has been requested. For example, with 50 in total and
			// 25 per page, it asks again from 25, then stops when 25 + 25 reaches 50.
			if (start + result.m_nResultsReturned < result.m_nTotalResultCount)
				EnumeratePublished(start + (uint)result.m_nResultsReturned);
		}).Set(SteamRemoteStorage.EnumerateUserPublishedFiles(start));
	}

	/// <summary>
	/// Downloads every subscribed level into the Subscribed folder and lists it among the custom levels as a
	/// Workshop item. The downloads finish over the next frames.
	/// </summary>
	public static void IncorporateSteamWorkshopLevels()
	{
		// The folder has to exist before DownloadSubscribed writes into it.
		Directory.CreateDirectory(SubscribedFolder);
		subscribedLevels.Clear();
		EnumerateSubscribed(0);
	}

	private static void EnumerateSubscribed(uint start)
	{
		new CallResult<RemoteStorageEnumerateUserSubscribedFilesResult_t>((result, failure) =>
		{
			if (failure || result.m_eResult != EResult.k_EResultOK)
				return;
			for (int i = 0; i < result.m_nResultsReturned; i++)
				GetDetails(result.m_rgPublishedFileId[i], DownloadSubscribed);
			if (start + result.m_nResultsReturned < result.m_nTotalResultCount)
				EnumerateSubscribed(start + (uint)result.m_nResultsReturned);
		}).Set(SteamRemoteStorage.EnumerateUserSubscribedFiles(start));
	}

	private static void DownloadSubscribed(RemoteStorageGetPublishedFileDetailsResult_t details)
	{
		// An untitled item is named by its numeric id, and characters not allowed in file names
		// become underscores: for example, "a/b" turns into "a_b".
		string levelName = string.IsNullOrEmpty(details.m_rgchTitle) ? details.m_nPublishedFileId.ToString() : details.m_rgchTitle;
		foreach (char c in Path.GetInvalidFileNameChars())
			levelName = levelName.Replace(c, '_');
		new CallResult<RemoteStorageDownloadUGCResult_t>((result, failure) =>
		{
			if (failure || result.m_eResult != EResult.k_EResultOK)
				return;
			byte[] data = new byte[result.m_nSizeInBytes];
			// Reads the whole file in one call and closes the handle.
			SteamRemoteStorage.UGCRead(result.m_hFile, data, data.Length, 0, EUGCReadAction.k_EUGCRead_Close);
			// Any existing file with the same name is overwritten.
			File.WriteAllBytes(SubscribedFolder + levelName + ".xml", data);
			subscribedLevels.Add(new PublishedLevel(levelName, details.m_nPublishedFileId));

			MenuSystem menu = CTMain.CTMainMenu.menuCustomLevels;
			// A level already listed as a Workshop item is not added twice, though its file has
			// still been rewritten above.
			if (menu.MenuEntryList.Exists(e => e.WorkshopItem && e.Text == levelName))
				return;
			// The placeholder row is removed once a real entry arrives.
			menu.MenuEntryList.RemoveAll(e => e.Text == "(Empty)");
			MenuEntry entry = new MenuEntry(levelName);
			entry.WorkshopItem = true;
			menu.MenuEntryList.Add(entry);
			menu.CheckBoundaries();
			menu.UpdateEntryPositions();
		}).Set(SteamRemoteStorage.UGCDownload(details.m_hFile, 0));
	}

	public static void DeleteSubscribedFile(string levelName)
	{
		// An exact, case-sensitive match, unlike the lookups in the published list.
		PublishedLevel level = subscribedLevels.Find(l => l.LevelName == levelName);
		if (level == null)
			return;
		new CallResult<RemoteStorageUnsubscribePublishedFileResult_t>((result, failure) =>
		{
			if (failure || result.m_eResult != EResult.k_EResultOK)
			{
				print("Unsubscribing from " + levelName + " failed.");
				return;
			}
			// The local file is deleted only after Steam confirms the unsubscribe.
			File.Delete(SubscribedFolder + levelName + ".xml");
			CTMain.UpdateCustomLevels();
		}).Set(SteamRemoteStorage.UnsubscribePublishedFile(level.ID));
	}
}

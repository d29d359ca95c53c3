// Stand-in for the Steam Cloud and the Steam Workshop (Steamworks.NET's SteamRemoteStorage). In the stand-in's
// folder: cloud/ holds the user's cloud files, their names lowercased as Steam does; workshop/<id>/ is a published
// Workshop file, its content file beside title.txt; published.txt lists the ids this user published and
// subscribed.txt the ids this user subscribes to, one a line. Answers come through SteamAPI.RunCallbacks.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Steamworks
{
	public static class SteamRemoteStorage
	{
		const int PageSize = 50;
		const string TitleFile = "title.txt";

		static readonly Dictionary<ulong, string> pendingUpdates = new Dictionary<ulong, string>();

		static string Cloud(string file) { return Path.Combine(StandIn.Root, "cloud", file.ToLowerInvariant()); }

		static string Workshop { get { return Path.Combine(StandIn.Root, "workshop"); } }

		static string Item(PublishedFileId_t id) { return Path.Combine(Workshop, id.ToString()); }

		static string ContentFile(PublishedFileId_t id)
		{
			return Directory.Exists(Item(id)) ? Directory.GetFiles(Item(id)).FirstOrDefault(f => Path.GetFileName(f) != TitleFile) : null;
		}

		static List<ulong> ReadList(string name)
		{
			string file = Path.Combine(StandIn.Root, name + ".txt");
			return File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Trim().Length > 0).Select(l => ulong.Parse(l.Trim())).ToList() : new List<ulong>();
		}

		static void WriteList(string name, List<ulong> ids)
		{
			File.WriteAllLines(Path.Combine(StandIn.Root, name + ".txt"), ids.Select(i => i.ToString()));
		}

		static PublishedFileId_t[] Page(string list, uint start, out int total)
		{
			List<ulong> ids = ReadList(list);
			total = ids.Count;
			return ids.Skip((int)start).Take(PageSize).Select(i => new PublishedFileId_t(i)).ToArray();
		}

		static void SetContent(PublishedFileId_t id, string cloudFile)
		{
			string old = ContentFile(id);
			if (old != null)
				File.Delete(old);
			File.Copy(Cloud(cloudFile), Path.Combine(Item(id), Path.GetFileName(Cloud(cloudFile))));
		}

		public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Cloud(pchFile)));
			using (FileStream stream = File.Create(Cloud(pchFile)))
				stream.Write(pvData, 0, cubData);
			return true;
		}

		public static bool FileDelete(string pchFile)
		{
			if (!File.Exists(Cloud(pchFile)))
				return false;
			File.Delete(Cloud(pchFile));
			return true;
		}

		/// <summary>
		/// Only the content file and the title are kept here; the preview file, description, app
		/// id, visibility, tags and file type are ignored, and the new id is the highest numbered
		/// item folder plus one.
		/// </summary>
		public static SteamAPICall_t PublishWorkshopFile(string pchFile, string pchPreviewFile, AppId_t nConsumerAppId, string pchTitle, string pchDescription, ERemoteStoragePublishedFileVisibility eVisibility, IList<string> pTags, EWorkshopFileType eWorkshopFileType)
		{
			RemoteStoragePublishFileResult_t result = new RemoteStoragePublishFileResult_t { m_eResult = EResult.k_EResultFileNotFound };
			if (File.Exists(Cloud(pchFile)))
			{
				Directory.CreateDirectory(Workshop);
				ulong id = 1 + Directory.GetDirectories(Workshop).Select(d => ulong.TryParse(Path.GetFileName(d), out ulong n) ? n : 0UL).DefaultIfEmpty(0UL).Max();
				result.m_nPublishedFileId = new PublishedFileId_t(id);
				Directory.CreateDirectory(Item(result.m_nPublishedFileId));
				File.WriteAllText(Path.Combine(Item(result.m_nPublishedFileId), TitleFile), pchTitle);
				SetContent(result.m_nPublishedFileId, pchFile);
				List<ulong> published = ReadList("published");
				published.Add(id);
				WriteList("published", published);
				result.m_eResult = EResult.k_EResultOK;
			}
			return StandIn.Complete(result);
		}

		public static PublishedFileUpdateHandle_t CreatePublishedFileUpdateRequest(PublishedFileId_t unPublishedFileId)
		{
			// The update handle is the file id itself and nothing is checked until the commit,
			// whereas Steam hands out a handle of its own.
			return new PublishedFileUpdateHandle_t(unPublishedFileId.m_PublishedFileId);
		}

		public static bool UpdatePublishedFileFile(PublishedFileUpdateHandle_t updateHandle, string pchFile)
		{
			pendingUpdates[updateHandle.m_PublishedFileUpdateHandle] = pchFile;
			return true;
		}

		public static SteamAPICall_t CommitPublishedFileUpdate(PublishedFileUpdateHandle_t updateHandle)
		{
			RemoteStorageUpdatePublishedFileResult_t result = new RemoteStorageUpdatePublishedFileResult_t { m_eResult = EResult.k_EResultFileNotFound };
			PublishedFileId_t id = new PublishedFileId_t(updateHandle.m_PublishedFileUpdateHandle);
			if (pendingUpdates.Remove(id.m_PublishedFileId, out string file) && Directory.Exists(Item(id)) && File.Exists(Cloud(file)))
			{
				SetContent(id, file);
				result.m_eResult = EResult.k_EResultOK;
			}
			return StandIn.Complete(result);
		}

		public static SteamAPICall_t DeletePublishedFile(PublishedFileId_t unPublishedFileId)
		{
			RemoteStorageDeletePublishedFileResult_t result = new RemoteStorageDeletePublishedFileResult_t { m_eResult = EResult.k_EResultFileNotFound };
			// Any existing item is deleted here, with no check that this user published it, and
			// its id is taken off both the published and the subscribed list.
			if (Directory.Exists(Item(unPublishedFileId)))
			{
				Directory.Delete(Item(unPublishedFileId), true);
				foreach (string list in new[] { "published", "subscribed" })
				{
					List<ulong> ids = ReadList(list);
					ids.Remove(unPublishedFileId.m_PublishedFileId);
					WriteList(list, ids);
				}
				result.m_eResult = EResult.k_EResultOK;
			}
			return StandIn.Complete(result);
		}

		public static SteamAPICall_t EnumerateUserPublishedFiles(uint unStartIndex)
		{
			RemoteStorageEnumerateUserPublishedFilesResult_t result = new RemoteStorageEnumerateUserPublishedFilesResult_t { m_eResult = EResult.k_EResultOK };
			result.m_rgPublishedFileId = Page("published", unStartIndex, out result.m_nTotalResultCount);
			result.m_nResultsReturned = result.m_rgPublishedFileId.Length;
			return StandIn.Complete(result);
		}

		public static SteamAPICall_t EnumerateUserSubscribedFiles(uint unStartIndex)
		{
			RemoteStorageEnumerateUserSubscribedFilesResult_t result = new RemoteStorageEnumerateUserSubscribedFilesResult_t { m_eResult = EResult.k_EResultOK };
			result.m_rgPublishedFileId = Page("subscribed", unStartIndex, out result.m_nTotalResultCount);
			result.m_nResultsReturned = result.m_rgPublishedFileId.Length;
			return StandIn.Complete(result);
		}

		public static SteamAPICall_t UnsubscribePublishedFile(PublishedFileId_t unPublishedFileId)
		{
			List<ulong> subscribed = ReadList("subscribed");
			bool found = subscribed.Remove(unPublishedFileId.m_PublishedFileId);
			WriteList("subscribed", subscribed);
			return StandIn.Complete(new RemoteStorageUnsubscribePublishedFileResult_t { m_eResult = found ? EResult.k_EResultOK : EResult.k_EResultFileNotFound });
		}

		/// <summary>
		/// unMaxSecondsOld is ignored, and only the title and the content handle are filled in; an
		/// item folder without a content file answers k_EResultFileNotFound.
		/// </summary>
		public static SteamAPICall_t GetPublishedFileDetails(PublishedFileId_t unPublishedFileId, uint unMaxSecondsOld)
		{
			RemoteStorageGetPublishedFileDetailsResult_t result = new RemoteStorageGetPublishedFileDetailsResult_t { m_eResult = EResult.k_EResultFileNotFound, m_nPublishedFileId = unPublishedFileId };
			if (ContentFile(unPublishedFileId) != null)
			{
				string title = Path.Combine(Item(unPublishedFileId), TitleFile);
				result.m_rgchTitle = File.Exists(title) ? File.ReadAllText(title).Trim() : string.Empty;
				result.m_hFile = new UGCHandle_t(unPublishedFileId.m_PublishedFileId);
				result.m_eResult = EResult.k_EResultOK;
			}
			return StandIn.Complete(result);
		}

		/// <summary>A published file's content handle is its id here.</summary>
		public static SteamAPICall_t UGCDownload(UGCHandle_t hContent, uint unPriority)
		{
			string file = ContentFile(new PublishedFileId_t(hContent.m_UGCHandle));
			RemoteStorageDownloadUGCResult_t result = new RemoteStorageDownloadUGCResult_t { m_eResult = EResult.k_EResultFileNotFound, m_hFile = hContent };
			if (file != null)
			{
				result.m_nSizeInBytes = (int)new FileInfo(file).Length;
				result.m_eResult = EResult.k_EResultOK;
			}
			return StandIn.Complete(result);
		}

		/// <summary>
		/// eAction is ignored and no finished UGCDownload is needed first: each call reopens the
		/// item's content file and reads from cOffset.
		/// </summary>
		public static int UGCRead(UGCHandle_t hContent, byte[] pvData, int cubDataToRead, uint cOffset, EUGCReadAction eAction)
		{
			string file = ContentFile(new PublishedFileId_t(hContent.m_UGCHandle));
			if (file == null)
				return 0;
			using (FileStream stream = File.OpenRead(file))
			{
				stream.Position = cOffset;
				return stream.Read(pvData, 0, cubDataToRead);
			}
		}
	}
}

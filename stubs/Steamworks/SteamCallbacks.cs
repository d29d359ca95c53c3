// Stand-in for Steamworks.NET's call results (Steamworks): what the Steam client answers to the asynchronous
// Steam Cloud and Workshop calls of SteamRemoteStorage. Only the fields the game reads are kept.
namespace Steamworks
{
	public struct RemoteStoragePublishFileResult_t
	{
		public EResult m_eResult;
		public PublishedFileId_t m_nPublishedFileId;
	}

	public struct RemoteStorageUpdatePublishedFileResult_t
	{
		public EResult m_eResult;
	}

	public struct RemoteStorageDeletePublishedFileResult_t
	{
		public EResult m_eResult;
	}

	public struct RemoteStorageUnsubscribePublishedFileResult_t
	{
		public EResult m_eResult;
	}

	public struct RemoteStorageEnumerateUserPublishedFilesResult_t
	{
		public EResult m_eResult;
		public int m_nResultsReturned;
		public int m_nTotalResultCount;
		public PublishedFileId_t[] m_rgPublishedFileId;
	}

	public struct RemoteStorageEnumerateUserSubscribedFilesResult_t
	{
		public EResult m_eResult;
		public int m_nResultsReturned;
		public int m_nTotalResultCount;
		public PublishedFileId_t[] m_rgPublishedFileId;
	}

	public struct RemoteStorageGetPublishedFileDetailsResult_t
	{
		public EResult m_eResult;
		public PublishedFileId_t m_nPublishedFileId;
		public string m_rgchTitle;
		public UGCHandle_t m_hFile;
	}

	public struct RemoteStorageDownloadUGCResult_t
	{
		public EResult m_eResult;
		public UGCHandle_t m_hFile;
		public int m_nSizeInBytes;
	}
}

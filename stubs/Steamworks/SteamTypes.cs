// Stand-in for Steamworks.NET's handle types and enums (Steamworks): an app id, a Workshop file's content handle,
// a pending Workshop update, and the values the Steam client answers with.
namespace Steamworks
{
	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint value) { m_AppId = value; }

		public override string ToString() { return m_AppId.ToString(); }
	}

	public struct UGCHandle_t
	{
		public ulong m_UGCHandle;

		public UGCHandle_t(ulong value) { m_UGCHandle = value; }
	}

	public struct PublishedFileUpdateHandle_t
	{
		public ulong m_PublishedFileUpdateHandle;

		public PublishedFileUpdateHandle_t(ulong value) { m_PublishedFileUpdateHandle = value; }
	}

	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultFileNotFound = 9,
	}

	public enum EUGCReadAction
	{
		k_EUGCRead_ContinueReadingUntilFinished = 0,
		k_EUGCRead_ContinueReading = 1,
		k_EUGCRead_Close = 2,
	}

	public enum ERemoteStoragePublishedFileVisibility
	{
		k_ERemoteStoragePublishedFileVisibilityPublic = 0,
	}

	public enum EWorkshopFileType
	{
		k_EWorkshopFileTypeCommunity = 0,
	}
}

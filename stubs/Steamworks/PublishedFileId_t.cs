// Stand-in for the Steam client's Steamworks.NET API (Steamworks): a Workshop file's id.
// Written from Steamworks.NET's documented API, not its code.
namespace Steamworks
{
	public struct PublishedFileId_t
	{
		public ulong m_PublishedFileId;

		public PublishedFileId_t(ulong value) { m_PublishedFileId = value; }

		public override string ToString() { return m_PublishedFileId.ToString(); }
	}
}

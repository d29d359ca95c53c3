/*
 * Unread input: Count bytes of Buffer from StartIndex, advanced by ConsumeBytes.
 */
namespace Unity.IO.Compression
{
	internal class DeflateInput
	{
		public byte[] Buffer;
		public int StartIndex;
		public int Count;

		public void ConsumeBytes(int n)
		{
			StartIndex += n;
			Count -= n;
		}
	}
}

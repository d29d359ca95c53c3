// Stand-in for the Unity engine (UnityEngine): math value types. Written from Unity's documentation, not Unity's code.
namespace UnityEngine
{
	public struct Resolution
	{
		int m_Width;
		int m_Height;
		int m_RefreshRate;

		public int width { get => m_Width; set => m_Width = value; }
		public int height { get => m_Height; set => m_Height = value; }
		public int refreshRate { get => m_RefreshRate; set => m_RefreshRate = value; }
	}
}

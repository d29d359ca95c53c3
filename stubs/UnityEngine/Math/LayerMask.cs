// Stand-in for the Unity engine (UnityEngine): math value types. Written from Unity's documentation, not Unity's code.
using System;

namespace UnityEngine
{
	// Layer names come from a built-in table; an unknown name is given the next free user layer (8..31) when first looked up.
	public struct LayerMask
	{
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
			null, null, null, null, null, null, null, null };

		int m_Mask;

		public int value { get => m_Mask; set => m_Mask = value; }

		public static implicit operator int(LayerMask mask) => mask.m_Mask;

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			lock (s_Names)
			{
				int index = Array.IndexOf(s_Names, layerName);
				if (index >= 0) return index;
				for (int i = 8; i < s_Names.Length; i++)
				{
					if (s_Names[i] != null) continue;
					s_Names[i] = layerName;
					return i;
				}
				return -1;
			}
		}
	}
}

// Stand-in for the Unity engine (UnityEngine): uGUI layout (LayoutRebuilder, layout groups, AspectRatioFitter). Written from Unity's documented behaviour, not Unity's code.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>Layout is not computed headless: children keep the positions they are given, so a rebuild has nothing to do.</summary>
	public class LayoutRebuilder
	{
		public static void MarkLayoutForRebuild(RectTransform rect) { }
	}

	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour { }

	public class GridLayoutGroup : LayoutGroup
	{
		[field: SerializeField] public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
	}

	public class VerticalLayoutGroup : LayoutGroup { }

	[RequireComponent(typeof(RectTransform))]
	public class AspectRatioFitter : UIBehaviour
	{
		[field: SerializeField] public float aspectRatio { get; set; } = 1f;
	}
}

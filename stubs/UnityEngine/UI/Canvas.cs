// Stand-in for the Unity engine (UnityEngine): Canvas, RenderMode, ICanvasRaycastFilter and RectTransformUtility. Written from Unity's documented behaviour, not Unity's code.
namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	/// <summary>The root of a UI. Kept as plain state: nothing is drawn.</summary>
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public string sortingLayerName { get; set; } = "Default";
	}

	/// <summary>Lets a component say whether a point may hit its graphic.</summary>
	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	public static class RectTransformUtility
	{
		/// <summary>Whether the screen point lies inside the rectangle, its world corners taken to the screen through cam (null: world is screen).</summary>
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			if (rect == null) return false;
			Vector3[] c = new Vector3[4];
			rect.GetWorldCorners(c);
			if (cam != null) for (int i = 0; i < 4; i++) c[i] = cam.WorldToScreenPoint(c[i]);
			float area = 0f;
			for (int i = 0; i < 4; i++) area += c[i].x * c[(i + 1) % 4].y - c[(i + 1) % 4].x * c[i].y;
			if (Mathf.Abs(area) < 1e-6f) return false;
			bool positive = false, negative = false;
			for (int i = 0; i < 4; i++)
			{
				Vector3 a = c[i], b = c[(i + 1) % 4];
				float cross = (b.x - a.x) * (screenPoint.y - a.y) - (b.y - a.y) * (screenPoint.x - a.x);
				if (cross > 0f) positive = true;
				else if (cross < 0f) negative = true;
			}
			return !(positive && negative);
		}

		/// <summary>Takes a screen point onto the rectangle's plane (through cam, or straight when cam is null) and into its local space.</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			if (rect == null) return false;
			Vector3 origin = new Vector3(screenPoint.x, screenPoint.y, 0f), direction = Vector3.forward;
			if (cam != null)
			{
				origin = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, cam.nearClipPlane));
				direction = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, cam.nearClipPlane + 1f)) - origin;
			}
			Vector3 normal = rect.rotation * Vector3.forward;
			float denominator = Vector3.Dot(direction, normal);
			if (Mathf.Abs(denominator) < 1e-6f) return false;
			float t = Vector3.Dot(rect.position - origin, normal) / denominator;
			localPoint = rect.InverseTransformPoint(origin + direction * t);
			return true;
		}
	}
}

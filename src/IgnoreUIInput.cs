using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manage UI input exemptions
/// </summary>
public class IgnoreUIInput : MonoBehaviour, ICanvasRaycastFilter {

	/// <summary>
	/// Returning false means raycasts never hit this graphic, so pointer input passes through to
	/// whatever is behind it.
	/// </summary>
	public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera){
		return false;
	}
}

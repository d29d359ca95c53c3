using UnityEngine;

public class Tweet : MonoBehaviour
{
	public static Tweet Instance;

	public static bool Exists
	{
		get { return Instance != null; }
	}

	/// <summary>
	/// The resting position; the panel slides back to it from wherever it is put.
	/// </summary>
	public Vector3 posDefault;

	/// <summary>
	/// The panel's area on screen in pixels, measured from the top-left corner.
	/// </summary>
	internal Rect ScreenRect;

	void Awake()
	{
		Instance = this;
		posDefault = transform.position;
	}

	void Update()
	{
		transform.position = Vector3.Lerp(transform.position, posDefault, Time.deltaTime * 8f);
	}

	public void GenerateRect()
	{
		Renderer panel = GetComponent<Renderer>();
		if (!panel)
		{
			return;
		}

		Vector3 min = MainCamera.Instance.Camera.WorldToScreenPoint(panel.bounds.min);
		Vector3 max = MainCamera.Instance.Camera.WorldToScreenPoint(panel.bounds.max);
		ScreenRect = new Rect(min.x, Screen.height - max.y, max.x - min.x, max.y - min.y);
	}
}

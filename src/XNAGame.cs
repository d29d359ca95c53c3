using UnityEngine;

public static class XNAGame
{
	public static bool IsMobile
	{
		get { return Application.isMobilePlatform; }
	}

	/// <summary>
	/// The XNA-style game runs inside CTMain, so its instance is CTMain's.
	/// </summary>
	public static CTMain Instance
	{
		get { return CTMain.Instance; }
	}

	/// <summary>
	/// Saves the next frame of the main camera as a PNG beside the custom level's XML.
	/// </summary>
	public static void CustomLevelScreenshot(string levelName)
	{
		Camera camera = MainCamera.Instance.Camera;
		Screenshotter screenshotter = camera.GetComponent<Screenshotter>();
		if (!screenshotter)
		{
			screenshotter = camera.gameObject.AddComponent<Screenshotter>();
		}

		string folder = CTLevelEditor.LevelCurrent != null && CTLevelEditor.LevelCurrent.RulesetType == RulesetType.Multiplayer ? "/CustomMP/" : "/CustomSP/";
		screenshotter.TakeScreenshot(CTMain.Instance.ApplicationCustomPath + folder + levelName + ".png", 256);
	}
}

/// <summary>
/// Static trial and demo flags start true; guide visibility reads false, music control true.
/// </summary>
public static class GuideLink
{
	public static bool IsTrialMode = true;
	public static bool IsDemo = true;

	public static bool GuideIsVisible
	{
		get { return false; }
	}

	public static bool GameControlsMusic
	{
		get { return true; }
	}
}

/// <summary>
/// Ordered level button statuses, from Locked at zero to DebugUnlock.
/// </summary>
public enum LevelButtonStatus
{
	Locked,
	Unbeaten,
	Beaten,
	Perfect,
	DebugUnlock,
}

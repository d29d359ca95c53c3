/// <summary>
/// Five music kinds, with Stopped as the zero default.
/// </summary>
public enum MusicType
{
	Stopped,
	Menu,
	Ingame,
	Boss,
	Credits,
}

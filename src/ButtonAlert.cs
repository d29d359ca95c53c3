/// <summary>
/// Whether a button has just gone down or come back up.
/// </summary>
public enum ButtonAlert
{
	Down,
	Up,
}

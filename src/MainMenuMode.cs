/// <summary>
/// One member, PlayMenu, which is also the zero default value.
/// </summary>
public enum MainMenuMode
{
	PlayMenu,
}

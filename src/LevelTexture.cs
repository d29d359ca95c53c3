/// <summary>
/// Single member Background fixed at 63; other integers have no name.
/// </summary>
public enum LevelTexture
{
	Background = 63,
}

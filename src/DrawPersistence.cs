/// <summary>
/// Two draw modes: Once as the zero default, or Continuous.
/// </summary>
public enum DrawPersistence
{
	Once,
	Continuous,
}

/// <summary>
/// One member, Directional, so every default value is Directional.
/// </summary>
public enum GlowRotation
{
	Directional,
}

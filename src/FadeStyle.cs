/// <summary>
/// Three fade curves: Linear as default, SoftToHard, and HardToSoft.
/// </summary>
public enum FadeStyle
{
	Linear,
	SoftToHard,
	HardToSoft,
}

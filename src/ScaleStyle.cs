/// <summary>
/// Three curve shapes for scaling: linear, soft to hard, hard to soft.
/// </summary>
public enum ScaleStyle
{
	Linear,
	SoftToHard,
	HardToSoft,
}

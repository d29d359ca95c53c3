/// <summary>
/// Five material kinds numbered zero to four, AlphaBlend first, Bubble last.
/// </summary>
public enum MaterialType
{
	AlphaBlend,
	Opaque,
	Mask,
	Reserved,
	Bubble,
}

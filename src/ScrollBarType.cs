/// <summary>
/// The orientation of a scroll bar, either horizontal or vertical.
/// </summary>
public enum ScrollBarType
{
	Horizontal,
	Vertical,
}

/// <summary>
/// Vertical placement: top, center or bottom.
/// </summary>
public enum VerticalPosition
{
	Top,
	Center,
	Bottom,
}

/// <summary>
/// Three horizontal alignments: Left as zero, then Center and Right.
/// </summary>
public enum HorizontalPosition
{
	Left,
	Center,
	Right,
}

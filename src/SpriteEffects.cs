/// <summary>
/// Flip options for drawing a sprite: none, horizontal or vertical.
/// </summary>
public enum SpriteEffects
{
	None,
	FlipHorizontally,
	FlipVertically,
}

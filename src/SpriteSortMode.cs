/// <summary>
/// Sprite drawing orders: deferred, immediate, back to front and UnityDeferred.
/// </summary>
public enum SpriteSortMode
{
	Deferred,
	Immediate,
	BackToFront,
	UnityDeferred,
}

/// <summary>
/// A plain pair of X and Y floats, set by the constructor.
/// </summary>
public struct Vector2XNA
{
	public float X;
	public float Y;

	public Vector2XNA(float x, float y)
	{
		X = x;
		Y = y;
	}
}

/// <summary>
/// Two particle spawn shapes: a single Point or a Rect.
/// </summary>
public enum ParticleSpawnType
{
	Point,
	Rect,
}

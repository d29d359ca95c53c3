/// <summary>
/// The sound effect kinds, from CritterFall through to OilBubbles.
/// </summary>
public enum SoundType
{
	CritterFall,
	Explosion,
	Spatter,
	BullseyeBreak,
	TargetFlick,
	OilBubbles,
}

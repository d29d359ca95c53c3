/// <summary>
/// The six attack kinds a BossBot's BossType can select.
/// </summary>
public enum BossBotType
{
	Timebombs,
	Buzzsaw,
	Drill,
	Zapper,
	Rampaging,
	Flamethrower,
}

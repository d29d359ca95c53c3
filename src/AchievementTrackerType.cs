/// <summary>
/// Two tracker kinds: a single integer or an array of booleans.
/// </summary>
public enum AchievementTrackerType
{
	Integer,
	BoolArray,
}

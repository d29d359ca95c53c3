/// <summary>
/// Nine level themes; numeric values follow declaration order, Swamp being zero.
/// </summary>
public enum LevelStyle
{
	Swamp,
	Tropics,
	Desert,
	Autumn,
	Snowy,
	Storm,
	Debug,
	Forest,
	City,
}

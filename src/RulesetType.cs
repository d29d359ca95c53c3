/// <summary>
/// Which ruleset a level uses: single-player, multiplayer or Abyss.
/// </summary>
public enum RulesetType
{
	Singleplayer,
	Multiplayer,
	Abyss,
}

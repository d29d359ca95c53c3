/// <summary>
/// Setup is an alias of Null, both zero; later states count upward.
/// </summary>
public enum GameState
{
	Null,
	Setup = Null,
	MainMenu,
	Options,
	Achievements,
	Credits,
	Ingame,
	Preview,
	LevelEditor,
	LevelTransition,
	MultiplayerMenu,
	Exiting,
}

/// <summary>
/// Two object states: Ingame as zero default, and LevelEditor.
/// </summary>
public enum ObjectState
{
	Ingame,
	LevelEditor,
}

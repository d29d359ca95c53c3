/// <summary>
/// Build targets: one local kind and three PC kinds, Local first.
/// </summary>
public enum GameType
{
	Local,
	PC_Regular,
	PC_Desura,
	PC_Kongregate,
}

/// <summary>
/// Numbers for special levels; only Creepers is defined, as 9.
/// </summary>
public enum SpecialLevel
{
	Creepers = 9,
}

/// <summary>
/// Three level sources: Campaign as zero, then Custom and Special.
/// </summary>
public enum LoadLevelType
{
	Campaign,
	Custom,
	Special,
}

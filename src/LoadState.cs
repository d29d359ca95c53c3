/// <summary>
/// Three load states, numbered from GetPlayer at zero to BriefPause.
/// </summary>
public enum LoadState
{
	GetPlayer,
	InitialLoad,
	BriefPause,
}

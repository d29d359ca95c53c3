/// <summary>
/// Three audio source categories: SFX, Voice and Music.
/// </summary>
public enum AudioSourceType
{
	SFX,
	Voice,
	Music,
}

/// <summary>
/// The direction of a screen transition: fading in or fading out.
/// </summary>
public enum TransitionType
{
	FadeIn,
	FadeOut,
}

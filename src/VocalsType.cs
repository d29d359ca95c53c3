/// <summary>
/// Vocal cues, from Idle through Grabbed and Falling to Dying.
/// </summary>
public enum VocalsType
{
	Idle,
	Grabbed,
	Ungrabbed,
	Falling,
	Impact,
	OnFire,
	AboutToDie,
	Dying,
}

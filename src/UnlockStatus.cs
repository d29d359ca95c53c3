/// <summary>
/// Unlock states; only NotUnlocking is defined, as the zero default.
/// </summary>
public enum UnlockStatus
{
	NotUnlocking,
}

/// <summary>
/// Eight message box prompt layouts, from Okay at zero to Paused.
/// </summary>
public enum MessageBoxPrompt
{
	Okay,
	OkayAndCancel,
	OkayAndQuit,
	OkayAndDelete,
	YesAndNo,
	BuyAndCancel,
	Instructions,
	Paused,
}

/// <summary>
/// Callback given the button and whether it went down or up.
/// </summary>
public delegate void ButtonEventHandler(Button button, ButtonAlert alert);

/// <summary>
/// Empty marker interface; implementing it only tags a type, adding nothing.
/// </summary>
public interface IDontPause
{
}

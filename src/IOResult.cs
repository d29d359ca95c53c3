/// <summary>
/// Callback signature receiving the LevelObject2 sender and an untyped result object.
/// </summary>
public delegate void IOResult(LevelObject2 sender, object obj);

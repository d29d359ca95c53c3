using System.Collections.Generic;

/// <summary>
/// Collection of levels.
/// </summary>
public class LevelCollection
{
    /// <summary>
    /// Starts empty. Levels are added by the caller.
    /// </summary>
    public List<Level> Levels = new List<Level>();
}

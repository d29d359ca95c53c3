/// <summary>
/// Pairs a level name with a Steamworks published file identifier.
/// </summary>
public class PublishedLevel
{
    public string LevelName;
    public Steamworks.PublishedFileId_t ID;


    public PublishedLevel(string levelname, Steamworks.PublishedFileId_t id)
    {
        LevelName = levelname;
        ID = id;
    }

}

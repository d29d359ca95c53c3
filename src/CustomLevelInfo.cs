/// <summary>
/// Pairs a custom level name with the workshop flag given to its constructor.
/// </summary>
public class CustomLevelInfo {
	public string LevelName = string.Empty;

	public bool IsWorkshopSubscribed;

	public CustomLevelInfo(string name, bool isWorkshop) {
		LevelName = name;
		IsWorkshopSubscribed = isWorkshop;
	}
}

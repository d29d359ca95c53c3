using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>The start's own scene and loop, as a test drives them.</summary>
public static class Play
{
	/// <summary>Frames from the start to the main menu: the logo, Press Start and the loading screen.</summary>
	public const int ToMainMenu = 700;

	public static void Start(int frames, string script = "")
	{
		Scene.Build();
		Scene.Run(frames, script);
	}

	public static void Frames(int frames, string script = "")
	{
		Scene.Run(frames, script);
	}

	/// <summary>
	/// Flicks what the target holds: the left button goes down at the frame, the mouse moves ten steps up from (fromX, 200),
	/// the button comes up, and the mouse goes straight back down, which leaves the target where it is.
	/// </summary>
	public static string Flick(int frame, int fromX, int stepX, int stepY)
	{
		string script = frame + " press Mouse0\n";
		for (int i = 1; i <= 10; i++)
			script += (frame + 1 + i) + " move " + (fromX + stepX * i) + " " + (200 + stepY * i) + "\n";
		return script + (frame + 14) + " release Mouse0\n" + (frame + 16) + " move " + (fromX + stepX * 10) + " 200\n";
	}

	public static string DataFile(string name)
	{
		return Path.Combine(Application.persistentDataPath, name);
	}

	public static void Write<T>(string name, T value)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(DataFile(name)));
		using (FileStream s = File.Create(DataFile(name)))
			new XmlSerializer(typeof(T)).Serialize(s, value);
	}

	public static T Read<T>(string name)
	{
		using (FileStream s = File.OpenRead(DataFile(name)))
			return (T)new XmlSerializer(typeof(T)).Deserialize(s);
	}
}

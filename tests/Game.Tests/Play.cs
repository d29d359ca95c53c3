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

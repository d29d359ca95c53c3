using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Each instance adds itself to the static Achievements list when constructed, so that list holds
/// every instance ever created.
/// </summary>
public class SteamMgrAchievement
{
	// something to tell you whether or not it's been unlocked
	public bool IsAwarded;
	
	// the user-facing name & description for the achievement
	public string Name;
	public string Description;
	
	public int Index;

	public SteamMgrAchievement(int index)
	{
		Index = index;
		Achievements.Add(this);
	}

	public static List<SteamMgrAchievement> Achievements = new List<SteamMgrAchievement>();
}

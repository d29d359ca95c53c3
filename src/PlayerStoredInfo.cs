/*
 * A serializable record of the player's saved progress and settings: best results, special-mode
 * scores and unlocks, achievement counters, multiplayer power-up counts, volumes, and one-time
 * notice flags. The arrays get fixed lengths from their initializers.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerStoredInfo
{
	// The lists start empty because XmlSerializer appends to them on load; CTMain fills in 60
	// zeros and 6 "N/A" when they come back empty.
	public List<int> PlayerBestResults = new List<int>();
	public List<string> SpecialScores = new List<string>();
	public bool[] SpecialUnlocked = new bool[24];

	public int Special_FlayPigeonsScore;
	public int Special_SawsSeconds = 99999;
	public int Special_SawsTenths;
	public int Special_MassacreScore;
	public int Special_LaserScore;
	public int Special_RainMinutes;
	public int Special_RainSeconds;
	public int Special_BossScore;

	public bool[] Ac_KillTypes = new bool[6];
	public int Ac_Despair01;
	public int Ac_Despair02;
	public int Ac_TotalKills;
	public int LevelRestarts;

	public int[] MP_Powerups = new int[8];
	public bool MP_ChangedSettings;

	public int VolumeSoundFX = 9;
	public int VolumeMusic = 8;
	public int VolumeVoice = 10;
	public int Profanity = 1;
	public int Invert;
	public bool DeathRumble = true;

	/// <summary>
	/// Takes CTMain.GameVersion when an instance is built; a loaded record carries its stored value
	/// instead, so the two can differ.
	/// </summary>
	public int GameVersion = CTMain.GameVersion;
	public bool Notice_AchievemintFirstTime;
	public bool Notice_LevelEditorFirstTime;
	public bool PatchNotice_Version12;
	public bool PatchNotice_AimingToolsFirstUseIngame;
}

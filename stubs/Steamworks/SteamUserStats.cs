// Stand-in for the Steam client's user stats and achievements (Steamworks.NET's SteamUserStats). SetStat and
// SetAchievement change the local copy; StoreStats sends it on, here to the files stats.txt ("name=value" a line)
// and achievements.txt (one unlocked achievement a line) in the stand-in's folder, which SteamAPI.Init reads back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Steamworks
{
	public static class SteamUserStats
	{
		static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
		static readonly HashSet<string> achievements = new HashSet<string>();

		static string StatsFile { get { return Path.Combine(StandIn.Root, "stats.txt"); } }
		static string AchievementsFile { get { return Path.Combine(StandIn.Root, "achievements.txt"); } }

		internal static void Load()
		{
			stats.Clear();
			achievements.Clear();
			if (File.Exists(StatsFile))
			{
				foreach (string line in File.ReadAllLines(StatsFile))
				{
					int eq = line.LastIndexOf('=');
					if (eq > 0)
						stats[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1), CultureInfo.InvariantCulture);
				}
			}
			if (File.Exists(AchievementsFile))
				achievements.UnionWith(File.ReadAllLines(AchievementsFile).Where(a => a.Length > 0));
		}

		/// <summary>The stats are the local copy; the answer comes as a UserStatsReceived_t at the next RunCallbacks.</summary>
		public static bool RequestCurrentStats()
		{
			StandIn.Posted.Enqueue(new UserStatsReceived_t { m_eResult = EResult.k_EResultOK });
			return true;
		}

		public static bool GetStat(string pchName, out int pData) { return stats.TryGetValue(pchName, out pData); }

		public static bool SetStat(string pchName, int nData)
		{
			stats[pchName] = nData;
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = achievements.Contains(pchName);
			return true;
		}

		public static bool SetAchievement(string pchName)
		{
			achievements.Add(pchName);
			return true;
		}

		/// <summary>Steam shows the progress in its overlay; the stand-in prints it.</summary>
		public static bool IndicateAchievementProgress(string pchName, uint nCurProgress, uint nMaxProgress)
		{
			Console.WriteLine("Steam achievement progress: " + pchName + " " + nCurProgress + "/" + nMaxProgress);
			return true;
		}

		public static bool StoreStats()
		{
			File.WriteAllLines(StatsFile, stats.Select(s => s.Key + "=" + s.Value.ToString(CultureInfo.InvariantCulture)));
			File.WriteAllLines(AchievementsFile, achievements);
			return true;
		}
	}
}

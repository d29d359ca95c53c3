/*
 * Checks the current level and the player's stored progress once per second for achievement
 * conditions, and records each one that is met. When a condition holds, the matching slot in
 * PlayerInfo.SpecialUnlocked is set, a progress save is scheduled and a HUD notice is queued; some
 * slots also spawn the special-level alert effects. A slot that is already true is skipped, so
 * each achievement is awarded at most once per stored profile. GetSteamAchievements loads unlock
 * flags and counters from SteamMgr, and the bool/int helpers pack several flags into a single
 * integer stat and unpack them again.
 */
using UnityEngine;
using System;
using Extensions;
using System.Collections.Generic;

/// <summary>
/// All state is static, so every caller shares the same timer and counters.
/// </summary>
public static class AchievementManager
{
	/// <summary>
	/// Seconds gathered since the last full check; CheckForEarnedAchievements runs its body only
	/// after this reaches one second.
	/// </summary>
	private static float CheckTime = 0;
	
	/// <summary>
	/// Spawns two alerts, one from the left-hand message and one from the right-hand message, with
	/// the last argument telling them apart (0 and 1), then raises the shared flag below.
	/// </summary>
	static void CreateSpecialLevelFX()
	{
        FXMisc.Instance.CreateFX_SpecialLevelAlert(CTMain.CTMainMenu.msgSpecialLT, 10f, 32f, 128f, 0);
        FXMisc.Instance.CreateFX_SpecialLevelAlert(CTMain.CTMainMenu.msgSpecialRT, 10f, 32f, 128f, 1);
        bShowSpecialLevelFX = true;
	}

	/// <summary>
	/// Scratch counters; each check resets them before use, so no value carries from one pass to
	/// the next. Stage1PerfectCheck is reused by the whole-campaign check.
	/// </summary>
	static int Stage1PerfectCheck, BloodCheckSolid, BloodCheckBlood;
	internal static bool bShowSpecialLevelFX = false;
	
	/// <summary>
	/// Achievement numbers run from 1 to 24 and are padded to two digits: i = 0 gives
	/// "achievement01" and i = 9 gives "achievement10". TexToSave[i] maps each number to its
	/// SpecialUnlocked slot, so the save order can differ from the numbering.
	/// </summary>
	public static void GetSteamAchievements(PlayerStoredInfo info)
	{
		string achievementKey;
		for (int i = 0; i < 24; i++)
		{
			achievementKey = i < 9 ? "0" + (i + 1) : (i + 1).ToString();
			achievementKey = "achievement" + achievementKey;
			info.SpecialUnlocked[CTMain.CTAchieve.TexToSave[i]] = SteamMgr.GetAchievement(achievementKey);
		}
		// The out arguments write straight into the player info and SteamMgr fields, which
		// replaces the values held before.
		SteamMgr.GetStat("achievestat03", out info.LevelRestarts);
		MonoBehaviour.print("*** Restarts = " + info.LevelRestarts);
		SteamMgr.GetStat("achievestat09", out info.Ac_TotalKills);
		MonoBehaviour.print("*** Kills = " + info.Ac_TotalKills);

		SteamMgr.GetStat("achievestat05", out SteamMgr.Instance.iConvertToBoolsDM);
		MonoBehaviour.print("*** Desp = " + SteamMgr.Instance.iConvertToBoolsDM);

		SteamMgr.GetStat("achievestat08", out SteamMgr.Instance.iConvertToBoolsKT);
		// The kill-type stat holds six flags as bits; here it is unpacked only to print them.
		bool[] bKTs = IntToBoolArray(SteamMgr.Instance.iConvertToBoolsKT, 6);
		string strtest = string.Empty;
		foreach (bool b in bKTs)
		{
			strtest += b.ToString() + ", ";
		}
		MonoBehaviour.print("*** Kill types = " + strtest);
		MonoBehaviour.print("*** Kill types = " + SteamMgr.Instance.iConvertToBoolsKT);
	}
	
	/// <summary>
	/// Index 0 is the lowest bit. For example, {true, false, true} gives 1 + 4 = 5. An empty array
	/// returns 0.
	/// </summary>
	public static int BoolArrayToInt(bool[] bools)
	{
		int mod = 1;
		int total = 0;
		
		for (int i = 0; i < bools.Length; i++)
		{
			if (bools[i])
				total = total + mod;
			mod *= 2;
		}
		
		return total;
	}
	
	/// <summary>
	/// Counts the true entries and ignores their positions, so {true, false, true} gives 2.
	/// </summary>
	public static int BoolArrayToUnlockTotal(bool[] bools)
	{
		int total = 0;
		foreach (bool b in bools)
		{
			if (b)
				total++;
		}
		return total;
	}
	
	/// <summary>
	/// Reverses BoolArrayToInt. Bits are tested from the highest position of the expected width
	/// down to the lowest. The list is then reversed so that index 0 is bit 0. For example, 6 with
	/// width 3: 4 ≤ 6 takes 4 (left 2), 2 ≤ 2 takes 2 (left 0), 1 &gt; 0 fails, giving [T,T,F],
	/// which reverses to [F,T,T]. The value should be below 2^expected: 9 with width 3 gives all
	/// true.
	/// </summary>
	public static bool[] IntToBoolArray(int i, int expected)
	{
		ulong j = (ulong)i;
		List<bool> outputBools = new List<bool>();
	    float dummyFloat = Mathf.Pow(2, expected - 1);
		ulong dummyUlong = (ulong)dummyFloat;
	    
	    for (int count = 0; count < expected; count++)
	    {
	        if (dummyUlong <= j)
	        {
	            outputBools.Add(true);
	            j -= dummyUlong;
	        }
	        else
	        {
	            outputBools.Add(false);
	        }
	        dummyUlong /= 2;
	    }
	
	    outputBools.Reverse();
	
	    return outputBools.ToArray();
	}
	
	public static void CheckForEarnedAchievements(Level curLevel)
	{
		// No checks run in preview, or in game while the level-select menu was the last one
		// active.
		if (CTMain.GameState == GameState.Preview
			|| (CTMain.GameState == GameState.Ingame && CTMainMenu.menuLastActive == (int)CTMainMenu.MenuState.Select))
			return;

        CheckTime += Time.deltaTime;
        // The leftover past one second is dropped, so checks run at most once a second whatever
        // the frame rate.
        if (CheckTime < 1f)
            return;
        CheckTime = 0f;

		// A stage is perfect when every level in it reaches its best possible result. Stored bests
		// are used for other levels. The level being played is judged live instead: the elevator
		// must have left with exactly the best possible number of critters saved, because its
		// stored best may not be updated yet.
		if (!CTMain.PlayerInfo.SpecialUnlocked[0])
		{
			if (!GuideLink.IsTrialMode)
			{
				Stage1PerfectCheck = 0;
				for (int i = 0; i < Campaign.Instance.LevelsPerStage; i++)
				{
					if (curLevel.Name != CTMainMenu.SPCampaignShadowList[i])
					{
						if (CTMain.PlayerBestResults[i] == CTMain.PlayerBestPossible[i])
							Stage1PerfectCheck++;
					}
					else
					{
						if (curLevel.Ruleset.Tracker_ElevatorDeparted == true &&
							curLevel.Ruleset.Tracker_CrittersSaved == CTMain.PlayerBestPossible[i])
						{
							Stage1PerfectCheck++;
						}
					}
				}
			}
			else
			{
				Stage1PerfectCheck = 0;
				// Trial mode checks LevelsPerDemo - 1 levels, and SPTrialFetchList maps each trial
				// position to its index in the full campaign lists.
				for (int i = 0; i < Campaign.Instance.LevelsPerDemo - 1; i++)
				{
					if (curLevel.Name != CTMainMenu.SPCampaignShadowList[CTMainMenu.SPTrialFetchList[i]])
					{
						if (CTMain.PlayerBestResults[CTMainMenu.SPTrialFetchList[i]] == CTMain.PlayerBestPossible[CTMainMenu.SPTrialFetchList[i]])
							Stage1PerfectCheck++;
					}
					else
					{
						if (curLevel.Ruleset.Tracker_ElevatorDeparted == true &&
							curLevel.Ruleset.Tracker_CrittersSaved == CTMain.PlayerBestPossible[CTMainMenu.SPTrialFetchList[i]])
						{
							Stage1PerfectCheck++;
						}
					}
				}
			}
			if (Stage1PerfectCheck >= (!GuideLink.IsTrialMode ? Campaign.Instance.LevelsPerStage : Campaign.Instance.LevelsPerDemo - 1))
			{
				CreateSpecialLevelFX();
				
				CTMain.PlayerInfo.SpecialUnlocked[0] = true;
				StorageHandler.ScheduleSavePlayerProgress();
				CTHUD.QueueAchievement(CTHUD.texAchievement[12], 12, true);
			}
		}
		
		// Counts the solid objects that aren't prison-type and how many of them overlap at least
		// one blood decal. The break counts each object once however many decals touch it. A level
		// with no such objects also meets 0 == 0.
		if (!CTMain.PlayerInfo.SpecialUnlocked[1])
		{
			BloodCheckSolid = 0;
			BloodCheckBlood = 0;
			foreach (LevelObject o in curLevel.ListAllObjects)
			{
				if (o.Type == typeof(LevelSolidObject) && o.CollisionRules != CollisionRules.Prison)
				{
					BloodCheckSolid++;
					foreach (Decal d in DecalManager.Decals)
					{
						if (d.DecalType == DecalType.Blood && MyExtensions.Intersects(d.BoundingRect, o.BoundingRect))
						{
							BloodCheckBlood++;
							break;
						}
					}
				}
			}
			
			if (BloodCheckBlood == BloodCheckSolid)
			{
				CreateSpecialLevelFX();
				
				CTMain.PlayerInfo.SpecialUnlocked[1] = true;
				StorageHandler.ScheduleSavePlayerProgress();
				CTHUD.QueueAchievement(CTHUD.texAchievement[13], 13, true);
			}
		}
		
		// Only index 0 of the drag list is read. This unlock and the two above it run before the
		// demo return below, so they are also available in demos.
		if (!CTMain.PlayerInfo.SpecialUnlocked[7] && CTIngame.lvlDragObject[0] != null
			&& CTIngame.lvlDragObject[0].Type == typeof(Critter))
		{
			CTMain.PlayerInfo.SpecialUnlocked[7] = true;
			StorageHandler.ScheduleSavePlayerProgress();
			CTHUD.QueueAchievement(CTHUD.texAchievement[1], 1);
		}
		// Every check below this line is skipped in demo builds.
		if (GuideLink.IsDemo)
			return;

		if (!CTMain.PlayerInfo.SpecialUnlocked[2])
		{
			if (curLevel.Name == "Gone With The Wind" &&
				curLevel.Ruleset.Tracker_CrittersSaved == 4)
			{
				// The time limit depends on platform: 45 seconds on PC and 30 seconds elsewhere,
				// compared with the level's InternalTimer.
				if (curLevel.InternalTimer <= (CTMain.IsOnPC ? 45f : 30f))
				{
					CreateSpecialLevelFX();
					
					CTMain.PlayerInfo.SpecialUnlocked[2] = true;
					StorageHandler.ScheduleSavePlayerProgress();
					CTHUD.QueueAchievement(CTHUD.texAchievement[14], 14, true);
				}
			}
		}
		
		if (!CTMain.PlayerInfo.SpecialUnlocked[3])
		{
			if (curLevel.Name == "Split Second" &&
				curLevel.Ruleset.Tracker_CrittersSaved == 5 &&
				curLevel.Ruleset.Tracker_ElevatorDeparted == true)
			{
				CreateSpecialLevelFX();
				
				CTMain.PlayerInfo.SpecialUnlocked[3] = true;
				StorageHandler.ScheduleSavePlayerProgress();
                CTHUD.QueueAchievement(CTHUD.texAchievement[15], 15, true);
			}
		}
		
		if (!CTMain.PlayerInfo.SpecialUnlocked[4])
		{
			if (curLevel.Name == "Oil Drumbeat" &&
				FireManager.Fires.Count >= 40)
			{
				CreateSpecialLevelFX();
				
				CTMain.PlayerInfo.SpecialUnlocked[4] = true;
				StorageHandler.ScheduleSavePlayerProgress();
                CTHUD.QueueAchievement(CTHUD.texAchievement[16], 16, true);
			}
		}

        if (!CTMain.PlayerInfo.SpecialUnlocked[5])
        {
            if (curLevel.Name == "Boss Pun-ishment V" &&
                curLevel.Ruleset.Tracker_CrittersSaved == 1 &&
                curLevel.Ruleset.Tracker_ElevatorDeparted == true)
            {
                CreateSpecialLevelFX();

                CTMain.PlayerInfo.SpecialUnlocked[5] = true;
                StorageHandler.ScheduleSavePlayerProgress();
                CTHUD.QueueAchievement(CTHUD.texAchievement[17], 17, true);
            }
        }
        // Unlike its neighbours, this award only queues the HUD notice and spawns no alert effect.
        if (!CTMain.PlayerInfo.SpecialUnlocked[6])
        {
            if (curLevel.Name == "The F$@! Stops Here" &&
                curLevel.Ruleset.Tracker_CrittersSaved == 1 &&
                curLevel.Ruleset.Tracker_ElevatorDeparted == true)
            {
                CTMain.PlayerInfo.SpecialUnlocked[6] = true;
                StorageHandler.ScheduleSavePlayerProgress();
                CTHUD.QueueAchievement(CTHUD.texAchievement[0], 0);
            }
        }

        if (!CTMain.PlayerInfo.SpecialUnlocked[8])
        {
            if (CTMain.PlayerInfo.LevelRestarts >= 30)
            {
                CTMain.PlayerInfo.SpecialUnlocked[8] = true;
                StorageHandler.ScheduleSavePlayerProgress();
                CTHUD.QueueAchievement(CTHUD.texAchievement[2], 2);
            }
        }

		// Each despair flag moves from 1 (in progress) to 2 (done) when this level is finished
		// with at least one critter saved. The stat stores both as bits: only the first done gives
		// 1, and both done give 3. The unlock needs both at 2, and CheckResetAchievements sends
		// any flag still at 1 back to 0.
		if (!CTMain.PlayerInfo.SpecialUnlocked[10])
		{
			if (curLevel.Name == "Despair Mail" &&
			    curLevel.Ruleset.Tracker_CrittersSaved >= 1 &&
			    curLevel.Ruleset.Tracker_ElevatorDeparted == true)
			{
				if (CTMain.PlayerInfo.Ac_Despair01 == 1)
				{
					CTMain.PlayerInfo.Ac_Despair01 = 2;
                    StorageHandler.ScheduleSavePlayerProgress();
					if (SteamMgr.IsRunning)
						SteamMgr.SetStat("achievestat05", BoolArrayToInt(new bool[] { CTMain.PlayerInfo.Ac_Despair01 == 2 ? true : false, CTMain.PlayerInfo.Ac_Despair02 == 2 ? true : false }), true);
				}
				
				if (CTMain.PlayerInfo.Ac_Despair02 == 1)
				{
					CTMain.PlayerInfo.Ac_Despair02 = 2;
                    StorageHandler.ScheduleSavePlayerProgress();
					if (SteamMgr.IsRunning)
						SteamMgr.SetStat("achievestat05", BoolArrayToInt(new bool[] { CTMain.PlayerInfo.Ac_Despair01 == 2 ? true : false, CTMain.PlayerInfo.Ac_Despair02 == 2 ? true : false }), true);
				}
			}

            if (CTMain.PlayerInfo.Ac_Despair01 == 2 && CTMain.PlayerInfo.Ac_Despair02 == 2)
            {
                CTMain.PlayerInfo.SpecialUnlocked[10] = true;
                StorageHandler.ScheduleSavePlayerProgress();
                CTHUD.QueueAchievement(CTHUD.texAchievement[4], 4);
            }
		}

		if (!CTMain.PlayerInfo.SpecialUnlocked[11])
		{	
			// This reads CTIngame.LevelCurrent rather than curLevel. A captured critter qualifies
			// when its blue channel is below 0.38 and below its red channel.
			if (CTIngame.LevelCurrent != null)
			{
				foreach (LevelObject o in CTIngame.LevelCurrent.ListAllObjects)
				{
					if (o.Captured == true && o.Type == typeof(Critter) && o.Color.b < 0.38f && o.Color.b < o.Color.r)
					{
						CTMain.PlayerInfo.SpecialUnlocked[11] = true;
						StorageHandler.ScheduleSavePlayerProgress();
						CTHUD.QueueAchievement(CTHUD.texAchievement[5], 5);
					}
				}
			}
		}

		if (!CTMain.PlayerInfo.SpecialUnlocked[12])
		{
			if (curLevel.Name == "Dead Drop" &&
				curLevel.Ruleset.Tracker_CrittersSaved >= 1 &&
				curLevel.Ruleset.Tracker_ElevatorDeparted == true &&
				curLevel.testBool == false)
			{
				CTMain.PlayerInfo.SpecialUnlocked[12] = true;
				StorageHandler.ScheduleSavePlayerProgress();
				CTHUD.QueueAchievement(CTHUD.texAchievement[6], 6);
			}
		}

		if (!CTMain.PlayerInfo.SpecialUnlocked[13])
		{
			if (CTMain.PlayerInfo.Ac_KillTypes[0] && CTMain.PlayerInfo.Ac_KillTypes[1] && CTMain.PlayerInfo.Ac_KillTypes[2] &&
			    CTMain.PlayerInfo.Ac_KillTypes[3] && CTMain.PlayerInfo.Ac_KillTypes[4] && CTMain.PlayerInfo.Ac_KillTypes[5])
			{
				CTMain.PlayerInfo.SpecialUnlocked[13] = true;
				StorageHandler.ScheduleSavePlayerProgress();
				CTHUD.QueueAchievement(CTHUD.texAchievement[7], 7);
			}
		}

		// The kill tiers are checked on their own, so a total that passes 500 at once unlocks all
		// three in the same pass.
		if (!CTMain.PlayerInfo.SpecialUnlocked[14])
		{
			if (CTMain.PlayerInfo.Ac_TotalKills >= 100)
			{
				CTMain.PlayerInfo.SpecialUnlocked[14] = true;
				StorageHandler.ScheduleSavePlayerProgress();
				CTHUD.QueueAchievement(CTHUD.texAchievement[8], 8);
			}
		}

		if (!CTMain.PlayerInfo.SpecialUnlocked[15])
		{
			if (CTMain.PlayerInfo.Ac_TotalKills >= 250)
			{
				CTMain.PlayerInfo.SpecialUnlocked[15] = true;
				StorageHandler.ScheduleSavePlayerProgress();
				CTHUD.QueueAchievement(CTHUD.texAchievement[9], 9);
			}
		}

		if (!CTMain.PlayerInfo.SpecialUnlocked[16])
		{
			if (CTMain.PlayerInfo.Ac_TotalKills >= 500)
			{
				CTMain.PlayerInfo.SpecialUnlocked[16] = true;
				StorageHandler.ScheduleSavePlayerProgress();
				CTHUD.QueueAchievement(CTHUD.texAchievement[10], 10);
			}
		}

		if (!CTMain.PlayerInfo.SpecialUnlocked[17])
		{
			if (curLevel.Name == "Fighty Fighty Boss Pwns" &&
				curLevel.Ruleset.Tracker_CrittersSaved == 1 &&
			    curLevel.Ruleset.Tracker_ElevatorDeparted == true)
			{
				CTMain.PlayerInfo.SpecialUnlocked[17] = true;
                StorageHandler.ScheduleSavePlayerProgress();
				CTHUD.QueueAchievement(CTHUD.texAchievement[18], 18);
			}
		}

		if (!CTMain.PlayerInfo.SpecialUnlocked[18])
		{
			if (curLevel.Name == "Hate Floats" &&
				curLevel.Ruleset.Tracker_CrittersSaved == 1 &&
			    curLevel.Ruleset.Tracker_ElevatorDeparted == true)
			{
				CTMain.PlayerInfo.SpecialUnlocked[18] = true;
                StorageHandler.ScheduleSavePlayerProgress();
				CTHUD.QueueAchievement(CTHUD.texAchievement[19], 19);
			}
		}

		if (!CTMain.PlayerInfo.SpecialUnlocked[19])
		{
			if (curLevel.Name == "Drill Crazy Drill" &&
				curLevel.Ruleset.Tracker_CrittersSaved == 1 &&
			    curLevel.Ruleset.Tracker_ElevatorDeparted == true)
			{
				CTMain.PlayerInfo.SpecialUnlocked[19] = true;
                StorageHandler.ScheduleSavePlayerProgress();
				CTHUD.QueueAchievement(CTHUD.texAchievement[20], 20);
			}
		}

		if (!CTMain.PlayerInfo.SpecialUnlocked[20])
		{
			if (curLevel.Name == "Hot Hot (Too Much) Heat" &&
				curLevel.Ruleset.Tracker_CrittersSaved == 1 &&
			    curLevel.Ruleset.Tracker_ElevatorDeparted == true)
			{
				CTMain.PlayerInfo.SpecialUnlocked[20] = true;
                StorageHandler.ScheduleSavePlayerProgress();
				CTHUD.QueueAchievement(CTHUD.texAchievement[21], 21);
			}
		}

		// Like the stage check but over the whole campaign, and it uses >= rather than ==, so a
		// result above the best possible still counts.
		if (!CTMain.PlayerInfo.SpecialUnlocked[21])
		{
			Stage1PerfectCheck = 0;
			for (int i = 0; i < Campaign.Instance.LevelList.Length; i++)
			{
				if (curLevel.Name != CTMainMenu.SPCampaignShadowList[i])
				{
					if (CTMain.PlayerBestResults[i] >= CTMain.PlayerBestPossible[i])
						Stage1PerfectCheck++;
				}
				else
				{
					if (curLevel.Ruleset.Tracker_ElevatorDeparted == true &&
						curLevel.Ruleset.Tracker_CrittersSaved >= CTMain.PlayerBestPossible[i])
					{
						Stage1PerfectCheck++;
					}
				}
			}
			if (Stage1PerfectCheck >= Campaign.Instance.LevelList.Length)
			{				
				CTMain.PlayerInfo.SpecialUnlocked[21] = true;
                StorageHandler.ScheduleSavePlayerProgress();
				CTHUD.QueueAchievement(CTHUD.texAchievement[22], 22);
			}
		}

		if (!CTMain.PlayerInfo.SpecialUnlocked[22])
		{
			// Needs the everything-died message on screen, more than one critter at the start, a
			// test timer of at most one second, and a level other than "Juggling".
			if (CTMain.CTIngame.msgEverythingDied.Visible && CTIngame.OriginalCritterCount > 1
				&& curLevel.testTimer <= 1f && CTIngame.LevelCurrent.Name != "Juggling")
			{
				CTMain.PlayerInfo.SpecialUnlocked[22] = true;
                StorageHandler.ScheduleSavePlayerProgress();
				CTHUD.QueueAchievement(CTHUD.texAchievement[11], 11);
			}
		}

		if (!CTMain.PlayerInfo.SpecialUnlocked[23])
		{
			// Any critter outside the screen area sets testVar to 1. This method never clears it,
			// so one exit rules out the award for the rest of that level run.
			if (curLevel.Name == "Hang Time")
			{
				foreach (LevelObject o in curLevel.ListAllObjects)
				{
					if (o.Type == typeof(Critter))
					{
						if (!MyExtensions.Intersects(CTMain.SCREENAREA, o.BoundingRect))
							curLevel.testVar = 1;
					}
				}

				if (curLevel.Ruleset.Tracker_CrittersSaved == 1 &&
					curLevel.Ruleset.Tracker_ElevatorDeparted == true &&
					curLevel.testVar == 0)
				{
					CTMain.PlayerInfo.SpecialUnlocked[23] = true;
                    StorageHandler.ScheduleSavePlayerProgress();
					CTHUD.QueueAchievement(CTHUD.texAchievement[23], 23);
				}
			}
		}
	}
	
	/// <summary>
	/// Only in-progress despair flags (1) are cleared; completed ones (2) stay, so finished parts
	/// survive a reset.
	/// </summary>
	public static void CheckResetAchievements()
	{
		if (CTMain.PlayerInfo.Ac_Despair01 == 1)
			CTMain.PlayerInfo.Ac_Despair01 = 0;
		if (CTMain.PlayerInfo.Ac_Despair02 == 1)
			CTMain.PlayerInfo.Ac_Despair02 = 0;
	}
}

/*
 * Holds each campaign level's best score and perfect flag. It loads both from PlayerPrefs strings,
 * two digits per level for scores and one '0' or '1' per level for perfect flags, and writes them
 * back whenever a score is saved. The arrays are built at the end of the first frame after Start,
 * so reading them earlier finds null. Update rebuilds the level buttons once each time the canvas
 * turns back on or a refresh is requested. The static helpers use the same scores to decide what
 * may be played next.
 */
using UnityEngine;
using System;
using System.Collections;

public class ProgressManager : MonoBehaviour
{
	public static ProgressManager Instance;
	
	// Data for level progress
	public Canvas Canvas;
	public ProgressButtonList[] ButtonLists;
	ProgressButton[] Buttons;
	internal int[] iBestScore;
	internal bool[] bPerfectScore;
	bool bDebugUnlock;
	bool bLookForCanvas = true;
	
	void Start()
	{
		Instance = this;
		
		if (!Canvas) Canvas = GetComponent<Canvas>();
		StartCoroutine(LoadProgressSP());
	}
	
	public IEnumerator LoadProgressSP()
	{
		yield return new WaitForEndOfFrame();
		
		iBestScore = new int[Campaign.Instance.LevelList.Length];
		bPerfectScore = new bool[Campaign.Instance.LevelList.Length];

		string scores = "";
		string perfect = "";
			
		// Only progressSP is checked. If perfectSP is missing, or either string is shorter than
		// the level list (for example after levels are added), the missing levels are padded with zeros.
		if (PlayerPrefs.HasKey("progressSP"))
		{
			scores = PlayerPrefs.GetString("progressSP").PadRight(Campaign.Instance.LevelList.Length * 2, '0');
			perfect = PlayerPrefs.GetString("perfectSP").PadRight(Campaign.Instance.LevelList.Length, '0');
		}
		else
		{
			for (int i = 0; i < Campaign.Instance.LevelList.Length; i++)
			{
				scores += "00";
				perfect += "0";
			}
		}

		int j = 0;
		string perfectMark = "1";
		for (int i = 0; i < (Campaign.Instance.LevelList.Length * 2); i += 2)
		{
			// Two characters per level: "0312" gives scores 3 and 12.
			iBestScore[j] = Convert.ToInt16(scores.Substring(i, 2));
			bPerfectScore[j] = perfect.Substring(j, 1) == perfectMark ? true : false;
			j++;
		}
	}
	
	public void SaveProgressSP(int iLevel, int iScore, bool wasPerfect)
	{
		print("Saving progress for campaign level " + iLevel + ": scored " + iScore + ", is perfect = " + wasPerfect.ToString());
			
		// The new score overwrites the old one only if it is higher. A perfect flag is never
		// cleared once set.
		if (iScore > iBestScore[iLevel]) iBestScore[iLevel] = iScore;
		// Both strings are rebuilt from the arrays and set, then written to storage by the
		// PlayerPrefs.Save below.
		EncodeScores();

		if (wasPerfect)
		{
			if (bPerfectScore[iLevel] == false)
			{
				bPerfectScore[iLevel] = true;
			}
		}
		EncodePerfects();

		PlayerPrefs.Save();
	}
	
	private void EncodeScores()
	{
		string result = string.Empty;

		for (int i = 0; i < Campaign.Instance.LevelList.Length; i++)
		{
			// Scores below 10 get a leading zero, so 7 becomes "07" and each level keeps two
			// characters.
			if (iBestScore[i] < 10) result += "0" + iBestScore[i];
			else result += iBestScore[i];
		}

		PlayerPrefs.SetString("progressSP", result);
	}

	private void EncodePerfects()
	{
		string result = string.Empty;
		for (int i = 0; i < Campaign.Instance.LevelList.Length; i++)
			result += bPerfectScore[i] ? "1" : "0";
		PlayerPrefs.SetString("perfectSP", result);
	}
	
	public static bool IsLastLevel()
	{
		if (LevelLoader.iCampaignLevelIndex >= Campaign.Instance.LevelList.Length - 1) return true;
		
		return false;
	}
	
	public static bool IsNextLevelAvailable()
	{
		if (LevelLoader.LevelCurrent.BossLevel) return true;
		
		int levelIndex = LevelLoader.iCampaignLevelIndex;
		// Index -1 means the current level is not part of the campaign.
		if (levelIndex == -1) return false;
		
		bool lastLevel = false;
		// Example with 10 levels per stage and index 17: the stage starts at 10, 10 to 18 are
		// regular levels and 19 is the boss. If any of 10 to 18 is unbeaten while the player is on
		// 18, the boss is still locked, so no next level is offered.
		int thisSectionBegin = (levelIndex / Campaign.Instance.LevelsPerStage) * Campaign.Instance.LevelsPerStage;
		for (int i = thisSectionBegin; i < thisSectionBegin + Campaign.Instance.LevelsPerStage-1; i++)
		{
			if (Instance.iBestScore[i] == 0)
			{
				lastLevel = true;
				break;
			}
		}
		
		if (lastLevel && levelIndex - thisSectionBegin == Campaign.Instance.LevelsPerStage-2)
		{
			return false;
		}
		
		return true;
	}
	
	void Update()
	{
		// A hidden canvas arms a refresh, so the buttons are rebuilt once when it shows again.
		if (!Canvas.enabled)
		{
			bLookForCanvas = true;
			return;
		}
		
		if (bLookForCanvas)
		{
			SetButtonStates();
			bLookForCanvas = false;
		}
	}
	
	public void ManualUpdate()
	{
		bLookForCanvas = true;
	}
	
	public void SetButtonStates()
	{
		// Six stages are assumed, so ButtonLists needs six entries, each holding LevelsPerStage
		// buttons with the boss last.
		for (int i = 0; i < 6; i++)
		{
			Buttons = ButtonLists[i].Buttons;
			int j = 0;
			int levelBegin = i * Campaign.Instance.LevelsPerStage;
			
			bool lockAll = false;
			// A stage is locked while the previous stage's boss is unbeaten. The first stage
			// counts as locked until its first two levels are beaten, and the overrides below then
			// open those two.
			if (levelBegin-1 > 0 && iBestScore[levelBegin-1] == 0) lockAll = true;
			if (levelBegin == 0) if (iBestScore[0] == 0 || iBestScore[1] == 0) lockAll = true;
			
			bool lockLastLevel = lockAll;
			
			for (int l = levelBegin; l < levelBegin + Campaign.Instance.LevelsPerStage-1; l++)
			{
				if (lockAll)
				{
					Buttons[j].SetButtonStatus(LevelButtonStatus.Locked);
				}
				else
				{
					if (iBestScore[l] == 0)
					{
						// Any unbeaten regular level keeps this stage's boss locked.
						lockLastLevel = true;
						Buttons[j].SetButtonStatus(LevelButtonStatus.Unbeaten);
					}
					else if (bPerfectScore[l])
					{
						Buttons[j].SetButtonStatus(LevelButtonStatus.Perfect);
					}
					else if (iBestScore[l] > 0)
					{
						Buttons[j].SetButtonStatus(LevelButtonStatus.Beaten);
					}
				}
				
				if (bDebugUnlock)
				{
					Buttons[j].SetButtonStatus(LevelButtonStatus.DebugUnlock);
				}
				else if (levelBegin == 0 && j == 0 && iBestScore[0] == 0)
				{
					Buttons[j].SetButtonStatus(LevelButtonStatus.Unbeaten);
				}
				else if (levelBegin == 0 && j == 1 && iBestScore[1] == 0 && iBestScore[0] > 0)
				{
					Buttons[j].SetButtonStatus(LevelButtonStatus.Unbeaten);
					Buttons[j-1].SetButtonStatus(LevelButtonStatus.Perfect);
				}

				j++;
			}
			
			// Handle boss level
			if (lockLastLevel)
			{
				Buttons[j].SetButtonStatus(LevelButtonStatus.Locked);
			}
			else
			{
				LevelButtonStatus stat = LevelButtonStatus.Beaten;
				if (bPerfectScore[levelBegin + Campaign.Instance.LevelsPerStage-1]) stat = LevelButtonStatus.Perfect;
				Buttons[j].SetButtonStatus(iBestScore[levelBegin + Campaign.Instance.LevelsPerStage-1] == 0 ?
					LevelButtonStatus.Unbeaten : stat);
			}
			
			// Debug unlock
			if (bDebugUnlock)
			{
				Buttons[j].SetButtonStatus(LevelButtonStatus.DebugUnlock);
			}
		}
	}
	
	public void DebugUnlock()
	{
		bDebugUnlock = !bDebugUnlock;
		bLookForCanvas = true;
		print("Debug level unlock set to: " + bDebugUnlock);
	}
	
	public void DebugWipePlayerPrefs()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}

	public void DebugBlackout()
	{
		LevelLoader.Instance.BlackBackground = !LevelLoader.Instance.BlackBackground;
	}
}

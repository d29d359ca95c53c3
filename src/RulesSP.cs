/*
 * Runs a single-player level's rules. Rules2 resets the static LevelDone flag on Awake. RulesSP
 * counts critters on Start, takes saves and deaths via SaveCritter and KillCritter, and checks for
 * completion every Update. On success it closes and raises the elevator. Once the elevator is
 * above the camera, it saves progress, sets up MenuBeatLevel and disables itself. When deaths
 * reach the non-permanent count, it shows the failed menu after one second.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rules2 : MonoBehaviour
{
	/// <summary>
	/// Static and shared, so every Rules2 Awake resets it for all readers.
	/// </summary>
	public static bool LevelDone = false;

	void Awake()
	{
		LevelDone = false;
	}
}

public class RulesSP : Rules2
{
	public float ScoreOpaqueTime = 3f, ScoreFadeTime = 2f, ScoreFadeAmount = 0.5f;
	float timer;
	
	[HideInInspector]
	public int SaveableCritters, NonPermanentCritters, DeadCritters, UncountedCritters;
	public int CrittersSaved;
	
	Elevator2 Elevator;
	List<Critter2> ListSaved = new List<Critter2>();
	Critter2[] critters;

	internal bool DisablePause, UsedTrajectory;


	void Start ()
	{
		LevelLoader.LevelCurrent.Rules = this;

		if(!XNAGame.IsMobile)
			GetComponent<Canvas>().enabled = true; //Shows crittersaved fraction infoscreen.

		Elevator = LevelLoader.Instance.LevelContainer.GetComponentInChildren<Elevator2>();
		critters = LevelLoader.Instance.LevelContainer.GetComponentsInChildren<Critter2>();

		for(int i=0; i < critters.Length; i++)
		{
			if(!critters[i].Permanent)
				NonPermanentCritters++;

			if(!critters[i].Permanent && !critters[i].Enabled)
				++SaveableCritters;
			else
				++UncountedCritters;
		}
		
		timer = ScoreOpaqueTime = ScoreFadeTime;
	}
	#region Saving Critters
	public void SaveCritter(Critter2 crit)
	{
		++CrittersSaved;

		// A trajectory used in a campaign level above index 0 stops the run from counting as a
		// full save.
		if(Options2.Instance.ShowTrajectory && LevelLoader.iCampaignLevelIndex > 0)
			UsedTrajectory = true;

		ListSaved.Add(crit);
		timer = ScoreOpaqueTime + ScoreFadeTime;

		Brighten();
	}
	
	public void Brighten()
	{
	}
	#endregion


	#region Killing Critters
	public void KillCritter()
	{
		++DeadCritters;
	}
	#endregion


	void Update()
	{
		// Spread across frames: the first frame disables the elevator and plays the close sound.
		// Saved critters are destroyed once the doors are closed. After that, the elevator rises
		// at 256 units per second.
		if(LevelIsDone())
		{
			//Check in between actual levels.	
			if(Elevator.Enabled)
			{
				Elevator.Enabled = false;
				SoundManager.PlayOnce("elevatorClose", 1f);
				Elevator.Unsubscribe(); // Release level container.
			}
			if(!Elevator.Enabled && Elevator.AreDoorsClosed && ListSaved.Count > 0)
			{
				foreach(Critter2 crit in ListSaved)
					Destroy(crit.gameObject);
				ListSaved.Clear();
			}
			if(!Elevator.Enabled && Elevator.AreDoorsClosed && ListSaved.Count == 0)
			{
				Elevator.transform.position += Vector3.up * 256f * Time.deltaTime;
			}

			// Fires once the elevator is higher than the viewport top plus the height of its
			// sprite's texture rect.
			if(Elevator.transform.position.y > CamMobile.Instance.Camera.ViewportToWorldPoint(new Vector3(0f, 1f, 0f)).y + Elevator.Renderer.sprite.textureRect.height)
			{
				DisablePause = true;

				// Above index 0, the flag is true only when every saveable critter was saved
				// without trajectory. Index 0 always passes true, and negative indices save
				// nothing.
				if(LevelLoader.iCampaignLevelIndex > 0)
					ProgressManager.Instance.SaveProgressSP(LevelLoader.iCampaignLevelIndex, CrittersSaved, (!UsedTrajectory && CrittersSaved >= SaveableCritters) ? true : false);
				else if(LevelLoader.iCampaignLevelIndex == 0)
					ProgressManager.Instance.SaveProgressSP(LevelLoader.iCampaignLevelIndex, CrittersSaved, true);
				else
					print("Not a campaign level, not saving progress.");
				

				//Play Next Level doesnt work on the last level, therefore we dont need it in the sequence.
				if(!ProgressManager.IsLastLevel() && !MenuBeatLevel.Instance.QuitLevel.ButtonNormal.activeInHierarchy)
				{
					MenuBeatLevel.Instance.QuitLevel.ButtonEndGame.SetActive(false);
					MenuBeatLevel.Instance.QuitLevel.ButtonNormal.SetActive(true);
				}


				//Show correct buttons & text
				if(ProgressManager.IsLastLevel())
				{
					MenuBeatLevel.Instance.SetText(true, false, false);
					MenuBeatLevel.Instance.QuitLevel.ToggleLastLevelButton();
				}
				else if(LevelLoader.Instance.canvasPrev == LevelLoader.Instance.CampaignCanvas)
				{
					MenuBeatLevel.Instance.SetText(true, (CrittersSaved >= SaveableCritters && !UsedTrajectory), ProgressManager.IsNextLevelAvailable());
				}
				else
				{
					MenuBeatLevel.Instance.SetText(true, (CrittersSaved >= SaveableCritters && !UsedTrajectory), false);
				}


				MenuBeatLevel.Instance.SetEnabled(true);
				PauseIngame.Instance.SetEnabled(false); 
				
				if(ProgressManager.IsLastLevel())
					SoundManager.PlayOnce("chimeGameEnd", 1f);
				else
					SoundManager.PlayOnce("chimeLevelEnd", 1f);

				//for all unit objects
				LevelDone = true;
				// Disabling stops Update, so the success sequence runs once and the failure check
				// below is skipped.
				enabled = false;

				Brighten();
			}
		}
		
		// With zero non-permanent critters, this is already true on the first Update.
		if(DeadCritters >= NonPermanentCritters && enabled)
		{
			DisablePause = true;
			// Pausing is blocked at once, while the menu appears one second later through a
			// name-based Invoke.
			Invoke("ShowFailedMenu", 1f);
			enabled = false;
		}
	}

	void ShowFailedMenu()
	{
		if(!MenuBeatLevel.Instance.QuitLevel.ButtonNormal.activeInHierarchy)
		{
			MenuBeatLevel.Instance.QuitLevel.ButtonEndGame.SetActive(false);
			MenuBeatLevel.Instance.QuitLevel.ButtonNormal.SetActive(true);
		}

		MenuBeatLevel.Instance.SetText(false, false, false);
		MenuBeatLevel.Instance.SetEnabled(true);
		FindObjectOfType<PauseIngame>().SetEnabled(false);
		SoundManager.PlayOnce("chimeLevelFail", 1f);
		LevelDone = true;
	}


	bool bLevelIsDone;
	int tally, accountedFor;

	internal bool LevelIsDone()
	{
		// A true result is cached, so later calls skip the scan.
		if(bLevelIsDone)
			return true;

		tally = accountedFor = 0;

		for(int i=0; i < critters.Length; i++)
		{
			if(!critters[i] || critters[i].Dead || critters[i].Permanent)
			{
				++tally;
			}
			else if(critters[i].Captured)
			{
				++accountedFor;
			}
		}

		// If every critter is missing, dead or permanent, nothing was captured, so the level is
		// not done. With no critters, 0 >= 0 also returns false.
		if(tally >= critters.Length)
			return false;

		// For 4 critters with 1 permanent, 1 dead and 2 captured, tally is 2 and accountedFor is
		// 2, which covers all 4, so the level is done.
		if((tally + accountedFor) >= critters.Length)
		{
			bLevelIsDone = true;
			return true;
		}
		else
			return false;
	}
}

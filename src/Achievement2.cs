/*
 * Each component tracks one achievement, either as an integer counter or as a set of flags packed
 * into one int, and loads that int from PlayerPrefs one second after Awake. AchievementManager2
 * calls Evaluate, which starts the coroutine named in CoroutineName. The routines read level state
 * or react to InputOutput events, change iValue or bValues, and then call Save or Achieve. Save
 * recomputes Progress, asks the manager to refresh its display and stores the int. A static flag
 * lets all achievements share one pending PlayerPrefs.Save, which waits until no level is loaded.
 * Several routines keep their state on AchievementMarker objects and do their setup only while no
 * marker is held.
 */
using System;
using System.IO;
using System.Collections; 
using System.Collections.Generic; 
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Achievement2 : MonoBehaviour 
{
	public Sprite Icon;
	public string Name;
	public string Description;
	public bool Achieved;
	/// <summary>
	/// The manager checks this: when it is set, evaluation happens only while a level with Rules is
	/// loaded.
	/// </summary>
	public bool IngameOnly = true;
	/// <summary>
	/// The manager stops evaluating achieved entries unless this is set, so routine12 and routine22
	/// can clear Achieved again only when it is true.
	/// </summary>
	public bool DoubleCheck;
	/// <summary>
	/// Stays false until the delayed load finishes, and the manager skips evaluation until then.
	/// </summary>
	public bool Loaded;
	public bool CampaignOnly;
	public AchievementTrackerType Type;
	/// <summary>
	/// For BoolArray achievements this is also the number of flags decoded into bValues.
	/// </summary>
	public int MaxProgress = 1;
	public int Progress;
	/// <summary>
	/// When this is not empty, the manager evaluates this achievement only in a level whose Name
	/// equals it.
	/// </summary>
	public string SpecificLevel = string.Empty;

	/// <summary>
	/// Shared by all instances; routine03 consumes it by clearing it and counting one restart.
	/// </summary>
	public static bool bConfirmRestart;

	internal UnityEngine.SocialPlatforms.IAchievement iOScheevo; 
	
	/// <summary>
	/// PlayerPrefs key for iValue; if left empty, the GameObject name is used once loading runs.
	/// </summary>
	public string PrefsName = string.Empty; 

	/// <summary>
	/// Evaluate passes this to StartCoroutine, so it must equal one of the routine method names,
	/// such as "routine05".
	/// </summary>
	public string CoroutineName = string.Empty;
	
	public string SteamAchievement = string.Empty;
	public string SteamStat = string.Empty;
	internal int iValue; // int value for when it's a number progress achievement. 
	internal bool[] bValues; // Bool Array for when it's a "checklist" component achievement, and will need to operate as a byte
	
	public AchievementManager2 Manager;

	private OilDrum2 routine05drum;
	private AchievementMarker routine05markerBubble;
	/// <summary>
	/// Only the first name is used, when routine05 creates its marker.
	/// </summary>
	private string[] routine05string = new string[]{"Marker Bubble 1", "Marker Bubble 2"};

	private AchievementMarker achieve07marker;

	private AchievementMarker achieve0810marker;

	private AchievementMarker achieve11marker;

	private int routine12int;

	private AchievementMarker routine13marker;

	private AchievementMarker routine14marker;

	private int routine22int;

	private AchievementMarker routine23marker;

	/// <summary>
	/// Finds the manager among the parents right away; the stored value is read later by the awake
	/// coroutine.
	/// </summary>
	void Awake()
	{
		Manager = GetComponentInParent<AchievementManager2>();
		StartCoroutine(awake()); 
	}
	
	/// <summary>
	/// Static so every achievement shares one pending hard save; ScheduleHardSave sets it, and it
	/// is cleared once PlayerPrefs.Save has run.
	/// </summary>
	static public bool bHardSave = false;

	IEnumerator awake()
	{
		// Loading runs one second after Awake, and until Loaded is set the manager does not
		// evaluate this achievement.
		yield return new WaitForSeconds(1f);
		if (Steam2.Instance && Steam2.Instance.enabled)
		{
		}
		
		if (string.IsNullOrEmpty(PrefsName))
			PrefsName = gameObject.name;
		
		// When saving is turned off in the manager, every run starts from zero instead of the
		// stored value.
		if(Manager && Manager.LoadSaveAchievements == false)
		{
			iValue = 0;
		}
		else
		{
			iValue = LoadValue();
		}
		
		// A BoolArray achievement unpacks the stored int into MaxProgress flags, and its Progress
		// is the number of flags that are set.
		if (Type == AchievementTrackerType.BoolArray)
			bValues = AchievementManager.IntToBoolArray(iValue, MaxProgress); 

		Progress = Type == AchievementTrackerType.BoolArray ? AchievementManager.BoolArrayToUnlockTotal(bValues) : iValue;

		// Integer progress is clamped but iValue is not: a stored 7 with MaxProgress 5 gives
		// Progress 5 and leaves iValue at 7.
		if (Type == AchievementTrackerType.Integer)
		{
			Progress = Mathf.Clamp(iValue, 0, MaxProgress);
		}

		// Achieved is restored here without notifying the manager, so loading shows no popup.
		if (Progress >= MaxProgress)
		{
			Achieved = true;
		}
	
		Loaded = true;

		yield break;
	}

	public int LoadValue()
	{
		if (Steam2.Instance && Steam2.Instance.enabled)
		{
		}
		
		// PlayerPrefs.GetInt returns 0 when the key has never been stored, so a new achievement
		// starts with no progress.
		return PlayerPrefs.GetInt(PrefsName);
	}

	// Reflects a change in progress and stores the value. 
	// Nothing is stored when the manager is not set to load/save achievements. 
	public void Save()
	{
		// Flags are packed back into iValue because only one int is stored per achievement.
		if (Type == AchievementTrackerType.BoolArray)
		{
			iValue = AchievementManager.BoolArrayToInt(bValues); 
			Progress = AchievementManager.BoolArrayToUnlockTotal(bValues);
		}
		else
		{
			Progress = iValue;
		}
		
		// The display refresh is requested even when saving is turned off.
		if (Manager)
			Manager.UpdateProgress();

		if(Manager && Manager.LoadSaveAchievements == false)
		{
			return;
		}
		else
		{
			if (Steam2.Instance && Steam2.Instance.enabled)
			{
			}
			else
			{
				// PlayerPrefs is written only when there is no enabled Steam2 instance.
				PlayerPrefs.SetInt(PrefsName, iValue);
			}

			// The scheduled PlayerPrefs.Save is what writes the stored values to disk.
			ScheduleHardSave();
		}
	}

	/// <summary>
	/// Returns at once when the achievement is already achieved, so routines that check on every
	/// evaluation do not notify the manager again. Otherwise it fills progress to the maximum,
	/// tells the manager and saves.
	/// </summary>
	public void Achieve()
	{
		if (Achieved)
			return;

		Progress = MaxProgress;

		Achieved = true;
		if (Type == AchievementTrackerType.Integer)
		{
			iValue = MaxProgress;
		}
		else
		{
			// For BoolArray every flag is set, so the packed int saved next counts MaxProgress
			// flags; bValues exists only after loading has run.
			for (var i = 0; i < bValues.Length; ++i)
			{
				bValues[i] = true; 
			}
		}

		if(Manager)
		{
			Manager.NotifyOfAchievement(this);
		}

		Save();
	}

	// ************************************************************************
	// HARD SAVES //
	// ************************************************************************
	
	public void ScheduleHardSave()
	{
		// Only the first request starts the coroutine; later saves made before it finishes are
		// covered by the same PlayerPrefs.Save.
		if (bHardSave == false)
		{
			bHardSave = true;
			StartCoroutine(scheduleHardSave());
		}
	}
	
	IEnumerator scheduleHardSave()
	{
		// Waits until no level is loaded, so the disk write happens outside gameplay.
		while (LevelLoader.LevelCurrent != null)
		{
			yield return null;
		}
		
		if (Steam2.Instance && Steam2.Instance.enabled)
		{
		}

		PlayerPrefs.Save();
		
		bHardSave = false;
		
		print("Achievements HARD saved. " + Time.time);
	}
	
	// ************************************************************************
	// EVALUATION ROUTINES //
	// ************************************************************************
	
	public void Evaluate()
	{
		// The manager calls this for at most one achievement per frame. Each routine runs its
		// checks once and ends, unless it waits for the end of a frame.
		StartCoroutine(CoroutineName);
	}

	IEnumerator routine01()
	{
		if (LevelLoader.LevelCurrent.Rules.LevelIsDone())
		{
			Achieve();
		}
		yield break;
	}

	IEnumerator routine02()
	{
		if (LevelLoader.LevelCurrent.Rules.LevelIsDone())
		{
			Achieve();
		}
		
		yield break;
	}    

	IEnumerator routine03()
	{
		// The static flag is cleared before counting, so one restart adds exactly one. With
		// MaxProgress 3, the third counted restart reaches the threshold and achieves.
		if(bConfirmRestart)
		{
			bConfirmRestart = false;
			iValue++;
			Save();
			print("Restarts = " + iValue);
		}   
		
		if(iValue >= MaxProgress)
		{
			Achieve();
		}
		
		yield break;
	}

	IEnumerator routine04()
	{
		// Entries are matched by a Type of Critter and then cast to Critter2; the first oiled one
		// achieves.
		foreach (LevelObject2 lo2 in LevelLoader.ListAllObjects)
		{
			if (lo2 && lo2.Type == typeof(Critter))
			{
				var crit = (Critter2) lo2;

				if (crit.IsOiled)
				{
					Achieve();
					break;
				}
				
			}
		}
		
		yield break;
	}

	IEnumerator routine05()
	{
		// MAX PROGRESS = 2 (two marker bubbles)

		if (!routine05drum)
		{
			routine05drum = LevelLoader.Instance.LevelContainer.GetComponentInChildren<OilDrum2>();
		}

		// Flag 0 is set by finishing the level while a marker exists, and the marker is created
		// once the level's OilDrum2 has gravityScale 0. Flag 1 is set by finishing while no marker
		// exists. With MaxProgress 2, finishing both ways gives Progress 1 and then 2, which
		// achieves.
		if (routine05drum && 
		    routine05drum.Rigidbody.gravityScale == 0f &&
		    !routine05markerBubble)
		{
			routine05markerBubble = AchievementMarker.Create(routine05string[0]);
		}

		// marker.Bool makes flag 0 save only once for each marker.
		if (routine05markerBubble && !routine05markerBubble.Bool && LevelLoader.LevelCurrent.Rules.LevelIsDone())
		{
			bValues[0] = routine05markerBubble.Bool = true;
			Save();
		}

		if (!routine05markerBubble && !bValues[1] && LevelLoader.LevelCurrent.Rules.LevelIsDone())
		{
			bValues[1] = true;
			Save();
		}

		if (Progress >= MaxProgress)
		{
			Achieve();
		}
		
		yield break;
	}

	IEnumerator routine06()
	{
		for (var i = 0; i < LevelLoader.ListAllObjects.Count; ++i)
		{
			// Any captured critter below 0.3 HP that is not oiled achieves.
			if (LevelLoader.ListAllObjects[i] && 
				LevelLoader.ListAllObjects[i].Type == typeof(Critter) && 
				LevelLoader.ListAllObjects[i].Captured && 
				LevelLoader.ListAllObjects[i].HP < 0.3f)					
			{
				var crit = (Critter2) LevelLoader.ListAllObjects[i];
				
				if (crit && !crit.IsOiled)
				{
					Achieve();
				}
			}
		}
		yield break;
	}

	IEnumerator routine07()
	{
		// MAX PROGRESS = 6 kinds

		if (!achieve07marker)
		{
			// The marker is created together with the subscription, so the death handler is added
			// only once while the marker exists.
			achieve07marker = AchievementMarker.Create("Crit Death subscription 07");
			InputOutput.Subscribe("critterDied", routine07evalDeath);
		}
                  
		if (Progress >= MaxProgress)
		{
			Achieve();
		}
		
		yield break;
	}
	
	void routine07evalDeath(LevelObject2 sender, object args)
	{
		// The event argument is cast to DeathType. Each of the six handled causes sets its own
		// flag, 0 to 5, so Progress counts distinct causes; a repeated cause changes nothing, and
		// any other cause sets no flag.
		var deathCause = (DeathType) args;
		
		if (deathCause == DeathType.Burned)
		{
			bValues[0] = true;
			Save();
		}
		else if (deathCause == DeathType.Chopped)
		{
			bValues[1] = true;
			Save();
		}
		else if (deathCause == DeathType.Exploded)
		{
			bValues[2] = true;
			Save();		
		}
		else if (deathCause == DeathType.Fell)
		{
			bValues[3] = true;
			Save();		
		}
		else if (deathCause == DeathType.None)
		{
			bValues[4] = true;
			Save();		
		}
		else if (deathCause == DeathType.Zapped)
		{
			bValues[5] = true;
			Save();				
		}
	}

	IEnumerator routine08thru10()
	{                   
		// Shared by several achievements that differ only in MaxProgress. Each critterDied event
		// adds one to iValue and saves, and the next evaluation achieves once the count reaches
		// MaxProgress, for example at the tenth death when MaxProgress is 10.
		if (!achieve0810marker)
		{
			achieve0810marker = AchievementMarker.Create("Crit Death sub, kills out of " + MaxProgress);
			InputOutput.Subscribe("critterDied", tallyDeath);
		}

		if (Progress >= MaxProgress)
		{
			Achieve();
		}

		yield break;
	}
	
	void tallyDeath(LevelObject2 sender, object args)
	{
		iValue++;
		Save();
	}

	IEnumerator routine11()
	{
		if (!achieve11marker)
		{
			achieve11marker = AchievementMarker.Create("instaskill");
			// SaveableCritters is read only after the end of the frame in which the marker was
			// created.
			yield return new WaitForEndOfFrame();
			achieve11marker.Int = LevelLoader.LevelCurrent.Rules.SaveableCritters;

			// With fewer than two saveable critters, no handler is subscribed and Bool stays
			// false, so this achievement cannot trigger while that marker exists.
			if (achieve11marker.Int >= 2)
			{
				InputOutput.Subscribe("critterDied", routine11eval);
				achieve11marker.Bool = true;
			}
		}

		// Each death lowers Int by one and calls SetTimer(true). The achievement needs every
		// counted critter dead and Timer at 1 or less; with 3 saveable critters, three deaths
		// bring Int to 0.
		if (achieve11marker && achieve11marker.Bool && achieve11marker.Int <= 0 && achieve11marker.Timer <= 1f)
		{
			Achieve();
		}

		yield break;
	}

	void routine11eval(LevelObject2 sender, object args)
	{
		achieve11marker.SetTimer(true);
		achieve11marker.Int--;
	}

	IEnumerator routine12()
	{
		// Counts the perfect scores of the first stage. 
		if (!ProgressManager.Instance	|| !Campaign.Instance	|| null == ProgressManager.Instance.bPerfectScore)
			yield break;
		
		// Scores are counted over the first LevelsPerStage entries, and Progress and iValue are
		// rewritten from them on each evaluation.
		var iTemp = 0; // temp integer 
		
		for (var i = 0; i < Campaign.Instance.LevelsPerStage; i++)
		{
			if (ProgressManager.Instance.bPerfectScore[i])
				iTemp++;
		}
		
		// Set the value of the trackers. 
		Progress = iValue = iTemp;
		
		if (Progress >= MaxProgress && !Achieved)
		{
			iValue = MaxProgress; 
			Achieve();
		}
		
		// If the count drops below the maximum while achieved, for example 9 of 10 after a perfect
		// score is lost, Achieved is cleared and the lower count is saved.
		if (Progress < MaxProgress && Achieved)
		{
			Achieved = false;   
			Save(); 
		}
		
		yield break;
	}

	IEnumerator routine13()
	{
		// MAX PROGRESS = 1
		if (!routine13marker)
		{
			// The marker is created before the solid-object check, so a level with no
			// LevelSolidObject2 returns early, and later evaluations skip setup while that marker
			// exists.
			routine13marker = AchievementMarker.Create("SOLID OBJ LIST");
			yield return new WaitForEndOfFrame();
			var objs = LevelLoader.Instance.LevelContainer.GetComponentsInChildren<LevelSolidObject2>();
			
			if (objs == null || objs.Length == 0)
			{
				yield break;
			}

			InputOutput.Subscribe("addedBloodDecal", routine13eval);

			var listBounds = new List<Bounds>();
			for (var i = 0; i < objs.Length; ++i)
			{
				// Each object's second child must carry a Collider2D, and its world bounds are an
				// area that has to be covered.
				listBounds.Add(objs[i].transform.GetChild(1).GetComponent<Collider2D>().bounds);
			}
			
			routine13marker.Generic = listBounds;
		}

		if (routine13marker && routine13marker.Bool)
		{
			Achieve();
		}

		yield break;
	}

	void routine13eval(LevelObject2 sender, object args)
	{
		if (routine13marker && routine13marker.Generic != null)
		{
			// The event argument holds a position in x and y and a size in z; for example, (2, 3,
			// 0.5) gives a cube centered at (2, 3, 1) with sides of 0.5.
			var eightDPosition = (Vector3) args;
			var newBounds = new Bounds(new Vector3(eightDPosition.x, eightDPosition.y, 1f), 
								   new Vector3(eightDPosition.z, eightDPosition.z, eightDPosition.z));

			var listBounds = (List<Bounds>) routine13marker.Generic;
			// Walks backward so RemoveAt does not shift entries not yet visited; the marker is
			// flagged once every area has been touched by a decal.
			for (int i = listBounds.Count - 1; i >= 0; --i)
			{
				if (newBounds.Intersects(listBounds[i]))
				{
					listBounds.RemoveAt(i);
				}
			}

			if (listBounds.Count == 0)
			{
				routine13marker.Bool = true;
			}
		}
	}

	IEnumerator routine14()
	{
		// MAX PROGRESS = 1
		if (!routine14marker && !PauseIngame.Instance.IsPaused)
		{
			routine14marker = AchievementMarker.Create("gwtw timer", true);
		}
		
		if (LevelLoader.LevelCurrent.Rules.LevelIsDone() && routine14marker.Timer <= 30f)
		{
			Achieve();
		}

		yield break;
	}

	IEnumerator routine15()
	{
		if (LevelLoader.LevelCurrent != null && 
			LevelLoader.LevelCurrent.Rules &&
		    LevelLoader.LevelCurrent.Rules.LevelIsDone() && 
			LevelLoader.LevelCurrent.Rules.CrittersSaved >= LevelLoader.LevelCurrent.Rules.SaveableCritters)
		{
			Achieve();
		}
		yield break;
	}

	IEnumerator routine16()
	{
		int firevar = 0;
		// Counts the fires in Fire2.Fires that are not permanent; 40 or more at once achieves.
		for (int i = 0; i < Fire2.Fires.Count; ++i)
		{
			if (!Fire2.Fires[i].Permanent)
			    firevar++;
		}

		if (firevar >= 40)
		{
			Achieve();
		}

		yield break;
	}

	IEnumerator routine17thru21()
	{
		// Shared by achievements that differ only through the manager's filters, such as
		// SpecificLevel.
		if (LevelLoader.LevelCurrent != null && LevelLoader.LevelCurrent.Rules && LevelLoader.LevelCurrent.Rules.LevelIsDone())
		{
			Achieve();
		}
		yield break;
	}

	IEnumerator routine22()
	{
		// Counts the perfect scores over all campaign levels. 
		if (!ProgressManager.Instance	|| !Campaign.Instance	|| null == ProgressManager.Instance.bPerfectScore)
			yield break;
		
		var iTemp = 0; // temp integer 
		
		// Same as routine12 but counted over every level in LevelList, so bPerfectScore must be at
		// least that long.
		for (var i = 0; i < Campaign.Instance.LevelList.Length; i++)
		{
			if (ProgressManager.Instance.bPerfectScore[i])
				iTemp++;
		}
		
		// Set the value of the trackers. 
		Progress = iValue = iTemp;
		
		if (Progress >= MaxProgress && !Achieved)
		{
			iValue = MaxProgress; 
			Achieve();
		}
		
		if (Progress < MaxProgress && Achieved)
		{
			iValue = Progress; 
			Achieved = false;   
			Save(); 
		}
		
		yield break;
	}

	IEnumerator routine23()
	{
		if (!routine23marker)
		{
			routine23marker = AchievementMarker.Create("hangtime");
			routine23marker.Critter2 = LevelLoader.Instance.LevelContainer.GetComponentInChildren<Critter2>();
		}

		if (routine23marker && routine23marker.Critter2 && !routine23marker.Bool)
		{
			// The bottom edge is center.y minus extents.y; a center of 5 with extents of 1 gives
			// 4, which flags the marker if CamMobile.Height is below 4.
			float bottomEdge = routine23marker.Critter2.Collider.bounds.center.y - routine23marker.Critter2.Collider.bounds.extents.y;

			if (bottomEdge > CamMobile.Height)
			{
				routine23marker.Bool = true;
			}
		}

		// Completing the level achieves only if the critter never rose above that height while
		// this marker existed.
		if (routine23marker && !routine23marker.Bool && LevelLoader.LevelCurrent.Rules.LevelIsDone())
		{
			Achieve();
		}
		
		yield break;
	}

	IEnumerator routine24()
	{
		// Requires strictly more critters saved than the level counts as saveable.
		if (LevelLoader.LevelCurrent != null && 
		    LevelLoader.LevelCurrent.Rules && 
		    LevelLoader.LevelCurrent.Rules.CrittersSaved > LevelLoader.LevelCurrent.Rules.SaveableCritters)
			{
				Achieve();
			}
			
		yield break;
	}
}

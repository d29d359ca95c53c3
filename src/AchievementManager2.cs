/*
 * Builds the achievement list from the child Achievement2 components and one scroll-panel row per
 * entry cloned from a template. Update then evaluates one achievement per frame after checks for
 * load state, level editor, in-game, campaign and specific level. Achievement2 calls
 * UpdateProgress after each save; it refreshes the rows' progress and saturation once no level is
 * loaded. Achievement2 also calls NotifyOfAchievement, which queues a popup. Popups run one at a
 * time: each slides up from below the bottom edge, lingers, slides back, and then starts the next
 * queued entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using OG;
using UnityEngine;
using UnityEngine.UI;

public class AchievementManager2 : MonoBehaviour
{
	public static AchievementManager2 Instance;
	public GameObject MenuObject;
	public Achievement2[] Achievements;
	/// <summary>
	/// When false, Achievement2 starts from zero and stores nothing, though the display still
	/// refreshes.
	/// </summary>
	public bool LoadSaveAchievements = true; 
	
	// Notation indicators
	public AudioSource AudioSource;
	public RectTransform ScrollPanel;
	public GameObject AchievementTemplate;
	internal AchievementTemplate[] Indicators;
	public RectTransform ScrollTitle;
	public RectTransform RefHeightPanel;
	
	// Popups
	public RectTransform Popup;
	public Image PopupIcon;
	public Text PopupName;
	public Text PopupDescription;
	public float PopupLingerTime = 3.5f;
	public float PopupMoveTime = 0.5f;
	public float PopupEdgeBuffer = 0.05f;
    private float fEdgeBuffer;
    public Canvas CheevosCanvas;
    public Camera CheevosCamera;
	/// <summary>
	/// Popup queue: an achievement is added once when notified, stays while its popup waits or
	/// plays, and is removed when that popup ends.
	/// </summary>
	private List<Achievement2> ListAchievementsToProcess = new List<Achievement2>();
	
	/// <summary>
	/// Pins the scroll panel to its parent's top edge at its current height, which returns the list
	/// to the top.
	/// </summary>
	public void ResetPos()
	{
		ScrollPanel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0f, ScrollPanel.rect.height);
	}
	
	void Start()
	{
		Canvas = GetComponent<Canvas>(); 
		Instance = this;
		
		// Creates an array based on the number of child achievement objects.
		var testAchievement = GetComponentInChildren<Achievement2>();

		if (!testAchievement)
		{
			return;
		}

		// The count covers every Achievement2 below the first one's parent, but entries are read
		// by direct child index. That parent's direct children must each carry one Achievement2 in
		// the wanted order, which drives both the rows and the evaluation order.
		var achievementParent = testAchievement.gameObject.transform.parent;
		var achievementChildLength = achievementParent.GetComponentsInChildren<Achievement2>().Length;

		if (achievementChildLength == 0)
		{
			return;
		}

		Achievements = new Achievement2[achievementChildLength];
       
       for (var i = 0; i < achievementChildLength; ++i)
       {
           Achievements[i] = achievementParent.GetChild(i).GetComponent<Achievement2>();
       }

		// Creates indicators
		var achievementRectTransform = AchievementTemplate.GetComponent<RectTransform>();

		// Determines what the proper height of the scrollable panel should be. 
		ScrollPanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, RefHeightPanel.rect.height + achievementRectTransform.rect.height * Achievements.Length);
		// Panel height is the reference panel plus one row per achievement; for example, 200 + 100
		// × 12 = 1400, pinned to the top edge.
		ScrollPanel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0f, ScrollPanel.rect.height);
		ScrollTitle.SetParent(ScrollPanel.transform);
		RefHeightPanel.SetParent(ScrollPanel.transform);
		
		// Moving the template into the panel makes every clone take the panel as its parent.
		AchievementTemplate.GetComponent<RectTransform>().SetParent(ScrollPanel.transform);

		Indicators = new AchievementTemplate[Achievements.Length];
		for (var i = 0; i < Achievements.Length; i++)
		{
			var newIndicatorGO = Instantiate(AchievementTemplate.gameObject, AchievementTemplate.transform.position, AchievementTemplate.transform.rotation) as GameObject;
			// Transform parent is the scroll panel 
			newIndicatorGO.transform.SetParent(AchievementTemplate.transform.parent);
			
			var newIndicatorRectTransform = newIndicatorGO.GetComponent<RectTransform>();
			// Makes it match the scale of the template object. 
			newIndicatorRectTransform.localScale = achievementRectTransform.localScale;

			newIndicatorRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0f, achievementRectTransform.rect.width); 
			newIndicatorRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 256f, achievementRectTransform.rect.height); 
			
			// Sets the position the same as the template object to begin execution. 
			newIndicatorRectTransform.position = achievementRectTransform.position;
			// Row i sits the reference panel's height plus i rows below the top; with heights of
			// 200 and 100, row 2 sits at 400.
			newIndicatorRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top,
				RefHeightPanel.rect.height + achievementRectTransform.rect.height * i, achievementRectTransform.rect.height);

			var castedRect = newIndicatorRectTransform;
			var castedParent = ((RectTransform) newIndicatorRectTransform.parent).GetComponent<RectTransform>();
			
			// Pixel offsets become anchor fractions of the parent, so the row stretches with the
			// panel; an offsetMin.x of 50 in a parent 500 wide moves anchorMin.x by 0.1. The
			// offsets are then zeroed.
			Vector2 newAnchorsMin = new Vector2(castedRect.anchorMin.x + castedRect.offsetMin.x / castedParent.rect.width,
								   castedRect.anchorMin.y + castedRect.offsetMin.y / castedParent.rect.height);
			 Vector2 newAnchorsMax = new Vector2(castedRect.anchorMax.x + castedRect.offsetMax.x / castedParent.rect.width,
								 castedRect.anchorMax.y + castedRect.offsetMax.y / castedParent.rect.height);
			castedRect.anchorMin = newAnchorsMin;
			castedRect.anchorMax = newAnchorsMax;
			castedRect.offsetMax = castedRect.offsetMin = new Vector2(0, 0);

			// Width is the parent's anchor span times its width. SetInsetAndSizeFromParentEdge
			// resets the anchors to the left edge, so the stretch anchors are applied again
			// afterwards.
			var newRectTransformScale = castedParent.anchorMax.x * castedParent.rect.width - castedParent.anchorMin.x * castedParent.rect.width;
			newIndicatorRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0f, newRectTransformScale);
			
			castedRect.anchorMin = newAnchorsMin;
			castedRect.anchorMax = newAnchorsMax;
			castedRect.offsetMax = castedRect.offsetMin = new Vector2(0, 0);
			
			newIndicatorGO.name = Achievements[i].Name;
			
			var aTrack = newIndicatorGO.GetComponent<AchievementTemplate>();
			aTrack.Icon.sprite = Achievements[i].Icon;
			// Large description, small title for progress achievements
			
			var title = Achievements[i].MaxProgress > 1 ? aTrack.TextNameSmall : aTrack.TextNameLarge;
			var info  = Achievements[i].MaxProgress > 1 ? aTrack.TextInfoSmall : aTrack.TextInfoLarge;
			
			title.text = Achievements[i].Name;
			info.text  = Achievements[i].Description;
			
			title.enabled = info.enabled = true;
			// Single-step achievements hide the object holding TextProgress, so they show no
			// progress bar or count.
			if (Achievements[i].MaxProgress <= 1)
			{
				aTrack.TextProgress.transform.parent.gameObject.SetActive(false);
			}
			
			aTrack.Achievement = Achievements[i];
			Indicators[i] = aTrack;
		}
		
		// Fills the new rows; the refresh itself waits for frames and for no level to be loaded.
		UpdateProgress();
		
		AchievementTemplate.gameObject.SetActive(false);

		Canvas.enabled = false;
	}
	
	public void IGiveUp()
	{
		CamTransition.Instance.Fling(Canvas);
	}
	
	public void UpdateProgress()
	{
		StartCoroutine(updateProgress());
	}

	private bool bUpdateProgressQueued;
	/// <summary>
	/// Two frames pass before the flag check. While one refresh is pending, further requests end at
	/// once, and the pending refresh reads the current values when it runs.
	/// </summary>
	IEnumerator updateProgress()
	{
		yield return null;
		yield return null;
		
		if (bUpdateProgressQueued)
			yield break;

		bUpdateProgressQueued = true;
		while (LevelLoader.LevelCurrent != null)
		{
			yield return null;
		}
		
		foreach (var template in Indicators)
		{
			if (template.Achievement.MaxProgress > 1)
			{
				// The text is clamped but the slider is not: a Progress of 7 with a maximum of 5
				// shows "5 / 5".
				template.TextProgress.text = Mathf.Clamp(template.Achievement.Progress, 0, template.Achievement.MaxProgress) + " / " + template.Achievement.MaxProgress;
				template.SliderProgress.maxValue = template.Achievement.MaxProgress;
				template.SliderProgress.value    = template.Achievement.Progress;
			}
			if (template.Achievement.Achieved)
			{
				foreach(var image in template.GrayscaleRenderers)
				{
					// Each image gets its own material copy before _Saturation is set to 1, so
					// shared materials stay unchanged; a new copy is made on every refresh of an
					// achieved entry.
					image.material = Instantiate(image.material);
					image.material.SetFloat("_Saturation", 1.0f);
				}
			}
		}
		
		bUpdateProgressQueued = false;
	}

	private int index;
	private bool fail;
	private Achievement2 TestAchievement;
	/// <summary>
	/// Evaluates one achievement per frame in array order and wraps around, so with 24 entries each
	/// is checked once every 24 frames. An entry that fails a check is skipped for that pass, but
	/// the index still advances.
	/// </summary>
	void Update()
	{
		fail = false;
		
		TestAchievement = Achievements[index];

		if (!TestAchievement.Loaded) // Fail conditions 
		{
			fail = true;
		}
		
		if (!fail && TestAchievement.Achieved && !TestAchievement.DoubleCheck)
		{
			fail = true;
		}
		
		// Levels from the level editor skip every achievement, whatever the earlier checks found.
		if (IsLevelEditor())
		{
			fail = true;
		}

		if (!fail && TestAchievement.IngameOnly && !IsIngame())
		{
			fail = true;
		}
		
		if (!fail && TestAchievement.CampaignOnly && !IsCampaign())
		{
			fail = true;
		}
		
		// A SpecificLevel first requires being in-game, which also ensures LevelCurrent is not
		// null before its Name is read.
		if (!fail && !string.IsNullOrEmpty(TestAchievement.SpecificLevel) && !IsIngame())
		{
			fail = true;
		}
		
		if (!fail && !string.IsNullOrEmpty(TestAchievement.SpecificLevel) && 
			LevelLoader.LevelCurrent.Name != TestAchievement.SpecificLevel)
			{
				fail = true;
			}

		if (!fail)
		{
			TestAchievement.Evaluate();
		}

		index++;
		if(index >= Achievements.Length)
		{
			index = 0;
		}
	}
	
	private bool IsIngame()
	{
		if (LevelLoader.LevelCurrent != null && LevelLoader.LevelCurrent.Rules)
		{
			return true;
		}
		
		return false;
	}
	
	private bool IsLevelEditor()
	{
		if (LevelLoader.LevelCurrent != null && LevelLoader.LevelCurrent.IsFromLevelEditor)
		{
			return true;
		}
		
		return false;
	}
	
	private bool IsCampaign()
	{
		// A negative iCampaignLevelIndex means the current level is not part of the campaign.
		if (LevelLoader.iCampaignLevelIndex >= 0)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// True while a popup coroutine is running; any popup started during that time exits at once.
	/// </summary>
	private bool bPoppingUp;
	private Canvas Canvas;
	public void NotifyOfAchievement(Achievement2 achievement)
	{
		if (Steam2.Instance && Steam2.Instance.enabled)
		{
		}
		
		// Repeated notifications are ignored while the entry is queued. If a popup is already
		// running, the new coroutine exits and the entry waits until the running popup starts it.
		if (!ListAchievementsToProcess.Contains(achievement)){
			ListAchievementsToProcess.Add(achievement);
			StartCoroutine(achievementPopUp(achievement));
		}
	}
	
	IEnumerator achievementPopUp(Achievement2 achievement)
	{
		if (bPoppingUp){
			yield break;
		}
		bPoppingUp = true;
		// The camera stays off while the popup is placed and is switched on when the slide begins.
		CheevosCamera.enabled = false;
		CheevosCanvas.enabled = true;
		yield return null;

		fEdgeBuffer = 0.0f;
		// The popup is pinned to the bottom-right corner at zero buffer, then moved below the
		// bottom edge by its own height, so the slide starts hidden.
		Popup.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, fEdgeBuffer, Popup.rect.height);
		Popup.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, fEdgeBuffer, Popup.rect.width);
		Popup.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, -Popup.rect.height, Popup.rect.height);
		
		Popup.gameObject.SetActive(false);
		yield return null;
		
		PopupIcon.sprite = achievement.Icon;
		PopupName.text = achievement.Name;
		PopupDescription.text = achievement.Description;
		
		Popup.gameObject.SetActive(true);
		yield return new WaitForSeconds(1.0f);
		
		AudioSource.Play();
		CheevosCamera.enabled = true;
		
		// lerpTime is clamped to PopupMoveTime on the step that reaches it, so the final inset is
		// exact and the loop breaks; a PopupMoveTime of 0.5 at 60 fps takes about 30 frames.
		for (var lerpTime = 0f; lerpTime < PopupMoveTime * 2f; lerpTime += Time.deltaTime)
		{
			if (lerpTime >= PopupMoveTime)
			{
				lerpTime = PopupMoveTime;
			}
			
			var bottomInset = Mathf.Lerp(-Popup.rect.height, fEdgeBuffer, lerpTime / PopupMoveTime);
			Popup.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, bottomInset, Popup.rect.height);
				
			if (lerpTime == PopupMoveTime)
			{
				break;
			}
			
			yield return null;
		}
		
		yield return new WaitForSeconds(PopupLingerTime);
		
		for (var lerpTime = 0f; lerpTime < PopupMoveTime * 2f; lerpTime += Time.deltaTime)
		{
			if (lerpTime >= PopupMoveTime)
			{
				lerpTime = PopupMoveTime;
			}
			Popup.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, Mathf.Lerp(fEdgeBuffer, -Popup.rect.height, lerpTime / PopupMoveTime), Popup.rect.height);
			
			if (lerpTime == PopupMoveTime)
			{
				break;
			}
			
			yield return null;
		}

		Popup.gameObject.SetActive(false);

		// The finished entry is removed and the flags reset, and then the first remaining queued
		// entry starts.
		ListAchievementsToProcess.Remove(achievement);
		bPoppingUp = false;
		CheevosCanvas.enabled = false;
		CheevosCamera.enabled = false;
		if (ListAchievementsToProcess.Count > 0){
			StartCoroutine(achievementPopUp(ListAchievementsToProcess[0]));
		}
	}
}

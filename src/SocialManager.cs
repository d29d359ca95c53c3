/*
 * Signs the local user in through Unity's Social API and records the result. Until the player has
 * rated the game, it waits to show a rating dialog once, outside levels and the editor.
 */
using UnityEngine;
using System;
using System.Collections;

public class SocialManager:MonoBehaviour
{
	public bool GameCenterSignedIn;
	public static SocialManager Instance;
	public float RatePromptDelay = 300f;
	[NonSerialized]public bool bRated;
	

	void Start()
	{
		Instance = this;
		bRated = PlayerPrefs.GetInt("rated") == 0 ? false : true;
		
		if (!bRated)
		{
			StartCoroutine(RateWatch());
		}
		
		Social.localUser.Authenticate(ProcessAuthentication);
	}
	
	void ProcessAuthentication(bool success)
	{
		GameCenterSignedIn = success;
		print("Social auth: " + success);
	}
	
	void Update()
	{
	}

	IEnumerator RateWatch()
	{
		do
		{
			// After the delay it waits until no level is loaded and the editor canvas is hidden,
			// then shows the prompt once. Setting bRated ends the loop without saving the flag;
			// only RateGame stores it.
			yield return new WaitForSeconds(RatePromptDelay);
			while (LevelLoader.LevelCurrent != null) yield return null;
			while (LevelEditor2.Instance.Canvas.enabled) yield return null;
			if (!bRated) ShowRatePrompt();
			bRated = true;
		} while (!bRated);
	}
	
	public void ShowRatePrompt()
	{
		DialogBox box = GetComponentInChildren<DialogBox>();
		
		box.Show("");
	}
	
	public void RateGame()
	{
		Application.OpenURL("market://details?id=com.TalroRel.CuteThingsDyingViolently");
		bRated = true;
		PlayerPrefs.SetInt("rated", 1);
		PlayerPrefs.Save();
	}
}

/*
 * Runs one level-select button. It takes a zero-based level index from its label, shows a sprite
 * for the level's progress status, and on click starts loading that campaign level once any camera
 * transition has finished. SetButtonStatus receives the status from outside, and LoadSPLevel is
 * the click handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ProgressButton : MonoBehaviour
{
    public UnityEngine.UI.Button Button;
    public Sprite SpriteUnbeaten;
    public Sprite SpriteLocked;
    public Sprite SpriteBeaten;
    public Sprite SpritePerfect;
    public Text NumberText;
    public int iNumber;
    public Image Image;


	void Start()
	{
        if( NumberText ) 
          iNumber = Convert.ToInt16( NumberText.text );

        // The decrement runs even when NumberText is missing, so an inspector value of 3 becomes
        // index 2; a label of "5" gives 4.
        iNumber--; //Index from 0

        if( !Image ) 
          Image = transform.GetChild( 0 ).GetComponentInChildren<Image>();
	}


	void Update()
	{
	}

	
  public void LoadSPLevel()
  {
  	// The loading-screen text uses the absolute list position Stage * LevelsPerStage + iNumber
  	// (for example, stage 1 with 10 levels per stage and index 4 reads entry 14), but the
  	// coroutine passes only the in-stage index.
  	LevelLoader.SetLoadingScreenText( Campaign.Instance.LevelList[ Campaign.Instance.Stage * Campaign.Instance.LevelsPerStage + iNumber], true );
    StartCoroutine( loadSPLevel( iNumber ) );
  }

  
  IEnumerator loadSPLevel( int i )
  {
    // Yields once before the check, so the transition flag is first read no earlier than the next
    // frame.
    yield return null;
    while( CamTransition.IsTransitioning )
      yield return null;

    Campaign.Instance.LoadSPLevel( i );
  }


  public void SetButtonStatus( LevelButtonStatus status )
  {
    // Re-enabled first because DebugUnlock is the one status that hides the image; every status
    // except Locked leaves the button interactable.
    Image.enabled = true;

    if( status == LevelButtonStatus.Locked )
    {
      Image.sprite = SpriteLocked;
      Button.interactable = false;
      return;
    }
    else
      Button.interactable = true;

        
    if (status == LevelButtonStatus.Unbeaten)
    {
      Image.sprite = SpriteUnbeaten;
      return;
    }


    if (status == LevelButtonStatus.Beaten)
    {
      Image.sprite = SpriteBeaten;
      return;
    }


    if (status == LevelButtonStatus.Perfect)
    {
      Image.sprite = SpritePerfect;
      return;
    }


    if( status == LevelButtonStatus.DebugUnlock )
    {
      Image.enabled = false;
      return;
    }
  }
}

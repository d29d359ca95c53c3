/*
 * Leaves a running level and returns to the menus. It selects the stage of the level being quit,
 * clears the campaign index, waits for the camera transition to finish, and then destroys the
 * level container and each live object registered through PutOnShitList. HandleLastLevel starts
 * the credits and runs the same teardown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuitLevel : MenuAction
{
  public GameObject ButtonNormal;
  public GameObject ButtonEndGame;

  static List<GameObject> ShitList = new List<GameObject>();

  public override void Init()
  {
    StartCoroutine( init() );
    LevelLoader.Instance.canvasPrev.enabled = true;
  }


  IEnumerator init()
  {
    if( LevelLoader.iCampaignLevelIndex >= 0 )
    {
      // Integer division maps the campaign index to its stage, so index 23 with 10 levels per
      // stage gives stage 2.
      int stage = LevelLoader.iCampaignLevelIndex / Campaign.Instance.LevelsPerStage;
      LevelScreenSP.Instance.SetStage( stage );
    }

    LevelLoader.SetCampaignLevelIndex( -1 );

    //Wait until camera is finished moving
    while( CamTransition.IsTransitioning )
      yield return null;

    //Destroy all level objects
    Destroy( LevelLoader.Instance.LevelContainer.gameObject );

    //Clear junk list
    foreach( GameObject go in ShitList )
      if( go ) Destroy( go );

    LevelLoader.LevelCurrent = null; //Clear editor junk
  }


  public void ToggleLastLevelButton()
  {
    ButtonNormal.SetActive( false );
    ButtonEndGame.SetActive( true );
  }


  public void HandleLastLevel()
  {
    Credits.Instance.Begin();
    LevelLoader.Instance.SetPrevCanvas( Credits.Instance.Canvas );
    CamTransition.Instance.FlingIngame();

    StartCoroutine( init() );
  }


  public static void PutOnShitList( GameObject go )
  {
    ShitList.Add( go );
  }
}

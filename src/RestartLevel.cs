/*
 * Restarts the current level, either from the menu action or from the R key. While the level
 * reloads it shows a restart canvas with one randomly chosen response object, and it keeps the
 * canvas up for at least one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartLevel : MenuAction
{
  public Canvas RestartCanvas;
  public GameObject[] PossibleResponses;
  

  public override void Init()
  {
    StartCoroutine( restart() );
  }


  void Update()
  {
    // The R key only counts when the game is not paused, no load is running, no restart canvas is
    // showing, and a current level exists.
    if( Input.GetKeyDown( KeyCode.R )
        && !PauseIngame.Instance.IsPaused
        && !LevelLoader.bLoadingLevel 
        && !RestartCanvas.enabled
        && LevelLoader.LevelCurrent != null )
    {
      SoundManager.PlayOnce( "interfaceClick", 1.0f );
      Init();
    }
  }

  
  IEnumerator restart()
  {
    float lapse = Time.time;
    RestartCanvas.enabled = true;
    // The integer overload excludes the upper bound, so i is always a valid index; the array needs
    // at least one entry.
    int i = UnityEngine.Random.Range( 0, PossibleResponses.Length );
    for( int a = 0; a < PossibleResponses.Length; ++a )
    {
      if( a != i && PossibleResponses[ a ].activeInHierarchy )
        PossibleResponses[ a ].SetActive( false );
    }

    PossibleResponses[ i ].SetActive( true );
    
    yield return null;

    Achievement2.bConfirmRestart = true; //flag this for cheevo validation

    LevelLoader.LoadLevel( LevelLoader.LevelCurrent );

    while( LevelLoader.bLoadingLevel == true )
    {
      yield return null;
    }

    lapse = Time.time - lapse;

    // If reloading took 0.3 seconds, the coroutine waits another 0.7 so the response stays visible
    // for at least one second.
    float minDelay = 1.0f;
    if( lapse < minDelay )
      yield return new WaitForSeconds( minDelay - lapse );

    PossibleResponses[ i ].SetActive( false );
    RestartCanvas.enabled = false;
  }
}

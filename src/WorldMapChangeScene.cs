/*
 * Changes the campaign's current stage, either by a step that wraps within TotalStages or by
 * direct assignment that also shows only the matching world map image.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WorldMapChangeScene : MonoBehaviour
{
  public int TotalStages = 6;

	// Use this for initialization
	void Start()
	{}


	void Update()
	{}


  public void Increment( int i )
  {
    Campaign.Instance.Stage += i;
    // With 6 stages, a step of +1 from 5 gives 0 and a step of -1 from 0 gives 5.
    if( Campaign.Instance.Stage >= TotalStages )
      Campaign.Instance.Stage = 0;
    else if( Campaign.Instance.Stage < 0 )
      Campaign.Instance.Stage = TotalStages - 1;

    print( "STAGE = " + i );
  }


  public void Set( int i )
  {
    Campaign.Instance.Stage = i;

    for( int a = 0; a < CamTransition.Instance.WorldMapImages.Length; ++a )
      CamTransition.Instance.WorldMapImages[ a ].enabled = a == i ? true : false;
  }
	
}

/*
 * Loads a platform-dependent start scene: holding Q holds the load back until a later key press
 * without Q; otherwise it loads on the first Update.
 */
using UnityEngine;

public class TestLaunch : MonoBehaviour 
{
	private bool bDelayLoad;
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
		if (Input.GetKey(KeyCode.Q))
		{
			bDelayLoad = true;
			return;
		}
		
		// && binds tighter than ||, so until Q has been held, !bDelayLoad alone triggers the load.
		if (Input.anyKeyDown && !Input.GetKey(KeyCode.Q) || !bDelayLoad)
		{
			if (!Application.isLoadingLevel)
			{
				if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player)
					Application.LoadLevel(2);
				else
					Application.LoadLevel(1);
			}
		}
	}
}

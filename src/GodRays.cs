/*
 * Turns on a SunShafts component only in the Ingame or Preview state. Each time it is turned on,
 * the sun object is moved to SunViewportPos[0] at the far clip plane.
 */
using UnityEngine;

public class GodRays : MonoBehaviour
{
	MonoBehaviour mbSunShafts;
	public Vector2[] SunViewportPos;
	
	public GameObject goSunLocation;
	
	void Awake()
	{
		// Looked up by type name, so a missing component leaves this null.
		mbSunShafts = GetComponent("SunShafts") as MonoBehaviour;
		mbSunShafts.enabled = false;
	}
	
	void Update ()
	{
		if (CTMain.CTIngame == null)
		{
			return;
		}
		
		if (CTMain.GameState != GameState.Ingame && CTMain.GameState != GameState.Preview)
		{
			mbSunShafts.enabled = false;
			return;
		}
		
		// The sun is placed only when the effect is turned on, not on every frame.
		if (mbSunShafts.enabled == false)
		{
			mbSunShafts.enabled = true;
			goSunLocation.transform.position = MainCamera.Instance.Camera.ViewportToWorldPoint(
				new Vector3(SunViewportPos[0].x, SunViewportPos[0].y,
				MainCamera.Instance.Camera.farClipPlane));
		}
	}
}

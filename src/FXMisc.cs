/*
 * Shows and removes two particle effects that point at the left and right special-level messages
 * in the main menu. CreateFX_SpecialLevelAlert builds one effect at a message's centre and stores
 * it in slot 0 or 1. Update turns each effect's renderer on only while its message is visible and
 * no menu transition or special-levels menu is active. When AchievementManager.bShowSpecialLevelFX
 * becomes false, both effects are destroyed. Opening the special-levels menu clears that flag.
 */
using UnityEngine;

public class FXMisc : MonoBehaviour
{
	/// <summary>
	/// Slot 0 goes with msgSpecialLT and slot 1 with msgSpecialRT; the size of 2 limits index to 0
	/// or 1.
	/// </summary>
	private ParticleSystem[] psSpecialLevel = new ParticleSystem[2];
	public GameObject SpecialLevelAlert;
	
	public static FXMisc Instance;
	
	void Start()
	{
		Instance = this;
	}
	
	void Update()
	{
		if (AchievementManager.bShowSpecialLevelFX == true)
		{
			if (CTMain.GameState == GameState.MainMenu && !CTMain.CTMainMenu.menuSpecialLevels.Active && CTMain.MenuTransitioning == false)
			{
				// The left message takes priority if both are visible.
				if (CTMain.CTMainMenu.msgSpecialLT.Visible == true)
				{
					psSpecialLevel[0].GetComponent<Renderer>().enabled = true;
					psSpecialLevel[1].GetComponent<Renderer>().enabled = false;
				}
				else if (CTMain.CTMainMenu.msgSpecialRT.Visible == true)
				{
					psSpecialLevel[0].GetComponent<Renderer>().enabled = false;
					psSpecialLevel[1].GetComponent<Renderer>().enabled = true;
				}
				else
				{
					psSpecialLevel[0].GetComponent<Renderer>().enabled = false;
					psSpecialLevel[1].GetComponent<Renderer>().enabled = false;
				}
			}
			else
			{
				psSpecialLevel[0].GetComponent<Renderer>().enabled = false;
				psSpecialLevel[1].GetComponent<Renderer>().enabled = false;
			}
		}
		else if (AchievementManager.bShowSpecialLevelFX == false && psSpecialLevel[0] != null)
		{
			// Unity treats a destroyed object as null on later frames, so this branch stops after
			// the destruction.
			Destroy(psSpecialLevel[0].gameObject);
			Destroy(psSpecialLevel[1].gameObject);
		}
		
		// Opening the special-levels menu clears the flag, and the next Update destroys both
		// effects.
		if (CTMain.GameState == GameState.MainMenu && CTMain.CTMainMenu.menuSpecialLevels.Active)
			AchievementManager.bShowSpecialLevelFX = false;
	}
	
	public void CreateFX_SpecialLevelAlert(Message msg, float depth, float size, float travelDist, int index)
	{
		msg.StoreDimensions();
		
		GameObject alert = Instantiate(SpecialLevelAlert) as GameObject;
		
		// Uses the centre of the message, e.g. x 100 and width 200 gives 200, which over a
		// 1280-wide area becomes viewport x 0.156.
		Vector3 pos = new Vector3(msg.Position.x + msg.Dimensions.x * 0.5f, msg.Position.y + msg.Dimensions.y * 0.5f,
			MainCamera.Instance.Camera.nearClipPlane + depth);
		
		pos.x /= CTMain.SCREENAREA.width;
		pos.y /= CTMain.SCREENAREA.height;
		// Inverts y because viewport y counts from the bottom of the screen.
		pos.y = 1 - pos.y;
		
		pos = MainCamera.Instance.Camera.ViewportToWorldPoint(pos);
		alert.transform.position = pos;
		alert.transform.localScale = new Vector3(msg.Dimensions.x * CTMain.ScreenMatrixMultiplier.x, msg.Dimensions.y * CTMain.ScreenMatrixMultiplier.y,
		msg.Dimensions.y * CTMain.ScreenMatrixMultiplier.y);
		// Turns the effect so its old up axis becomes its forward axis.
		alert.transform.rotation = Quaternion.LookRotation(alert.transform.up, -alert.transform.forward);
		
		// Replaces any effect already in this slot.
		if (psSpecialLevel[index])
			Destroy(psSpecialLevel[index].gameObject);
		
		psSpecialLevel[index] = alert.GetComponent<ParticleSystem>();
		psSpecialLevel[index].startSpeed = travelDist * CTMain.ScreenMatrixMultiplier.y;
		psSpecialLevel[index].startSize = size * CTMain.ScreenMatrixMultiplier.x;
	}
}

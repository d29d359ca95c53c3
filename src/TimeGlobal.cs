/*
 * Accumulates scaled frame time and publishes it each frame as a global shader float under
 * ShaderVariableName. When IngameOnly is set and no level is loaded, or DisableDuringPause is set
 * and the game is paused, the timer holds its value instead of resetting.
 */
using UnityEngine;

public class TimeGlobal : MonoBehaviour
{
	public string ShaderVariableName = "_GlobalTime";

	public bool IngameOnly = false;

	public bool DisableDuringPause = false;

	private float timer = 0.0f;
	
	private bool fail = false;

	void Start ()
	{
	
	}

	void Update ()
	{
		this.fail = false;

		if (this.IngameOnly && LevelLoader.LevelCurrent == null)
		{
			this.fail = true;
		}

		if (this.DisableDuringPause && PauseIngame.Instance && PauseIngame.Instance.IsPaused)
		{
			this.fail = true;
		}

		if (fail)
		{
			return;
		}

		this.timer += Time.deltaTime;

		Shader.SetGlobalFloat(this.ShaderVariableName, this.timer);
	}
}

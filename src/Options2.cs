using UnityEngine;
using UnityEngine.UI;

public class Options2 : MonoBehaviour
{
	public static Options2 Instance;

	public Toggle Invert;
	public Toggle Swearing;
	public Slider SensitivityBar;

	public bool Inverted;
	public bool ShowTrajectory = true;
	public float Sensitivity = 1f;

	/// <summary>
	/// Set after an option is changed from another screen, so these controls are brought back in
	/// step with the values on the next Update.
	/// </summary>
	public bool bUpdatedElsewhere;

	bool bSaveScheduled;

	void Awake()
	{
		Instance = this;

		Inverted = PlayerPrefs.GetInt("optionInverted", Inverted ? 1 : 0) == 1;
		ShowTrajectory = PlayerPrefs.GetInt("optionTrajectory", ShowTrajectory ? 1 : 0) == 1;
		Sensitivity = PlayerPrefs.GetFloat("optionSensitivity", Sensitivity);
		if (Swearing)
		{
			Swearing.isOn = PlayerPrefs.GetInt("optionSwearing", Swearing.isOn ? 1 : 0) == 1;
		}
		bUpdatedElsewhere = true;
	}

	void Update()
	{
		if (bUpdatedElsewhere)
		{
			bUpdatedElsewhere = false;
			if (Invert)
			{
				Invert.isOn = Inverted;
			}
			if (SensitivityBar)
			{
				SensitivityBar.value = Sensitivity;
			}
		}

		// The write waits until no level is being played, so saving never stalls a level.
		if (bSaveScheduled && (LevelLoader.LevelCurrent == null || Rules2.LevelDone))
		{
			bSaveScheduled = false;
			PlayerPrefs.SetInt("optionInverted", Inverted ? 1 : 0);
			PlayerPrefs.SetInt("optionTrajectory", ShowTrajectory ? 1 : 0);
			PlayerPrefs.SetFloat("optionSensitivity", Sensitivity);
			if (Swearing)
			{
				PlayerPrefs.SetInt("optionSwearing", Swearing.isOn ? 1 : 0);
			}
			PlayerPrefs.Save();
		}
	}

	public void SaveUponLevelCompletion()
	{
		bSaveScheduled = true;
	}
}

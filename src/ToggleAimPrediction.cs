using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ToggleAimPrediction : MonoBehaviour
{
    // The interface elements
    public Image[] ImageOn;
    public Image[] ImageOff;

    public void Start()
    {
        StartCoroutine(start());
    }

    IEnumerator start()
    {
        // Prediction.Instance may not exist yet when Start runs, so this waits a frame at a time;
        // reading IsOn before it exists would throw.
        while (Prediction.Instance == null)
        {
            yield return null;
        }

        // Set up the on and off sprites
        for (var i = 0; i < ImageOff.Length; i++)
        {
            ImageOff[i].enabled = !Prediction.Instance.IsOn;
        }

        for (var i = 0; i < ImageOn.Length; i++)
        {
            ImageOn[i].enabled = Prediction.Instance.IsOn;
        }
    }


    private void Update()
    {
        // If the A key is pressed
        if (LevelLoader.LevelCurrent != null && Input.GetKeyDown(KeyCode.A) && !PauseIngame.Instance.IsPaused && !LevelLoader.bLoadingLevel)
        {
            // This is reached only with a level loaded, the game unpaused and no level loading.
            SoundManager.PlayOnce("interfaceClick");
            Toggle();
        }
    }

    public void Toggle()
    {
        // Without a Target2 instance, nothing changes: no toggle, icons or saved preference.
        if (Target2.Instance)
        {
            Target2.Instance.GetComponent<Prediction>().ToggleAimPrediction();

            // This runs after the toggle, so the notice shows the new state.
            PauseIngame.Instance.ShowNoticeText(Prediction.Instance.IsOn ? "Aiming Trajectory: ON" : "Aiming Trajectory: OFF");

            // Set the on and off sprites accordingly
            for (var i = 0; i < ImageOff.Length; i++)
            {
                ImageOff[i].enabled = !Prediction.Instance.IsOn;
            }

            for (var i = 0; i < ImageOn.Length; i++)
            {
                ImageOn[i].enabled = Prediction.Instance.IsOn;
            }

           // Save the preference
           Options2.Instance.ShowTrajectory = Prediction.Instance.IsOn;
           Options2.Instance.SaveUponLevelCompletion();

           // Tell the other trajectory buttons, if there are any, to update themselves
           Options2.Instance.bUpdatedElsewhere = true;
        }
    }

}

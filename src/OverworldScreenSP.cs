/*
 * Unlocks stage buttons each time the parent canvas turns on. bOldCanvasStatus holds last frame's
 * state, so the check runs once per enable.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

public class OverworldScreenSP : MonoBehaviour
{
    Canvas Canvas;
    bool bOldCanvasStatus;

    public UnityEngine.UI.Button[] ButtonsSP;

	// Use this for initialization
	void Start()
    {
        Canvas = GetComponentInParent<Canvas>();
    }

    void Update()
    {
		if(Canvas.enabled && !bOldCanvasStatus)
        {
            for(int i = 1; i < ButtonsSP.Length; i++)
            {
                // Button i needs a score on the last level of the stage before it: with
                // LevelsPerStage 10, button 2 checks index 19. Button 0 is never changed.
                if(ProgressManager.Instance.iBestScore[Campaign.Instance.LevelsPerStage * i - 1] == 0)
                {
                    ButtonsSP[i].interactable = false;
                }
                else
                {
                    ButtonsSP[i].interactable = true;
                }
            }
        }

        bOldCanvasStatus = Canvas.enabled;
	}
}

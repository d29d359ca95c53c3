/*
 * Chooses which end-of-level message and whether the Next button appear on the result canvas, and
 * shows or hides that canvas after a short delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MenuBeatLevel : MonoBehaviour {

    public static MenuBeatLevel Instance;
	public Text TextPerfect, TextFinishedGame, TextBeaten, TextFail;
	public GameObject ButtonNext;
    public QuitLevel  QuitLevel;

    void Awake(){
        Instance = this;
    }

	void Update(){
	}

	public void SetText(bool isBeaten, bool isPerfect, bool canPickNext){
        TextFinishedGame.enabled = false;
        // Beating the last level shows only the finished-game text and skips the outcome logic
        // below.
        if (ProgressManager.IsLastLevel() && isBeaten)
        {
			ButtonNext.SetActive(false);
            TextFinishedGame.enabled    = true;
			TextBeaten.enabled 			= false;
		  	TextFail.enabled 			= false;
		  	return;
        }

		TextPerfect.enabled         = false;
		TextBeaten.enabled 			= false;
		TextFail.enabled 			= false;
		ButtonNext.SetActive(false);
		// A failed level shows only the fail text. A beaten level shows either the perfect or the
		// beaten text, and shows Next only if canPickNext is true.
		if(!isBeaten){
			TextFail.enabled 		= true;
			return;
		}
		
		if(isPerfect){
            TextPerfect.enabled     = true;
		}else{
			TextBeaten.enabled 		= true;
		}

		if(canPickNext){
			ButtonNext.SetActive(true);
		}
	}

	public void SetEnabled(bool enable){
		StartCoroutine(setEnabled(enable));
	}

	private System.Collections.IEnumerator setEnabled(bool enable){
		// Waits for one frame's duration, using the deltaTime at the moment of the call, before
		// switching the canvas.
		yield return new WaitForSeconds(Time.deltaTime);
		GetComponent<Canvas>().enabled = enable;
	}
}

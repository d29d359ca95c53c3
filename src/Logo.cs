/*
 * Keeps the logo canvas up until AnimFinished is called or any key or touch arrives, with the main
 * menu's raycaster turned off in the meantime.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Logo : MonoBehaviour {

	private Canvas Canvas;
	public GraphicRaycaster MainMenuRC;
    private bool done = false;
 
	void Awake(){
		Canvas = GetComponentInParent<Canvas>();
		MainMenuRC.enabled = false;
	}

	void Start(){
        StartCoroutine(showLogo());
	}

	public void AnimFinished()
	{
        done = true;
	}

    private System.Collections.IEnumerator showLogo()
    {
        do
        {
            if (Input.anyKeyDown || Input.touchCount > 0)
                done = true;

            yield return null;
        }
        while (!done);

        Canvas.enabled = false;
        enabled = false;
        // Lets the frame that ended the logo pass before the menu accepts raycasts.
        yield return null;
        MainMenuRC.enabled = true;
    }
}

/*
 * Owns a hover label and gives each button in Buttons a MouseOverButton carrying the phrase at the
 * same index. On mobile the label stays hidden and the component disables itself, which also stops
 * later PopulatePhrases calls from creating hover components.
 */
using UnityEngine;
using UnityEngine.UI;

public class MouseOverText : MonoBehaviour {

	public bool ClearOnPauseStateChange;
	public UnityEngine.UI.Button[] Buttons;
	public Text 	Text;
	public string[] Phrases;

	void Awake () {

        if (!Text)
			Text = GetComponent<Text>();

		if(Text)
			Text.enabled = false;

        if (XNAGame.IsMobile)
        {
            this.enabled = false;
            return;
        }

        CreateDependencies();
	}

	public void CreateDependencies(){
        if (!this.enabled)
            return;

        if(Phrases != null && Phrases.Length > 0)
		{
			for(int i=0; i<Buttons.Length; i++)
				MouseOverButton.Create(Buttons[i].gameObject, this, Phrases[i]);
		}
	}

	public void PopulatePhrases(string[] phrases){
		Phrases	= phrases;
		CreateDependencies();
	}

	private bool oldPauseState;

	void Update () {
		if(!ClearOnPauseStateChange || !PauseIngame.Instance)
			return;

		// When enabled, a pause or unpause clears and hides the label, so hover text from before
		// the change does not stay on screen.
		if(oldPauseState != PauseIngame.Instance.IsPaused){
            Text.text          = string.Empty;
            Text.enabled 	   = false;

		}
		oldPauseState       = PauseIngame.Instance.IsPaused;
	}
}

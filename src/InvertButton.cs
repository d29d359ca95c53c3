using UnityEngine;
using UnityEngine.UI;

public class InvertButton : MonoBehaviour {
    public Image[] InvertOff;
    public Image[] InvertOn;

    void Start(){

    }
	
	void Update(){
        // Re-syncs the icons every frame, so changes to Inverted made anywhere else show up.
        foreach (Image img in InvertOff)
            img.enabled = !Options2.Instance.Inverted;
        foreach (Image img in InvertOn)
            img.enabled = Options2.Instance.Inverted;

        if(Input.GetKeyDown(KeyCode.I)){
            if(!PauseIngame.Instance.IsPaused && !LevelLoader.bLoadingLevel && LevelLoader.LevelCurrent != null){
                SoundManager.PlayOnce("interfaceClick");
                Click();
            }
        }
	}

    public void Click(){
        Options2.Instance.Inverted = !Options2.Instance.Inverted;
        Options2.Instance.Invert.isOn = Options2.Instance.Inverted;
        // Flags the options screen that the value changed outside it.
        Options2.Instance.bUpdatedElsewhere = true;
        PauseIngame.Instance.ShowNoticeText(Options2.Instance.Invert.isOn ? "Pull back to aim" : "Push forward to aim");
    }

}

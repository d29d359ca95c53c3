/*
 * Lays the stage panels side by side on one wide ScrollPanel and pages between them by sliding its
 * left inset to a multiple of the page width. The setup coroutine must finish before the offsets
 * are valid, and SetStage waits for it. Increment steps with wrap-around, and EndDrag picks a
 * target from the ScrollRect's release velocity. Campaign.Instance.Stage holds the current page.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelScreenSP : MonoBehaviour {

	public static LevelScreenSP Instance;
	public Canvas 		Canvas;

	public RectTransform[] StagePanels;
	public RectTransform ScrollPanel;
	public ScrollRect 	 ScrollComponent;
	public UnityEngine.UI.Button[]		NavigationButtons;

	private bool 		bSetupComplete = false;
	private float 		fWidth;
	private float 		fHeight;
	public float 		TransitionScreenWidthTime = .3f;
    public float        SwipeThreshold = 0.25f;

    void Awake(){
        Instance = this;
        StartCoroutine(setup());
    }

    /// <summary>
    /// Waits until the canvas is shown, then for two frame ends, so layout has given ScrollPanel
    /// its real width; that width becomes the page width.
    /// </summary>
    private System.Collections.IEnumerator setup(){
		while(!Canvas.enabled)
			yield return null;

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

		fWidth 	= ScrollPanel.rect.width;
		fHeight = ScrollPanel.rect.height;

		int panels = 1;
		if(StagePanels != null && StagePanels.Length > 0)
			panels = StagePanels.Length;
		
		// For example, a page width of 800 and six panels make the scroll panel 4800 wide, with
		// panel i inset 800 * i from the left.
		ScrollPanel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, fWidth*panels);
		for(int i=0; i<StagePanels.Length; i++){
			StagePanels[i].SetParent(ScrollPanel, true);
			StagePanels[i].SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, fWidth*i, fWidth);
		}

        bSetupComplete = true;
    }

    /// <summary>
    /// Wraps at both ends: with six panels, +1 from stage 5 gives 0 and -1 from stage 0 gives 5.
    /// The new stage is stored before the animation starts.
    /// </summary>
    public void Increment(int i){
        int lastStage      = Campaign.Instance.Stage;
        int newStage       = lastStage;
        newStage          += i;
        if (newStage >= StagePanels.Length)
            newStage = 0;
        if (newStage < 0)
            newStage = StagePanels.Length - 1;

        int prevStage             = Campaign.Instance.Stage;
        Campaign.Instance.Stage   = newStage;
        StartCoroutine(increment(prevStage, newStage));
    }

    private System.Collections.IEnumerator increment(int lastStage, int curStage){

		foreach(UnityEngine.UI.Button button in NavigationButtons)
			button.interactable = false;

		Debug.Log("Increment at " + Time.time);

		// Page n sits at left inset -width * n. For example, with a width of 800, moving from
		// stage 1 to stage 2 slides from -800 to -1600.
		float offsetStart = fWidth * -lastStage;
		float offsetEnd   = fWidth * -curStage;

        float t     = TransitionScreenWidthTime;
        float timer = 0;
        while(timer <= t){
			ScrollPanel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, Mathf.Lerp(offsetStart, offsetEnd, timer / t), ScrollPanel.rect.width);
            yield return null;
            timer += Time.deltaTime;
        }
		// Snaps to the exact end offset, because the last lerp step can stop short of the full
		// time.
		ScrollPanel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, offsetEnd, ScrollPanel.rect.width);

		foreach(UnityEngine.UI.Button button in NavigationButtons)
			button.interactable = true;
    }

	public void SetStage(int i){
		Campaign.Instance.Stage = i;
		StartCoroutine(setStage(i));
	}

	private System.Collections.IEnumerator setStage(int i){
		while(!bSetupComplete)
			yield return null;

		Debug.Log("Set stage " + i + " @ " + Time.time);
		ScrollPanel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, fWidth * -i, ScrollPanel.rect.width);
	}

	void Update(){
		if(Canvas.enabled && !ScrollComponent.enabled){
			ScrollComponent.enabled = true;
			ScrollComponent.velocity = Vector2.zero;
		}else if(!Canvas.enabled && ScrollComponent.enabled){
			ScrollComponent.enabled = false;
			ScrollComponent.velocity = Vector2.zero;
		}
	}

    public void BeginDrag(){
    }

	Vector3[] panelCorners = new Vector3[4];
    public void EndDrag(){

		// A release speed beyond page width times SwipeThreshold counts as a swipe; 800 and 0.25
		// give 200. Negative x velocity moves to the next stage, but only from stages below 5.
		if(ScrollComponent.velocity.x < -fWidth*SwipeThreshold && Campaign.Instance.Stage < 5){
			int i = Campaign.Instance.Stage + 1;
			StagePanels[i].GetWorldCorners(panelCorners);
			// Averaging the four corners gives the target panel's centre in world space.
			Vector3 avg = Vector3.zero;
			for(int k=0; k<panelCorners.Length; k++)
				avg += panelCorners[k];
			avg /= panelCorners.Length;

			StartCoroutine(repositionAfterDrag(avg.x, i));
			return;
		}
		if(ScrollComponent.velocity.x > fWidth*SwipeThreshold && Campaign.Instance.Stage > 0){
			int i = Campaign.Instance.Stage - 1;
			StagePanels[i].GetWorldCorners(panelCorners);
			Vector3 avg = Vector3.zero;
			for(int k=0; k<panelCorners.Length; k++)
				avg += panelCorners[k];
			avg /= panelCorners.Length;
			
			StartCoroutine(repositionAfterDrag(avg.x, i));
			return;
		}

        // A slow release snaps back to the current stage. A fast swipe past either end matches no
        // branch, so no reposition starts.
        if (Mathf.Abs(ScrollComponent.velocity.x) <= fWidth*SwipeThreshold)
        {
			int i = Campaign.Instance.Stage;
			StagePanels[i].GetWorldCorners(panelCorners);
			Vector3 avg = Vector3.zero;
			for(int k=0; k<panelCorners.Length; k++)
				avg += panelCorners[k];
			avg /= panelCorners.Length;

			StartCoroutine(repositionAfterDrag(avg.x, i));
			return;
        }

    }

	private System.Collections.IEnumerator repositionAfterDrag(float avgX, int newStage){

		foreach(UnityEngine.UI.Button button in NavigationButtons)
			button.interactable = false;

		float offsetEnd 	= fWidth * -newStage;
		// The start offset comes from the target centre's distance to half of CamMobile.Width,
		// taken as a fraction of that width and rescaled to the page width. For example, centre
		// 600, width 800 and page width 800 give 200, so stage 1 slides from -600 to -800.
		float totalDist 	= (avgX - CamMobile.Width*.5f)/CamMobile.Width;
		totalDist          *= fWidth;
		float offsetStart   = offsetEnd + totalDist;

		float timestep = TransitionScreenWidthTime * .5f;
		float timer    = 0;
		while(timer <= timestep){
			ScrollPanel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, Mathf.Lerp(offsetStart, offsetEnd, timer / timestep), ScrollPanel.rect.width);
			
			yield return null;
			
			timer += Time.deltaTime;
		}
		ScrollPanel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, offsetEnd, ScrollPanel.rect.width);

		foreach(UnityEngine.UI.Button button in NavigationButtons)
			button.interactable = true;

		// The stage is committed only after the half-length slide finishes.
		Campaign.Instance.Stage = newStage;
		ScrollComponent.velocity = Vector2.zero;
    }
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ClusterHorizontal : MonoBehaviour {
	
	Canvas Canvas;
	public bool Dynamic = false;
	public bool AttemptSnugFit = true;
	
	// Gets kinda messy, but works well.
	int ChildCount { get {
			// Counts children inactive in the hierarchy; the result is the number of active
			// children only.
			int nullCount = 0;
			for(int i = 0; i < transform.childCount; i++)
				if(!transform.GetChild(i).gameObject.activeInHierarchy)
					nullCount++;
			return transform.childCount - nullCount;
		}
	}
	
	void Start() {
		Canvas = GetComponentInParent<Canvas>();
	}
	void OnDisable() { Reset(); }
	void OnEnable() { Reset(); }
	void OnBecameVisible() { Reset(); }
	void Reset() {
	}
	
	IEnumerator reset() {
		// Waits one frame, then forces a rebuild on the next Update by zeroing the cached count.
		yield return null;
		oldChildCount = 0;
	}
	
	RectTransform myRectTransform;
	int oldScreenWidth = 0;
	float oldRectWidth = 0f, oldRectHeight = 0f;
	int oldChildCount = 0;
	void Update() {
		// Cache RectTransform.
		if(!myRectTransform)
			myRectTransform = GetComponent<RectTransform>();
		if(!Canvas)
			Canvas = GetComponentInParent<Canvas>();
		if(!Canvas.enabled)
			return;
		
		
		// Check if we ought to be dynamic.
		if(Application.isEditor || Dynamic)
			oldChildCount = -1;
		
		// Rebuild if we need to.
		if( ChildCount != oldChildCount ||
			oldScreenWidth != Screen.width ||
			oldRectWidth != myRectTransform.rect.width ||
			oldRectHeight != myRectTransform.rect.height) {
			
			// Create storage.
			var RTs = new RectTransform[ChildCount];
			var aspectRatios = new float[ChildCount];
			
			// Create counters.
			float totalWidth = 0f;
			float scaleValue = 1f;
			
			int counter = 0;
			for(int i = 0; i < transform.childCount; i++) {
				// Loop through and cache each child, and get its total width.
				if(transform.GetChild(i).gameObject.activeInHierarchy) {
					RTs[counter] = transform.GetChild(i).GetComponent<RectTransform>();
					// Width over height is kept so each child's height can be recomputed from its
					// scaled width below.
					aspectRatios[counter] = RTs[counter].rect.width/RTs[counter].rect.height;
					totalWidth += RTs[counter++].rect.width;
				}
			}
			
			if(AttemptSnugFit) {
				var screenWidth = 0f;
				for(int i = 0; i < RTs.Length; i++) {
					// Sums widths after scaling each child to the row height, e.g. a 200x100 child
					// in a 50-high row adds 100.
					screenWidth += RTs[i].rect.width / (RTs[i].rect.height / myRectTransform.rect.height);
				}
				
				if(screenWidth > myRectTransform.rect.width) {
					// Too wide at row height: shrink everything so the unscaled total fills the
					// row width exactly.
					scaleValue = myRectTransform.rect.width/totalWidth;
				}
				else if(RTs.Length > 0) {
					// Fits at row height: scale by the first child's height ratio, so the row
					// height is assumed equal for all children.
					scaleValue = (1/(RTs[0].rect.height / myRectTransform.rect.height));
				}
				
			}
			
			// hey presto! Here's comes the fun stuff! SetNowits! (How could I resist?)
			// Load counters!
			float pos = myRectTransform.rect.width/2f - totalWidth/2 * scaleValue;
			
			// Loop through each
			for(int i = 0; i < ChildCount; i++) {
				// SetNowit!
				RTs[i].SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, pos, RTs[i].rect.width * scaleValue);
				// Height comes from the just-scaled width and the stored ratio, preserving each
				// child's aspect.
				RTs[i].SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, RTs[i].rect.width / aspectRatios[i]);
				// Advance
				pos += RTs[i].rect.width;
			}
		}
		
		// Reset our size checks
		oldChildCount = ChildCount;
		oldScreenWidth = Screen.width;
		oldRectHeight = myRectTransform.rect.height;
		oldRectWidth = myRectTransform.rect.width;
	}
}

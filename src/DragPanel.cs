/*
 * Lets the user drag a UI panel with the mouse while keeping it inside its parent rectangle.
 * OnDrag shifts the panel by the input delta in canvas units. Update also runs on demand through
 * ManualClamp. It first calls LevelEditor2.Instance.ResolveDrag if the position moved since the
 * previous pass, then snaps any edge that crossed the parent back onto it.
 */
using UnityEngine;

public class DragPanel : MonoBehaviour {

	private Vector2 pointerOffset;
	private RectTransform canvasRectTransform;
	private RectTransform myRectTransform;
	private RectTransform parentRectTransform;

	/// <summary>
	/// Position after the previous clamp, so a move made by the clamp itself is never counted as a
	/// drag.
	/// </summary>
	private Vector2 oldAnchoredPos;

    public MonoBehaviour TargetBehaviour;
    public string TargetRoutine;

	void Awake(){
		Canvas canvas = GetComponentInParent<Canvas>();
		if (canvas != null) {
			canvasRectTransform = canvas.transform as RectTransform;
			myRectTransform = GetComponent<RectTransform>();
			parentRectTransform = transform.parent.GetComponent<RectTransform>();
			parentRectTransform.GetWorldCorners(parentPoints);
		}

        oldAnchoredPos = myRectTransform.anchoredPosition;
	}

	/// <summary>
	/// Reused corner buffers, in world space: index 0 is bottom-left and index 2 is top-right.
	/// </summary>
	Vector3[] childPoints = new Vector3[4];
	Vector3[] parentPoints = new Vector3[4];
	void Update(){
        if (myRectTransform.anchoredPosition != oldAnchoredPos && TargetBehaviour && !string.IsNullOrEmpty(TargetRoutine))
            LevelEditor2.Instance.ResolveDrag();

		myRectTransform.GetWorldCorners(childPoints);
		parentRectTransform.GetWorldCorners(parentPoints);
		if(childPoints[0].x < parentPoints[0].x) //resize from the left if the panel goes out horizontally
			myRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, myRectTransform.rect.width);
		if(childPoints[2].y > parentPoints[2].y) //resize from the top if the panel goes out vertically
			myRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, myRectTransform.rect.height);
		if(childPoints[2].x > parentPoints[2].x) //resize from the right if the panel goes out horizontally
			myRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, myRectTransform.rect.width);
		if(childPoints[0].y < parentPoints[0].y) //resize from the bottom if the panel goes out vertically
			myRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, myRectTransform.rect.height);

        oldAnchoredPos = myRectTransform.anchoredPosition;
	}

    public void ManualClamp()
    {
        this.Update();
    }

    public void OnDrag() {
		Vector2 delta = new Vector2(Input.GetAxis("MouseX"), Input.GetAxis("MouseY"));
		// Scales the axis deltas by canvas units per screen pixel. For example, a 1920-wide canvas
		// on a 960-pixel screen turns a delta of 3 into 6 units.
		Vector2 clmp = new Vector2(delta.x * (canvasRectTransform.rect.width / Screen.width), delta.y * (canvasRectTransform.rect.height / Screen.height));
		myRectTransform.anchoredPosition += clmp;
    }
}

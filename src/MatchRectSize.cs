/*
 * Gives DestinationRect the width and height of SourceRect, placed against the chosen horizontal
 * and vertical parent edges with Offsets as the insets. This runs every frame, in the editor as
 * well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MatchRectSize : MonoBehaviour {

	public RectTransform DestinationRect;
	public RectTransform SourceRect;
	public RectTransform.Edge HorizontalEdge;
    public bool Realtime = true;
    public RectTransform.Edge VerticalEdge = RectTransform.Edge.Top;
	public Vector2 Offsets = Vector2.zero;

    void Start(){
        // With Realtime off, Update is forced to run once so the size is still matched at start.
        if (!Realtime)
        {
            Realtime = true;
            Update();
            Realtime = false;
        }
    }
	
	void Update () {
        if (!Realtime || !DestinationRect || !SourceRect)
            return;

		DestinationRect.SetInsetAndSizeFromParentEdge(HorizontalEdge, Offsets.x, SourceRect.rect.width);
		DestinationRect.SetInsetAndSizeFromParentEdge(VerticalEdge, Offsets.y, SourceRect.rect.height);
	}
}

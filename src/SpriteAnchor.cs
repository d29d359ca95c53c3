/*
 * Places a sprite at a viewport point of CamMobile.Instance.Camera, optionally rescaling it by
 * CamMobile.SizeMultiplier. It then shifts the sprite so that its ImageAnchor point, rather than
 * its pivot, lands on that spot, and it keeps the original z. Reposition reruns the same steps.
 */
using UnityEngine;

public class SpriteAnchor : MonoBehaviour, IDontPause {
	
	public bool AdjustForScale;
	public Vector2 ScreenAnchor;
	
	public Vector2 ImageAnchor;
	public Vector2 ImagePivot = new Vector2(.5f, .5f);
	
	private Vector3 baseScale;
	private bool baseScaleStored;
	
	void Start(){
		
		float oldZ = transform.position.z;
		
		if (AdjustForScale){
			// The base scale is captured only once, so later Reposition calls scale the original
			// size instead of an already multiplied one.
			if (!baseScaleStored){
				baseScale = transform.localScale;
				baseScaleStored = true;
			}
			transform.localScale = baseScale * CamMobile.SizeMultiplier;
		}
		
		transform.position = CamMobile.Instance.Camera.ViewportToWorldPoint(new Vector3(ScreenAnchor.x, ScreenAnchor.y, 100));
		
		// For example, a texture rect 100 wide at scale 0.01 is 1 unit wide, and a pivot of 0.5
		// with an anchor of 0 shifts it +0.5.
		Vector3 original = new Vector3(this.GetComponent<SpriteRenderer>().sprite.textureRect.width, this.GetComponent<SpriteRenderer>().sprite.textureRect.height, 0);
		original *= transform.localScale.x;
		
		Vector3 pivotVector = new Vector3(original.x * ImagePivot.x, original.y * ImagePivot.y);
		Vector3 anchorVector = new Vector3(original.x * ImageAnchor.x, original.y * ImageAnchor.y);
		
		transform.position += pivotVector - anchorVector;
		
		// The viewport conversion used a depth of 100, so the earlier z is restored here.
		transform.position = new Vector3(transform.position.x, transform.position.y, oldZ);
	}
	
	public void Reposition(){
		Start();
	}
}

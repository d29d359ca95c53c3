/*
 * Start disables this component and waits each frame for CamMobile.Instance. It then caches the
 * canvas, canvas rect and own rect and re-enables the component. It turns itself off again when
 * CamMobile.CalculateScreenInches() reaches MaxScreenSizeInches.
 */
using UnityEngine;
using System.Collections;

public class FitPhysicalSize : MonoBehaviour {
	public enum SetTo { SetToWidth, SetToHeight }
	public float MaxScreenSizeInches = 6.5f;
	public float Inches = 1f;
	public SetTo MinSize;
	
	Canvas Canvas;
	RectTransform ScreenRect;
	RectTransform myRect;
	float setSize;
	
	void Start() {
		enabled = false;
		StartCoroutine(start());
	}
	
	IEnumerator start() {
		// Our Net!
		while(!CamMobile.Instance)
			yield return null;
		Canvas = GetComponentInParent<Canvas>();
		ScreenRect = Canvas.GetComponent<RectTransform>();
		myRect = GetComponent<RectTransform>();
		if(MinSize == SetTo.SetToWidth) {
		}
		enabled = true;
		if(CamMobile.CalculateScreenInches() >= MaxScreenSizeInches) {
			enabled = false;
		}
	}
	
	void Update() {
		
	}
}

/*
 * Animates UI screen changes with three extra cameras cloned from the CamMobile camera at Start,
 * stacked at depths 10, 11 and 12 with separate culling masks. Fling moves a canvas onto a free
 * camera, zooms out, and throws that camera off in a random direction. Slide pans a canvas
 * sideways across two cameras while cross-fading world map images. FlingIngame slides the in-game
 * camera off to the right. Every coroutine holds the static IsTransitioning true while it runs.
 * CamPrep moves a canvas into world space on a transition camera and disables input until release,
 * and CamResolve returns it to screen space on the main camera.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CamTransition : MonoBehaviour {
	public static CamTransition Instance = null;
	/// <summary>
	/// True while the in-game transition camera is enabled, which is only during the in-game fling
	/// coroutines.
	/// </summary>
	public static bool IsQuittingLevel { get { return Instance.camIngame.enabled; } }
	
	public GameObject EventSystemObj;
	private EventSystem EventSystem;
	public float ShrinkSize = 0.67f;
	public float SlideTime = 0.5f;
	/// <summary>
	/// Durations in seconds for the zoom, the hold, and the throw phases of a fling.
	/// </summary>
	public float ShrinkTime, PauseTime, FlingTime;
	/// <summary>
	/// Culling masks that slide gives to cam1 and cam2 while both are panning.
	/// </summary>
	public LayerMask UI1and2, UI2and3;
	public Image[] WorldMapImages;
	
	public LayerMask IngameMask;
	internal Camera cam1, cam2, camIngame;
	
	public static bool IsTransitioning;
	private Camera oldCamera;
	private int iUI = 5;
	/// <summary>
	/// Sorting layer flingIngame moves the canvas onto during its fling, restoring the old one
	/// afterwards.
	/// </summary>
	private string strBackground = "Background";

	// Use this for initialization
	void Start () {
		Instance = this;
		EventSystem = EventSystemObj.GetComponent<EventSystem>();
		GameObject camGO = new GameObject("Cam Transition 1");
		camGO.transform.position = CamMobile.Instance.transform.position;
		Camera cam = camGO.AddComponent<Camera>();
		// Each clone copies the main camera's settings but renders straight to the screen, starts
		// disabled, and clears only depth, so it draws over the lower-depth cameras.
		cam.CopyFrom(CamMobile.Instance.Camera);
		cam.targetTexture = null;
		cam.depth = 10;
		cam.enabled = false;
		// cam1 draws only layer 21 and cam2 only layer 22; fling and slide put canvases on those
		// layers to choose which camera shows them.
		cam.cullingMask = 1<<21;
		cam.clearFlags = CameraClearFlags.Depth;
		cam1 = cam;
		
		camGO = new GameObject("Cam Transition 2");
		camGO.transform.position = CamMobile.Instance.transform.position;
		cam = camGO.AddComponent<Camera>();
		cam.CopyFrom(CamMobile.Instance.Camera);
		cam.targetTexture = null;
		cam.depth = 11;
		cam.enabled = false;
		cam.cullingMask = 1<<22;
		cam.clearFlags = CameraClearFlags.Depth;
		cam2 = cam;
		
		camGO = new GameObject("Cam Transition Ingame");
		camGO.transform.position = CamMobile.Instance.transform.position;
		cam = camGO.AddComponent<Camera>();
		cam.CopyFrom(CamMobile.Instance.Camera);
		cam.targetTexture = null;
		cam.depth = 12;
		cam.enabled = false;
		cam.cullingMask = IngameMask;
		cam.clearFlags = CameraClearFlags.Depth;
		camIngame = cam;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void DisableCanvasesDuringTransition() {
		StartCoroutine(disableCanvases());
	}
	
	/// <summary>
	/// Each call starts its own copy; slide starts two. Every copy waits on the shared static
	/// IsTransitioning before turning the EventSystem back on.
	/// </summary>
	IEnumerator disableCanvases() {
		//It's critical to wait until all touches are done before disabling the EventSystem.
		bool passTest = false;
		do {
			if (XNAGame.IsMobile && Input.touchCount == 0) {
				passTest = true;
			} else if (!XNAGame.IsMobile && !Input.GetMouseButton(0)) {
				passTest = true;
			}
			// The release check runs before this yield, so the EventSystem is disabled one frame
			// after release is first seen.
			yield return null;
		} while (!passTest);
		//Now disable the EventSystem and get to the transition.
		EventSystem.enabled = false;
		while (CamTransition.IsTransitioning) {
			yield return 0;
		}
		EventSystem.enabled = true;
	}
	
	public void Fling2(GameObject go) {
		Fling(go.GetComponent<Canvas>());
	}
	
	public void Fling(Canvas canvas) {
		// Only a state with both cameras busy is refused, because freeCam hands out whichever one
		// is idle.
		if (Instance.cam1.enabled && Instance.cam2.enabled) {
			print("Can't transition, both cameras in use.");
			return;
		}
		
		if (!canvas) {
			canvas = GetComponentInParent<Canvas>();
		}
		
		// The coroutine is started on the singleton, so it runs there even when this method is
		// reached through another component.
		Instance.StartCoroutine(Instance.fling(canvas));
	}
	
	IEnumerator fling(Canvas canvas) {
		IsTransitioning = true;
		oldCamera = canvas.worldCamera;
		
		CamPrep(canvas, false);
		int oldLayer = canvas.gameObject.layer;
		// Puts the canvas on the layer its assigned camera culls; CamResolve later restores the
		// original layer.
		canvas.gameObject.layer = (canvas.worldCamera == cam1 ? 21 : 22);
		yield return new WaitForSeconds(0.1f);
		
		float size = canvas.worldCamera.orthographicSize;
		for (float f = 0; f <= ShrinkTime; f += Time.deltaTime) {
			// Zooms out by raising the orthographic size: with ShrinkSize 0.67, a size of 5 grows
			// to about 7.46, so the canvas appears at about 67% scale.
			canvas.worldCamera.orthographicSize = Mathf.Lerp(size, size / ShrinkSize, f / ShrinkTime);
			yield return 0;
		}
		// The loop can stop short of ShrinkTime, so the final size is set exactly here.
		canvas.worldCamera.orthographicSize = size / ShrinkSize;
		
		yield return new WaitForSeconds(PauseTime);
		
		Vector3 vecFling = Vector3.zero;
		// The integer Range excludes its upper bound, giving 0 to 3, one per direction.
		int i = UnityEngine.Random.Range(0, 4);
		if (i == 0) {
			vecFling = Vector3.right;
		} else if (i == 1) {
			vecFling = Vector3.left;
		} else if (i == 2) {
			vecFling = Vector3.up;
		} else {
			vecFling = Vector3.down;
		}
		for (float f = 0; f <= FlingTime; f += Time.deltaTime) {
			// The camera moves at 10000 units per second for FlingTime seconds.
			canvas.worldCamera.transform.position += vecFling * 10000 * Time.deltaTime;
			yield return 0;
		}
		
		CamResolve(canvas, oldLayer);
		
		// CamResolve has just pointed the canvas at the main camera; this restores whichever
		// camera it had before the fling.
		canvas.worldCamera = oldCamera;
		IsTransitioning = false;
	}
	
	public void FlingIngame() {
		if (Instance.cam1.enabled && Instance.cam2.enabled) {
			print("Can't transition, both cameras in use.");
			return;
		}
		
		Instance.StartCoroutine(Instance.flingIngameNew());
	}
	
	/// <summary>
	/// Variant that also puts the canvas on cam1 with a skybox clear and a layer-5 mask beneath the
	/// sliding in-game camera, then hands the canvas back to the main camera in screen space.
	/// </summary>
	IEnumerator flingIngame(Canvas canvas) {
		IsTransitioning = true;
		CamPrep(canvas, cam1, true);
		cam1.clearFlags = CameraClearFlags.Skybox;
		cam1.cullingMask = 1<<5;
		camIngame.enabled = true;
		
		DisableCanvasesDuringTransition();
		
		string strSortingLayer = canvas.sortingLayerName;
		canvas.sortingLayerName = strBackground;
		
		Vector3 vecFling = Vector3.right;
		Vector3 vecStart = camIngame.transform.position;
		for (float f = 0; f <= FlingTime; f += Time.deltaTime) {
			// Slides 1.2 screen widths to the right: with a CamMobile width of 10, the camera ends
			// 12 units right of where it started.
			camIngame.transform.position = Vector3.Lerp(vecStart, vecStart + (vecFling) * CamMobile.Instance.width * 1.2f, f / FlingTime);
			yield return 0;
		}
		
		cam1.clearFlags = CameraClearFlags.Depth;
		cam1.cullingMask = 1<<21;
		
		canvas.worldCamera.enabled = false;
		canvas.worldCamera = CamMobile.Instance.Camera;
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		CamMobile.Instance.Camera.enabled = true;
		camIngame.transform.position = CamMobile.Instance.transform.position;
		camIngame.orthographicSize = CamMobile.Instance.Camera.orthographicSize;
		camIngame.enabled = false;
		
		canvas.sortingLayerName = strSortingLayer;
		IsTransitioning = false;
	}
	
	IEnumerator flingIngameNew() {
		IsTransitioning = true;
		camIngame.enabled = true;
		
		DisableCanvasesDuringTransition();
		
		Vector3 vecFling = Vector3.right;
		Vector3 vecStart = camIngame.transform.position;
		for (float f = 0; f <= FlingTime; f += Time.deltaTime) {
			camIngame.transform.position = Vector3.Lerp(vecStart, vecStart + (vecFling) * CamMobile.Instance.width * 1.2f, f / FlingTime);
			yield return 0;
		}
		
		// Realigns the in-game camera with the main camera so the next transition starts from the
		// same view.
		camIngame.transform.position = CamMobile.Instance.transform.position;
		camIngame.orthographicSize = CamMobile.Instance.Camera.orthographicSize;
		camIngame.enabled = false;
		
		IsTransitioning = false;
	}
	
	public void Slide(Canvas canvas) {
		// Slide uses both cameras, so it refuses if either one is busy.
		if (Instance.cam1.enabled || Instance.cam2.enabled) {
			print("Can't transition, both cameras in use.");
			return;
		}
		
		// The same canvas is both the outgoing and the incoming view.
		Instance.StartCoroutine(Instance.slide(canvas, canvas, Vector3.left));
	}
	
	public void SlidePrev(Canvas canvas) {
		if (Instance.cam1.enabled || Instance.cam2.enabled) {
			print("Can't transition, both cameras in use.");
			return;
		}
		
		Instance.StartCoroutine(Instance.slide(canvas, canvas, Vector3.right));
	}
	
	IEnumerator slide(Canvas canvasPrev, Canvas canvasNext, Vector3 dir) {
		IsTransitioning = true;
		
		CamPrep(canvasPrev, cam1, false);
		CamPrep(canvasNext, cam2, true);
		
		// cam2 starts one screen width away in dir; both cameras then move by -dir, so cam2 ends
		// where it began and cam1 ends one width away.
		cam2.transform.position += dir * CamMobile.Width;
		
		cam1.cullingMask = 1<<22;
		cam1.clearFlags = CameraClearFlags.Skybox;
		
		int oldLayer1 = canvasPrev.gameObject.layer;
		int oldLayer2 = canvasNext.gameObject.layer;
		canvasPrev.gameObject.layer = 21;
		canvasNext.gameObject.layer = 22;
		WorldMapImages[Campaign.Instance.Stage].gameObject.layer = 23;
		int oldIndex = -1;
		if (dir == Vector3.left) {
			// Stages wrap over indices 0 to 5: sliding left from stage 0 fades image 5, and
			// sliding right from stage 5 fades image 0.
			oldIndex = (Campaign.Instance.Stage == 0 ? 5 : Campaign.Instance.Stage - 1);
		} else {
			oldIndex = (Campaign.Instance.Stage == 5 ? 0 : Campaign.Instance.Stage + 1);
		}
		WorldMapImages[oldIndex].enabled = true;
		WorldMapImages[oldIndex].gameObject.layer = 21;
		
		cam1.cullingMask = UI1and2;
		cam2.cullingMask = UI2and3;
		
		Vector3 nextStart = cam2.transform.position;
		Vector3 prevStart = cam1.transform.position;
		
		yield return new WaitForSeconds(0.1f);
		
		// Cross-fade: the previous stage image goes from opaque to clear while the current one
		// goes from clear to opaque.
		Color cOld = Color.white, cNew = new Color(1, 1, 1, 0);
		WorldMapImages[Campaign.Instance.Stage].color = cNew;
		for (float f = 0; f <= SlideTime; f += Time.deltaTime) {
			cam1.transform.position = Vector3.Lerp(prevStart, prevStart - dir * CamMobile.Width, f / SlideTime);
			cam2.transform.position = Vector3.Lerp(nextStart, nextStart - dir * CamMobile.Width, f / SlideTime);
			cOld.a = Mathf.Lerp(1, 0, f / SlideTime);
			cNew.a = Mathf.Lerp(0, 1, f / SlideTime);
			WorldMapImages[oldIndex].color = cOld;
			WorldMapImages[Campaign.Instance.Stage].color = cNew;
			WorldMapImages[Campaign.Instance.Stage].enabled = true;
			yield return 0;
		}
		// The loop may end before SlideTime, so both cameras are snapped to their end positions.
		cam1.transform.position = prevStart - dir * CamMobile.Width;
		cam2.transform.position = nextStart - dir * CamMobile.Width;
		
		CamResolve(canvasPrev, oldLayer1);
		CamResolve(canvasNext, oldLayer2);
		
		// CamResolve disables every canvas it resolves, so only the incoming one is switched back
		// on.
		canvasNext.enabled = true;
		WorldMapImages[oldIndex].enabled = false;
		WorldMapImages[oldIndex].color = Color.white;
		WorldMapImages[Campaign.Instance.Stage].color = Color.white;
		cam1.enabled = cam2.enabled = false;
		cam1.cullingMask = 1<<21;
		cam1.transform.position = CamMobile.Instance.transform.position;
		cam1.clearFlags = CameraClearFlags.Depth;
		
		IsTransitioning = false;
	}
	
	/// <summary>
	/// freeCam returns null when both cameras are busy; Fling checks for that before reaching here.
	/// </summary>
	void CamPrep(Canvas canvas, bool disableMainCamera) {
		canvas.worldCamera = freeCam();
		canvas.renderMode = RenderMode.WorldSpace;
		canvas.worldCamera.enabled = true;
		CamMobile.Instance.Camera.enabled = !disableMainCamera;
		
		DisableCanvasesDuringTransition();
	}
	
	void CamPrep(Canvas canvas, Camera cam, bool disableMainCamera) {
		canvas.worldCamera = cam;
		canvas.renderMode = RenderMode.WorldSpace;
		canvas.worldCamera.enabled = true;
		CamMobile.Instance.Camera.enabled = !disableMainCamera;
		
		DisableCanvasesDuringTransition();
	}
	
	/// <summary>
	/// Resets the transition camera to the main camera's position and size, moves the canvas back
	/// to screen space on the main camera, hides the canvas, restores its layer, and turns the main
	/// camera back on.
	/// </summary>
	void CamResolve(Canvas canvas, int oldLayer) {
		canvas.worldCamera.transform.position = CamMobile.Instance.transform.position;
		canvas.worldCamera.orthographicSize = CamMobile.Instance.Camera.orthographicSize;
		canvas.worldCamera.enabled = false;
		canvas.worldCamera = CamMobile.Instance.Camera;
		if (canvas.worldCamera == cam1) {
			canvas.worldCamera.cullingMask = 1<<21;
		} else if (canvas.worldCamera == cam2) {
			canvas.worldCamera.cullingMask = 1<<22;
		}
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.enabled = false;
		canvas.gameObject.layer = oldLayer;
		CamMobile.Instance.Camera.enabled = true;
	}
	
	/// <summary>
	/// cam1 is preferred; cam2 is returned only when cam1 is already in use.
	/// </summary>
	Camera freeCam() {
		if (!cam1.enabled) {
			return cam1;
		}
		if (!cam2.enabled) {
			return cam2;
		}
		return null;
	}
}

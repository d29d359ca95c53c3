/*
 * Base for fullscreen image effects on a camera. Unless IgnorePPGrab is set, Awake looks up the
 * PostProcessGrab and PostProcessDraw components. SubBlit either blits directly or chains through
 * the grab's temporary textures. LateUpdate turns the effect off outside a level when OnlyIngame
 * is set, and OnDestroy releases any temporary textures.
 */
using UnityEngine;

public class FullscreenFX : MonoBehaviour, IDontPause {
	public float Depth;
	public float Scale = 1;
	public Material[] Materials;
	public bool IgnorePPGrab;
	public bool OnlyIngame = true;
	
	internal PostProcessGrab PPGrab;
	internal PostProcessDraw PPDraw;
	public RenderTexture rtInterim;
	private Camera Camera;
	internal bool isFirstPP;
	internal bool isLastPP;
	
	private RenderTexture tempRT;
	
	void OnDestroy() {
		// Any exception while releasing the textures is swallowed, so destruction continues.
		try {
			if (tempRT) {
				RenderTexture.ReleaseTemporary(tempRT);
			}
			if (Camera.targetTexture) {
				RenderTexture.ReleaseTemporary(Camera.targetTexture);
			}
		} catch {}
	}
	
	// Use this for initialization
	void Awake () {
		Camera = GetComponent<Camera>();
		if (IgnorePPGrab) {
			return;
		}
		PPGrab = GetComponent<PostProcessGrab>();
		if (PPGrab && PPGrab.enabled) {
			Reset();
		}
		PPDraw = GetComponent<PostProcessDraw>();
	}
	
	public void Reset() {
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (OnlyIngame && enabled && LevelLoader.LevelCurrent == null) {
			enabled = false;
		}
	}
	
	public void SubBlit(RenderTexture src, RenderTexture dest, Material material) {
		if (PPGrab && PPGrab.enabled) {
			// Example: a 1920×1080 screen with DownScale 0.5 gives a 960×540 texture with a 16-bit
			// depth buffer.
			rtInterim = RenderTexture.GetTemporary((int)(Screen.width * PPGrab.DownScale), (int)(Screen.height * PPGrab.DownScale), 16);
			if (PPGrab.RTSource) {
				// Later calls read the previous result from RTSource and release it; the first
				// call reads the grab's own RenderTexture. Each result is then stored as the new
				// RTSource.
				Graphics.Blit(PPGrab.RTSource, rtInterim, material);
				RenderTexture.ReleaseTemporary(PPGrab.RTSource);
			} else {
				Graphics.Blit(PPGrab.RenderTexture, rtInterim, material);
			}
			PPGrab.RTSource = rtInterim;
		} else {
			Graphics.Blit(src, dest, material);
		}
	}
}

/*
 * Sets up an orthographic camera whose world units match screen pixels, with world origin at the
 * screen's lower-left corner. Awake also preloads pooled sprite holders and textured quads as the
 * camera's children, filling the static quad lists in SpriteBatch2 that its Start relies on. Start
 * builds a hidden mask camera with its own render texture and the named render targets. Each frame
 * the camera sits at its default position plus any in-game shake offset.
 */
using UnityEngine;
// DEVNOTE: Camera corresponds with spritebatch.
public class MainCamera : MonoBehaviour {
    
    #region Variables

	// Scripting References
	internal Camera  Camera;
	/// <summary>
	/// Set in Awake so other scripts' Start methods, such as SpriteBatch2's, can read TotalSprites
	/// from it.
	/// </summary>
	public	static	MainCamera	Instance;
	internal Transform			transform;

    // Misc References
    public  GameObject  TexQuadPrefab;

	// Mask Cameras
	internal Camera			MaskCamera;
	internal RenderTexture	MaskRT;
    internal RenderTarget   rtElevatorMask;
    internal RenderTarget   rtHeatBlob;
    internal RenderTarget   rtSelectBlur;
    internal RenderTarget   rtTextBlur;
    internal RenderTarget   rtBubbles;
    internal RenderTarget   rtBlood;
    internal RenderTarget   rtNextUp;

    // LSO Mask
    public RenderTexture    PeakAtBlood1;
    public RenderTexture    PeakAtBlood2;
    public RenderTexture    InvertLSOMask;

    // Position
    internal Vector3    vecInitPos;
    /// <summary>
    /// Canvas-aligned rest position; Update adds shake to it every frame, so moving transform
    /// elsewhere is overwritten.
    /// </summary>
    private Vector3     vecDefaultPos;
    private Vector3     vecShake;
    
    // Capacity
    public  int TotalSprites = 2048;
    public  int TexQuads     = 128 ;
 
    #endregion
    
    void Awake() {
		Instance 	= this;
		transform 	= base.transform;
		// Captured before the canvas offset so RefreshCameraPosition can restart from it and
		// offsets never accumulate.
		vecInitPos	= transform.position;
		Camera 		= GetComponent<Camera>();
        
        // Offset position and orthographic size for our canvas dimensions.
        // vecDefaultPos is the only position used for rendering based on RefreshCameraPosition
        Camera.orthographicSize = Screen.height * 0.5f;
        // For 1280x720 the size becomes 360 and the camera moves by (640, 360), putting world
        // (0,0) at the bottom-left pixel.
        transform.position += new Vector3(Screen.width * 0.5f, Screen.height * 0.5f);
        vecDefaultPos = transform.position;

        // Preload placeholder SpriteHolder objects.
        // We're also appending these holders as children of this camera.
        for (int i = 0; i < TotalSprites; i++) {
            Transform srHolder = new SpriteHolder(null, "Placeholder Sprite " + i).Transform;
            // Parenting to the camera makes the pooled holders follow it, shake included.
            srHolder.parent = transform;
        }

        for (int i = 0; i < TexQuads; i++) {
            GameObject tqHelper = Instantiate(TexQuadPrefab);
            tqHelper.transform.parent = transform;
            SpriteBatch2.TexQuadTransforms.Add(tqHelper.transform);
            SpriteBatch2.TexQuadRenderers.Add(tqHelper.GetComponent<MeshRenderer>());
            SpriteBatch2.TexQuadMaterials.Add(Instantiate(tqHelper.GetComponent<MeshRenderer>().material) as Material);
            // Count-1 is the quad just added, so the transform, renderer and material lists stay
            // index-aligned; each quad gets its own material copy.
            SpriteBatch2.TexQuadRenderers[SpriteBatch2.TexQuadRenderers.Count-1].material = SpriteBatch2.TexQuadMaterials[SpriteBatch2.TexQuadRenderers.Count-1];
            // Pooled quads start hidden until drawing code enables them.
            SpriteBatch2.TexQuadRenderers[SpriteBatch2.TexQuadRenderers.Count-1].enabled = false;
        }
    }

	/// <summary>
	/// Recomputes the camera offset for the given size, then derives a 1280-wide logical screen and
	/// a centred title-safe rectangle in CTMain.
	/// </summary>
	public static void RefreshCameraPosition(int width, int height) {
		float w = (float)width;
		float h = (float)height;

		Instance.Camera.orthographicSize 	= height * 0.5f;
		Instance.transform.position 		= Instance.vecInitPos;
		Instance.transform.position 		+= new Vector3(w * 0.5f, h * 0.5f);
		Instance.vecDefaultPos				= Instance.transform.position;

		// Height keeps the aspect ratio: 1280x720 gives 1280 / 1.777... = 720.
		CTMain.SCREENAREA = new Rect(0, 0, 1280, Mathf.Round(1280 / (w / h)));
        float fTitleSafeSize = (CTMain.IsOnPC) ? 0.9f : 0.8f;
		CTMain.TITLESAFEAREA = new Rect(0, 0, (int)(CTMain.SCREENAREA.width * fTitleSafeSize), (int)(CTMain.SCREENAREA.height * fTitleSafeSize));
		// On PC with 1280x720 the safe area is 1152x648, so x = 640 - 576 = 64 and y = 360 - 324 =
		// 36.
		CTMain.TITLESAFEAREA.x = (CTMain.SCREENAREA.center.x - (int)(CTMain.TITLESAFEAREA.width / 2f));
		CTMain.TITLESAFEAREA.y = (CTMain.SCREENAREA.center.y - (int)(CTMain.TITLESAFEAREA.height / 2f));
		CTMain.Instance.vecCenterScreen.x = CTMain.TITLESAFEAREA.center.x;
		CTMain.Instance.vecCenterScreen.y = CTMain.TITLESAFEAREA.center.y;
        print("Camera position refreshed.");
	}

    void Start() {

        // Create a support camera to have simple objects to mask with
		GameObject MaskCamGO	= new GameObject("Camera (Masks)");
				   MaskCamera	= MaskCamGO.AddComponent<Camera>();
					// CopyFrom takes over the main camera's orthographic size and position, so
					// masks line up pixel for pixel.
					MaskCamera.CopyFrom(Camera);
					MaskCamera.depth = -2;
					MaskCamera.clearFlags = CameraClearFlags.SolidColor;
					MaskCamera.backgroundColor = new Color(0f, 0f, 0f, 0f);
					MaskCamGO.gameObject.AddComponent<CaptureLSO>();

        // Create a masking RT so our mask camera and some shaders can access it.
		MaskRT 					= new RenderTexture(Screen.width, Screen.height, 16);
		MaskRT.name 			= "RT Mask";
		MaskRT.filterMode		= FilterMode.Trilinear;
		MaskRT.wrapMode			= TextureWrapMode.Clamp;
		MaskRT.anisoLevel		= 1;
		MaskCamera.targetTexture = MaskRT;
		// Disabled, so it renders into MaskRT only when rendered explicitly, never on its own each
		// frame.
		MaskCamera.enabled		= false;

        // RenderTarget Setup
        rtHeatBlob = new RenderTarget("Heat Blob", Camera, -3);
        rtSelectBlur = new RenderTarget("Selection Blur", Camera, -2.75f);
        rtTextBlur = new RenderTarget("Text Blur", Camera, -2.6f);
        // Culling mask 1024 is bit 10, so this camera sees only objects on layer 10.
        rtTextBlur.Camera.cullingMask = 1024;
        rtBubbles = new RenderTarget("Bubble Normals", Camera, -2.8f);
        rtElevatorMask = new RenderTarget("Elevator Mask", Camera, -3.5f);
        rtBlood = new RenderTarget("Blood Splatters", Camera, -3.1f);
        rtNextUp = new RenderTarget("Next Up", Camera, -2.5f);
    }

    void Update() {
        // Pressing M forces a 1280x720 layout.
        if (Input.GetKeyDown(KeyCode.M)) RefreshCameraPosition(1280, 720);

        // Make camera shake, if possible.
        if (CTMain.CTIngame != null) {
            // When no in-game object exists, vecShake keeps its last value.
            vecShake.x = CTIngame.ShakeOffset.x;
            vecShake.y = CTIngame.ShakeOffset.y;
            vecShake.z = 0;
        }

        transform.position = vecDefaultPos + vecShake;
    }
}

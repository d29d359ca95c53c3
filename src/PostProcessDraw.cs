/*
 * Creates a screen-sized render texture with a 24-bit depth buffer and points the CamMobile camera
 * at it, so that camera draws off-screen; the texture is released when this is destroyed.
 */
using UnityEngine;

public class PostProcessDraw : MonoBehaviour
{
	public Camera CamMobile;

	internal RenderTexture RenderTexture = null;

	void Awake()
	{
		
	}

	void Start()
	{
		RenderTexture = new RenderTexture(Screen.width, Screen.height, 24);
		RenderTexture.name = "Render Texture";
		RenderTexture.filterMode = FilterMode.Trilinear;
		RenderTexture.anisoLevel = 1;

		RenderTexture.Create();

		CamMobile.targetTexture = RenderTexture;
	}

	void Update ()
	{
		
	}

	void OnPostRender()
	{
		
	}

	void OnDestroy()
	{
		if (RenderTexture) RenderTexture.Release();
	}
}

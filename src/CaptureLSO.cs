/*
 * On mobile, copies the whole screen after this camera renders into a mipmapped ARGB32 texture,
 * hands it to CTIngame.texNonProLSOMask and sets the global shader int _iNoUVFlipping to 1.
 */
using UnityEngine;

public class CaptureLSO : MonoBehaviour
{
	public Texture2D RenderResult;
	
	void Start ()
	{
	}
	
	void Update ()
	{
	}
	
	void OnPostRender()
	{
		// A non-null RenderResult blocks later captures, so the copy runs once per component.
		if (XNAGame.IsMobile && RenderResult == null)
		{
			Camera camera = GetComponent<Camera>();
			RenderResult = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, true);
			Rect regionToRead = new Rect(0, 0, Screen.width, Screen.height);

			RenderResult.ReadPixels(regionToRead, 0, 0, true);
			RenderResult.Apply();
			CTIngame.texNonProLSOMask = RenderResult;
			Shader.SetGlobalInt("_iNoUVFlipping", 1);
		}
	}
}

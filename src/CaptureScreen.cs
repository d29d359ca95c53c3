using UnityEngine;

public class CaptureScreen : MonoBehaviour
{
	public RenderTexture RenderTexture;
	
	void Start ()
	{
	}
	
	void Update ()
	{
	}
	
	/// <summary>
	/// Copies every frame into RenderTexture and still passes the source through, so the screen is
	/// unchanged.
	/// </summary>
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if (RenderTexture == null)
		{
			// Created at the first frame's screen size and never resized afterwards.
			RenderTexture = new RenderTexture(Screen.width, Screen.height, 0);
		}
		
		Graphics.Blit(source, RenderTexture);
		
		// Draw normal FX buffer to the main draw buffer
		Graphics.Blit(source, destination);
	}
}

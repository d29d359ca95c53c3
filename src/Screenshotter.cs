/*
 * Captures one frame to a PNG file. TakeScreenshot records the path and size and enables the
 * component, and the next OnRenderImage copies the frame, encodes it, writes the file and disables
 * the component again.
 */
using UnityEngine;
using System.IO;

public class Screenshotter : MonoBehaviour
{
	private Camera Camera = null;

	private int PixelsWide = 0;
	private int PixelsHigh = 0;
	
	private RenderTexture rt = null;
	private string Path = string.Empty;

	public Texture2D ScreenshotTex = null;
	
	void Start()
	{
	}
	
	void Update()
	{

	}

	public void TakeScreenshot(string path, int pixelsWide)
	{
		if (!this.Camera) 
		{
			Camera = GetComponent<Camera>();
		}

		this.Path = path;

		this.PixelsWide = pixelsWide;
		// Height follows the camera aspect: 1920 wide at 16:9 gives 1080.
		this.PixelsHigh = (int)(pixelsWide / Camera.aspect);

		this.enabled = true;
	}
	
	void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		this.rt = RenderTexture.GetTemporary (this.PixelsWide, this.PixelsHigh);
		Graphics.Blit (src, rt);

		ScreenshotTex = new Texture2D(this.PixelsWide, this.PixelsHigh);
		ScreenshotTex.ReadPixels(new Rect(0, 0, this.PixelsWide, this.PixelsHigh), 0, 0);

		ScreenshotTex.Apply();

		byte[] bytes = ScreenshotTex.EncodeToPNG();

		try
		{
			// Replaces any existing file; any exception while writing is caught and reported with
			// a message.
			if (File.Exists(this.Path)) File.Delete(this.Path);
			
			FileStream FS = File.Create(this.Path);
			FS.Write(bytes, 0, bytes.Length);
			FS.Close();
			
			print("Screenshot done. " + Time.time);
		}
		catch
		{
			print("Couldn't save screenshot.");
		}

		// Runs after the save attempt whether or not it succeeded.
		RenderTexture.ReleaseTemporary (this.rt);
		this.enabled = false;
	}
}

/*
 * Copies each rendered frame into a temporary texture scaled by DownScale, passes the frame
 * through unchanged, and releases that texture in OnPostRender.
 */
using UnityEngine;

public class PostProcessGrab : MonoBehaviour
{
	public RenderTexture RenderTexture = null;

	internal RenderTexture RTSource;

	public float DownScale = 1.0f;

	public FilterMode FilterMode = FilterMode.Trilinear;

	void Awake()
	{
		this.Reset();
	}

	public void Reset()
	{
		
	}

	void Update()
	{
		
	}

	void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		// 1920×1080 with DownScale 0.5 gives 960×540; the casts drop fractions.
		this.RenderTexture = RenderTexture.GetTemporary((int)(Screen.width * DownScale), (int)(Screen.height * DownScale), 16);

		Graphics.Blit(src, RenderTexture);
		Graphics.Blit(src, dest);
	}

	void OnPostRender()
	{
		if (this.RenderTexture)
		{
			RenderTexture.ReleaseTemporary(this.RenderTexture);
		}
	}



}

/*
 * Sits on a camera and, in OnRenderImage, replaces that camera's output with the texture
 * PostProcessDraw renders into, ignoring the incoming image. Without a PostProcessDraw above it,
 * it disables itself in Start. Toggle switches this camera, the CamMobile camera and
 * PostProcessDraw together, and points CamMobile at the texture or back at the screen.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class PostProcessFinalize : MonoBehaviour, IDontPause
{
	public Camera Camera = null;

	private PostProcessDraw PPDraw = null;

	void Start()
	{
		this.PPDraw = GetComponentInParent<PostProcessDraw>();

		if (!PPDraw) this.enabled = false;
	}

	void Update()
	{
		// Case: Started level editor but didn't load or create a level.
		if (LevelLoader.LevelCurrent == null && LevelEditor2.Instance && LevelEditor2.LevelCurrent == null)
		{
			this.Toggle(false);
		}
	}

	public void Toggle(bool enable)
	{
		this.enabled = enable;
		Camera.enabled = enable;
		if (!PPDraw) PPDraw = PPDraw = GetComponentInParent<PostProcessDraw>();

		CamMobile.Instance.Camera.enabled = enable;

		PPDraw.enabled = enable;
		PPDraw.CamMobile.targetTexture = (enable) ? PPDraw.RenderTexture : null;
	}

	void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		Graphics.Blit(PPDraw.RenderTexture, dest);
	}

}

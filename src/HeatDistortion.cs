/*
 * Applies a heat-distortion material to the camera image in Ingame or Preview. The image passes
 * through unchanged while the end-level message or a message box is shown, when the shader is
 * unsupported, or when FireManager.Fires is an empty list.
 */
using UnityEngine;
using System.Collections;

public class HeatDistortion : MonoBehaviour
{
	public Material HeatDistortionMaterial;
	
	void Start ()
	{
		// Works on a copy, so changes to _Tiling and the screen size don't touch the shared
		// material asset.
		HeatDistortionMaterial = Instantiate(HeatDistortionMaterial) as Material;
		HeatDistortionMaterial.SetFloat("_Width", Screen.width);
		HeatDistortionMaterial.SetFloat("_Height", Screen.height);
		
		StartCoroutine(SetTiling());
	}
	
	IEnumerator SetTiling()
	{
		// Waits until the screen multiplier is set; a tiling of 4 with multiplier 2 then becomes
		// 2.
		while (CTMain.ScreenMatrixMultiplier.x == 0)
		{
			yield return new WaitForEndOfFrame();
		}
		float f = HeatDistortionMaterial.GetFloat("_Tiling");
		HeatDistortionMaterial.SetFloat("_Tiling", f / CTMain.ScreenMatrixMultiplier.x);
	}
	
	void Update ()
	{
	}
	
	void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		if (CTMain.GameState != GameState.Ingame && CTMain.GameState != GameState.Preview)
		{
			Graphics.Blit(src, dest);
		}
		else if (CTMain.CTIngame != null && CTMain.CTIngame.EndLevelMessageVisible)
		{
			Graphics.Blit(src, dest);
		}
		else if (CTHUD.MessageBoxOpen)
		{
			Graphics.Blit(src, dest);
		}
		else if (HeatDistortionMaterial.shader.isSupported == false)
		{
			Graphics.Blit(src, dest);
		}
		else if (FireManager.Fires != null && FireManager.Fires.Count == 0)
		{
			Graphics.Blit(src, dest);
		}
		else
		{
			Graphics.Blit(src, dest, HeatDistortionMaterial);
		}
	}
}

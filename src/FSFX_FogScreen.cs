/*
 * Passes each rendered frame through the first material, and switches itself off once no level is
 * loaded.
 */
using UnityEngine;

public class FSFX_FogScreen: FullscreenFX, IDontPause {
	void Update () {
		if (LevelLoader.LevelCurrent == null) {
			enabled = false;
		}
	}
	
	void OnRenderImage(RenderTexture src, RenderTexture dest) {
		Graphics.Blit(src, dest, Materials[0]);
	}
}

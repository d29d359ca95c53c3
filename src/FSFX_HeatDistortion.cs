/*
 * Passes each frame through the first material, and switches itself off when no level is loaded or
 * while the in-game exit fling runs.
 */
using UnityEngine;

public class FSFX_HeatDistortion : FullscreenFX {
	// Update is called once per frame
	void Update () {
		if (enabled && LevelLoader.LevelCurrent == null) {
			enabled = false;
		}
		if (enabled && CamTransition.IsQuittingLevel) {
			enabled = false;
		}
	}
	
	void OnRenderImage(RenderTexture src, RenderTexture dest) {
		Graphics.Blit(src, dest, Materials[0]);
	}
}

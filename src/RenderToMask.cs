/*
 * Once CamMobile and its camera exist, copies their position, rotation and orthographic size onto
 * this camera, renders it into a new texture, and exposes that texture to all shaders under
 * MaskName.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Camera))]
public class RenderToMask : MonoBehaviour, IDontPause {
	Camera Camera;
	public string MaskName = "_MaskName";
	public int Width = 512;



	void Start() {
		StartCoroutine (start ());
}

	IEnumerator start() {
		// Polls once per frame, so setup is delayed until both exist.
		while (!CamMobile.Instance || !CamMobile.Instance.Camera)
			yield return null;

		Camera = GetComponent<Camera> ();
		transform.position = CamMobile.Instance.transform.position;
		transform.rotation = CamMobile.Instance.transform.rotation;
		Camera.orthographicSize = CamMobile.Instance.Camera.orthographicSize;
		// Height follows the aspect ratio: Width 512 at aspect 2 gives 512 by 256, with a 16-bit
		// depth buffer.
		Camera.targetTexture = new RenderTexture (Width, (int)(Width / Camera.aspect), 16);
		Camera.targetTexture.Create ();
		Camera.targetTexture.name = "Render Texture";
		Shader.SetGlobalTexture (MaskName, Camera.targetTexture);
	}

	void Update () {
	}

	void OnDestroy() {
		Camera.targetTexture.Release ();
	}


}

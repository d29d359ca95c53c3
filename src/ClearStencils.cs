using UnityEngine;

public class ClearStencils : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Clears depth and stencil only; colour is kept, so the black value has no effect.
        GL.Clear(true, false, Color.black);
	}
}

using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Has no fields or behaviour of its own.
/// </summary>
public class CamSolidMask : MonoBehaviour 
{
  
  public CamSolidMask()
  {}


	// Use this for initialization
	void Start() 
  {}


	// Update is called once per frame
	void Update () 
  {}
}

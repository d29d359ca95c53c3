/*
 * A spinning sprite loaded from SteamMgr.Instance.LoadingWheel. It can be coloured and sized in
 * pixels, and it can destroy itself once a Steam file token leaves Token.Tokens.
 */
using UnityEngine;

using System.Collections.Generic;

public class LoadingWheel : MonoBehaviour
{
	private SpriteRenderer SpriteRenderer;
	/// <summary>
	/// Hides the inherited transform property; Awake fills it with the cached transform.
	/// </summary>
	private new Transform transform;
	
	public float SpinSpeed = 180f; // Default - 180 degrees per second
	
	void Awake()
	{
		transform = base.transform;
		SpriteRenderer = base.GetComponent<SpriteRenderer>();
	}

	void Update ()
	{
		// Turns the wheel SpinSpeed degrees per second around its own forward axis, whatever the
		// frame rate.
		transform.Rotate(transform.forward, SpinSpeed * Time.deltaTime);
	}
	
	public static LoadingWheel Create()
	{
		GameObject o = (GameObject)Instantiate(SteamMgr.Instance.LoadingWheel);
		return o.GetComponent<LoadingWheel>();
	}
	
	public static LoadingWheel Create(Vector3 position, float pixels, Color color)
	{
		GameObject o = (GameObject)Instantiate(SteamMgr.Instance.LoadingWheel);
		LoadingWheel wheel = o.GetComponent<LoadingWheel>();
		wheel.SetColor(color);
		wheel.SetPositionAndSize(position, pixels);
		return wheel;
	}
	
	public void SetColor(Color color)
	{
		SpriteRenderer.color = color;
	}
	
	public void SetPositionAndSize(Vector3 position, float pixels)
	{
		transform.position = position;
		// Treats 128 pixels as scale 1, so 64 pixels gives 0.5.
		transform.localScale = Vector3.one * (pixels / 128);
	}
	
	public System.Collections.IEnumerator TrackSteamFileWriting(string levelNameWithCloudPath, bool isDeleting)
	{
		print("++++++++++++++++Token created: " + levelNameWithCloudPath.ToLower());
		// The path is lowercased for both the token and the log, so the key doesn't depend on
		// letter case.
		Token token = new Token(levelNameWithCloudPath.ToLower(), isDeleting);
		// Checks once per frame and destroys the wheel when the token is gone.
		while (Token.Tokens.Contains(token))
			yield return null;
		
		Destroy(gameObject);
	}
}

/*
 * Pairs a texture with the screen position to draw it at.
 */
using UnityEngine;

public class ButtonMsgInfo
{
	public Texture2D Texture;
	public Vector2 Position;

	public ButtonMsgInfo(Texture2D texture, Vector2 position)
	{
		Texture = texture;
		Position = position;
	}
}

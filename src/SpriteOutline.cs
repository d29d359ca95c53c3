/*
 * Draws a selection outline around a LevelObject2 by placing eight copies of its sprite in a ring
 * around it, under a container parented to the object. The copies use the selection material and
 * sit one sorting order below the original, so only their edges show. Match keeps sprite and
 * sorting in step every LateUpdate, and SetVisibility shows or hides all copies in Color.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteOutline : MonoBehaviour
{
	private LevelObject2 Parent = null;

	public Color Color = Color.red;

	public float Offset = 3.0f;

	internal GameObject Container = null;

	private List<SpriteRenderer> Renderers = new List<SpriteRenderer>();

	void Start()
	{
		this.Parent = GetComponent<LevelObject2>();

		this.Container = new GameObject("Sprite Outlines");
		this.Container.transform.position = this.transform.position;
		this.Container.transform.rotation = this.transform.rotation;
		this.Container.transform.localScale = this.transform.localScale;
		// Position, rotation and scale are copied first so the container lines up with the object
		// when parented.
		this.Container.transform.SetParent(this.Parent.transform);

		// Loops over -Offset, 0 and +Offset on each axis and skips the centre, giving eight
		// copies. The steps are counted in whole units, so Offset 0 still ends the loop.
		for (int i = -1; i <= 1; i++)
		{
			for (int j = -1; j <= 1; j++)
			{
				if (i != 0 || j != 0)
				{
					// With Offset 3, the copies sit at (±3, 0), (0, ±3) and (±3, ±3) around the
					// object.
					this.CreateSprite(new Vector3(j * this.Offset, i * this.Offset, 0.0f));
				}
			}
		}

		this.Match();
	}

	private void CreateSprite(Vector3 position)
	{
		GameObject outline = new GameObject("Outline");

		outline.transform.SetParent(this.Container.transform);
		outline.transform.position = this.transform.position + position;
		outline.transform.rotation = this.transform.rotation;
		outline.transform.localScale = Vector3.one;

		SpriteRenderer sRenderer = outline.AddComponent<SpriteRenderer>();
		sRenderer.material = LevelPrefabs.Instance.SelectionMaterial;

		this.Renderers.Add(sRenderer);
	}

	void LateUpdate()
	{
		this.Match();
	}

	void Match()
	{
		foreach (SpriteRenderer renderer in this.Renderers)
		{
			renderer.sprite = this.Parent.Renderer.sprite;

			renderer.sortingLayerID = this.Parent.Renderer.sortingLayerID;
			// One below the original so the copies draw behind it.
			renderer.sortingOrder = this.Parent.Renderer.sortingOrder - 1;
		}
	}

	public void SetVisibility(bool enable)
	{
		foreach (SpriteRenderer renderer in this.Renderers)
		{
			renderer.color = this.Color;
			renderer.enabled = enable;
		}
	}
}

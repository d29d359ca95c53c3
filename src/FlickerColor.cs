/*
 * Keeps fading the sprite's color toward random blends of Color1 and Color2. Each fade lasts a
 * random time between Timespan.x and Timespan.y.
 */
using System;
using UnityEngine;

public class FlickerColor : MonoBehaviour {
	public Vector2 Timespan = Vector2.one;//vector2(min, max)
	public SpriteRenderer Renderer;
	public Color Color1, Color2;
	private float timespan, timer;
	private Color colorStart, colorEnd;
	
	// Use this for initialization
	void Start () {
		if (!Renderer) {
			Renderer = GetComponent<SpriteRenderer>();
		}
		if (!Renderer) {
			enabled = false;
			return;
		}
		// Starting the timer at the full span makes the first Update finish a cycle at once, so
		// fading begins from the renderer's original color.
		timer = timespan = Mathf.Lerp(Timespan.x, Timespan.y, UnityEngine.Random.value);
		colorEnd = Renderer.color;
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		Renderer.color = Color.Lerp(colorStart, colorEnd, timer / timespan);
		if (timer >= timespan) {
			timer = 0;
			// The reached color becomes the next start, so successive fades chain without jumps.
			Renderer.color = colorStart = colorEnd;
			colorEnd = Color.Lerp(Color1, Color2, UnityEngine.Random.value);
			timespan = Mathf.Lerp(Timespan.x, Timespan.y, UnityEngine.Random.value);
		}
	}
}

/*
 * Bounces a button's label sideways while the mouse stays over the button. StartFocus highlights
 * the text and enables Update, which slides the label and then resets and disables itself once the
 * pointer leaves.
 */
using UnityEngine;
using UnityEngine.UI;

public class BounceButton : MonoBehaviour
{
	public Color HighlightColor;
	Color NormalColor;

	Text Text;
	public RectTransform BounceArea;
	RectTransform ButtonArea;
	Camera UICam;

	float timer;
	internal float timeScale = 4;

	// Use this for initialization
	void Awake()
	{
		Text = GetComponentInChildren<Text>();
		ButtonArea = GetComponent<RectTransform>();
		UICam = ButtonArea.GetComponentInParent<Canvas>().worldCamera;
		NormalColor = Text.color;
		enabled = false;
	}

	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
		timer += Time.deltaTime * timeScale;

		// The left inset follows |sin(timer)| from 0 to BounceArea's width; at timeScale 4 one
		// bounce lasts about pi/4, roughly 0.79 s.
		Text.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, BounceArea.rect.width * Mathf.Abs(Mathf.Sin(timer)), Text.rectTransform.rect.width);

		if (RectTransformUtility.RectangleContainsScreenPoint(ButtonArea, Input.mousePosition, UICam))
		{
			
		}
		else
		{
			timer = 0;
			Text.color = NormalColor;
			Text.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, Text.rectTransform.rect.width);
			enabled = false;
		}

	   
	}

	public void StartFocus()
	{
		if (enabled)
			return;
		Text.color = HighlightColor;
		enabled = true;
	}
}

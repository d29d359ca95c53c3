/*
 * Modal message box. Show turns off the GraphicRaycaster of every other enabled canvas so only
 * this one takes input, then shows the text. Close turns those raycasters back on. While a level
 * is loaded, Show and Close each call ManualPause. Escape closes the box and destroys Input2's
 * last info dialog. An instance marked IsDefault becomes the static DefaultDialogBox.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class DialogBox : MonoBehaviour, IDontPause
{
	Canvas Canvas;

	public Text Text;

	public bool BestFit;
	internal AudioSource AudioSource;
	public bool Precache;

	public bool IsDefault;
	public static DialogBox DefaultDialogBox;

	List<Canvas> OtherCanvases = new List<Canvas>();

	void Awake()
	{
		if (IsDefault)
		{
			DefaultDialogBox = this;
		}
	}

	void Start()
	{
		Canvas = GetComponent<Canvas>();

		// Precache shows the canvas with filler text; lateClose hides it about two frames' worth
		// of time later.
		if (Precache)
		{
			Canvas.enabled = true;
			Text.text = "butts";
		}

		AudioSource = GetComponent<AudioSource>();

		if (Precache)
			StartCoroutine(lateClose());
	}

	IEnumerator lateClose()
	{
		yield return new WaitForSeconds(Time.deltaTime * 2f);
		Canvas.enabled = false;
	}

    public static int OpenDialogBoxes = 0;

	void Update()
	{
		if (!Canvas.enabled)
			return;

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Close();
			DeleteInfoDialog();
		}
	}


	public void Show(string text)
	{
		// The list is rebuilt on each Show, so Close only restores the raycasters this Show turned
		// off.
		OtherCanvases.Clear();

		foreach (var c in GameObject.FindObjectsOfType<Canvas>())
		{
			if (c.enabled && c != Canvas)
			{
				var raycaster = c.GetComponent<GraphicRaycaster>();
				if (raycaster != null)
				{
					OtherCanvases.Add(c);
					raycaster.enabled = false;
				}
			}
		}

		Canvas.enabled = true;

		if (LevelLoader.LevelCurrent != null)
		{
			PauseIngame.Instance.ManualPause();
		}

		// Null or empty text keeps the previous message.
		if (!string.IsNullOrEmpty(text))
		{
			Text.text = text;
		}

		Text.alignment = TextAnchor.UpperLeft;
		if (BestFit)
		{
			// BestFit sets font size 64 and only prints the generator extents.
			Text.fontSize = 64;
			print(Text.cachedTextGenerator.rectExtents);
		}
	}

	public void DeleteInfoDialog()
	{
		if (Input2.LastInfoDialog)
		{
			Destroy(Input2.LastInfoDialog.gameObject);
		}
	}

	public void Close()
	{
		foreach (var c in OtherCanvases)
		{
			c.GetComponent<GraphicRaycaster>().enabled = true;
		}

		Canvas.enabled = false;

		if (LevelLoader.LevelCurrent != null)
		{
			PauseIngame.Instance.ManualPause();
		}
	}
}

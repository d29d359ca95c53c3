/*
 * Plays click and hover sounds for an interactable UI Button and routes its audio through
 * SoundManager's mixer group. It disables itself at Start if there is no Button or the Button is
 * not interactable, which silences both handlers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.UI;

public class ButtonNoises : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler
{
	public AudioSource ClickSource;
	public AudioSource MouseOverSource;
	public AudioClip GenerateOwnClickSource;
	public bool SeverSource;
	Canvas Canvas;
	RectTransform rt;
	int i;

	void Start()
	{
		UnityEngine.UI.Button b = GetComponent<UnityEngine.UI.Button>();
		if (!b || !b.interactable)
		{
			enabled = false;
			return;
		}

		Canvas = GetComponentInParent<Canvas>();
		rt = GetComponent<RectTransform>();
		StartCoroutine(start());
	}

	IEnumerator start()
	{

		// Checks again each frame until SoundManager.Instance is set, because the mixer routing
		// below needs it.
		while (!SoundManager.Instance)
			yield return null;
		if (ClickSource)
			ClickSource.outputAudioMixerGroup = SoundManager.Instance.AudioMixerGroup;
		if (MouseOverSource)
			MouseOverSource.outputAudioMixerGroup = SoundManager.Instance.AudioMixerGroup;
		// A clip here replaces any assigned ClickSource with a new 2D, non-looping source on this
		// object.
		if (GenerateOwnClickSource)
		{
			AudioSource aud = gameObject.AddComponent<AudioSource>();
			aud.playOnAwake = false;
			aud.spatialBlend = 0;
			aud.loop = false;
			aud.clip = GenerateOwnClickSource;
			aud.volume = 1;
			aud.outputAudioMixerGroup = SoundManager.Instance.AudioMixerGroup;
			ClickSource = aud;
		}

	}


	void Update()
	{
	}

	//ONLY MOUSE HANDLING
	public void OnPointerEnter(PointerEventData data)
	{
		if (!enabled)
		{
			return;
		}

		if (enabled && MouseOverSource)
		{
			MouseOverSource.Play();
		}
	}

	public void OnPointerClick(PointerEventData data)
	{
		
		if (enabled && ClickSource && !SeverSource)
		{
			ClickSource.Play();
		}
		else if (enabled && ClickSource && SeverSource)
		{
			// PlayClipAtPoint uses a temporary object, so the sound does not depend on this object
			// staying active.
			AudioSource.PlayClipAtPoint(ClickSource.clip, Vector3.zero, SoundManager.Instance.SoundVolume);
		}
	}
}

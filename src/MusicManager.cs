/*
 * Unity component publishing its most recently awakened instance through static Instance.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MusicManager : MonoBehaviour
{
	public static MusicManager Instance;

	public AudioMixerGroup AudioMixerGroup;

	void Awake()
	{
		Instance = this;
	}
}

/*
 * Plays named audio clips and manages looping sources and volume fades, with every volume computed
 * as the shared SoundVolume times a per-call modifier. The static helpers all work through
 * Instance, which Start assigns, so they can only be used after this component has started. Clips
 * are found by name in AllSounds. One-shot sounds play at the world origin, while looped sounds
 * each get a new GameObject passed to LevelLoader.Grab. Fade runs a per-frame coroutine on the
 * instance that ramps a source's volume down to zero and stops it, and StopFade flags a source so
 * its running fade exits early.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;

public class SoundManager : MonoBehaviour {
	
	public static SoundManager Instance;

	public AudioClip[] AllSounds;
	
	AudioSource sourceToStopFading;
	/// <summary>
	/// Static record of the most recently started fade. It is cleared when a fade ends or is
	/// cancelled, and StopFade acts only while it is set.
	/// </summary>
	static AudioSource fadingSource;
	public float SoundVolume = 1;
	
	void Start(){
		Instance = this;
	}
	
	void Update(){
	}
	
	public static void PlayOnce(string sound, float volumeMod = 1f){
		
		int i = 0;
		// The loop body is empty and the search stops at the first clip with a matching name, so a
		// duplicate name always resolves to the earlier clip. If nothing matches, i ends equal to
		// Length.
		for (; i < Instance.AllSounds.Length && Instance.AllSounds[i].name != sound ; i ++){}
		
		if (i >= Instance.AllSounds.Length){
			print ("Couldn't find sound: " + sound + " at "+Time.time);
			return;
		}
		
		// For example, a SoundVolume of 0.5 with a volumeMod of 0.8 plays the clip at 0.4.
		AudioSource.PlayClipAtPoint(Instance.AllSounds[i], Vector3.zero, Instance.SoundVolume * volumeMod);
	}
	
	public static void PlayExisting(AudioSource source, float volumeMod){

		source.volume = Instance.SoundVolume * volumeMod;
		source.Play();
	}
	
	public static void SetVolume(AudioSource source, float volumeMod){
		source.volume = Instance.SoundVolume * volumeMod;
	}
	
	public AudioMixerGroup AudioMixerGroup;
	public AudioSource AudioSource;
	
	public static AudioSource PlayLooped(string sound, float volumeMod, float pitchMod = 1f){
		
		int i = 0;
		for (; i < Instance.AllSounds.Length && Instance.AllSounds[i].name != sound ; i ++){}
		
		if (i >= Instance.AllSounds.Length){
			print ("Couldn't find sound: " + sound + " at "+Time.time);
			return null;
		}
		
		GameObject temp = new GameObject(sound + " (looped)");
		LevelLoader.Grab(temp);
		AudioSource source = temp.AddComponent<AudioSource>();
		
		source.clip = Instance.AllSounds[i];
		source.volume = Instance.SoundVolume * volumeMod;
		source.pitch = pitchMod;
		source.loop = true;
		source.Play();
		
		return source;
	}
	
	public static AudioSource CreateLooped(string sound, float volumeMod, float pitchMod = 1f){
		
		int i = 0;
		for (; i < Instance.AllSounds.Length && Instance.AllSounds[i].name != sound ; i ++){}
		
		if (i >= Instance.AllSounds.Length){
			print ("Couldn't find sound: " + sound + " at "+Time.time);
			return null;
		}
		
		GameObject temp = new GameObject(sound + " (looped)");
		LevelLoader.Grab(temp);
		AudioSource source = temp.AddComponent<AudioSource>();
		
		source.clip = Instance.AllSounds[i];
		source.volume = Instance.SoundVolume * volumeMod;
		source.pitch = pitchMod;
		source.loop = true;
		// Unlike PlayLooped, this source is returned without being played, so the caller must call
		// Play. A spatialBlend of 0 makes it fully 2D.
		source.playOnAwake = false;
		source.spatialBlend = 0;
		return source;
	}
	
	public static void Fade(AudioSource source, float time){
		if (source){
			Instance.StartCoroutine(Instance.fade(source, time));
		}
	}
	
	internal IEnumerator fade(AudioSource source, float time){
		
		fadingSource = source;
		
		float origVolume = source.volume;
		
		// t adds up frame time. For example, with a time of 2 and t at 1, the volume is half of
		// its starting value.
		for (float t = 0; t < time; t += Time.deltaTime){
			if (!source){
				yield break;
			}
			else if (sourceToStopFading == source){
				fadingSource = null;
				sourceToStopFading = null;
				yield break;
			}
			
			source.volume = Mathf.Lerp(origVolume, 0, t/time);
			
			yield return null;
		}
		
		fadingSource = null;
		
		source.volume = 0;
		source.Stop();
	}
	
	public static void StopFade(AudioSource source){
		if (fadingSource){
			// This only sets a flag, which the coroutine checks on its next frame.
			Instance.sourceToStopFading = source;
		}
	}
	
}

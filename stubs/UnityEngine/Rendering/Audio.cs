// Stand-in for the Unity engine (UnityEngine): AudioClip, AudioSource and AudioMixerGroup. Written from Unity's documented behaviour, not Unity's code.
using UnityEngine.Audio;

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }
}

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		int samples, frequency;

		AudioClip() { }

		/// <summary>A silent clip of lengthSamples sample frames at the given rate.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}

		public float length { get { return frequency <= 0 ? 0f : (float)samples / frequency; } }
	}

	/// <summary>
	/// Plays no sound but keeps time: isPlaying is true from Play until the clip's length has passed in
	/// game time (scaled by pitch), unless it loops, is paused or stopped. playOnAwake is only stored,
	/// since the stand-in sends no Awake to engine components.
	/// </summary>
	public class AudioSource : Behaviour
	{
		float pitchValue = 1f;
		bool playing, paused;
		float playStart, playedBefore;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		public float pitch
		{
			get { return pitchValue; }
			set
			{
				if (playing && !paused && Time.time > playStart)
				{
					playedBefore = Position;
					playStart = Time.time;
				}
				pitchValue = value;
			}
		}

		float Position { get { return paused || !playing ? playedBefore : playedBefore + System.Math.Max(0f, Time.time - playStart) * System.Math.Abs(pitchValue); } }

		public bool isPlaying
		{
			get
			{
				if (!playing || paused || clip == null || !isActiveAndEnabled) return false;
				return loop || Position < clip.length;
			}
		}

		public void Play() { PlayDelayed(0f); }

		/// <summary>A paused source resumes, as Unity's Play does; otherwise it starts from the beginning after the delay.</summary>
		public void PlayDelayed(float delay)
		{
			if (!isActiveAndEnabled) return;
			if (paused && delay == 0f)
			{
				paused = false;
				playStart = Time.time;
				return;
			}
			paused = false;
			playing = true;
			playedBefore = 0f;
			playStart = Time.time + delay;
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			playedBefore = 0f;
		}

		public void Pause()
		{
			if (!playing || paused) return;
			playedBefore = Position;
			paused = true;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { }
	}
}

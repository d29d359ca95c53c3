// Stand-in for the Unity engine (UnityEngine): ParticleSystem (the legacy property API) and Animator. Written from Unity's documented behaviour, not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }

	/// <summary>
	/// Draws nothing but counts particles: while it plays with emission on it emits ten a second, and each
	/// particle dies after its lifetime. The count is brought up to date from Time.time whenever it is read,
	/// since engine components get no Update. Pausing freezes the particles. playOnAwake is only stored, so
	/// a system starts on Play.
	/// </summary>
	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Component
	{
		const float EmissionRate = 10f;
		const int MaxParticles = 1000;

		List<float> deathTimes = new List<float>();
		float simulationTime, lastUpdate = Time.time, emissionCarry;
		bool playing, paused, emission = true;

		public bool enableEmission { get { return emission; } set { Advance(); emission = value; } }
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public float startLifetime { get; set; } = 5f;
		public Color startColor { get; set; } = Color.white;
		public float duration { get { return 5f; } }
		public bool playOnAwake { get; set; } = true;
		public ParticleSystemSimulationSpace simulationSpace { get; set; }

		public bool isPlaying { get { Advance(); return playing && !paused; } }
		public int particleCount { get { Advance(); return deathTimes.Count; } }

		void Advance()
		{
			float dt = Time.time - lastUpdate;
			lastUpdate = Time.time;
			if (dt <= 0f || paused) return;
			if (playing && emission)
			{
				emissionCarry += dt * EmissionRate;
				int count = (int)emissionCarry;
				emissionCarry -= count;
				for (int i = 1; i <= count && deathTimes.Count < MaxParticles; i++) deathTimes.Add(simulationTime + dt * i / count + startLifetime);
			}
			simulationTime += dt;
			deathTimes.RemoveAll(t => t <= simulationTime);
		}

		IEnumerable<ParticleSystem> Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.Advance();
				ps.playing = true;
				ps.paused = false;
			}
		}

		/// <summary>Stops emitting; the living particles play out their lifetime.</summary>
		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.Advance();
				ps.playing = false;
				ps.paused = false;
			}
		}

		public void Pause(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.Advance();
				ps.paused = true;
			}
		}

		public void Clear(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.Advance();
				ps.deathTimes.Clear();
			}
		}

		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
		{
			Advance();
			if (deathTimes.Count < MaxParticles && lifetime > 0f) deathTimes.Add(simulationTime + lifetime);
		}
	}

	public struct AnimatorStateInfo
	{
		internal string stateName;

		public bool IsName(string name) { return stateName != null && (name == stateName || name == "Base Layer." + stateName); }
	}

	/// <summary>No controller runs: the state last passed to Play is the current state.</summary>
	public class Animator : Behaviour
	{
		string state;

		public float speed { get; set; } = 1f;

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { state = stateName; }
		public void StopPlayback() { }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { stateName = state }; }
	}
}

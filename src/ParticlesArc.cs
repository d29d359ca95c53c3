using UnityEngine;

/// <summary>
/// Sends one burst of particles fanned evenly across an arc, all with the emitter's start settings.
/// </summary>
public class ParticlesArc : MonoBehaviour
{
	public int Particles = 6;

	public float ArcDegrees = 30.0f;

	public bool AutoEmit = false;
	
	private ParticleSystem Emitter = null;

	private Transform Transform;

	void Awake()
	{
		this.Emitter = GetComponent<ParticleSystem>();
		// Forced to world space so the Emit call below always uses the object's world position.
		this.Emitter.simulationSpace = ParticleSystemSimulationSpace.World;

		Transform = gameObject.transform;
		
		this.ArcDegrees = Mathf.Clamp(this.ArcDegrees, 0.0f, 360.0f);
	}

	void Start()
	{
		if (this.AutoEmit)
		{
			this.Emit();
		}
	}

	public void Emit()
	{
		this.Emit(1.0f);
	}

	public void Emit(float scale)
	{
		int count = this.Particles;
		
		// A partial arc places particles on both edges, so it needs one step fewer. Six particles
		// over 30 degrees are 6 degrees apart.
		if (this.ArcDegrees < 360.0f) count--;
		
		float arcPerParticle = this.ArcDegrees / count;
		
		// The fan is centred on the forward direction and rotated about z.
		Vector3 dir = Quaternion.Euler(0f, 0f, -this.ArcDegrees * 0.5f) * transform.forward;
		Quaternion rot = Quaternion.Euler(0, 0, arcPerParticle);
		
		for (int i = 0; i < this.Particles; i++)
		{
			this.Emitter.Emit(this.Emitter.simulationSpace == ParticleSystemSimulationSpace.World ? Transform.position : Vector3.zero, dir * this.Emitter.startSpeed, this.Emitter.startSize * scale,
			                  this.Emitter.startLifetime, this.Emitter.startColor);
			dir = rot * dir;
		}
	}
}

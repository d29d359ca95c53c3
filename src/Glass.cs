/*
 * Glass as level data, plus Glass2, its scene object, which shakes when Jitter is called and
 * shatters into particles and is destroyed when an explosion reaches it.
 */
using UnityEngine;

public class Glass : LevelObject {
	public Glass() {
		Type = typeof(Glass);
	}
}

public class Glass2 : LevelObject2 {

	private float timer;
	public float JitterDegrees = 10;
	public Vector3 JitterMultiplier = Vector3.one;
	public float JitterTime = 1;
	private Transform transform;
	public ParticleWorldCreator ParticleCreator;

	void Start() {
		transform = base.transform;
		HandicapZone.Create(transform);
	}
	
	public override LevelObject GenerateType() {
		return new Glass();
	}
	
	void Update() {
		if(timer > 0) {
			// Each axis gets a random angle within ±JitterDegrees/2, scaled by the time left. With
			// the defaults the shake peaks at ±5 degrees and dies out linearly over one second.
			transform.rotation = Quaternion.Euler(
				JitterDegrees * (timer/JitterTime) * Random.Range(-0.5f, 0.5f) * JitterMultiplier.x,
				JitterDegrees * (timer/JitterTime) * Random.Range(-0.5f, 0.5f) * JitterMultiplier.y,
				JitterDegrees * (timer/JitterTime) * Random.Range(-0.5f, 0.5f) * JitterMultiplier.z);

			timer -= Time.deltaTime;
			if(timer <= 0) {
				timer = 0;
				transform.rotation = Quaternion.identity;
			}
		}
	}

	public void Jitter() {
		timer = JitterTime;
		AudioSource.pitch = UnityEngine.Random.Range(0.75f,1.05f);
		AudioSource.Play();
	}

	public override void HandleExplosion() {
		ParticleCreator.Fire();
		Destroy(gameObject);
	}
}

/*
 * Pooled explosion: Create takes a lethal or non-lethal instance from its matching pool, and
 * Trigger resets it and fires it at a position. FixedUpdate then grows a circular trigger from
 * radius 0 to MaxRadius while fading the flash sprite, and explosive objects the trigger touches
 * get HandleExplosion. Once the radius is at its maximum and every child particle system is empty,
 * Kill returns the object to its pool.
 */
using UnityEngine;
using System.Collections;

public class Explosion2 : MonoBehaviour {
	public float MaxRadius = 128;
	public float GrowthPerSecond = 1200;

	public Color FlashColor;
	public SpriteRenderer Renderer;
	public bool NonLethal = false;
	
	private Transform transform;
	private CircleCollider2D Collider;
	private ParticleSystem[] Emitters;
	private ParticlesArc[] Arcs;
	private Color flashColor;
	private LevelObject2 testObj;

	private static string[] sfx = new string[] { "explosion1", "explosion2", "explosion3" };

	void Awake() {
		Emitters = GetComponentsInChildren<ParticleSystem>();
		Arcs = GetComponentsInChildren<ParticlesArc>();
		transform = base.transform;
		Collider = GetComponent<CircleCollider2D>();
	}


	internal void Trigger(Vector3 position, float scale) {
		// Radius and flash colour are reset here because a pooled instance still holds the values
		// from its last use.
		Collider.radius = 0;
		Renderer.color = flashColor = FlashColor;

		// explosion collider can be toggled for non-lethal explosions
		if(NonLethal == false)
			Collider.enabled = true;
		else
			Collider.enabled = false;
		
		transform.position = position;
		DecalManager2.AddDecal(DecalType.Explosion, transform.position); // create decal

		foreach (ParticlesArc arc in Arcs) {
			arc.Emit(scale);
		}

		CamShake2.Shake();

		// Random.Range with ints excludes the upper bound, so the pick is one of the three clips.
		SoundManager.PlayOnce(sfx[UnityEngine.Random.Range(0, sfx.Length)]);
	}

	public static GameObject Create(Vector3 position, bool isNonLethal, float scale) {
		Explosion2 explosion = null;
		if(isNonLethal == false)
			explosion = LevelPrefabs.PoolDequeue<Explosion2>(LevelPrefabs.Instance.Explosion);
		else
			explosion = LevelPrefabs.PoolDequeue<Explosion2>(LevelPrefabs.Instance.ExplosionNonLethal);
		
		if(explosion) {
			explosion.Trigger(position, scale);
			return explosion.gameObject;
		}
		return null;
	}

	void FixedUpdate() {
		// With the default 1200 per second and MaxRadius 128, the radius reaches full size in
		// about 0.11 s, and alpha falls linearly from 1 to 0 over that time.
		Collider.radius += GrowthPerSecond * Time.deltaTime;
		flashColor.a = 1f - (Collider.radius / MaxRadius);
		Renderer.color = flashColor;

		if(Collider.radius > MaxRadius) {
			Collider.radius = MaxRadius;
			StartCoroutine(TurnOffCollider());
		}
		if(Collider.radius >= MaxRadius && DoneWithParticles()) {
			Kill();
		}
	}

	private bool DoneWithParticles() {
		foreach(ParticleSystem emitter in Emitters) {
			if(emitter.particleCount > 0) {
				return false;
			}
		}
		return true;
	}

	void OnTriggerEnter2D(Collider2D collider) {
		testObj = collider.gameObject.GetComponent<LevelObject2>();
		if(testObj && testObj.IsExplosive) {
			testObj.HandleExplosion();
		}

		// create fire if colliding with oil puddle
		if(!testObj && collider.gameObject.layer == 18)  // 18 = oilPuddle
			Fire2.CreateFireFromOilPuddle(collider, true);
	}

	private void Kill() {

		// reset explosion's scale to accommodate for sizing obstacles hit
		gameObject.transform.localScale = Vector3.one;

		// re-enqueue based on what type of explosion it is
		if(NonLethal == false)
			LevelPrefabs.PoolEnqueue(LevelPrefabs.Instance.Explosion, this);
		else
			LevelPrefabs.PoolEnqueue(LevelPrefabs.Instance.ExplosionNonLethal, this);
	}

	private IEnumerator TurnOffCollider() {
		// Leaves the collider on for roughly two more frames after the radius caps out.
		yield return new WaitForSeconds(Time.deltaTime * 2);
		Collider.enabled = false;
	}

	private IEnumerator wait() {
		yield return new WaitForSeconds(20);

		// re-enqueue based on type of explosion it is
		if(NonLethal == false)
			LevelPrefabs.PoolEnqueue(LevelPrefabs.Instance.Explosion, this);
		else
			LevelPrefabs.PoolEnqueue(LevelPrefabs.Instance.ExplosionNonLethal, this);
	}
}

/*
 * Fire that, unless Permanent, grows over GrowthTime, burns for Lifespan, then shrinks and fades
 * its oil puddle before returning to the pool. Registered fires sit in the static Fires list,
 * which CreateFireFromOilPuddle scans so that a puddle is lit once. AdjustVolume keeps the static
 * Active count that drives the one shared crackle loop and the camera heat distortion. While
 * alive, the fire drains HP from explosive objects in its trigger.
 */
using UnityEngine;
using System.Collections.Generic;

/* ----- NOTES -----
 * 
 * + fire sfx source just gets re-used for all fires made
 */

public class Fire2 : LevelObject2 {
	public float Lifespan = 10;
	public float BurnHPPerSecond = 0.2f;
	public float GrowthTime = 4;
	public bool Register = true;
	internal bool bRegistered = false;
	internal static List<Fire2> Fires = new List<Fire2>();
	public static float Active = 0;
	public static AudioSource sfx;
	public static FSFX_HeatDistortion FXCam;

	private int seed = -1;
	private int phase = 0;
	internal float timer = 0;
	private Color cModA = Color.white;
	private Color cBlack = Color.black;
	internal Collider2D OilPuddleCollider;
	internal SpriteRenderer OilPuddleRenderer;
	private LevelObject2 testObj;

	public Animator Animator;

	void Awake() {

		// cache FX Camera with heat distortion shader
		if(!FXCam) {
			FXCam = CamMobile.Instance.GetComponent<FSFX_HeatDistortion>();
		}
	}

	void Start() {		
		// -1 marks an unset seed, so a pooled fire that is restarted keeps its first value. The
		// random start time keeps fires from animating in sync.
		if(seed == -1) seed = Random.Range(0, 9999);
		if(Animator) Animator.Play("idle", 0, (float)Random.value);

		name = "Fire";
		if(Permanent) {
			Fires.Add(this);
			AdjustVolume(+1);
		}
	}
	
	public override LevelObject GenerateType() {
		return new FireStarter(); // edit return type when class is created
	}

	void Update() {
		if(Permanent) {
			// do nothing
		}

		else {
			// The defaults give 4 s of growth, 10 s at full size and 4 s of shrinking: 18 s per
			// fire.
			if(phase == 0) {
				timer += Time.deltaTime;
				if(timer >= GrowthTime) timer = GrowthTime;
				transform.localScale = Vector3.one * (timer / GrowthTime);
				if(timer == GrowthTime) {
					phase = 1;
					timer = 0;
				}
			}
			else if(phase == 1) {

				timer += Time.deltaTime;
				if(timer >= Lifespan) {
					// The timer is reused as the shrink countdown, starting from GrowthTime so
					// that scale and puddle alpha fall from 1 to 0.
					timer = GrowthTime;
					phase = 2;
				}
			}
			else if(phase == 2) {
				timer -= Time.deltaTime;
				transform.localScale = Vector3.one * (timer / GrowthTime);

				if(OilPuddleRenderer) {
					cModA.a = timer / GrowthTime;
					OilPuddleRenderer.color = cModA;
				}

				if(timer <= 0) {
					if(OilPuddleRenderer) {
						// The puddle is hidden, its colour restored and its renderer returned to
						// the decal pool, so it can be reused looking unburnt.
						OilPuddleCollider.enabled = OilPuddleRenderer.enabled = false;
						cModA.a = 1;
						OilPuddleRenderer.color = Color.white;
						DecalManager2.SetOilDensity(OilPuddleCollider.gameObject.transform.position, false);
						DecalManager2.Instance.PoolWColliders.Enqueue(OilPuddleRenderer);
					}
					Kill();
				}
			}
		}
	}

	public void Kill() {
		if(Register) {
			Fires.Remove(this);
			bRegistered = false;
		}
		phase = 0;
		timer = 0;
		LevelPrefabs.PoolEnqueue(LevelPrefabs.Instance.FireNew, (Fire2)this);
		AdjustVolume(-1);
	}

	private void AdjustVolume(float increment) {
		if(!sfx) {
			sfx = SoundManager.PlayLooped("fireCrackle1", 0);
			Active = 0;
		}

		Active += increment;
		Active = Mathf.Clamp(Active, 0, 9999);

		if(FXCam) {
			if(Active == 0 && FXCam.enabled) {
				FXCam.enabled = false;
			}
			else if(Active > 0 && FXCam.enabled == false) {
				FXCam.enabled = true;
			}
		}

		// Volume rises one eighth per active fire and caps at eight, so three fires give 0.375.
		SoundManager.SetVolume(sfx, Mathf.Clamp(Active, 0, 8) / 8);
	}

	void OnTriggerStay2D(Collider2D collider) {
		if(LevelLoader.LevelCurrent == null) return;

		testObj = collider.GetComponent<LevelObject2>();
		if(testObj && testObj.IsExplosive && collider.gameObject.layer == 12 && testObj.HP > 0 && testObj.GetType() != typeof(HateBot2)) {
			// The tint moves from white at HP 1 to red at HP 0, and a black tint is left alone. At
			// the default 0.2 per second, HP 1 reaches 0 after 5 s.
			testObj.HP -= BurnHPPerSecond * Time.deltaTime;
			if(testObj.HP < 0) testObj.HP = 0;
			if(testObj.Renderer.color != cBlack) testObj.Renderer.color = (Color.white * testObj.HP) + (Color.red * (1-testObj.HP));
		}
	}

	void OnTriggerEnter2D(Collider2D collider) {
		

		// check for collision with oil puddle
		if(collider.gameObject.layer == 18)  // 18 = oilPuddle
			CreateFireFromOilPuddle(collider, false);
	}

	public static void CreateFireFromOilPuddle(Collider2D collider, bool instant) {
		if(LevelLoader.LevelCurrent == null) return;

		// exit if a fire of this sort has already been created
		foreach(Fire2 fire in Fires) {
			if(fire.OilPuddleCollider == collider) {
				return;
			}
		}

		Fire2 newfire = LevelPrefabs.PoolDequeue<Fire2>(LevelPrefabs.Instance.FireNew);
		// Start is called directly so the reused instance gets its name and a random animation
		// phase.
		newfire.Start();
		newfire.transform.position = collider.gameObject.transform.position;

		if(newfire.Register) {
			Fires.Add(newfire);
		}
		newfire.AdjustVolume(+1);
		newfire.OilPuddleCollider = collider;
		newfire.OilPuddleRenderer = collider.gameObject.GetComponent<SpriteRenderer>();

		if(instant) {
			// With the default GrowthTime of 4, the timer starts at 3.33, about 83% of full scale.
			newfire.timer = (newfire.GrowthTime) - 0.67f; // skips to 80% length
		}
	}
}

/*
 * Runs a timed death sequence once Activate is called. When the given animation time runs out, it
 * plays the next animation and swaps the collider material. The body then lingers for
 * BodyLingerTime, fades out over FadeTime with its particle emission stopped, and the object is
 * destroyed. stage counts these steps from 1 to 3, and the two watcher coroutines wait for stage 1
 * before cleaning up fire or releasing a shocked body.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CritterDeath : MonoBehaviour {
	private Animator Animator;
	private SpriteRenderer SpriteRenderer;
	private Critter2 Critter;
	private float CurrentAnimTime;
	private string strNextAnim;
	private PhysicsMaterial2D matNextPhys;
	
	private bool bDisabledEmitters;
	
	internal int stage;
	
	private float timer;
	public float BodyLingerTime = 3, FadeTime = 2;
	private Color colorFade = Color.white;
	
	// Use this for initialization
	void Start () {
		SpriteRenderer = GetComponent<SpriteRenderer>();
		Animator = GetComponent<Animator>();
		Critter = GetComponent<Critter2>();
	}
	
	// Update is called once per frame
	void Update () {
		if (timer >= 0) {
			timer -= Time.deltaTime;
			if (timer <= 0) {
				stage++;
				if (stage == 1) {
					if (!string.IsNullOrEmpty(strNextAnim)) {
						Animator.Play(strNextAnim);
					}
					if (matNextPhys) {
						Critter.Collider.sharedMaterial = matNextPhys;
					}
					timer = BodyLingerTime;
				} else if (stage == 2) {
					timer = FadeTime;
					if (!bDisabledEmitters) {
						DisableEmitters();
						bDisabledEmitters = true;
					}
				} else if (stage == 3) {
					GameObject.Destroy(gameObject);
				}
			}
			if (stage == 2) {
				// Alpha follows the remaining fade time: with FadeTime 2 and 0.5 seconds left,
				// alpha is 0.25.
				colorFade.a = timer / FadeTime;
				SpriteRenderer.color = colorFade;
			}
		}
	}
	
	void DisableEmitters() {
		ParticleSystem[] systems = Critter.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem system in systems) {
			system.enableEmission = false;
		}
	}
	
	public void Activate(float currentAnimTime, string nextAnim, PhysicsMaterial2D nextMaterial) {
		// Start is called directly so the component references exist even if Activate runs before
		// Unity's own Start.
		Start();
		matNextPhys = nextMaterial;
		strNextAnim = nextAnim;
		timer = currentAnimTime;
		enabled = true;
	}
	
	public void WatchFire(GameObject fire) {
		StartCoroutine(watchFire(fire));
	}
	
	IEnumerator watchFire(GameObject fire) {
		// Waits until the death animation time has elapsed, which is when stage reaches 1.
		while (stage < 1) {
			yield return 0;
		}
		GameObject.Destroy(fire);
		Critter.Collider.sharedMaterial = Critter.NoBounceMaterial;
		Critter.CritDeadFire.enabled = false;
	}
	
	public void WatchShocked() {
		StartCoroutine(watchShocked());
	}
	
	IEnumerator watchShocked() {
		while (stage < 1) {
			// Velocity is zeroed every frame until stage 1, pinning the body in place.
			Critter.Rigidbody.velocity = Vector2.zero;
			yield return 0;
		}
		Critter.Rigidbody.isKinematic = false;
		Critter.DeathSmokeFX.Play();
	}
}

/*
 * Fan that pushes bubbles and layer-12 rigidbodies along its up direction inside a tall trigger,
 * toggled by its linked button. All fans share one looped sound and a static ActiveFans count,
 * which SetEnabled keeps in step so the sound pauses only when no fan is running. Start sizes the
 * collider, scales push strength by camera size and fixes the push direction.
 */
using UnityEngine;
using System.Collections;

public class Fan2 : LevelObject2 {
	public static int ActiveFans = 0;
	internal Transform transform;
	private Animator Animator;
	private ParticleSystem Particles;
	public Vector2 vecPush;
	public float TargetSpeed = 96;
	public float TargetSpeedModifier = 1024;
	public static AudioSource sfx;
	private Vector3 testvel = Vector3.zero;
	private string strGC = "Ground Collider";

	void Start() {
		transform = base.transform;

		InputOutput.Subscribe("buttonPress", Switch);
		TargetSpeedModifier /= CamMobile.SizeMultiplier; // adjust push strength accordingly to camera size
		Animator = GetComponent<Animator>();
		Particles = transform.GetChild(0).GetComponent<ParticleSystem>();
		Particles.enableEmission = false;


		// Fan (looped)
		if(!GameObject.Find("fan (looped)")) {
			sfx = SoundManager.CreateLooped("fan", 0.33f);
			ActiveFans = 0;
		}

		SetEnabled();

		// auto size collider
		BoxCollider2D col = GetComponent<BoxCollider2D>();
		// Half-height 800 around offset 866 spans local y 66 to 1666, a column above the fan.
		col.size = new Vector2(128, 1600); 
		col.offset = new Vector2(0, 866);

		vecPush = Vector3.Normalize(transform.up);
	}
	
	public override LevelObject GenerateType() {
		return new Fan(); // edit return type when class is created
	}
	
	public override void ToggleInEditor() {
		StartCoroutine(toggleInEditor());
	}

	private IEnumerator toggleInEditor () {
		Animator = GetComponent<Animator>();
		Animator.enabled = Enabled;
		yield return new WaitForSeconds(Time.deltaTime);

		if(Enabled) {
			Animator.Play("on");
		}
		else {
			Animator.Play("off");
		}
	}

	void OnTriggerStay2D(Collider2D collider) {
		if(LevelLoader.LevelCurrent == null) return;

		Bubble2 bubble = collider.gameObject.GetComponent<Bubble2>();
		if(bubble) {
			Rigidbody2D rb = collider.gameObject.GetComponent<Rigidbody2D>();

			// check if curve angle is not pointed in teh direction of the push
			testvel.x = rb.velocity.x * Mathf.Abs(vecPush.x);
			testvel.y = rb.velocity.y * Mathf.Abs(vecPush.y);
			Vector3 v = Vector3.Normalize(testvel);
			float dot = Vector3.Dot(v, vecPush);
			if(dot < 0.9f || testvel.magnitude < bubble.Speed) {
				rb.velocity += vecPush * TargetSpeedModifier * Time.deltaTime;
			}
		}
		else if(collider.gameObject.layer == 12 && collider.gameObject.name != strGC) {

			// get rigidbody on object
			Rigidbody2D rb = collider.gameObject.GetComponent<Rigidbody2D>();
			if(rb.isKinematic) {
				return;
			}

			// check if curve angle is not pointed in the direction of the push			
			testvel.x = rb.velocity.x * Mathf.Abs(vecPush.x);
			testvel.y = rb.velocity.y * Mathf.Abs(vecPush.y);
			Vector3 v = Vector3.Normalize(testvel);
			float dot = Vector3.Dot(v, vecPush);
			if(dot < 0.9f || testvel.magnitude < TargetSpeed) {
				rb.velocity += vecPush * TargetSpeedModifier * Time.deltaTime;
			}
		}
	}

	private void Switch(LevelObject2 sender, object args) {
		if(sender.UniqueID == Activator) {
			// Toggles on each matching press instead of copying the sender's state.
			Enabled = !Enabled;
			SetEnabled();
		}
	}

	void Update() {
	}

	private void SetEnabled() {
		Animator.enabled = true;

		if(Enabled) {
			// Emission doubles as the record of whether this fan is counted, so ActiveFans changes
			// only on a real on/off change and is clamped at zero.
			if(Particles.enableEmission == false)
				ActiveFans++;

			Animator.Play("on");
			Particles.enableEmission = GetComponent<Collider2D>().enabled = true;
		}
		else {
			if(Particles.enableEmission == true)
				ActiveFans = Mathf.Clamp(ActiveFans - 1, 0, 999);

			Animator.Play("off");
			Particles.enableEmission = GetComponent<Collider2D>().enabled = false;
		}

		if(Enabled) {
			if(sfx.isPlaying == false) sfx.Play();
			Particles.Play();
		} else if(sfx.isPlaying && ActiveFans == 0) {
			sfx.Pause();
		}
	}
}

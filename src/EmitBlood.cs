using UnityEngine;

/// <summary>
/// Sends pooled blood drops at EmissionRate per second, with the emitter's start speed used as the
/// z depth to set draw order.
/// </summary>
public class EmitBlood : MonoBehaviour {
	public GameObject BloodSpackleTemplate;
	public float EmissionRate = 4;
	public float AngleOfEmission = 20;
	private ParticleSystem Emitter;
	private float timer;
	private float Threshold;
	new private Transform transform;
	
	// Use this for initialization
	void Awake () {
		transform = base.transform;
		Emitter = GetComponent<ParticleSystem>();
		Threshold = 1 / EmissionRate;
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if (timer >= Threshold) {
			// Nothing is spawned below y -256, and the timer keeps growing until the emitter is
			// above that line again.
			if (transform.position.y > -256) {
			timer = 0;
			BloodSpackle b = LevelPrefabs.PoolDequeue<BloodSpackle>(LevelPrefabs.Instance.FXBloodSpackler);
			b.transform.position = new Vector3(transform.position.x, transform.position.y, Emitter.startSpeed);//I fudged the increasing speeds through this to put them on the right draw order.
			b.transform.rotation = transform.rotation;
			b.StartUp();
			}
		}
	}
}

/*
 * While a collider stays inside this trigger during a level, drains the HP of explosive level
 * objects on layer 12 at BurnHPPerSecond, except HateBot2. HP is clamped at zero, and the sprite
 * is tinted toward red as it falls.
 */
using UnityEngine;

public class FlamethrowerFlames : MonoBehaviour {
	public float BurnHPPerSecond;
	LevelObject2 testObj;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerStay2D(Collider2D collider) {
		if (LevelLoader.LevelCurrent == null) {
			return;
		}
		testObj = collider.GetComponentInChildren<LevelObject2>();
		if (!testObj) {
			testObj = collider.GetComponentInParent<LevelObject2>();
		}
		
		if (testObj && testObj.IsExplosive && collider.gameObject.layer == 12 && testObj.HP > 0 && testObj.GetType() != typeof(HateBot2)) {
			testObj.HP -= BurnHPPerSecond * Time.deltaTime;
			if (testObj.HP < 0) {
				testObj.HP = 0;
			}
			// With HP 0.5 the tint is (1, 0.5, 0.5, 1); HP 1 gives white and HP 0 gives red.
			testObj.Renderer.color = Color.white * testObj.HP + Color.red * (1 - testObj.HP);
		}
	}
}

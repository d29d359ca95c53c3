/*
 * Base attack: Prep caches the HateBot2 on this object and a Critter2 found in the scene.
 */
using UnityEngine;

public class HB_DefaultAttack : MonoBehaviour {
	public AudioClip AudioPhrase;
	internal HateBot2 Parent;
	internal Critter2 Critter;
	public string AnimSuffix = string.Empty;
	
	public virtual void Prep() {
		Parent = GetComponent<HateBot2>();
		Critter = FindObjectOfType<Critter2>();
	}
}

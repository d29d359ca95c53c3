/*
 * Plays Clip from a child AudioSource when a collision's relative speed reaches ImpactThreshold,
 * except while this physics object is being dragged.
 */
using UnityEngine;

public class ImpactNoise : MonoBehaviour {

    public AudioClip Clip;
    AudioSource Audio;
	
    PhysObject2 PhysObj;

    public float ImpactThreshold = 96;
    public float VolumeMod = 1;

    void Start()
    {
        GameObject newGuy = new GameObject("Impact Noise");
        newGuy.transform.parent = transform;

        Audio = newGuy.AddComponent<AudioSource>();
        Audio.playOnAwake = false;
        // The volume is fixed at Start from the current SoundVolume times VolumeMod.
        Audio.volume = SoundManager.Instance.SoundVolume * VolumeMod;
        Audio.clip = Clip;

        PhysObj = GetComponent<PhysObject2>();
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (Target2.Instance && Target2.Instance.DragObject &&
            Target2.Instance.DragObject == PhysObj)
        {
            return;
        }

        // Squared speeds are compared, so the default of 96 needs a relative speed of at least 96
        // (9216 squared).
        if (collision.relativeVelocity.sqrMagnitude >= ImpactThreshold * ImpactThreshold)
        {
            Audio.Play(); 
        }
    }
}

/*
 * Kills a critter on contact: a collider on layer 12 that carries Critter2 switches the saw's
 * animation to "bloody", gets a Chopped death and plays the saw's sound. Each saw starts at a
 * random angle.
 */
using UnityEngine;

public class Buzzsaw2 : LevelObject2
{
    private Animator Animator;
    private Critter2 testCrit;
    private string strBloody = "bloody";

    public override void Prep()
    {
        // Sets the pivot to 64,64 scaled by Scale before the base Prep uses it.
        Origin = new Vector2(64f, 64f) * Scale;
        base.Prep();
    }

    void Start()
    {
        Animator = GetComponent<Animator>();

        transform.rotation = Quaternion.Euler(0f, 0f, 360f * UnityEngine.Random.value);
    }

    public override LevelObject GenerateType()
    {
        return new Buzzsaw();
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        // Skips while no level is loaded or after this component has been disabled.
        if (LevelLoader.LevelCurrent == null || !enabled)
        {
            return;
        }

        if (collider.gameObject.layer == 12)
        {
            testCrit = collider.gameObject.GetComponent<Critter2>();
            // Layer 12 colliders without Critter2 are left alone.
            if (testCrit)
            {
                Animator.Play(strBloody);
                testCrit.Kill(DeathType.Chopped);
                AudioSource.Play();
            }
        }
    }
}

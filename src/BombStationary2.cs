/*
 * BombStationary2 is a fixed bomb. It explodes when its HP drops to zero, or when a "buttonPress"
 * event arrives from the object whose UniqueID equals this bomb's Activator. Both paths go through
 * HandleExplosion, which disables the component before destroying it, so only one explosion
 * spawns.
 */
using UnityEngine;

public class BombStationary2 : LevelObject2
{
    private void Start()
    {
        InputOutput.Subscribe("buttonPress", new IOResult(this.Explode));
    }

    private void Update()
    {
        if ((double) this.HP > 0.0)
            return;
        this.HandleExplosion();
    }

    public override LevelObject GenerateType()
    {
        return (LevelObject) new Bomb();
    }

    public override void HandleExplosion()
    {
        // Destroy only takes effect at the end of the frame. This guard stops a button press and
        // zero HP in the same frame from making two explosions.
        if (!this.enabled)
            return;
        this.enabled = false;
        Explosion2.Create(this.transform.position, false, 1f);
        Object.Destroy((Object) this.gameObject);
    }

    private void Explode(LevelObject2 sender, object args)
    {
        if (sender.UniqueID != this.Activator)
            return;
        this.HandleExplosion();
    }
}

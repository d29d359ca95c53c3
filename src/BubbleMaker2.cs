/*
 * BubbleMaker2 spawns a Bubble2 every EmitEvery seconds at the top-centre of its collider and
 * plays its own audio each time. It sets each bubble's ParentEmitter so the bubble can follow this
 * maker's position while it grows, and can remove itself if the maker disappears.
 */
using UnityEngine;

public class BubbleMaker2 : PhysObject2
{
    public float EmitEvery = 5f;
    private float timer;
    public GameObject BubbleTemplate;
    public float StartDelay;

    private void Start()
    {
        // The timer starts negative, which delays the first bubble. With EmitEvery 5 and
        // StartDelay 2, the first bubble appears after 7 seconds.
        this.timer -= this.StartDelay;
    }

    public override LevelObject GenerateType()
    {
        return (LevelObject) new BubbleMaker();
    }

    private void Update()
    {
        this.timer += Time.deltaTime;
        if ((double) this.timer < (double) this.EmitEvery)
            return;
        print((object) ("Emitted at " + Time.time));
        Vector3 position = this.Collider.bounds.center + Vector3.up * this.Collider.bounds.extents.y;
        ((GameObject) Object.Instantiate((Object) this.BubbleTemplate, position, Quaternion.identity)).GetComponent<Bubble2>().ParentEmitter = this;
        // The timer is reset to zero rather than reduced by EmitEvery, so any overshoot from a
        // long frame is dropped.
        this.timer = 0.0f;
        this.AudioSource.Play();
    }
}

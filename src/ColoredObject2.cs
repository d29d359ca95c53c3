/*
 * Makes a block that switches between solid, with its box collider on, and passable, with it off,
 * each time a matching button sends "buttonPress". A match is a sender with the same ColorIndex or
 * one whose UniqueID equals Activator. Enabled holds the current state, and SetState applies both
 * the animation and the collider together.
 */
using UnityEngine;
using System.Collections;

public class ColoredObject2 : LevelObject2
{
    private Animator Animator;
    private BoxCollider2D Collider;
    private EdgeCollider2D[] Colliders;

    void Awake()
    {
        // Subscribes and fetches components in Awake so Start's SetState can use them.
        InputOutput.Subscribe("buttonPress", MsgEvalButton);
        Animator = GetComponent<Animator>();
        Collider = GetComponent<BoxCollider2D>();
    }

    void Start()
    {
        SetState();
        Prep();
    }

    public override LevelObject GenerateType()
    {
        return new LevelColoredObject();
    }

    internal void SetState()
    {
        if (Enabled)
        {
            // Solid: animation and collider on together; passable turns the collider off so
            // critters fall or walk through.
            Animator.Play("solid");
            Collider.enabled = true;
        }
        else
        {
            Animator.Play("passable");
            Collider.enabled = false;
        }
    }

    public override void ToggleInEditor()
    {
        StartCoroutine(toggleInEditor());
    }

    private IEnumerator toggleInEditor()
    {
        // Turns the Animator on and waits a moment before playing the state in the editor preview.
        Animator.enabled = true;

        yield return new WaitForSeconds(Time.deltaTime);

        if (Enabled)
        {
            Animator.Play("solid");
        }
        else
        {
            Animator.Play("passable");
        }
    }

    // Listening for a button press...
    private void MsgEvalButton(LevelObject2 sender, object args)
    {
        // Either link can flip it; a sender matching both still flips it once.
        if (sender.ColorIndex == ColorIndex || sender.UniqueID == Activator)
        {
            Enabled = !Enabled;
            SetState();
        }
    }
}

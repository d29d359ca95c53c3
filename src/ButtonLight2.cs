/*
 * Shows a light that turns on and off each time a button of the same colour sends "buttonPress".
 * Two copies of a glow prefab are created at start, given random angles, tinted half-transparent
 * in the object's colour, parented to the light and spun in opposite directions every frame.
 * Showing or hiding both glows is the only visible on or off state at runtime, while child 1
 * stands in as the on-indicator in the editor.
 */
using UnityEngine;
using System;

public class ButtonLight2 : LevelObject2
{
    public GameObject LightGlowPrefab;
    /// <summary>
    /// Two glow copies, index 0 and index 1, filled once in Start and used by Update and
    /// SetEnabled.
    /// </summary>
    private Transform[] GlowTransform = new Transform[2];
    private SpriteRenderer[] GlowRenderer = new SpriteRenderer[2];

    void Start()
    {
        // Puts child 0 one sorting step above the base sprite.
        transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = Renderer.sortingOrder + 1;

        InputOutput.Subscribe("buttonPress", MsgEvalButton);

        GameObject go = Instantiate(LightGlowPrefab, transform.position, Quaternion.identity) as GameObject;
        GlowTransform[0] = go.transform;
        GlowRenderer[0] = go.GetComponent<SpriteRenderer>();
        // Random starting angles keep the two glows from lining up; they start hidden until
        // SetEnabled decides.
        go.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.value * 360f);
        GlowRenderer[0].enabled = false;

        go = Instantiate(LightGlowPrefab, transform.position, Quaternion.identity) as GameObject;
        GlowTransform[1] = go.transform;
        GlowRenderer[1] = go.GetComponent<SpriteRenderer>();
        go.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.value * 360f);
        GlowRenderer[1].enabled = false;

        GlowTransform[0].position = transform.position;
        GlowTransform[1].position = transform.position;

        SpriteRenderer s = GlowRenderer[0];
        // Both glows take the object's colour at half alpha.
        Color c = new Color(Renderer.color.r, Renderer.color.g, Renderer.color.b, .5f);
        GlowRenderer[1].color = c;
        s.color = c;
        // Parenting makes the glows follow the light while still spinning on their own.
        GlowTransform[0].parent = GlowTransform[1].parent = transform;

        // Child 1 is the editor indicator (see ToggleInEditor) and is hidden during play, where
        // the glows take its place.
        transform.GetChild(1).GetComponent<SpriteRenderer>().enabled = false;

        SetEnabled();
    }

    public override LevelObject GenerateType()
    {
        return new ButtonLight();
    }

    public override void ColorInEditor()
    {
        ToggleInEditor();
    }

    public override void ToggleInEditor()
    {
        // Recolours from the editor palette by ColorIndex and shows child 1 at half alpha only
        // when Enabled.
        Renderer.color = LevelEmulation.Instance.Colors[ColorIndex];
        SpriteRenderer r = transform.GetChild(1).GetComponent<SpriteRenderer>();
        r.enabled = Enabled;
        Color c = Renderer.color;
        c.a = .5f;
        r.color = c;
    }

    void Update()
    {
        // Opposite spin rates, 120 and -100 degrees per second, so the two glows keep shifting
        // against each other.
        GlowTransform[0].Rotate(0f, 0f, 120f * Time.deltaTime);
        GlowTransform[1].Rotate(0f, 0f, -100f * Time.deltaTime);
    }

    private void MsgEvalButton(LevelObject2 sender, object args)
    {
        // Any button sharing this ColorIndex flips the light, on both its press and its release
        // message.
        if (sender.ColorIndex == ColorIndex)
        {
            Enabled = !Enabled;
            SetEnabled();
        }
    }

    private void SetEnabled()
    {
        if (Enabled)
        {
            GlowRenderer[0].enabled = GlowRenderer[1].enabled = true;
        }
        else
        {
            GlowRenderer[0].enabled = GlowRenderer[1].enabled = false;
        }
    }
}

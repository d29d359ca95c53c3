/*
 * Drives a floor button that presses down when a collider on layer 12 enters its trigger and tells
 * listeners by sending "buttonPress" through InputOutput. Entering colliders are kept in a list,
 * so the button only reacts to the first arrival, and a pressure button only rises again once that
 * list is empty. The pressed and raised looks come from two coroutines that slide the child button
 * sprite over PressTime seconds. Non-pressure buttons never rise again once pressed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Button2 : LevelObject2
{
    /// <summary>
    /// When true the button rises again after everything leaves it; when false it stays down after
    /// the first press.
    /// </summary>
    public bool Pressure;

    public float PressDistance = 52;
    /// <summary>
    /// Seconds each press or release animation takes; PressDistance is how far the child sprite
    /// moves along the object's down axis.
    /// </summary>
    public float PressTime = .33f;

    private Vector3 vecOrigPos;
    /// <summary>
    /// Colliders currently on the button, so that one collider entering twice counts once and a
    /// release waits for the last one to leave.
    /// </summary>
    List<Collider2D> Colliders = new List<Collider2D>();
    // + by putting DontTriggerButtons key in the collider's tag, we can make it not have any effect on the button at all
    private string strDont = "DontTriggerButtons";

    private Transform TransButton;

    /// <summary>
    /// Prep runs before the child is read so Renderer is ready; child 1 is the moving sprite, and
    /// its resting position is saved as the lerp origin.
    /// </summary>
    void Start()
    {
        Prep();

        TransButton = transform.GetChild(1);
        vecOrigPos = TransButton.position;

        TransButton.gameObject.GetComponent<SpriteRenderer>().sortingOrder = Renderer.sortingOrder;
        TransButton.gameObject.GetComponent<SpriteRenderer>().color = Renderer.color;

        // Starts raised; Enabled is true exactly while the button is down.
        Enabled = false;
    }

    public override LevelObject GenerateType()
    {
        // The editor type stores the opposite flag: a pressure button is not one-touch.
        return new Button() { OneTouch = !Pressure };
    }

    void Update()
    {

    }

    /// <summary>
    /// Ignores triggers while no level is loaded, and colliders whose tag is strDont are never
    /// recorded, so they neither press nor hold the button.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (LevelLoader.LevelCurrent == null)
        {
            return;
        }

        if (collider.gameObject.layer == 12)
        {
            if (!Colliders.Contains(collider))
            {
                if (collider.tag != strDont)
                {
                    Colliders.Add(collider);
                    // Only the first recorded collider presses the button; later arrivals just
                    // join the list.
                    if (!Enabled)
                    {
                        StartCoroutine(PopDown());
                        Enabled = true;
                        AudioSource.Play();
                        // The same message is sent for both press and release, so listeners toggle
                        // on each one.
                        InputOutput.SendMessage("buttonPress", this);
                    }
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.gameObject.layer == 12)
        {
            if (Colliders.Contains(collider))
            {
                Colliders.Remove(collider);

                if (Pressure)
                {
                    // Release happens only when the last recorded collider has left; with two
                    // critters on the button, the first one leaving does nothing.
                    if (Colliders.Count == 0)
                    {
                        if (Enabled)
                        {
                            StartCoroutine(PopUp());
                            Enabled = false;
                            AudioSource.Play();
                            InputOutput.SendMessage("buttonPress", this);
                        }
                    }
                }
            }
        }
    }

    // Depress the button over a given amount of time, then place it at exactly its depressed state
    private IEnumerator PopDown()
    {
        float timer = 0;
        while (timer < PressTime)
        {
            // Linear slide from the rest position; with PressTime .33 and PressDistance 52, after
            // .165 s the sprite is 26 units down.
            TransButton.position = Vector3.Lerp(vecOrigPos, vecOrigPos - transform.up * PressDistance, timer / PressTime);
            yield return null;
            timer += Time.deltaTime;
        }
        // The loop can end short of timer == PressTime, so the end position is set exactly.
        TransButton.position = vecOrigPos - TransButton.up * PressDistance;
    }

    // Raise the button over a given amount of time, then place it at exactly its raised state
    private IEnumerator PopUp()
    {
        float timer = 0;
        while (timer < PressTime)
        {
            TransButton.position = Vector3.Lerp(vecOrigPos - TransButton.up * PressDistance, vecOrigPos, timer / PressTime);
            yield return null;
            timer += Time.deltaTime;
        }
        // Snaps to the saved rest position so repeated presses don't drift.
        TransButton.position = vecOrigPos;
    }
}

/*
 * Stores a HUD notice's position, movement step, timer and two colours that share one alpha set on
 * a 0–255 scale; each new notice adds itself to CTHUD.PlusOneList.
 */
using UnityEngine;

public class PlusOneNotice
{
    public Vector2 Position;
    public Vector2 MovementAmount;
    public float Timer;
    public Color ColorFront;
    public Color ColorBack;
    float alpha;

    public float Alpha
    {
        get { return alpha; }
        set
        {
            alpha = value;
            // Alpha uses the 0–255 scale, and the color channels are set from it scaled to 0–1.
            ColorFront.a = alpha / 255f;
            ColorBack.a = alpha / 255f;
        }
    }
    /// <summary>
    /// Returns the same 0–255 value as Alpha, not the 0–1 channel value.
    /// </summary>
    public float AlphaFloat
    {
        get { return alpha; }
    }
    public PlusOneNotice(Vector2 pos)
    {
        Position = pos;
        MovementAmount = new Vector2(64, -64);

        Timer = 0f;

        ColorFront = Color.white;
        ColorBack = Color.black;

        alpha = 255;

        CTHUD.PlusOneList.Add(this);
    }
}

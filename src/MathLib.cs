/*
 * Small math helpers for angle conversion, interpolation, easing curves, vector operations and
 * randomising an animation's starting point.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityRandom = UnityEngine.Random;

public static class MathHelper
{
    public static float ToRadians(float f) { return Mathf.Deg2Rad * f; }
    public static float ToDegrees(float f) { return Mathf.Rad2Deg * f; }
}

public static class Helper
{
    private static float temp = 0;

    public static float LinearLerp(float f1, float f2, float progress)
    {
        // Unclamped: progress 0 gives f1, 1 gives f2, and values outside 0–1 extrapolate.
        return (f2 * progress) + ((1 - progress) * f1);
    }

    public static void RandomAnimFrame(Animator anim)
    {
        // The animator's GameObject must carry a LevelObject2 to host the coroutine.
        anim.gameObject.GetComponent<LevelObject2>().StartCoroutine(randomAnimFrame(anim));
    }
    private static System.Collections.IEnumerator randomAnimFrame(Animator anim)
    {
       // A very high speed for one wait advances the animation to an arbitrary point before the
       // speed returns to 1.
       anim.speed = UnityRandom.Range(5000f, 10000f);
        yield return new WaitForSeconds(Time.deltaTime);
        
        anim.speed = 1f;
    }

    public static float CircleHeight(float x)
    {
        // Maps x in 0–1 onto the upper half of a unit circle: 0 and 1 give 0, and 0.5 gives 1.
        // Outside that range the square root gives NaN.
        x *= 2f;
        return Mathf.Sqrt(1f - Mathf.Pow(1f - x, 2));
    }

    public static float Damp(float y)
    {
        // Rescales y from 0–1 to −1.6–1.6 and eases with a sine, so 0 gives about 0.0002, 0.5
        // gives 0.5 and 1 about 0.9998.
        y = (-1.6f * (1f - y)) + (1.6f * y);
        return (Mathf.Sin(y) + 1f) * 0.5f;
    }

    public static Vector2 NormVec2(Vector2 vec)
    {
        // A zero vector yields NaN components.
        return vec * (1/vec.magnitude);
    }

    public static Vector2 Reflect(Vector2 vecIn, Vector2 vecNormal)
    {
        Vector3 v3in = vecIn;
        Vector3 v3normal = vecNormal;

        Vector3 v3out = Vector3.Reflect(v3in, v3normal);

        return new Vector2(v3out.x, v3out.y);
    }
}

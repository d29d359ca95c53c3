/*
 * Shows the mask sprite at once or, while a level's load screen is up, waits until CamTransition
 * reports a transition before showing it; it hides the sprite on destroy.
 */
using UnityEngine;
using System.Collections;

public class ElevMaskFixer : MonoBehaviour, IDontPause {

    public SpriteRenderer Renderer;

    void Awake()
    {
        if (LevelLoader.LevelCurrent != null && LevelLoader.Instance.LoadScreenCanvas.enabled)
            StartCoroutine(TurnOnMask());
        else
            Renderer.enabled = true;
    }

    IEnumerator TurnOnMask()
    {
        while (!CamTransition.IsTransitioning)
            yield return null;

        Renderer.enabled = true;
    }

    void OnDestroy()
    {
        Renderer.enabled = false;
    }
}

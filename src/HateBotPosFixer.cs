/*
 * In game, hides this object's sprite and, when a HateBot2 here is also in game, turns on that
 * bot's logo renderer instead.
 */
using UnityEngine;

public class HateBotPosFixer : MonoBehaviour, IDontPause
{

    public SpriteRenderer Renderer;

    void Awake()
    {
        if (LevelLoader.CheckState(this) == ObjectState.Ingame)
            Renderer.enabled = false;

        HateBot2 bot = GetComponent<HateBot2>();
        if (bot && LevelLoader.CheckState(bot) == ObjectState.Ingame)
        {
            bot.HateLogoRenderer.enabled = true;            
        }
    }

}

/*
 * Resets the pooled sprite, text and quad renderers at the start of every frame, then picks the
 * clickable HUD message under the mouse for a blur effect. ManuallyClear disables every enabled
 * renderer and zeroes the counters the drawing code uses to hand out pooled renderers. It also
 * resets the depth value, so each frame's drawing starts again from the first pooled entry.
 */
using UnityEngine;
using Extensions;

public class ClearSprites : MonoBehaviour
{
    public static ClearSprites Instance;
    private int availableSprite;
    internal float fCurrentIncrement;
    internal int AvailableQuad;

    public float BeginIncrement = 20f;
    public float IndividualIncrement = 0.25f;
    public float TextIncrement = 1f;

    /// <summary>
    /// Wraps to zero when the value reaches the holder count: with 50 holders, setting 50 gives 0.
    /// With no holder list, any value is kept.
    /// </summary>
    internal int AvailableSprite
    {
        get { return availableSprite; }
        set
        {
            if (SpriteHolder.Holders != null && value >= SpriteHolder.Holders.Count)
            {
                availableSprite = 0;
            }
            else
            {
                availableSprite = value;
            }
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    internal Message BlurredMessage;
    /// <summary>
    /// The clear runs first, so the blur drawn below for this frame isn't turned off by it. Only
    /// the first visible, clickable message containing the mouse is blurred, and BlurredMessage
    /// stays null otherwise.
    /// </summary>
    void Update()
    {
        ManuallyClear();
        
        BlurredMessage = null;
        if (CTMain.GameState != GameState.MainMenu && CTMain.CTHUD != null && CTHUD.MessageList.Count > 0)
        {
            foreach (Message m in CTHUD.MessageList)
            {
                if (m.Visible && m.IsClickable && m.ClickZone.Contains2(CTMain.MousePoint))
                {
                    BlurredMessage = m;
                    CTMain.CTHUD.DrawBlur(m);
                    break;
                }
            }
        }
    }

    public void ManuallyClear()
    {
        for (int j = 0; j < SpriteHolder.Holders.Count; j++)
        {
            if (SpriteHolder.Holders[j].SpriteRenderer.enabled)
                SpriteHolder.Holders[j].SpriteRenderer.enabled = false;
        }

        AvailableSprite = 0;
        SpriteBatch.iBeginCalls = 0;
        // Depth counter starts one unit inside the camera's far clip plane.
        fCurrentIncrement = MainCamera.Instance.Camera.farClipPlane - 1f;
        for (int i = 0; i < SpriteBatch2.Instance.iAvailableMaterial.Length; i++)
        {
            SpriteBatch2.Instance.iAvailableMaterial[i] = 0;
        }

        for (int i = 0; i < DynamicTexter.Instance.TextRenderers.Count; i++)
        {
            if (DynamicTexter.Instance.TextRenderers[i].enabled)
            {
                DynamicTexter.Instance.TextRenderers[i].enabled = false;
                // Only text objects that were enabled get their layer reset to 0.
                DynamicTexter.Instance.TextGameObjs[i].layer = 0;
            }
        }
        DynamicTexter.Instance.AvailableText = 0;

        AvailableQuad = 0;
        for (int p = 0; p < SpriteBatch2.TexQuadRenderers.Count; p++)
            SpriteBatch2.TexQuadRenderers[p].enabled = false;
    }
}

/*
 * Draws 2D textures using a pool of reusable sprite holders and full-screen quads. Every Draw
 * overload turns its arguments into a screen position, a frame rect and a scale vector, then hands
 * them to ActuallyDraw. ActuallyDraw takes the holder at ClearSprites.Instance.AvailableSprite,
 * picks a material, places the transform at a depth taken from
 * ClearSprites.Instance.fCurrentIncrement, writes the UV crop and flip uniforms, and then advances
 * the shared counters. A texture must go through RegisterTexture before it is drawn, because every
 * draw looks up its Sprite in TexToSpriteDict. Begin lowers the shared depth counter, SetMaterial
 * and SetSpriteLayer set state for later draws, and End clears the material override and the sort
 * mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteBatch
{
    /// <summary>
    /// Keyed by texture instance. The Draw overloads index this with [], so drawing a texture that
    /// was never registered throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<Texture2D, Sprite> TexToSpriteDict = new Dictionary<Texture2D, Sprite>();
    public static Dictionary<int, Vector2> TexToDimensions = new Dictionary<int, Vector2>();

    /// <summary>
    /// Static, so it counts Begin calls across all SpriteBatch instances; it is only ever
    /// incremented.
    /// </summary>
    public static int iBeginCalls = 0;
    /// <summary>
    /// Chooses how ActuallyDraw and DrawFullScreenQuad work out depth. End sets it back to
    /// Deferred.
    /// </summary>
    public SpriteSortMode SortMode = SpriteSortMode.Deferred;

    /// <summary>
    /// Selects both the MatQueue row and the iAvailableMaterial counter used by a draw. With
    /// DrawPersistence.Once, it reverts to AlphaBlend after a single draw.
    /// </summary>
    public MaterialType matCurrent;
    public DrawPersistence matCurrentOptions;

    /// <summary>
    /// When non-null, this takes priority over every other material choice in ActuallyDraw, until
    /// End clears it.
    /// </summary>
    public Material matInstance;

    /// <summary>
    /// Sentinel meaning "no frame". ActuallyDraw reads a frame with x and y below -100, or with
    /// both below zero, as a request for the whole sprite.
    /// </summary>
    private Rect nullRect = new Rect(-999, -999, 1, 1);

    private Vector2 vec2Zero = Vector2.zero; 
    private Vector2 vec2One = Vector2.one; 
    private Vector3 vec3One = Vector3.one;
    private Vector3 vec3Zero = Vector3.zero;

    //uniform locations and values
    private string strShadeUStart = "_UStart";
    private string strShadeVStart = "_VStart";
    private string strShadeUWidth = "_UWidth";
    private string strShadeVWidth = "_VWidth";
    private string strShadeUFlip = "_UFlip";
    private string strShadeVFlip = "_VFlip";
    private string strCorners = "_Corners";

    private Quaternion qNorm = Quaternion.Euler(0, 0, 0);
    private Quaternion qHoriz = Quaternion.Euler(0, 180f, 0);
    private Quaternion qVert = Quaternion.Euler(180f, 0, 0);

    /// <summary>
    /// Corners (0,0,1,1) cover the full UV range. They are written for AlphaBlend draws before any
    /// cropping branch replaces them.
    /// </summary>
    private Vector4 vec4Normal = new Vector4(0, 0, 1, 1);

    private SpriteRenderer tempRenderer;
    private SpriteHolder tempHolder;
    /// <summary>
    /// Cleared by RectToPos and set again at the end of ActuallyDraw. Rect-based draws therefore
    /// skip frame-ratio scaling, because RectToScale has already produced their scale, while
    /// Vector2-based draws get that scaling.
    /// </summary>
    private bool bAnticipateRectScale = false;

    /// <summary>
    /// When true, a layer set by SetSpriteLayer applies to one draw only.
    /// </summary>
    private bool bResetSpriteLayer = true;

    /// <summary>
    /// Set when the chosen material is shared (the override or the default). In that case, flip and
    /// crop uniforms are written only if ManuallyAnimate is set.
    /// </summary>
    private bool bSingleMaterialInstance = false;

    //Cache the shader property names
    private string strMainTex = "_MainTex";
    private string strMask = "_MaskTex";
    private Vector2 vecStoredScreenMatrixMultiplier = new Vector2();

    /// <summary>
    /// Forces flip and crop uniform writes even when the material is shared.
    /// </summary>
    public bool ManuallyAnimate;

    private Material thisMaterial;
    private Rect tempFrame;
    private int iNextLayer = 0;
    private bool bResetLayer = false;

    /// <summary>
    /// Unity GameObject layer given to the next holder drawn.
    /// </summary>
    private int iNextSpriteLayer = 0;

    private Vector3 vecFullScreen;
    private Vector3 vecCenterScreen;
    private Material matFSQuadDefault;
    /// <summary>
    /// One material per full-screen quad slot index, each created lazily as a copy of
    /// matFSQuadDefault.
    /// </summary>
    private Dictionary<int, Material> dictFSQuadMaterials = new Dictionary<int, Material>();
    /// <summary>
    /// Created lazily and reused by every DrawFullScreenBlood call.
    /// </summary>
    private Material matDecal;

    /// <summary>
    /// Returns the texture to use as the key from then on. Callers must keep the returned
    /// reference, because a null input is replaced by a new texture.
    /// </summary>
    public static Texture2D RegisterTexture(Texture2D tex, string input)
    {
        if (tex == null)
        {
            // A null input gets an 8x8 placeholder whose name marks it for replacement further
            // down.
            tex = new Texture2D(8, 8);
            tex.name = "blankblankblank";
        }
        // A texture already registered comes back unchanged, so registering twice is harmless.
        if (TexToSpriteDict.ContainsKey(tex))
        {
            return(tex);
        }
        Sprite tempsprite = null;
        
        bool bFound = false;
        // Linear scan of the master sprite list by name; the first sprite whose name equals input
        // wins.
        for (int i = 0; i < SpriteBatch2.Instance.MasterSpriteList.Length; i++)
        {
            if (SpriteBatch2.Instance.MasterSpriteList[i].name == input)
            {
                tempsprite = SpriteBatch2.Instance.MasterSpriteList[i];
                bFound = true;
                break;
            }
        }
        // if its not part of the spritebatch cache, its probably (but not definitely) part of an overlay
        if (!bFound)
        {
            Rect rectSprite = new Rect(0, 0, tex.width, tex.height);
            // Builds a sprite over the whole texture, with its pivot at the normalized top-left
            // (0,1) and one pixel per unit.
            Sprite tempSprite = Sprite.Create(tex, rectSprite, new Vector2(0, 1), 1, 1, SpriteMeshType.FullRect);
            tempSprite.name = tex.name;
            tempsprite = tempSprite;
        }
        if (tex.name == "blankblankblank")
        {
            // The placeholder is swapped for a fresh texture sized to the sprite. For example, a
            // null texture with input naming a 64x32 sprite registers a new 64x32 texture mapped
            // to that sprite.
            tex = new Texture2D((int)tempsprite.rect.width, (int)tempsprite.rect.height);
        }
        TexToSpriteDict.Add(tex, tempsprite);
        
        return (tex);
    }

    /// <summary>
    /// Each Begin lowers the shared depth counter by one BeginIncrement, so every batch starts a
    /// new, lower depth band.
    /// </summary>
    public void Begin()
    {
        iBeginCalls++;
        ClearSprites.Instance.fCurrentIncrement -= ClearSprites.Instance.BeginIncrement;
    }

    public void Begin(SpriteSortMode sortMode)
    {
        SortMode = sortMode;
        iBeginCalls++;
        ClearSprites.Instance.fCurrentIncrement -= ClearSprites.Instance.BeginIncrement;
    }

    public void Begin(SpriteSortMode sortMode, Material mat)
    {
        SortMode = sortMode;
        iBeginCalls++;
        ClearSprites.Instance.fCurrentIncrement -= ClearSprites.Instance.BeginIncrement;
    }

    /// <summary>
    /// Clearing the override lets later draws fall back to matCurrent and the default material.
    /// </summary>
    public void End()
    {
        matInstance = null;
        SortMode = SpriteSortMode.Deferred;
    }

    /// <summary>
    /// With DrawPersistence.Once, ActuallyDraw restores AlphaBlend after the next draw.
    /// </summary>
    public void SetMaterial(MaterialType mat, DrawPersistence options)
    {
        matCurrent = mat;
        matCurrentOptions = options;
    }

    public void SetMaterial(Material mat)
    {
        matInstance = mat;
    }

    #region Draw_Overloads

    #region Rectangle_Overloads
    /// <summary>
    /// The position is the rect's top-left and the scale is the rect size divided by the sprite
    /// size. For example, a 128x64 sprite drawn into a 256x32 rect gets scale (2, 0.5, 1). The
    /// empty frame has zero width, so the whole sprite is drawn.
    /// </summary>
    public void Draw(Texture2D tex, Rect rect, Color color)
    {
        ActuallyDraw(tex, RectToPos(rect), new Rect(), color, 0.0f, Vector2.zero, RectToScale(TexToSpriteDict[tex], rect), SpriteEffects.None, 0f);
    }

    public void Draw(Texture2D tex, Rect rect, Rect frame, Color color)
    {
        ActuallyDraw(tex, RectToPos(rect), frame, color, 0.0f, vec2Zero, RectToScale(TexToSpriteDict[tex], rect), SpriteEffects.None, 0f);
    }

    public void Draw(Texture2D tex, Rect rect, Rect frame, Color color, float rot, Vector2 origin, SpriteEffects effects, float layer)
    {
        ActuallyDraw(tex, RectToPos(rect), frame, color, rot, origin, RectToScale(TexToSpriteDict[tex], rect), effects, layer);
    }
    #endregion

    #region Vector2_Overloads
    /// <summary>
    /// The Vector2 overloads draw at the sprite's native size unless a scale is given.
    /// </summary>
    public void Draw(Texture2D tex, Vector2 pos, Color color)
    {
        ActuallyDraw(tex, pos, nullRect, color, 0.0f, vec2Zero, vec3One, SpriteEffects.None, 0f);
    }

    public void Draw(Texture2D tex, Vector2 pos, Rect frame, Color color)
    {
        ActuallyDraw(tex, pos, frame, color, 0.0f, vec2Zero, vec3One, SpriteEffects.None, 0f);
    }

    public void Draw(Texture2D tex, Vector2 pos, Rect frame, Color color, float rot, Vector2 origin, float scale, SpriteEffects effects, float layer)
    {
        ActuallyDraw(tex, pos, frame, color, rot, origin, vec3One*scale, effects, layer);
    }

    public void Draw(Texture2D tex, Vector2 pos, Rect frame, Color color, float rot, Vector2 origin, Vector2 scale, SpriteEffects effects, float layer)
    {
        ActuallyDraw(tex, pos, frame, color, rot, origin, new Vector3(scale.x, scale.y, 1f), effects, layer);
    }
    #endregion

    #region Rect_Nullable_Overloads

    /// <summary>
    /// The SpriteBatch2 argument only selects this overload. The frame is always nullRect, so the
    /// whole sprite is drawn.
    /// </summary>
    public void Draw(Texture2D tex, Rect rect, SpriteBatch2 nullable, Color color)
    {
        ActuallyDraw(tex, RectToPos(rect), nullRect, color, 0.0f, vec2Zero, RectToScale(TexToSpriteDict[tex], rect), SpriteEffects.None, 0f);
    }

    public void Draw(Texture2D tex, Rect rect, SpriteBatch2 nullable, Color color, float rot, Vector2 origin, SpriteEffects effects, float layer)
    {
        ActuallyDraw(tex, RectToPos(rect), nullRect, color, rot, origin, RectToScale(TexToSpriteDict[tex], rect), effects, layer);
    }
    #endregion

    #region Vector_Nullable_Overloads
    public void Draw(Texture2D tex, Vector2 pos, SpriteBatch2 nullable, Color color)
    {
        ActuallyDraw(tex, pos, nullRect, color, 0.0f, vec2Zero, vec3One, SpriteEffects.None, 0f);
    }

    public void Draw(Texture2D tex, Vector2 pos, SpriteBatch2 nullable, Color color, float rot, Vector2 origin, float scale, SpriteEffects effects, float layer)
    {
        ActuallyDraw(tex, pos, nullRect, color, rot, origin, vec3One*scale, effects, layer);
    }

    public void Draw(Texture2D tex, Vector2 pos, SpriteBatch2 nullable, Color color, float rot, Vector2 origin, Vector2 scale, SpriteEffects effects, float layer)
    {
        ActuallyDraw(tex, pos, nullRect, color, rot, origin, new Vector3(scale.x, scale.y, 1f), effects, layer);
    }
    #endregion

    #endregion

    /// <summary>
    /// Renders one sprite with the next pooled holder. It chooses the material, sets color, depth,
    /// position, rotation and scale, writes the UV crop and flip uniforms, draws, and then advances
    /// the sprite, material and depth counters. It also resets one-shot layer and material state
    /// and re-arms bAnticipateRectScale.
    /// </summary>
    internal void ActuallyDraw(Texture2D tex, Vector2 pos, Rect frame, Color color, float rot, Vector2 origin, Vector3 scale, SpriteEffects effects, float layer)
    {
        // Returns before taking a holder, so no counter moves while drawing is disabled.
        if  (SpriteBatch2.Instance.DisableDrawing)
        {
            return;
        }

        //get a material based on draw type and
        //apply it. Set texture, color, position, rotation, flipping, and cropping

        tempHolder = SpriteHolder.Holders[ClearSprites.Instance.AvailableSprite];
        tempRenderer = tempHolder.SpriteRenderer;

        // The holder comes from slot ClearSprites.Instance.AvailableSprite, which advances at the
        // end of this method.
        tempRenderer.sprite = TexToSpriteDict[tex];

        bSingleMaterialInstance = false;

        // Material priority: the explicit override first, then the shared default, then a per-draw
        // entry from the material queue.
        if (matInstance != null)
        {
            tempRenderer.material = matInstance;
            thisMaterial = matInstance;
            bSingleMaterialInstance = true;
        }
        else if ( matCurrent == MaterialType.AlphaBlend && frame.x < -100 && frame.y < -100 && effects == SpriteEffects.None)
        {
            // The shared default is used only for AlphaBlend draws with the sentinel frame and no
            // flip, since its crop uniforms are normally left untouched.
            tempRenderer.material = SpriteBatch2.Instance.MatDefault;
            thisMaterial = SpriteBatch2.Instance.MatDefault;

            bSingleMaterialInstance = true;
        }
        else
        {
            // The index for this type advances after each draw. Successive draws of one type
            // therefore get different queue entries until the index is clamped at TotalSprites -
            // 1.
            tempRenderer.material = CurrentMaterial(matCurrent);
            thisMaterial = CurrentMaterial(matCurrent);
        }

        tempRenderer.color = color;

        float realz;

        // In UnityDeferred mode, layer places the draw inside the current Begin band: realz =
        // fCurrent - BeginIncrement * (1 - layer). For example, fCurrent 10, BeginIncrement 1 and
        // layer 0.25 give 9.25. Otherwise layer is subtracted directly from fCurrent.
        if (SortMode == SpriteSortMode.UnityDeferred)
        {
            realz = ClearSprites.Instance.fCurrentIncrement - ClearSprites.Instance.BeginIncrement * (1 - layer);
        }
        else
        {
            realz = ClearSprites.Instance.fCurrentIncrement-layer;
        }


        // Input y runs downward from the top, so it is flipped against Screen.height. For example,
        // height 720, pos.y 100 and multiplier 1 give 620.
        tempHolder.Transform.position = new Vector3(pos.x * CTMain.ScreenMatrixMultiplier.x,
            Screen.height - pos.y * CTMain.ScreenMatrixMultiplier.y, realz);

        // Flip uniforms are skipped only for a shared material without ManuallyAnimate.
        if ((bSingleMaterialInstance && !ManuallyAnimate) == false)
        {
            if (effects == SpriteEffects.None)
            {
                thisMaterial.SetFloat(strShadeUFlip, 0.0f);
                thisMaterial.SetFloat(strShadeVFlip, 0.0f);
            }
            else
            {
                thisMaterial.SetFloat(strShadeUFlip, effects == SpriteEffects.FlipHorizontally ? 1.0f : 0.0f);

                thisMaterial.SetFloat(strShadeVFlip, effects == SpriteEffects.FlipVertically ? 1.0f : 0.0f);
            }
        }

        // The origin is scaled like the sprite, and its y is negated to match the flipped screen
        // y.
        Vector3 vec3Origin = new Vector3(origin.x * CTMain.ScreenMatrixMultiplier.x * scale.x, -origin.y * CTMain.ScreenMatrixMultiplier.y * scale.y, 0f);

        // Without rotation, the origin offset is subtracted directly.
        if (rot == 0)
        {
            tempHolder.Transform.position -= vec3Origin;
            tempHolder.Transform.rotation = qNorm;
        }
        else
        {
            //clockwise angles are coming in as negative, so we have to compensate that they are fine for unity2d
            float fDist = vec3Origin.magnitude;


            // With rotation but a zero origin any unit direction will do, since it is scaled by a
            // distance of 0 and only the rotation is applied.
            if (fDist == 0)
            {
                vec3Origin = Vector3.up;
            }
            // The offset's direction is rotated about z by the same quaternion as the sprite and
            // then rescaled by fDist. For example, Euler(0,0,90) turns direction (1,0,0) into
            // (0,1,0).
            vec3Origin = (Vector3)Helper.NormVec2(vec3Origin);

            float angle = Mathf.Rad2Deg * -rot;
            Quaternion q = Quaternion.Euler(0f, 0f, angle);
            vec3Origin = (Vector3)Helper.NormVec2(q * vec3Origin);

            tempHolder.Transform.position -= vec3Origin * fDist;

            tempHolder.Transform.rotation = q;

        }


        // Frame-ratio scaling applies only to Vector2-based draws with a real frame. For example,
        // a 32x32 frame from a 128x128 sprite gives 0.25 on each axis, so the cropped area shows
        // at its pixel size.
        if (!bAnticipateRectScale || ((frame.x < 0 && frame.y < 0) || (frame.width <= 0 || frame.height <= 0) ) )
        {
            tempHolder.Transform.localScale = new Vector3(scale.x * CTMain.ScreenMatrixMultiplier.x, scale.y * CTMain.ScreenMatrixMultiplier.y, 1);
        }
        else
        {
            tempHolder.Transform.localScale = new Vector3(scale.x * CTMain.ScreenMatrixMultiplier.x * (frame.width / tempRenderer.sprite.rect.width), scale.y * CTMain.ScreenMatrixMultiplier.y * (frame.height / tempRenderer.sprite.rect.height), 1);
        }

        //STATIC so we dont have to use a vector4 uniform
        if (matCurrent == MaterialType.AlphaBlend)
        {
            // AlphaBlend materials get full corners on every draw; the flipped and atlas branches
            // below overwrite them.
            thisMaterial.SetVector(strCorners, vec4Normal);
        }

        if ((bSingleMaterialInstance && !ManuallyAnimate) == false)
        {
            // No flip and no frame: sample the whole 0..1 UV range.
            if (effects == SpriteEffects.None && ((frame.x < 0 && frame.y < 0) || (frame.width <= 0 || frame.height <= 0)))
            {
                thisMaterial.SetFloat(strShadeUStart, 0f);
                thisMaterial.SetFloat(strShadeVStart, 0f);
                thisMaterial.SetFloat(strShadeUWidth, 1f);
                thisMaterial.SetFloat(strShadeVWidth, 1f);
            }
            else
            {
                // A flipped draw without a frame is cropped to the sprite's own rect within its
                // texture. For example, a 32x32 sprite at (64,0) in a 256x256 texture gives U
                // start 0.25 and U width 0.125.
                if (effects != SpriteEffects.None && ((frame.x < 0 && frame.y < 0) || (frame.width <= 0 || frame.height <= 0)))
                {
                    thisMaterial.SetVector(strCorners, new Vector4(tempRenderer.sprite.rect.x / tempRenderer.sprite.texture.width,
                        tempRenderer.sprite.rect.y / tempRenderer.sprite.texture.height,
                        tempRenderer.sprite.rect.xMax / tempRenderer.sprite.texture.width,
                        tempRenderer.sprite.rect.yMax / tempRenderer.sprite.texture.height));
                    
                    tempFrame.x = 0f;
                    tempFrame.y = 0f;
                    tempFrame.width = tempRenderer.sprite.rect.width;
                    tempFrame.height = tempRenderer.sprite.rect.height;

                    float utstart = tempRenderer.sprite.rect.x/tempRenderer.sprite.texture.width;
                    // 0 is always left
                    utstart += tempFrame.x / tempRenderer.sprite.rect.width * (tempRenderer.sprite.rect.width / tempRenderer.sprite.texture.width);
                    float vtstart = tempRenderer.sprite.rect.y / tempRenderer.sprite.texture.height;
                    vtstart += (tempRenderer.sprite.rect.height - tempFrame.y - tempFrame.height)/tempRenderer.sprite.texture.height;

                    thisMaterial.SetFloat(strShadeUStart, utstart);
                    thisMaterial.SetFloat(strShadeVStart, vtstart);
                    thisMaterial.SetFloat(strShadeUWidth, tempFrame.width / tempRenderer.sprite.texture.width);
                    thisMaterial.SetFloat(strShadeVWidth, tempFrame.height / tempRenderer.sprite.texture.height);
                }
                else
                {
                    float ustart;
                    float vstart;
                    // The sprite fills its texture, so the frame is read in texture pixels, with y
                    // measured from the top. V start converts that to bottom-up: (height - frame.y
                    // - frame.height) / height. For example, 256x256 with frame (32,64,32,32)
                    // gives U 0.125 and V 0.625.
                    if (tempRenderer.sprite.rect.width == tempRenderer.sprite.texture.width && tempRenderer.sprite.rect.height == tempRenderer.sprite.texture.height)
                    {
                        ustart = tempRenderer.sprite.rect.x / tempRenderer.sprite.texture.width;
                        ustart += frame.x / tempRenderer.sprite.rect.width * (tempRenderer.sprite.rect.width / tempRenderer.sprite.texture.width);
                        vstart = tempRenderer.sprite.rect.y / tempRenderer.sprite.texture.height;
                        vstart += (tempRenderer.sprite.rect.height - frame.y - frame.height) / tempRenderer.sprite.texture.height;
                    }
                    else
                    {
                        //only if dealing with an overlay
                        if (effects != SpriteEffects.None && (frame.x < -100 && frame.y < -100))
                        {
                            thisMaterial.SetVector(strCorners, new Vector4(tempRenderer.sprite.rect.x / tempRenderer.sprite.texture.width,
                                        tempRenderer.sprite.rect.y / tempRenderer.sprite.texture.height,
                                        tempRenderer.sprite.rect.xMax / tempRenderer.sprite.texture.width,
                                        tempRenderer.sprite.rect.yMax / tempRenderer.sprite.texture.height));

                            tempFrame.x = tempRenderer.sprite.rect.x;
                            tempFrame.y = tempRenderer.sprite.rect.y;
                            tempFrame.width = tempRenderer.sprite.rect.width;
                            tempFrame.height = tempRenderer.sprite.rect.height;

                            ustart = tempRenderer.sprite.rect.x / tempRenderer.sprite.texture.width;
                            ustart += tempFrame.x / tempRenderer.sprite.rect.width * (tempRenderer.sprite.rect.width / tempRenderer.sprite.texture.width);
                            vstart = tempRenderer.sprite.rect.y / tempRenderer.sprite.texture.height;
                            vstart += (tempRenderer.sprite.rect.height - tempFrame.y - tempFrame.height) / tempRenderer.sprite.texture.height;
                        }
                        else
                        {
                            // Frame offsets are relative to the sprite's rect inside a larger
                            // texture. For example, a 64x64 sprite at (64,128) in 256x256 with
                            // frame (16,0,16,16) gives U 0.3125 and V 0.6875.
                            thisMaterial.SetVector(strCorners, new Vector4(tempRenderer.sprite.rect.x / tempRenderer.sprite.texture.width,
                                tempRenderer.sprite.rect.y / tempRenderer.sprite.texture.height,
                                tempRenderer.sprite.rect.xMax / tempRenderer.sprite.texture.width,
                                tempRenderer.sprite.rect.yMax / tempRenderer.sprite.texture.height));

                            ustart = tempRenderer.sprite.rect.x / tempRenderer.sprite.texture.width;
                            ustart += frame.x / tempRenderer.sprite.rect.width * (tempRenderer.sprite.rect.width / tempRenderer.sprite.texture.width);
                            vstart = tempRenderer.sprite.rect.y / tempRenderer.sprite.texture.height;
                            vstart += (tempRenderer.sprite.rect.height - frame.y - frame.height) / tempRenderer.sprite.texture.height;
                        }

                    }
                    thisMaterial.SetFloat(strShadeUStart, ustart);
                    thisMaterial.SetFloat(strShadeVStart, vstart);

                    // Widths are fractions of the whole texture, not of the sprite.
                    thisMaterial.SetFloat(strShadeUWidth, (frame.width) / tempRenderer.sprite.texture.width);
                    thisMaterial.SetFloat(strShadeVWidth, (frame.height) / tempRenderer.sprite.texture.height);
                }
            }
        }


        tempHolder.Draw();

        // In UnityDeferred mode, draws within a batch share one band and are ordered by layer, so
        // the counter moves only in other modes.
        if(SortMode != SpriteSortMode.UnityDeferred)
        {
            ClearSprites.Instance.fCurrentIncrement -= ClearSprites.Instance.IndividualIncrement;
        }
        // Any persistence other than Continuous sets the layer back to 0 after this draw.
        tempHolder.GameObject.layer = iNextSpriteLayer;
        if (bResetSpriteLayer)
        {
            iNextSpriteLayer = 0;
        }


        ClearSprites.Instance.AvailableSprite++;
        SpriteBatch2.Instance.iAvailableMaterial[(int)matCurrent]++;
        // The material index is clamped, so once the pool runs out, later draws of that type reuse
        // the last queue entry.
        if (SpriteBatch2.Instance.iAvailableMaterial[(int)matCurrent] >= MainCamera.Instance.TotalSprites)
        {
            SpriteBatch2.Instance.iAvailableMaterial[(int)matCurrent] = MainCamera.Instance.TotalSprites - 1;
        }
        if (matCurrentOptions == DrawPersistence.Once)
        { matCurrent = MaterialType.AlphaBlend; }

        // Re-armed so the next draw scales by frame unless it comes through a Rect overload.
        bAnticipateRectScale = true;
    }

    public int CurrentMaterialIndex(MaterialType type)
    {
        return (SpriteBatch2.Instance.iAvailableMaterial[(int)type]);
    }

    /// <summary>
    /// Reads the entry at the type's current index without advancing it.
    /// </summary>
    public Material CurrentMaterial(MaterialType type)
    {
        return SpriteBatch2.Instance.MatQueue[(int)type, SpriteBatch2.Instance.iAvailableMaterial[(int)type]];
    }

    /// <summary>
    /// The Rect overloads depend on this side effect. It runs while the call's arguments are
    /// evaluated, so before ActuallyDraw reads the flag.
    /// </summary>
    internal Vector2 RectToPos(Rect r)
    {
        bAnticipateRectScale = false;
        return new Vector2(r.x, r.y);
    }

    internal Vector3 RectToScale(Sprite s, Rect r)
    {
        return new Vector3(r.width / s.rect.width, r.height / s.rect.height, 1.0f);
    }

    public void SetTextLayer(int iLayer, DrawPersistence persistence)
    {
        DynamicTexter.Instance.SetTextLayer(iLayer, persistence);
    }

    public void DrawString(SpriteFont font, string str, Vector2 pos, Color color)
    {
        DynamicTexter.Instance.DrawText(font, str, pos, color, 0f, vec2Zero, 1f, SpriteEffects.None, 0f);
    }

    public void DrawString(SpriteFont font, string str, Vector2 pos, Color color,
        float rotation, Vector2 origin, float scale, SpriteEffects effects, float layer)
    {
        DynamicTexter.Instance.DrawText(font, str, pos, color, rotation, origin, scale, effects, layer);
    }

    /// <summary>
    /// Continuous keeps the layer for every later draw until it is changed; any other persistence
    /// applies it to the next draw only.
    /// </summary>
    public void SetSpriteLayer(int iLayer, DrawPersistence persistence)
    {
        iNextSpriteLayer = iLayer;
        bResetSpriteLayer = (persistence == DrawPersistence.Continuous) ? false: true;
    }

    public void SetMatrixMultiplier(bool enabled)
    {
    }

    #region Full_Screen Functions
    /// <summary>
    /// Stretches the quad at AvailableQuad to the screen size, centred, then lowers the depth
    /// counter and advances the quad slot. A null texture returns without taking a slot.
    /// </summary>
    public void DrawFullScreenQuad( Texture tex, Color color, float layer )
    {
        if (tex == null) { return; }

        // Cloned once; it serves as the template for the per-slot copies below.
        if (matFSQuadDefault == null)
        {
            matFSQuadDefault = Material.Instantiate(SpriteBatch2.Instance.MatDefault);
        }

        vecFullScreen.x = Screen.width;
        vecFullScreen.y = Screen.height;
        vecFullScreen.z = 1f;

        vecCenterScreen.x = Screen.width / 2f;
        vecCenterScreen.y = Screen.height / 2f;

        // Outside UnityDeferred mode, the current counter is used directly. In UnityDeferred mode,
        // layer moves the quad up by a fraction of BeginIncrement.
        if (SortMode != SpriteSortMode.UnityDeferred)
        {
            vecCenterScreen.z = ClearSprites.Instance.fCurrentIncrement;
        }
        else
        {
            vecCenterScreen.z = ClearSprites.Instance.fCurrentIncrement + ClearSprites.Instance.BeginIncrement * layer;
        }

        SpriteBatch2.TexQuadRenderers[ClearSprites.Instance.AvailableQuad].enabled = true;
        SpriteBatch2.TexQuadTransforms[ClearSprites.Instance.AvailableQuad].localScale = vecFullScreen;
        SpriteBatch2.TexQuadTransforms[ClearSprites.Instance.AvailableQuad].position = vecCenterScreen;
        Material matQuad;
        if (!dictFSQuadMaterials.TryGetValue(ClearSprites.Instance.AvailableQuad, out matQuad))
        {
            matQuad = Material.Instantiate(matFSQuadDefault);
            dictFSQuadMaterials.Add(ClearSprites.Instance.AvailableQuad, matQuad);
        }
        SpriteBatch2.TexQuadRenderers[ClearSprites.Instance.AvailableQuad].material = matQuad;

        // Each quad slot keeps its own copy of the material, so quads in one frame can hold different textures.
        matQuad.SetTexture(strMainTex, tex);

        ClearSprites.Instance.fCurrentIncrement -= ClearSprites.Instance.IndividualIncrement;
        ClearSprites.Instance.AvailableQuad++;

    }

    /// <summary>
    /// Draws the texture full screen through matDecal, masked by MainCamera.Instance.MaskRT. Depth
    /// comes straight from the counter whatever the SortMode. Unlike DrawFullScreenQuad, every slot
    /// drawn here gets the same material instance, which is also published as PeekDecal.
    /// </summary>
    public void DrawFullScreenBlood(Texture tex, Color color)
    {
        if (tex == null)
        {
            return;
        }

        if (matDecal == null)
        {
            matDecal = new Material(Shader.Find("XNA/MaskQuick"));
        }


        vecFullScreen.x = Screen.width;
        vecFullScreen.y = Screen.height;
        vecFullScreen.z = 1f;

        vecCenterScreen.x = Screen.width / 2f;
        vecCenterScreen.y = Screen.height / 2f;

        //istead of using vec3.zero to get the middle of the screen, for full screen quads we just feth
        //the vector from the screen dimensions and divide by 2

        vecCenterScreen.z = ClearSprites.Instance.fCurrentIncrement;

        SpriteBatch2.TexQuadRenderers[ClearSprites.Instance.AvailableQuad].enabled = true;
        SpriteBatch2.TexQuadTransforms[ClearSprites.Instance.AvailableQuad].localScale = vecFullScreen;
        SpriteBatch2.TexQuadTransforms[ClearSprites.Instance.AvailableQuad].position = vecCenterScreen;

        matDecal.mainTexture = tex;
        matDecal.SetTexture(strMask, MainCamera.Instance.MaskRT);
        SpriteBatch2.TexQuadRenderers[ClearSprites.Instance.AvailableQuad].material = matDecal;

        SpriteBatch2.Instance.PeekDecal = matDecal;

        ClearSprites.Instance.fCurrentIncrement -= ClearSprites.Instance.IndividualIncrement;
        ClearSprites.Instance.AvailableQuad++;
        return;
    }
    #endregion
}

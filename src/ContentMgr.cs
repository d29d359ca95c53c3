/*
 * Content is a static loader that finds assets in the streamed AssetBundles or Resources, or
 * builds them itself. Textures pass through SpriteBatch.RegisterTexture before they are returned.
 * Load is synchronous and checks sources in a fixed order per type. LoadAsync queues bundle
 * requests in a shared list, and RetrieveAsync later takes a finished request out of that list by
 * asset name. ContentMgr itself has no behaviour.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ContentMgr : MonoBehaviour
{
    void Awake()
    {
    }

    void Update()
    {

    }
}

public static class Content
{
    /// <summary>
    /// Created when the Content class is first used.
    /// </summary>
    public static GameObject AudioContainer = new GameObject("AudioContainer");
    
    private static bool bLoadAsync = false;
    /// <summary>
    /// Pending and finished requests from LoadAsync; RetrieveAsync removes each one it returns.
    /// </summary>
    private static List<AssetBundleRequest> AssetRequests = new List<AssetBundleRequest>();

    public static void SetAsyncLoading(bool b)
    {
        bLoadAsync = b;
    }

    public static T Load<T>(string assetname)
    {
        object a = null;
        // Fonts are built rather than loaded: a trailing b is dropped and the last two characters
        // give the size, so a name ending in 24b yields size 24 with the default font. Names must
        // end in two digits, or the conversion throws.
        if (typeof(T) == typeof(SpriteFont))
        {
            SpriteFont sf = new SpriteFont();
            a = sf;

            if (assetname[assetname.Length - 1].ToString() == "b")
            {
                assetname = assetname.Substring(0, assetname.Length - 1);
            }
            sf.Size = Convert.ToInt16(assetname.Substring(assetname.Length - 2, 2));
            sf.Font = DynamicTexter.Instance.DefaultFont;
        }
        else if (typeof(T) == typeof(AudioClip))
        {
            // Audio is tried in the main bundle, then the initial bundle, then Resources; bundle
            // lookups use the lowercased name, Resources the name as given.
            if (AssetStreamer.Instance.Assets)
            {
                a = AssetStreamer.Instance.Assets.LoadAsset<AudioClip>(assetname.ToLower());
            }
            if (a == null && AssetStreamer.Instance.InitialAssets)
            {
                a = AssetStreamer.Instance.InitialAssets.LoadAsset<AudioClip>(assetname.ToLower());
            }
            if (a == null)
            {
                a = Resources.Load<AudioClip>(assetname);
            }
        }
        else if (AssetStreamer.Instance.InitialAssets && AssetStreamer.Instance.InitialAssets.Contains(assetname.ToLower()))
        {
            // For other types, the initial bundle wins when it holds the lowercased name;
            // otherwise a loaded main bundle is used even if the asset is missing from it.
            a = AssetStreamer.Instance.InitialAssets.LoadAsset(assetname.ToLower());
        }
        else if (AssetStreamer.Instance.Assets)
        {
            a = AssetStreamer.Instance.Assets.LoadAsset(assetname.ToLower());
        }
        else if (typeof(T) == typeof(Texture2D) && HasPreloadedSprite(assetname))
        {
            // A texture already present as a preloaded sprite is not loaded here; it stays null
            // and is handed to RegisterTexture with its name.
            a = null;
        }
        else
        {
            a = Resources.Load(assetname);
        }

        if (typeof(T) == typeof(Texture2D))
        {
            // Every texture result, including null, goes through RegisterTexture, and its return
            // value replaces the result.
            a = SpriteBatch.RegisterTexture((Texture2D)a, assetname);
        }

        if (a == null)
        {
            MonoBehaviour.print("ERROR. Could not load " + assetname);
        }

        return (T)a;
    }

    public static bool AllAssetRequestsAreLoaded
    {
        get
        {
            // True when every request is done, including when none were queued.
            foreach (AssetBundleRequest a in AssetRequests)
            {
                if (!a.isDone)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Case-insensitive match of the full asset name against sprite names; false when the sprite
    /// list or its owner isn't set up.
    /// </summary>
    internal static bool HasPreloadedSprite(string assetname)
    {
        if (SpriteBatch2.Instance == null || SpriteBatch2.Instance.MasterSpriteList == null)
        {
            return false;
        }

        string toMatch = assetname.ToLower();
        foreach (Sprite s in SpriteBatch2.Instance.MasterSpriteList)
        {
            if (s.name.ToLower() == toMatch)
            {
                return true;
            }
        }
        return false;
    }

    public static T LoadAsync<T>(string assetname)
    {
        // Nothing is queued without a main bundle or when the sprite is preloaded. The call always
        // returns the default value, so results must be fetched later with RetrieveAsync.
        if (AssetStreamer.Instance.Assets && !HasPreloadedSprite(assetname))
        {
            AssetRequests.Add(AssetStreamer.Instance.Assets.LoadAssetAsync<T>(assetname.ToLower()));
            // Each request gets a random priority from 1 to 99, since the integer Range excludes
            // its upper bound.
            AssetRequests[AssetRequests.Count-1].priority = UnityEngine.Random.Range(1, 100);
        }
        return default(T);
    }

    public static T RetrieveAsync<T>(string assetname)
    {
        object a = null;

        string toMatch = assetname.ToLower();

        if (!HasPreloadedSprite(assetname))
        {
            // Searches newest first and removes the matched request, so each finished request is
            // handed out once; requests whose asset isn't available yet are skipped.
            for (int i = AssetRequests.Count - 1; i >= 0; i--)
            {
                if (AssetRequests[i].asset && AssetRequests[i].asset.name.ToLower() == toMatch)
                {
                    a = AssetRequests[i].asset;
                    AssetRequests.RemoveAt(i);
                    break;
                }
            }
        }

        if (typeof(T) == typeof(Texture2D))
        {
            // When nothing matched, null is still passed to RegisterTexture for textures; for
            // other types the result is null.
            a = SpriteBatch.RegisterTexture((Texture2D)a, assetname);
        }
        return (T)a;
    }
}

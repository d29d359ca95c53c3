/*
 * Loads two AssetBundles from the streaming assets folder at startup and then queues a batch of
 * texture loads from the larger one. Start registers the singleton and launches the StreamAssets
 * coroutine. The coroutine downloads the initial bundle first and then the main bundle, storing
 * each in a public field that Content.Load and Content.LoadAsync read. Only once the main bundle
 * is stored does it call SneakInCTMainAssets, so the LoadAsync calls there have a bundle to queue
 * against. If the coroutine exits early, both bundle fields stay null and Content uses its other
 * sources, such as Resources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetStreamer : MonoBehaviour
{
    /// <summary>
    /// Set in Start; Content reads through this on most loads, so this component must have started
    /// before them.
    /// </summary>
    public static AssetStreamer Instance = null;
    /// <summary>
    /// Request for the main bundle; null until StreamAssets begins that download, which happens
    /// only after the initial bundle is done.
    /// </summary>
    internal WWW assetWWW;

    public string[] BuildExclusionTerms;
    /// <summary>
    /// Main bundle; null until its download finishes, and still null when StreamAssets exits early.
    /// </summary>
    public AssetBundle Assets;
    /// <summary>
    /// Smaller bundle loaded first; Content.Load checks it before the main bundle for non-audio
    /// assets, and after it for audio.
    /// </summary>
    public AssetBundle InitialAssets;
    /// <summary>
    /// When false, StreamAssets exits at once and neither bundle is loaded.
    /// </summary>
    public bool UseStreamingAssets = true;

    private void Start()
    {
        // Assigned before the coroutine starts, so Content can reach this instance while downloads
        // run; the bundle fields stay null meanwhile.
        Instance = this;
        StartCoroutine(StreamAssets());
    }

    private void Update()
    {
    }
    
    IEnumerator StreamAssets()
    {
        // Both early exits leave Assets and InitialAssets null and skip the texture preloading.
        if (!Application.HasProLicense()) yield break;
        if (!UseStreamingAssets) yield break;

		string path;
		string pathinit;
		if (CTMain.isWebPlayer || Application.isWebPlayer)
		{
			path = System.IO.Path.Combine(Application.streamingAssetsPath, "resources bundle.unity3d");
			pathinit = System.IO.Path.Combine(Application.streamingAssetsPath, "initialLoad.unity3d");

			print("Webplayer loading assets from: " + path);
		}
		else
		{
			path = "file://" + Application.streamingAssetsPath + "/resources bundle.unity3d";
			pathinit = "file://" + Application.streamingAssetsPath + "/initialLoad.unity3d";

			print("NON-Webplayer loading assets from: " + path);
		}

		// The initial bundle is waited for fully before the main download begins, so the two never
		// load at the same time.
		WWW initCopy = new WWW(pathinit);
		// Polls once per frame with no timeout, so a download that never finishes keeps the
		// coroutine here.
		while (!initCopy.isDone)
		{
			yield return null;
		}
		InitialAssets = initCopy.assetBundle;
		print(">>>>>>>>>>>>>> Initial assets loaded.");

		assetWWW = new WWW(path);
		print("LOADING ASSET BUNDLE " + Time.realtimeSinceStartup);
		while (!assetWWW.isDone)
		{
			yield return null;
		}
		print("FINISHED LOADING ASSET BUNDLE " + Time.realtimeSinceStartup);
        // An error is only printed; execution continues and the bundle is read from the request
        // regardless.
        if (assetWWW.error != null)
		{
			print("WWW download had an error: " + assetWWW.error);
		}
        Assets = assetWWW.assetBundle;
        // Runs after Assets is set, since LoadAsync queues nothing while Assets is empty.
        SneakInCTMainAssets();
    }

    /// <summary>
    /// Raised when the preload requests are queued; it is not cleared in this class.
    /// </summary>
    public static bool bPreloadingCTMainAssets;
    /// <summary>
    /// Queues asynchronous texture loads for menu, debug and effect textures, then for every
    /// theme's background and block textures. The calls' return values are discarded; results are
    /// collected later through Content.RetrieveAsync by asset name, and Content skips names already
    /// present as preloaded sprites.
    /// </summary>
    private void SneakInCTMainAssets()
    {
        bPreloadingCTMainAssets = true;
        // MAIN MENU BACKGROUND STUFF
        Content.LoadAsync<Texture2D>("Textures/HUD/menuBack01");
        Content.LoadAsync<Texture2D>("Textures/HUD/menuBack02");
        Content.LoadAsync<Texture2D>("Textures/HUD/menuBack03");
        Content.LoadAsync<Texture2D>("Textures/HUD/menuBack04");
        Content.LoadAsync<Texture2D>("Textures/debugShape");
        Content.LoadAsync<Texture2D>("Textures/titleSafeArea");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/64x64");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/128x128");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/128x64");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/64x128");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/broken");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/debugCritter");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/target");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/spikes");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/spring");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/bubblemaker");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/buzzsaw");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/oildrum");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/brokenPart01");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/livewireSm");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/livewireLg");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/fan");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/button");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/buttonLight");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/info");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/elevator2");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/elevatorDoor");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/levelEnd");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/buttonSpring");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/colored");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/elevatorRope");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/bomb");
        Content.LoadAsync<Texture2D>("Textures/FX/firetest3");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/bullseye");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/mpAmmo");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/powerup");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/critterGreen");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/critterPink");
        Content.LoadAsync<Texture2D>("Textures/FX/critterFire");
        Content.LoadAsync<Texture2D>("Textures/FX/critterFireDead");
        Content.LoadAsync<Texture2D>("Textures/FX/critterShock");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/shocker");
        Content.LoadAsync<Texture2D>("Textures/FX/laser");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/buzzsawBloody");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/buttonGlow");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/HateBot01");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/angryBotDrill");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/HateBot02");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/angryBotFlamethrower");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/angryBotShield");
        Content.LoadAsync<Texture2D>("Textures/FX/gravity");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/waterBalloon");
        Content.LoadAsync<Texture2D>("Textures/FX/powerupsAll");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/coloredInvisible");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/bombBoss");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/mpAmmoCreator");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/stop");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/elevatorDoorL");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/elevatorDoorR");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/HateBotFinalSpiral");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/background");
        Content.LoadAsync<Texture2D>("Textures/tdDebug/waterPipe");

        string theme = string.Empty;
        string block = string.Empty;
        // Six themes, each with one background and five block textures, queue 36 requests; for
        // example t = 2 and b = 3 give Textures/tdAutumn/64x128.
        for (int t = 0; t < 6; t ++)
        {
            if (t == 0) theme = "tdSnowy";
            else if (t == 1) theme = "tdDesert";
            else if (t == 2) theme = "tdAutumn";
            else if (t == 3) theme = "tdSwamp";
            else if (t == 4) theme = "tdTropics";
            else if (t == 5) theme = "tdStorm";
            else theme = "tdDebug";

            Content.LoadAsync<Texture2D>("Textures/" + theme + "/background");

            for (int b = 0; b < 5; b++)
            {
                if (b == 0) block = "/64x64";
                else if (b == 1) block = "/128x128";
                else if (b == 2) block = "/128x64";
                else if (b == 3) block = "/64x128";
                else if (b == 4) block = "/broken";

                Content.LoadAsync<Texture2D>("Textures/" + theme + block);
            }
        }

        // Printed when the requests are queued, not when they finish;
        // Content.AllAssetRequestsAreLoaded reports completion.
        print("Done with the sneaky CTMain request " + Time.realtimeSinceStartup);
    }
}

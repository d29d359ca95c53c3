// The start: it does the engine's part. It builds the objects of the game's scene, with the inspector values that
// their code needs, and runs the player loop, fed by a file of timed input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Scene
{
	/// <summary>Creates the scene's objects in the order the scene wakes them; CTMain comes last.</summary>
	public static CTMain Build()
	{
		// Every object made through Create goes into this list inactive, so none wakes while its
		// inspector fields are still unset; the loop at the end activates them in list order.
		List<GameObject> scene = new List<GameObject>();

		GameObject camera = Create(scene, "Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		MainCamera mainCamera = camera.AddComponent<MainCamera>();
		mainCamera.TexQuadPrefab = EngineHost.Prefab(Quad("TexQuad"));
		// The three render textures match the screen size and have no depth buffer (depth 0).
		mainCamera.PeakAtBlood1 = new RenderTexture(Screen.width, Screen.height, 0);
		mainCamera.PeakAtBlood2 = new RenderTexture(Screen.width, Screen.height, 0);
		mainCamera.InvertLSOMask = new RenderTexture(Screen.width, Screen.height, 0);
		Transition transition = camera.AddComponent<Transition>();
		transition.TransitionObj = EngineHost.Prefab(Quad("TransitionObj"));
		transition.MatBlack = NewMaterial("Black");
		transition.MatNextUp = NewMaterial("NextUp");
		camera.AddComponent<SelectionGlow>().blurShader = Shader.Find("Hidden/BlurEffectConeTap");

		Create(scene, "AssetStreamer").AddComponent<AssetStreamer>().UseStreamingAssets = false;

		DynamicTexter texter = Create(scene, "DynamicTexter").AddComponent<DynamicTexter>();
		texter.DefaultFont = new Font("bigtruck");
		texter.FontMaterial = NewMaterial("Font");
		texter.TestStyle = new GUIStyle();

		SpriteBatch2 batch = Create(scene, "SpriteBatch2").AddComponent<SpriteBatch2>();
		batch.MasterSpriteList = new Sprite[0];
		// Index i holds the material named after the MaterialType whose value is i, so the array
		// lines up with the enum only if its values run from zero without gaps.
		batch.AvailableMaterials = new Material[Enum.GetValues(typeof(MaterialType)).Length];
		for (int i = 0; i < batch.AvailableMaterials.Length; i++)
			batch.AvailableMaterials[i] = NewMaterial(((MaterialType)i).ToString());
		batch.ShaderRefs = new Shader[0];
		batch.SolidObjectMaskMaterial = NewMaterial("SolidObjectMask");
		batch.DecalMaterial = NewMaterial("Decal");
		batch.HeatBlobMaterial = NewMaterial("HeatBlob");
		batch.BubbleMaterial = NewMaterial("Bubble");
		batch.ZapperMaterial = NewMaterial("Zapper");
		batch.InvertMaterial = NewMaterial("Invert");
		batch.DecalMaterialInvert = NewMaterial("DecalInvert");
		batch.PeekDecal = NewMaterial("PeekDecal");
		batch.DrawDepthMaterial = NewMaterial("DrawDepth");

		Campaign campaign = Create(scene, "Campaign").AddComponent<Campaign>();
		campaign.CampaignList = Resources.Load<TextAsset>("CampaignList");
		campaign.LevelsPerStage = 10;
		Create(scene, "ClearSprites").AddComponent<ClearSprites>();
		// The alert and the wheel are made with new GameObject, not Create, so they stay out of
		// the scene list and are not activated below; they serve only as sources for
		// EngineHost.Prefab.
		GameObject alert = new GameObject("SpecialLevelAlert");
		alert.AddComponent<ParticleSystem>();
		alert.AddComponent<ParticleSystemRenderer>();
		Create(scene, "FXMisc").AddComponent<FXMisc>().SpecialLevelAlert = EngineHost.Prefab(alert);
		Create(scene, "InputManager").AddComponent<InputManager>();
		Create(scene, "GUIWrapper").AddComponent<GUIWrapper>().Skin = ScriptableObject.CreateInstance<GUISkin>();
		Create(scene, "LevelEmulation").AddComponent<LevelEmulation>().Colors = new Color[]
		{
			new Color(1f, 0f, 0f), new Color(0f, 1f, 0f), new Color(0f, 0f, 1f), new Color(1f, 1f, 0f), new Color(1f, 0f, 1f),
			new Color(0f, 1f, 1f), new Color(1f, 0.5f, 0f), new Color(0.5f, 0f, 1f), new Color(1f, 1f, 1f), new Color(0.5f, 0.5f, 0.5f)
		};
		GameObject wheel = new GameObject("LoadingWheel");
		wheel.AddComponent<SpriteRenderer>();
		wheel.AddComponent<LoadingWheel>();
		Create(scene, "SteamMgr").AddComponent<SteamMgr>().LoadingWheel = EngineHost.Prefab(wheel);
		CTMain main = Create(scene, "CTMain").AddComponent<CTMain>();

		foreach (GameObject go in scene)
			go.SetActive(true);
		return main;
	}

	/// <summary>
	/// Runs the player loop for a number of frames, or until the game quits. Each line of the script is
	/// "frame verb args": press, release or tap a KeyCode (Mouse0 is the left button), move x y,
	/// click x y, scroll n, or type text. Screen positions start at the bottom left; '#' starts a comment.
	/// </summary>
	public static void Run(int frames, string script)
	{
		// Script actions grouped by frame number; lines for the same frame keep their file order.
		Dictionary<int, List<string[]>> input = new Dictionary<int, List<string[]>>();
		foreach (string raw in (script ?? string.Empty).Split('\n'))
		{
			// Everything after the first '#' is dropped, and Trim also removes the '\r' left by
			// splitting Windows line endings on '\n'.
			string line = raw.Split('#')[0].Trim();
			if (line.Length == 0) continue;
			// At most three parts, so "12 type hello world" gives "12", "type" and "hello world",
			// keeping the spaces inside the typed text.
			string[] parts = line.Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
			// A frame that is not a number throws FormatException here, before any frame has run.
			int frame = int.Parse(parts[0], CultureInfo.InvariantCulture);
			if (!input.ContainsKey(frame)) input[frame] = new List<string[]>();
			input[frame].Add(parts);
		}
		// Keys pressed by tap and click are released at the start of the next frame, so each stays
		// down for exactly one engine frame.
		List<KeyCode> toRelease = new List<KeyCode>();
		// Stops early once the engine host reports a quit request; actions for frames at or past
		// the frame count never apply.
		for (int frame = 0; frame < frames && !EngineHost.QuitRequested; frame++)
		{
			foreach (KeyCode key in toRelease) Input.Release(key);
			toRelease.Clear();
			if (input.TryGetValue(frame, out List<string[]> actions))
			{
				foreach (string[] a in actions) Apply(a, toRelease);
			}
			// Each pass runs one engine frame after that frame's input is applied, so input at
			// frame 0 is seen by the first update.
			EngineHost.Run(1);
		}
	}

	static void Apply(string[] a, List<KeyCode> toRelease)
	{
		// The verb is matched case-insensitively; the argument text is the third part, or empty
		// when the line has only a frame and a verb.
		string verb = a[1].ToLowerInvariant();
		string args = a.Length > 2 ? a[2] : string.Empty;
		// Space-separated numbers for move and click: "click 100 50" gives "100" and "50".
		string[] xy = args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (verb)
		{
			case "press": Input.Press(Key(args)); break;
			case "release": Input.Release(Key(args)); break;
			// Presses now and queues the release for the start of the next frame.
			case "tap": Input.Press(Key(args)); toRelease.Add(Key(args)); break;
			case "move": Input.MoveMouse(Number(xy[0]), Number(xy[1])); break;
			case "click":
				Input.MoveMouse(Number(xy[0]), Number(xy[1]));
				Input.Press(KeyCode.Mouse0);
				toRelease.Add(KeyCode.Mouse0);
				break;
			case "scroll": Input.Scroll(Number(args)); break;
			case "type": Input.Type(args); break;
			// Any other verb throws FormatException out of Run.
			default: throw new FormatException("Unknown input verb: " + a[1]);
		}
	}

	/// <summary>
	/// Key names ignore case, so "space" and "Space" both give KeyCode.Space; an unknown name makes
	/// Enum.Parse throw.
	/// </summary>
	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name.Trim(), true); }

	/// <summary>
	/// Invariant culture, so "1.5" parses the same on any locale.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static GameObject Create(List<GameObject> scene, string name)
	{
		GameObject go = new GameObject(name);
		// Deactivated at once so that components added later wait for Build's final activation.
		go.SetActive(false);
		scene.Add(go);
		return go;
	}

	static GameObject Quad(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<MeshRenderer>().material = NewMaterial(name);
		return go;
	}

	static Material NewMaterial(string name)
	{
		// Every material uses the Sprites/Default shader; only the name tells them apart.
		Material m = new Material(Shader.Find("Sprites/Default"));
		m.name = name;
		return m;
	}
}

/*
 * Loads a Level into the scene through coroutines. The entry points turn a TextAsset's text into a
 * Level with CTMain.DeserializeFromText, wait for menu and camera transitions to end, and then
 * hand the Level to LoadLevel; FailToLoad restores the menus when deserialization yields null.
 * loadLevel destroys the previous "Level" container and builds a new one: settings objects,
 * background, level objects, style effects, rules and object pools, followed by collider
 * consolidation behind the load screen. Grab parents each object into that container and re-sorts
 * its children by name. The static flags bLoadingLevel and bConsolidating report progress, and the
 * static edge-collider helpers at the end compare endpoints with Mathf.Approximately.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class LevelLoader : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start, not Awake, so static members that use Instance fail if they are called
	/// before this component's Start has run.
	/// </summary>
	internal static LevelLoader Instance;

	public Camera ScreenshotCam;
	public Canvas UI_Ingame;
	public Canvas UI_Paused;

	public TextAsset DropInLevel;

	internal Transform LevelContainer;

	public Canvas MainMenuCanvas;
	public Canvas CampaignCanvas;
	public Canvas LoadScreenCanvas;
	public Canvas ReloadCanvas;

	public Text LoadScreenText;
	public Screenshotter Screenshotter;

	/// <summary>
	/// Canvas that was showing before the load. loadLevel compares it with CampaignCanvas to choose
	/// a campaign style, and FailToLoad shows it again.
	/// </summary>
	internal Canvas canvasPrev;

	public Level LevelNext;
	/// <summary>
	/// Set at the very start of loadLevel, before any objects exist. CheckState treats null as
	/// being in the level editor.
	/// </summary>
	public static Level LevelCurrent;

    public static Camera PostProcessingCam;

	public float MinimumLoadScreenTime = 2.5f;

	public bool BlackBackground;

	/// <summary>
	/// -1 means no campaign level. Index 0 or 1 adds the tutorial prefab during loadLevel.
	/// </summary>
	public static int iCampaignLevelIndex = -1;

	public static List<LevelObject2> ListAllObjects = new List<LevelObject2>();

	/// <summary>
	/// Scratch list shared by every SortObjects call; it is cleared at the start of each call.
	/// </summary>
	static List<GameObject> goSortList = new List<GameObject>();

	/// <summary>
	/// Set to true at the start of loadLevel and back to false only when the coroutine reaches its
	/// end.
	/// </summary>
	public static bool bLoadingLevel = false;

	/// <summary>
	/// Indexed by Campaign.Instance.Stage, so valid stages are 0 to 5; any other value throws
	/// IndexOutOfRangeException.
	/// </summary>
	static LevelStyle[] CampaignStyles = new LevelStyle[]
	{
		LevelStyle.Tropics,	LevelStyle.Desert, LevelStyle.Swamp, LevelStyle.Autumn, LevelStyle.Snowy,
		LevelStyle.Storm
	};

	/// <summary>
	/// Polled by loadLevel while ConsolidateLSOColliders runs.
	/// </summary>
	static bool bConsolidating = false;

	// Use this for initialization
	void Start()
	{
		Instance = this;
	}

	// Update is called once per frame
	void Update()
	{
	}

    public void LoadDropIn()
	{
		StartCoroutine (loadDropIn ());
	}

	IEnumerator loadDropIn()
	{
		// The delay is two frame durations measured at the time of the call, not two frames.
		yield return new WaitForSeconds (Time.deltaTime * 2f);
		if (DropInLevel) {
			
			// Waiting here keeps the load from starting in the middle of a menu or camera
			// transition.
			while (MenuTransition.IsTransitioning || CamTransition.IsTransitioning) {
				yield return 0;
			}

			Level test = CTMain.DeserializeFromText<Level>(DropInLevel.text);
			if (test != null) {
				LoadLevel(test);
			} else {
				FailToLoad("current level");
			}
		} else {
			FailToLoad("current level");
		}
	}

	public void LoadTextAsset (TextAsset ta)
	{
		StartCoroutine (loadTextAsset (ta));
	}

	/// <summary>
	/// Unlike loadDropIn this has no initial delay, and a failed parse reports the asset's name
	/// instead of "current level".
	/// </summary>
	IEnumerator loadTextAsset(TextAsset ta)
	{
		if (ta) {

			while (MenuTransition.IsTransitioning || CamTransition.IsTransitioning) {
				yield return 0;
			}

			Level test = CTMain.DeserializeFromText<Level>(ta.text);
			if (test != null) {
				LoadLevel(test);
			} else {
				FailToLoad(ta.name);
			}
		} else {
			FailToLoad("current level");
		}
	}

	public void SetPrevCanvas (Canvas c)
	{
		canvasPrev = c;
	}

	public static void SetCampaignLevelIndex (int i)
	{
		iCampaignLevelIndex = i;
	}

	public static void LoadLevel (Level level)
	{
		// The coroutine belongs to the singleton, so disabling or destroying that object stops a
		// load that is in progress.
		Instance.StartCoroutine (loadLevel (level));
	}

	/// <summary>
	/// Re-sorts the whole container on every call, so each Grab costs time in proportion to the
	/// number of children already grabbed.
	/// </summary>
	public static void Grab(GameObject go)
	{
		go.transform.parent = Instance.LevelContainer;
		SortObjects (Instance.LevelContainer);
	}

	/// <summary>
	/// Orders children by name using string.CompareTo. For children "b","a","c", the list becomes
	/// a,b,c, and sibling indexes are then assigned from the last entry down: c→2, b→1, a→0.
	/// </summary>
	public static void SortObjects(Transform container)
	{
		goSortList.Clear ();
		for (int i = 0; i < container.childCount; i++) {
			goSortList.Add (container.GetChild (i).gameObject);
		}

		goSortList.Sort ((GameObject g1, GameObject g2) => g1.name.CompareTo(g2.name));

		for (int i = goSortList.Count - 1; i >= 0; i--) {
			goSortList [i].transform.SetSiblingIndex (i);
		}
	}

	public static void SetLoadingScreenText(string name, bool appendQuotationMarks)
	{
		string text = name;
		if (appendQuotationMarks) {
			text = "\"" + name + "''";
		}

		Instance.LoadScreenText.text = "Now Loading...\n\n" + text;
	}

	/// <summary>
	/// Returns LevelEditor when no level is loaded, or when mb is one of the components under the
	/// editor's Container; otherwise returns Ingame. The scan collects every MonoBehaviour under
	/// that container on each call.
	/// </summary>
	public static ObjectState CheckState(MonoBehaviour mb)
	{
		if (LevelCurrent == null) {
			return ObjectState.LevelEditor;
		}

		if (LevelEditor2.Instance && LevelEditor2.Instance.Container) {
			MonoBehaviour[] goList = LevelEditor2.Instance.Container.GetComponentsInChildren<MonoBehaviour> ();

			for (int i = 0; i < goList.Length; i++) {
				if (goList [i] == mb) {
					return ObjectState.LevelEditor;
				}
			}
		}

		return ObjectState.Ingame;
	}

	static IEnumerator loadLevel (Level level)
	{
		// Both fields are set before the transition wait, so other code sees a load in progress
		// during the wait.
		bLoadingLevel = true;
		LevelCurrent = level;

		while (MenuTransition.IsTransitioning) {
			yield return 0;
		}

		// The minimum load-screen time is counted from this point, after the menu transition has
		// ended.
		float timeStamp = Time.time;

		// Destroy takes effect at the end of the frame, so the yields around it make sure the old
		// container is gone before the new "Level" object is created.
		yield return null;

		if (Instance.LevelContainer) {
			Destroy (Instance.LevelContainer.gameObject);
		}

		yield return null;

		// Everything passed to Grab lands under this object, and the next load clears it by
		// destroying the container.
		Instance.LevelContainer = (new GameObject ("Level")).transform;
		ListAllObjects.Clear ();

		#region "instantiate settings and such"
		// MaskHeat and the IO system go into the container. DecalManager and, further down, Target
		// are instantiated at the scene root instead.
		Grab (Instantiate (LevelPrefabs.Instance.MaskHeat) as GameObject);

		GameObject ioGO = new GameObject ("IO System");
		ioGO.AddComponent<InputOutput> ();
		Grab(ioGO);

		Instantiate (LevelPrefabs.Instance.DecalManager);
		#endregion

		// The saved style is replaced only when the load was started from the campaign canvas.
		if (Instance.canvasPrev == Instance.CampaignCanvas) {
			LevelCurrent.LevelStyle = CampaignStyles [Campaign.Instance.Stage];
		}

		// Spawned at the camera's viewport center, then z is set to 0 and the position is shifted
		// 640 left and up by orthographicSize. For example, a size of 360 moves it up 360.
		GameObject bg = Instantiate (LevelPrefabs.Instance.Background, CamMobile.Instance.Camera.ViewportToWorldPoint (new Vector3 (0.5f, 0.5f, 100f)), LevelPrefabs.Instance.Background.transform.rotation) as GameObject;
		bg.transform.position = new Vector3 (bg.transform.position.x, bg.transform.position.y, 0);
		bg.transform.position += new Vector3 (-640, CamMobile.Instance.Camera.orthographicSize);

		// Reuses the background sprite in black on the BehindCritters layer, and hides the pause
		// button plus the outer trajectory and invert buttons.
		if (Instance.BlackBackground) {
			GameObject bb = new GameObject ("Black Background");
			SpriteRenderer sr = bb.AddComponent<SpriteRenderer> ();
			sr.sortingLayerName = "BehindCritters";
			sr.color = Color.black;
			sr.sprite = LevelPrefabs.Instance.Background.GetComponent<SpriteRenderer> ().sprite;
			bb.transform.position = bg.transform.position;

			PauseIngame.Instance.PauseButton.GetComponent<Image>().enabled = false;
			PauseIngame.Instance.OuterTrajectoryButton.SetActive (false);
            PauseIngame.Instance.OuterInvertButton.SetActive(false);

            Grab (bb);
		}

		// Placed at viewport y -0.25, a quarter screen below the bottom edge.
		GameObject cleanup = (GameObject)Instantiate (LevelPrefabs.Instance.Cleanup, CamMobile.Instance.Camera.ViewportToWorldPoint (new Vector3 (0.5f, -0.25f, 1)), Quaternion.identity);
		Grab (cleanup);

		CamMobile.TogglePostProcess (true);

		// Fires are cleared before the level objects are created, so the list holds only this
		// level's fires.
		Fire2.Fires.Clear ();
        foreach (LevelObject lo in level.ListAllObjects) {
            LevelObject2.InstantiateMobile(lo);
        }

        // Any HateBot2 under the container marks the level as a boss level.
        if (Instance.LevelContainer.gameObject.GetComponentInChildren<HateBot2>()) {
			LevelCurrent.BossLevel = true;
		}

		Instantiate (LevelPrefabs.Instance.Target);

		if (LevelCurrent.LevelStyle == LevelStyle.Autumn) {
			GameObject leaves = Instantiate (LevelPrefabs.Instance.FXLeaves, new Vector3 (CamMobile.Width, CamMobile.Height, 1), LevelPrefabs.Instance.FXLeaves.transform.rotation) as GameObject;
			Grab (leaves);
		}

		if (LevelCurrent.LevelStyle == LevelStyle.Snowy) {
			GameObject snow = Instantiate (LevelPrefabs.Instance.FXSnowfall, new Vector3 (0, CamMobile.Height, 1), LevelPrefabs.Instance.FXLeaves.transform.rotation) as GameObject;
			Grab (snow);
		}

		if (LevelCurrent.LevelStyle == LevelStyle.Storm) {
			GameObject rain = Instantiate (LevelPrefabs.Instance.FXRainfall, new Vector3 (0, CamMobile.Height, 1), LevelPrefabs.Instance.FXLeaves.transform.rotation) as GameObject;
			Grab (rain);
			SoundManager.PlayLooped("rain", 0.25f, 1f);
		}

		if (LevelCurrent.LevelStyle == LevelStyle.Tropics) {
			GameObject fly = Instantiate (LevelPrefabs.Instance.FXFireflies, new Vector3 (CamMobile.Width * 0.5f, CamMobile.Height * 0.5f, 1), LevelPrefabs.Instance.FXFireflies.transform.rotation) as GameObject;
			Grab (fly);
		}

		// The fog effect stays off unless at least one LightSource2 exists under the container, in
		// which case the light-fog mask is also added.
		CamMobile.Instance.GetComponent<FSFX_FogScreen> ().enabled = false;
		LightSource2[] lights = Instance.LevelContainer.GetComponentsInChildren<LightSource2> ();
		if (lights != null && lights.Length > 0) {
			Grab (Instantiate (LevelPrefabs.Instance.MaskLightFog) as GameObject);
			CamMobile.Instance.GetComponent<FSFX_FogScreen> ().enabled = true;
		}

		if (level.RulesetType == RulesetType.Singleplayer) {
			GameObject rules = Instantiate (LevelPrefabs.Instance.RulesSP) as GameObject;
			Grab (rules);
		}

		// On screens taller than 720, the container moves up by half the extra height plus 16 and
		// is then snapped with Snap16. For a height of 800, that is 80*0.5+16 = 56 before
		// snapping.
		if (CamMobile.Height > 720) {
			Instance.LevelContainer.position += Vector3.up * ((CamMobile.Height - 720) * 0.5f + 16f);
			Instance.LevelContainer.position = LevelEditor2.Instance.Snap16 (Instance.LevelContainer.position);
		}

		// Grabbed after the shift above; setting the parent keeps the world position, so the
		// background does not move with the container.
		Grab (bg);

		if (iCampaignLevelIndex == 0 || iCampaignLevelIndex == 1) {
			Grab (Instantiate (LevelPrefabs.Instance.TutorialSP) as GameObject);
		}

		// Pool sizes per prefab: 160 fires, 512 blood spackles, 32 lethal and 8 non-lethal
		// explosions, 64 decal splashes.
		LevelPrefabs.PoolCreate <Fire2>(LevelPrefabs.Instance.FireNew, 160);
		LevelPrefabs.PoolCreate <BloodSpackle>(LevelPrefabs.Instance.FXBloodSpackler, 512);
		LevelPrefabs.PoolCreate <Explosion2>(LevelPrefabs.Instance.Explosion, 32);
		LevelPrefabs.PoolCreate <Explosion2>(LevelPrefabs.Instance.ExplosionNonLethal, 8);
		LevelPrefabs.PoolCreate <ParticleSystem>(LevelPrefabs.Instance.FXBloodDecalSplash, 64);

		//disable all extraneous canvases, if any are active
		foreach (Canvas c in FindObjectsOfType<Canvas>()) {
			if (c != Instance.LoadScreenCanvas) {
				c.enabled = false;
			}
		}

		// Both branches call ManualPause once before and once after consolidation. Only the
		// load-screen branch also enforces the minimum time and flings the load screen away.
		if (Instance.LoadScreenCanvas.enabled) {
			PauseIngame.Instance.ManualPause ();

			yield return null;

			bConsolidating = true;
			Instance.StartCoroutine (ConsolidateLSOColliders());

			while (bConsolidating) {
				yield return null;
			}

			float newtime = Time.time;
			// With MinimumLoadScreenTime 2.5 and 1.0 seconds already spent, this waits the
			// remaining 1.5 seconds.
			if (timeStamp + Instance.MinimumLoadScreenTime > newtime) {
				float t = timeStamp + Instance.MinimumLoadScreenTime - newtime;
				yield return new WaitForSeconds(t);
			}

			CamTransition.Instance.Fling (Instance.LoadScreenCanvas);

			while (CamTransition.IsTransitioning) {
				yield return 0;
			}

			PauseIngame.Instance.ManualPause ();
		} else {
			PauseIngame.Instance.ManualPause ();

			bConsolidating = true;
			Instance.StartCoroutine (ConsolidateLSOColliders());

			while (bConsolidating) {
				yield return null;
			}

			PauseIngame.Instance.ManualPause ();
		}

		yield return new WaitForSeconds (0.1f);

		// The in-game UI is enabled only after the 0.1 second delay, once pausing and
		// consolidation are finished.
		CamMobile.Instance.Camera.clearFlags = CameraClearFlags.SolidColor;
		Instance.UI_Ingame.enabled = true;

		bLoadingLevel = false;
		yield break;
	}

	public static void FailToLoad(string levelname)
	{
		// Hides the load and reload canvases and shows canvasPrev, or the main menu if none is
		// set, then reports the level name in a dialog and in the log.
		Instance.LoadScreenCanvas.enabled = false;
		Instance.ReloadCanvas.enabled = false;
		if (Instance.canvasPrev) {
			Instance.canvasPrev.enabled = true;
		} else {
			Instance.MainMenuCanvas.enabled = true;
		}
		DialogBox.DefaultDialogBox.Show ("Failed to load level:\n\n" + levelname);
		print("Failed to load level: " + levelname);
	}

	public static void DisableTriggers()
	{
		// Only trigger colliders are disabled, and this needs LevelContainer to exist.
		Collider2D[] goList = Instance.LevelContainer.GetComponentsInChildren<Collider2D> ();
		foreach (Collider2D c in goList) {
			if (c.isTrigger) {
				c.enabled = false;
			}
		}
	}

	/// <summary>
	/// Adds a component of the same runtime type and copies the values of the fields that
	/// Type.GetFields returns, meaning the public ones; properties are not copied.
	/// </summary>
	public static Component CopyComponent(Component original, GameObject destination)
	{
		System.Type type = original.GetType();
		Component copy = destination.AddComponent(type);
		// Copied fields can be restricted with BindingFlags
		FieldInfo[] fields = type.GetFields(); 
		foreach (FieldInfo field in fields)
		{
			field.SetValue(copy, field.GetValue(original));
		}
		return copy;
	}

	/// <summary>
	/// Finishes within one frame because the flag is cleared before yield break, so loadLevel's
	/// wait loop ends after one yield. The kinematic body on layer 16, tagged DontDelete, goes into
	/// the container, and an EdgeConsolidator is attached to it.
	/// </summary>
	public static IEnumerator ConsolidateLSOColliders()
	{
		bConsolidating = true;

		GameObject colliderGroup = new GameObject ("Consolidated LSOs");
		colliderGroup.tag = "DontDelete";
		colliderGroup.layer = 16;
		colliderGroup.transform.position = Vector3.zero;

		Rigidbody2D rb = colliderGroup.AddComponent<Rigidbody2D> ();
		rb.isKinematic = true;
		rb.mass = 1f;

		Grab (colliderGroup);
		colliderGroup.AddComponent<EdgeConsolidator> ();

		bConsolidating = false;
		yield break;
	}

	static Vector2 Center(EdgeCollider2D e)
	{
		// The midpoint of the first two points. Edges with fewer than two points throw.
		Vector2 p = (e.points [0] + e.points [1]) / 2f;
		return p;
	}

	/// <summary>
	/// Collects perpendicular candidates whose first point lines up with an endpoint of edge1 and
	/// that span the gap to edge2 (YConnect for a horizontal edge1, XConnect otherwise). There are
	/// only two slots, so each match after the first overwrites slot 1.
	/// </summary>
	static EdgeCollider2D[] FindConnectors(EdgeCollider2D edge1, EdgeCollider2D edge2, List<EdgeCollider2D> candidates)
	{
		EdgeCollider2D[] connectors = new EdgeCollider2D[2];

		if (IsHorizontal (edge1)) {
			foreach (EdgeCollider2D e in candidates) {
				if (IsHorizontal (e) != IsHorizontal (edge1)) {
					if (Mathf.Approximately (e.points[0].x, edge1.points [0].x) || Mathf.Approximately (e.points[0].x, edge1.points [1].x)) {
						if (YConnect (e, edge1, edge2)) {
							if (!connectors [0]) {
								connectors [0] = e;
							} else {
								connectors [1] = e;
							}
						}
					}
				}
			}
		} else {
			foreach (EdgeCollider2D e in candidates) {
				if (IsHorizontal (e) != IsHorizontal (edge1)) {
					if (Mathf.Approximately (e.points[0].y, edge1.points [0].y) || Mathf.Approximately (e.points[0].y, edge1.points [1].y)) {
						if (XConnect (e, edge1, edge2)) {
							if (!connectors [0]) {
								connectors [0] = e;
							} else {
								connectors [1] = e;
							}
						}
					}
				}
			}
		}

		return connectors;
	}

	/// <summary>
	/// True only if some endpoint y of potentialVert matches an endpoint y of p1 and some endpoint
	/// y also matches p2. For example, a vertical edge from (0,0) to (0,32) links horizontals at
	/// y=0 and y=32.
	/// </summary>
	static bool YConnect(EdgeCollider2D potentialVert, EdgeCollider2D p1, EdgeCollider2D p2)
	{
		bool b = false;
		for (int i = 0; i < 2; i++) {

			if (Mathf.Approximately (potentialVert.points [i].y, p1.points [0].y) || Mathf.Approximately (potentialVert.points [i].y, p1.points [1].y)) {
				b = true;
				break;
			}
		}

		if (!b) {
			return b;
		}

		b = false;
		for (int i = 0; i < 2; i++) {

			if (Mathf.Approximately (potentialVert.points [i].y, p2.points [0].y) || Mathf.Approximately (potentialVert.points [i].y, p2.points [1].y)) {
				b = true;
				break;
			}
		}

		return b;
	}

	/// <summary>
	/// The x-axis counterpart of YConnect: some endpoint x must match p1, and some endpoint x must
	/// match p2.
	/// </summary>
	static bool XConnect(EdgeCollider2D potentialHor, EdgeCollider2D p1, EdgeCollider2D p2)
	{
		bool b = false;
		for (int i = 0; i < 2; i++) {

			if (Mathf.Approximately (potentialHor.points [i].x, p1.points [0].x) || Mathf.Approximately (potentialHor.points [i].x, p1.points [1].x)) {
				b = true;
				break;
			}
		}

		if (!b) {
			return b;
		}

		b = false;
		for (int i = 0; i < 2; i++) {

			if (Mathf.Approximately (potentialHor.points [i].x, p2.points [0].x) || Mathf.Approximately (potentialHor.points [i].x, p2.points [1].x)) {
				b = true;
				break;
			}
		}

		return b;
	}

	static bool IsHorizontal(EdgeCollider2D edge)
	{
		// Compares only the y values, so a zero-length edge also counts as horizontal.
		if (Mathf.Approximately (edge.points [0].y, edge.points [1].y) == true) {
			return true;
		}

		return false;
	}

	static bool Overlap(EdgeCollider2D e1, EdgeCollider2D e2)
	{
		// True when any endpoint of one edge equals any endpoint of the other, using Unity's
		// Vector2 equality.
		if (e1.points [0] == e2.points [0] || e1.points [0] == e2.points [1]
		    || e1.points [1] == e2.points [0] || e1.points [1] == e2.points [1]) {
			return true;
		}

		return false;
	}

	static EdgeCollider2D Combine(GameObject go, EdgeCollider2D e1, EdgeCollider2D e2)
	{
		// Of the four endpoints, p1 ends as the one nearest the origin and p2 as the one farthest
		// from it. For (0,0)-(16,0) and (16,0)-(32,0), the new edge runs from (0,0) to (32,0). The
		// original colliders are left in place.
		Vector2[] points = new Vector2[]{ e1.points [0], e1.points [1], e2.points [0], e2.points [1] };

		Vector2 p1 = Vector2.one * 9999;
		for (int i = 0; i < points.Length; i++) {
			if (points [i].sqrMagnitude < p1.sqrMagnitude) {
				p1 = points [i];
			}
		}

		Vector2 p2 = Vector2.zero;
		for (int i = 0; i < points.Length; i++) {
			if (points [i].sqrMagnitude > p2.sqrMagnitude) {
				p2 = points [i];
			}
		}

		EdgeCollider2D ec2 = go.AddComponent<EdgeCollider2D> ();
		Vector2[] pp = new Vector2[]{ p1, p2 };
		ec2.points = pp;

		print ("ECs " + e1.points[0] + "," + e1.points[1] + " and " + e2.points[0] + "," + e2.points[1] + " replaced.");
		print ("--Replaced with " + ec2.points[0] + "," + ec2.points[1]);

		return ec2;
	}

	static Vector2[] addPoints (Vector2 v1, Vector2 v2, float scale)
	{
		Vector2[] p = new Vector2[2];
		// Mixes the two points by scale: scale 1 returns v1,v2 unchanged, 0.5 puts both points at
		// the midpoint, and 0 swaps them.
		p[0] = v1 * scale + v2 * (1f - scale);
		p[1] = v2 * scale + v1 * (1f - scale);

		return p;
	}
}

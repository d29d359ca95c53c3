/*
 * Drives a quad that moves between a rest point at the camera's far plane and a point nearer the
 * camera, hiding state changes and level loads behind it. Start builds the quad, sizes it from the
 * screen diagonal, records both positions, and adds an overlay camera that renders only the Mask
 * layers. Each Transition* coroutine moves the quad in over TransitionLength seconds, performs its
 * swap (game state, menus, current level), then moves it back out. IsTransitioning stays set for
 * that whole span and drives the scrolling offset in Update. Level XML comes from disk or an asset
 * bundle, either at once through LoadLevel or across frames through LoadLevelAsync, which hands
 * its result over in the static levelAsync field.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;

public class Transition : MonoBehaviour
{
	/// <summary>
	/// True only while the parameterless TransitionWaitForLevelLoad waits for LevelWasRetrieved.
	/// </summary>
	public static bool IsPausing;
	public static bool IsTransitioning = false;
	
	public GameObject TransitionObj;
	private Transform TransitionTrans;
	internal MeshRenderer TransitionRenderer;
	public static Transition Instance;
	public LayerMask Mask;
	public Material MatBlack;
	public Material MatNextUp;
	
	public float TransitionLength = 1f;
	public float TransitionPause = 0.75f;	
	
	Vector3 vecDefaultPos;
	Vector3 vecFullPos;
	
	/// <summary>
	/// Grows by 16 units per second along x while a transition runs, and is reset to zero on every
	/// frame without one.
	/// </summary>
	internal static Vector2 vecInterLevelOffset;
	
	/// <summary>
	/// Set by LevelWasRetrieved; the parameterless TransitionWaitForLevelLoad waits on it and then
	/// clears it.
	/// </summary>
	bool bLevelRetrieved;
	/// <summary>
	/// Static handoff from LoadLevelAsync: null means no result yet, and the waiting coroutine
	/// resets it to null after taking the level.
	/// </summary>
	static Level levelAsync;
	/// <summary>
	/// Set before CloneLevelEditorLevel starts and cleared by it, so TransitionLevelEditorPreview
	/// can wait for the clone.
	/// </summary>
	bool bCloning;
	
	void Start ()
	{
		Transition.Instance = this;
		// Instantiate makes copies, so later changes to these materials leave the assigned assets
		// untouched.
		MatBlack = (Material)UnityEngine.Object.Instantiate(MatBlack);
		MatNextUp = (Material)UnityEngine.Object.Instantiate(MatNextUp);
		
		GameObject go = (GameObject)Instantiate(TransitionObj);
		TransitionTrans = go.transform;
		TransitionRenderer = go.GetComponent<MeshRenderer>();
		
		TransitionRenderer.enabled = false;
		TransitionRenderer.material = MatNextUp;
		
		// Every side of the quad gets the screen diagonal in pixels, e.g. 1920x1080 gives
		// sqrt(3686400+1166400) ≈ 2202.9.
		TransitionTrans.localScale = Vector3.one * Mathf.Sqrt(Screen.width*Screen.width+Screen.height*Screen.height);
		
		Vector2 pos = new Vector2(Screen.width, Screen.height);
		
		TransitionTrans.forward = transform.forward;
		
		// Rest position: the viewport centre at the main camera's far clip distance.
		TransitionTrans.position = gameObject.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(.5f, .5f, MainCamera.Instance.Camera.farClipPlane));
		
		vecDefaultPos = TransitionTrans.position;
		// Covered position: same centre, but 0.55 of the quad's z scale closer to the camera than
		// the rest point.
		vecFullPos = gameObject.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(.5f, .5f, MainCamera.Instance.Camera.farClipPlane-TransitionTrans.localScale.z * .55f));
		
		// Overlay camera copies the main one, then draws at depth 1 over the existing image
		// (clearing depth only) and sees only the Mask layers.
		GameObject cameraGo = new GameObject("Transition Camera");
		Camera cameraMain = MainCamera.Instance.Camera;
		Camera cloneCamera = cameraGo.AddComponent<Camera>();
		cloneCamera.CopyFrom(cameraMain);
		cloneCamera.depth = 1;
		
		cloneCamera.cullingMask = Mask.value;
		cloneCamera.clearFlags = CameraClearFlags.Depth;

		MainCamera.Instance.rtNextUp.Camera.cullingMask = (int)Mask;
	}
	
	void Update ()
	{
		if(!IsTransitioning)
		{
			// Offset stays zero outside transitions, so each transition starts scrolling from the
			// origin.
			vecInterLevelOffset.x = vecInterLevelOffset.y = 0;
		} else
		{
			// The coming-up-next view is rendered each frame the quad may be visible.
			CTMain.CTIngame.RenderComingUpNext();
			vecInterLevelOffset += Vector2.right * Time.deltaTime * 16;
		}
	}
	
	public void LevelWasRetrieved()
	{
		bLevelRetrieved = true;
	}
	
	/// <summary>
	/// Moves the quad in and straight back out with no swap in between; both loops step by
	/// Time.deltaTime, so at 60 fps and TransitionLength 1 each leg takes about 60 frames.
	/// </summary>
	public IEnumerator TransitionFull()
	{
		IsTransitioning = true;
		TransitionRenderer.enabled = true;
		
		for(float f = 0; f < TransitionLength; f += Time.deltaTime)
		{
			LerpPos( f / TransitionLength );
			yield return new WaitForEndOfFrame();
		}
		
		for(float f = TransitionLength; f >= 0; f -= Time.deltaTime)
		{
			LerpPos( f / TransitionLength );
			yield return new WaitForEndOfFrame();
		}
		
		TransitionRenderer.enabled = false;
		IsTransitioning = false;
	}
	
	public IEnumerator TransitionCredits(bool alreadyInCredits)
	{
		IsTransitioning = true;
		TransitionRenderer.enabled = true;
		
		for(float f = 0; f < TransitionLength; f += Time.deltaTime)
		{
			LerpPos( f / TransitionLength );
			yield return new WaitForEndOfFrame();
		}
		
		if(!alreadyInCredits)
		{
			// The swap happens while the quad is fully in: entering credits hides the campaign
			// menu, leaving credits restores it.
			CTMain.CTMainMenu.SPCampaignMenu.Active = false;
			CTMain.GameState = GameState.Credits;
		} else
		{
			CTMain.CTMainMenu.SPCampaignMenu.Active = true;
			CTMain.GameState = GameState.MainMenu;
			
			// Resets the credits scroll to x 0 and y at the screen area height, so the next
			// credits run starts from there.
			CTMain.CTHUD.CreditsPos.x = 0;
			CTMain.CTHUD.CreditsPos.y = CTMain.SCREENAREA.height;
		}
		
		for(float f = TransitionLength; f >= 0; f -= Time.deltaTime)
		{
			LerpPos( f / TransitionLength );
			yield return new WaitForEndOfFrame();
		}
		TransitionRenderer.enabled = false;
		IsTransitioning = false;
	}
	public IEnumerator TransitionEndCustomLevel(MenuSystem menuToActivate)
	{
		IsTransitioning = true;
		TransitionRenderer.enabled = true;
		
		for(float f = 0; f < TransitionLength; f += Time.deltaTime)
		{
			LerpPos( f / TransitionLength );
			yield return new WaitForEndOfFrame();
		}
		
		// Holds the covered state for 0.15 s before the menu swap.
		yield return new WaitForSeconds(.15f);
		
		CTMain.GameState = GameState.MainMenu;
		menuToActivate.Active = true;
		
		for(float f = TransitionLength; f >= 0; f -= Time.deltaTime)
		{
			LerpPos( f / TransitionLength );
			yield return new WaitForEndOfFrame();
		}
		TransitionRenderer.enabled = false;
		IsTransitioning = false;
		// Cleared only after the quad is back out.
		CTMainMenu.IsLevelOfTheWeek = false;
	}
	
	public IEnumerator TransitionWaitForLevelLoad()
	{
		IsTransitioning = true;
		TransitionRenderer.enabled = true;
		
		for(float f = 0; f < TransitionLength; f += Time.deltaTime)
		{
			LerpPos( f / TransitionLength );
			yield return new WaitForEndOfFrame();
		}
		
		// Spins with the quad in until LevelWasRetrieved is called; there is no timeout.
		while(!bLevelRetrieved)
		{
			IsPausing = true;
			yield return new WaitForEndOfFrame();
		}
		
		IsPausing = false;
		// Cleared so the next call waits for a fresh LevelWasRetrieved.
		bLevelRetrieved = false;
		
		for(float f = TransitionLength; f >= 0; f -= Time.deltaTime)
		{
			LerpPos( f / TransitionLength );
			yield return new WaitForEndOfFrame();
		}
		TransitionRenderer.enabled = false;
		IsTransitioning = false;
	}
	
	public IEnumerator TransitionWaitForLevelLoad(Level level, GameState? switchToState)
	{
		IsTransitioning = true;
		TransitionRenderer.enabled = true;
		
		for(float f = 0; f < TransitionLength; f += Time.deltaTime)
		{
			LerpPos( f / TransitionLength );
			yield return new WaitForEndOfFrame();
		}
		
		// One frame passes after the quad is fully in before the state and menus change.
		yield return null;
		
		if(switchToState.HasValue)
		{
			CTMain.GameState = switchToState.Value;
		}
		
		CTMain.CTMainMenu.MainMenu.Active = false;
		CTMain.CTMainMenu.SPCampaignMenu.Active = false;
		CTMain.CTMainMenu.menuCustomLevels.Active = false;
		CTMain.CTMainMenu.menuSpecialLevels.Active = false;
		
		// All four main menus are turned off before the level is activated.
		CTIngame.SwitchToNextLevel = false;
		CTIngame.LevelCurrent = level.Clone();
		
		CTIngame.Activate();
		
		StorageHandler.ScheduleSavePlayerProgress();
		
		yield return null;
		
		for(float f = TransitionLength; f >= 0; f -= Time.deltaTime)
		{
			LerpPos( f / TransitionLength );
			yield return new WaitForEndOfFrame();
		}
		
		TransitionRenderer.enabled = false;
		IsTransitioning = false;
	}
	
	/// <summary>
	/// 0 places the quad at rest and 1 at the covered point; Vector3.Lerp clamps t to 0..1.
	/// </summary>
	void LerpPos(float timescale)
	{
		TransitionTrans.position = Vector3.Lerp(vecDefaultPos, vecFullPos, timescale);
	}
	
	public IEnumerator TransitionWaitForLevelLoad(string levelPath, string levelName, bool isResourcePath, GameState switchToState)
	{
		IsTransitioning = true;
		TransitionRenderer.enabled = true;
		
		for(float f = 0; f < TransitionLength; f += Time.deltaTime)
		{
			LerpPos( f / TransitionLength );
			yield return new WaitForEndOfFrame();
		}
		
		yield return null;
		
		// Real time is measured from here so the covered phase lasts at least 0.5 s.
		float time1 = Time.realtimeSinceStartup;
		
		CTMain.CTMainMenu.MainMenu.Active = false;
		CTMain.GameState = switchToState;
		CTMain.CTMainMenu.SPCampaignMenu.Active = false;
		CTMain.CTMainMenu.menuCustomLevels.Active = false;
		CTMain.CTMainMenu.menuSpecialLevels.Active = false;
		
		CTIngame.SwitchToNextLevel = false;
		
		// Disk levels load synchronously; resource levels run LoadLevelAsync in a separate
		// coroutine and are polled each frame through levelAsync.
		if(!isResourcePath)
		{
			CTIngame.LevelCurrent = LoadLevel(levelPath, levelName, isResourcePath);
		} else
		{
			StartCoroutine(LoadLevelAsync(levelPath, levelName, isResourcePath));
			while(levelAsync==null)
			yield return null;
			CTIngame.LevelCurrent = levelAsync;
			levelAsync = null;
		}
		CTIngame.Activate();
		
		StorageHandler.ScheduleSavePlayerProgress();
		
		yield return new WaitForSeconds(.1f);
		
		// Example: load plus the 0.1 s wait took 0.25 s, so it waits 0.25 s more; loads taking 0.5
		// s or longer add no wait.
		time1 = Time.realtimeSinceStartup - time1;
		if(time1 < 0.5f)
		{
			yield return new WaitForSeconds(0.5f-time1);
		}
		
		for(float f = TransitionLength; f >= 0; f -= Time.deltaTime)
		{
			LerpPos( f / TransitionLength );
			yield return new WaitForEndOfFrame();
		}
		
		TransitionRenderer.enabled = false;
		IsTransitioning = false;
	}
	
	/// <summary>
	/// Never returns null: on failure it shows the file-not-found box and returns a new Level. For
	/// example, path "Levels/Special" and name "a" on disk become "Levels/Special/PC/a.xml" if that
	/// file exists, else "Levels/Special/a.xml", and the result is marked SpecialLevel.
	/// </summary>
	internal Level LoadLevel(string levelPath, string levelName, bool isResourcePath)
	{
		Level level = null;
		bool isSpecial = false;
		
		// levelPath must be non-empty; a trailing slash is added so the "/Special/" and
		// "/Subscribed/" checks and the concatenations work.
		if(levelPath[levelPath.Length-1] != "/".ToCharArray()[0])
			levelPath += "/";
		
		if(levelPath.Contains("/Special/"))
			isSpecial = true;
		
		// ".xml" is appended only for disk paths and only when the name does not already contain
		// it anywhere.
		if(!isResourcePath && !levelName.Contains(".xml"))
			levelName += ".xml";
		
		string fileLocation = string.Empty;
		
		// Resource paths always try the PC subfolder first; disk paths use it only when that file
		// exists.
		if(!isResourcePath && !File.Exists(levelPath + "PC/" + levelName))
			fileLocation = levelPath + levelName;
		else
			fileLocation = levelPath + "PC/" + levelName;
		
		if(!isResourcePath)
		{
			try
			{
				print("Transition loading level: " + fileLocation);
				Stream stream = File.OpenRead(fileLocation);
				XmlSerializer serializer = new XmlSerializer(typeof(Level));
				level = (Level)serializer.Deserialize(stream);
				stream.Close();
			} catch
			{
				level = null;
			}
		} else
		{
			try
			{
				// Resource lookups use lowercased paths, both for the PC path and for the
				// fallback.
				fileLocation = fileLocation.ToLower();
				levelPath = levelPath.ToLower();
				levelName = levelName.ToLower();
				

				print("SP resource load: " + fileLocation);
				
				UnityEngine.Object req = AssetStreamer.Instance.Assets.LoadAsset(fileLocation);
				if(req==null)
				{
					print("SP resource load 2: " + (levelPath+levelName));
					req = AssetStreamer.Instance.Assets.LoadAsset(levelPath + levelName);
				}
				
				// A non-text asset makes this cast throw, which the catch turns into a null level.
				TextAsset asset = (TextAsset)req;
				
				if(asset != null)
				{
					XmlSerializer serializer = new XmlSerializer(typeof(Level));
					StringReader reader = new StringReader(asset.text);
					level = (Level)serializer.Deserialize(reader);
					print("Load complete.");
				} else
				{
					print("Load failed.");
					level = null;
				}
			} catch
			{
				level = null;
			}
		}
		
		if(level == null)
		{
			CTHUD.CurrentMessageBox = StorageHandler.mboxFileNotFound;
			level = new Level();
		}
		
		if(isSpecial)
			level.SpecialLevel = true;
		
		// Paths containing "/Subscribed/" are flagged as WorkshopItem.
		if(levelPath.Contains("/Subscribed/"))
			level.WorkshopItem = true;
		
		return level;
	}
	
	/// <summary>
	/// Same path rules and failure handling as LoadLevel, but it waits on bundle requests across
	/// frames and publishes its result through levelAsync instead of returning it.
	/// </summary>
	internal IEnumerator LoadLevelAsync(string levelPath, string levelName, bool isResourcePath)
	{
		Level level = null;
		bool isSpecial = false;
		
		if(levelPath[levelPath.Length-1] != "/".ToCharArray()[0])
			levelPath += "/";
		
		if(levelPath.Contains("/Special/"))
			isSpecial = true;
		
		if(!isResourcePath && !levelName.Contains(".xml"))
			levelName += ".xml";
		
		string fileLocation = string.Empty;
		
		if(!isResourcePath && !File.Exists(levelPath + "PC/" + levelName))
			fileLocation = levelPath + levelName;
		else
			fileLocation = levelPath + "PC/" + levelName;
		
		if(!isResourcePath)
		{
			try
			{
			    print("Transition loading level: " + fileLocation);
			    Stream stream = File.OpenRead(fileLocation);
			    XmlSerializer serializer = new XmlSerializer(typeof(Level));
			    level = (Level)serializer.Deserialize(stream);
			    stream.Close();
			} catch
			{
			    level = null;
			}
		} else
		{
		    fileLocation = fileLocation.ToLower();
		    levelPath = levelPath.ToLower();
		    levelName = levelName.ToLower();
		    
		    print("SP resource load: " + fileLocation);
		    
		    AssetBundleRequest req = AssetStreamer.Instance.Assets.LoadAssetAsync(fileLocation, typeof(UnityEngine.Object));
		    while(!req.isDone)
		    {
		        yield return null;
		    }
		    
		    if(req.asset == null)
		    {
		        print("SP resource load 2: " + (levelPath+levelName));
		        // If the PC path yields no asset, it retries with the path without "PC/".
		        req = AssetStreamer.Instance.Assets.LoadAssetAsync(levelPath + levelName, typeof(UnityEngine.Object));
		        while(!req.isDone)
		            yield return null;
		        
		    }
		    
		    try
		    {
		        TextAsset asset = (TextAsset)req.asset;
		    
		        if(asset != null)
		        {
		            XmlSerializer serializer = new XmlSerializer(typeof(Level));
		            StringReader reader = new StringReader(asset.text);
		            level = (Level)serializer.Deserialize(reader);
		            print("Load complete.");
		        } else
		        {
		            print("Load failed.");
		            level = null;
		        }
		    } catch
		    {
		        level = null;
		    }
		}
		
		if(level == null)
		{
			CTHUD.CurrentMessageBox = StorageHandler.mboxFileNotFound;
			level = new Level();
			// Unlike LoadLevel, failure here also gives the empty Level this fixed Name.
			level.Name = "abj12141983oops!";
		}
		
		if(isSpecial)
			level.SpecialLevel = true;
		
		if(levelPath.Contains("/Subscribed/"))
			level.WorkshopItem = true;
		
		// Assigned last, because a non-null value ends the caller's wait loop.
		levelAsync = level;
	}
	
	/// <summary>
	/// Clears bCloning only after the end of the frame, releasing TransitionLevelEditorPreview.
	/// </summary>
	public IEnumerator CloneLevelEditorLevel(Level level)
	{
		print("Level clone start.");
		CTIngame.LevelCurrent = new Level();
		CTIngame.LevelCurrent = level.Clone();
		print("Level clone end for level: " + CTIngame.LevelCurrent.Name);
		yield return new WaitForEndOfFrame();
		
		bCloning = false;
	}
	
	public IEnumerator TransitionLevelEditorPreview(Level level)
	{
		IsTransitioning = true;
		TransitionRenderer.enabled = true;
		
		for(float f = 0; f < TransitionLength; f += Time.deltaTime)
		{
			LerpPos( f / TransitionLength );
			yield return new WaitForEndOfFrame();
		}
		
		print("Level load order.");
		bCloning = true;
		StartCoroutine(CloneLevelEditorLevel(level));
		
		// Waits with the quad in until the clone coroutine has finished.
		while(bCloning)
		{
			yield return new WaitForEndOfFrame();
		}
		
		print("Heading towards Activation.");
		// Preview state is set before Activate, and only after the cloned level is in place.
		CTMain.GameState = GameState.Preview;
		CTIngame.Activate();
		print("Activated!");
		
		for(float f = TransitionLength; f >= 0; f -= Time.deltaTime)
		{
			LerpPos( f / TransitionLength );
			yield return new WaitForEndOfFrame();
		}
		
		TransitionRenderer.enabled = false;
		IsTransitioning = false;
	}
}

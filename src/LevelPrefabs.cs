/*
 * Holds inspector-assigned prefabs and assets as a scene singleton, and provides static object
 * pools keyed by prefab. PoolCreate builds one pool per prefab under a shared "Pools" parent,
 * pre-instantiating inactive copies and queueing the component of type T from each. PoolDequeue
 * hands out a queued component and reactivates its object. PoolEnqueue puts a component back and
 * deactivates its object. All three calls must pass the same prefab reference, since that
 * reference is the dictionary key.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelPrefabs : MonoBehaviour {

	/// <summary>
	/// Set in Start, so it is null for any code that runs before this component's Start.
	/// </summary>
	public static LevelPrefabs Instance;
	
	#region Prefabs
	public GameObject Background;
	
	public GameObject Bomb;
	
	public GameObject BombStationary;
	
	public GameObject BubbleMaker;
	
	public GameObject ButtonLight;
	
	public GameObject ButtonOneTouch;
	
	public GameObject ButtonPressure;
	
	public GameObject Buzzsaw;
	
	public GameObject BuzzsawSmall;
	
	public GameObject Cleanup;
	
	public GameObject ColoredBlock;
	
	public GameObject[] Critters;
	
	public GameObject DecalManager;
	
	public GameObject Elevator;
	
	public GameObject Explosion;
	
	public GameObject ExplosionNonLethal;
	
	public GameObject Fan;
	
	public GameObject Fire;
	
	public GameObject FireCritter;
	
	public GameObject FireNew;
	
	public GameObject Glass;
	
	public GameObject InfoPoint;
	
	public GameObject HateBot;
	
	public GameObject LightSourceBeam;
	
	public GameObject LightSourceOrb;
	
	public GameObject OilDrum;
	
	public GameObject Postcard;
	
	public GameObject RulesSP;
	
	public GameObject[] SolidObjects;	// For the dropdown menu, so characters can spawn on top of them.
	
	public GameObject Spikes;
	
	public GameObject Spring;
	
	public GameObject StopSign;
	
	public GameObject Target;
	
	public GameObject TutorialSP;
	
	public GameObject UtilityBox;
	
	public GameObject Zapper;
	
	public Material SelectionMaterial;
	
	#region MISC
	
	public Sprite SpriteBasicWhite;
	
	#endregion
	
	#region FX
	
	public GameObject FXBloodDecalSplash;
	
	public GameObject FXBloodSpackler;
	
	public GameObject FireFlamethrower;
	
	public GameObject FXLeaves;
	
	public GameObject FXSnowfall;
	
	public GameObject FXRainfall;
	
	public GameObject FXFireflies;
	
	public GameObject FXSparkleBox;
	
	public GameObject FXFoglight;
	
	public GameObject MaskLightFog;
	
	public GameObject MaskHeat;
	
	#endregion
	
	#region Shaders
	
	public GameObject PostProcessingTemplates;
	
	#endregion
	
	#region GUI Prefabs
	
	public GameObject OpenSaveFileBox;
	
	#endregion
	
	#endregion
	
	// Use this for initialization
	void Start () 
	{
		Instance = this;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// Shared root for all pool objects. When it reads as null (never made, or destroyed),
	/// PoolCreate rebuilds it and clears the dictionary.
	/// </summary>
	static private GameObject PoolParent;
	
	/// <summary>
	/// Maps each source prefab to the marker that holds its queue of pooled components and its
	/// settings.
	/// </summary>
	static private Dictionary<GameObject, PoolMarker> PoolDictionary 
		= new Dictionary<GameObject, PoolMarker>();
	
	static public void PoolCreate<T>(GameObject prefab,int count, string startMethod = null,string endMethod = null)
	{
		if (PoolParent == null) 
		{
			// Old entries point at markers under a parent that no longer exists, so they are
			// dropped before a new root is made.
			PoolDictionary.Clear();
			PoolParent				= new GameObject("Pools");
			LevelLoader.Grab(PoolParent);
		}
		
		// Check if exists already
		if(PoolDictionary.ContainsKey(prefab))
		{
			// A second create for the same prefab adds no copies, even when it asks for a larger
			// count.
			Debug.Log("Pool for " + prefab.name + " already exists.");
			return;
		}
		
		// Create the gameobject parent
		GameObject go 				= new GameObject(prefab.name + " Pool");
		go.transform.parent			= PoolParent.transform;
		
		// Add the marker to the go and add it all to the dictionary
		PoolMarker pm				= go.AddComponent<PoolMarker>();
		PoolDictionary.Add(prefab, pm);
		
		// Set the vars in the marker
		pm.Type						= typeof(T);
		pm.Prefab					= prefab;
		pm.StartMethod				= startMethod;
		pm.EndMethod				= endMethod;
		
		Debug.Log ("Pool created: " + prefab.name + " --> " + pm.Type);
		
		// Call Instantiate in a loop, make everything childed to the parent
		for(int i = 0; i < count; ++i)
		{
			// Copies start far off at (-1024, -1024, -1024), then are deactivated and parented
			// under this pool's object. With count 0 the pool exists but is empty.
			GameObject goInst = GameObject.Instantiate(prefab, Vector3.one * -1024, prefab.transform.rotation) as GameObject;
			pm.Instances.Enqueue(goInst.GetComponent(pm.Type));
			
			goInst.SetActive(false);
			goInst.transform.parent		= go.transform;
		}
	}
	
	/// <summary>
	/// Returns default(T), which is null for component types, when the prefab has no pool or its
	/// queue is empty. Otherwise it reactivates the object and, if a start method name was given,
	/// calls it through MonoBehaviour.Invoke with zero delay.
	/// </summary>
	static public T PoolDequeue<T>(GameObject prefab)
	{
		
		// Check if exists
		if(PoolDictionary.ContainsKey(prefab))
		{
			
			// Check if instances is empty, warn?
			if(PoolDictionary[prefab].Instances.Count > 0)
			{
				object o = PoolDictionary[prefab].Instances.Dequeue();
				
				// This cast needs the pooled type to derive from MonoBehaviour, even when no start
				// method is set.
				MonoBehaviour mono = (MonoBehaviour)o;
				
				mono.gameObject.SetActive(true);
				
				// Finally, invoke 
				if(!string.IsNullOrEmpty(PoolDictionary[prefab].StartMethod))
				{
					mono.Invoke(PoolDictionary[prefab].StartMethod, 0);
				}
				
				return (T)o;
			}
			
			Debug.Log ("Pool queue was empty! Also, pun intended. " + Time.time);
			
		}
		
		return default(T);
	}
	
	/// <summary>
	/// Works like the other overload, but places the object at the given pose and does not run the
	/// start method.
	/// </summary>
	static public T PoolDequeue<T>(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		
		// Check if exists
		if(PoolDictionary.ContainsKey(prefab))
		{
			
			// Check if instances is empty, warn?
			if(PoolDictionary[prefab].Instances.Count > 0)
			{
				object o = PoolDictionary[prefab].Instances.Dequeue();
				
				Component c = (Component)o;
				
				c.gameObject.SetActive(true);
				c.transform.position = position;
				c.transform.rotation = rotation;
				
				return (T)o;
			}
			
			Debug.Log ("Pool queue was empty! Also, pun intended. " + Time.time);
			
		}
		
		return default(T);
	}
	
	/// <summary>
	/// Unknown prefabs are ignored, and the object stays active where it is. Otherwise the
	/// component is queued and its object deactivated, without being moved or reparented.
	/// </summary>
	static public void PoolEnqueue(GameObject sourcePrefab, object monoBehavior)
	{
		if(PoolDictionary.ContainsKey(sourcePrefab))
		{
			PoolDictionary[sourcePrefab].Instances.Enqueue(monoBehavior);
			
			Component c = (Component)monoBehavior;
			
			c.gameObject.SetActive(false);
		}
	}
}

/*
 * Holds the metaball prefab and publishes the instance from Awake.
 */
using UnityEngine;

public class Fluids : MonoBehaviour
{
	public static Fluids Instance;
	
	public GameObject MetaballPrefab;

	void Awake()
	{
		Instance = this;
	}
	
	void Update ()
	{
		
	}
}

/*
 * A component that holds one pool's type, prefab, start and end method names, and a queue of
 * instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PoolMarker : MonoBehaviour
{
	public Type Type;
	public GameObject Prefab;
	public string StartMethod;
	public string EndMethod;
	public Queue<object> Instances = new Queue<object>();
}

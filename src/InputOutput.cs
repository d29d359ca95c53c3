/*
 * Keeps a static map from event names to lists of IOResult callbacks, cleared on Awake.
 * SendMessage calls each callback with the sender and payload, discarding any exception so later
 * callbacks still run. Subscribe is ignored while no level is loaded, and duplicates are called
 * twice.
 */
using UnityEngine;
using System.Collections.Generic;
public class InputOutput : MonoBehaviour {
	
	static Dictionary<string, List<IOResult>> Subscribers = new Dictionary<string, List<IOResult>>();
	void Awake() { Subscribers.Clear(); }
	
	void Update() {}
	
	public static void SendMessage(string eventName, LevelObject2 sender, object obj = null) {
		if(Subscribers.ContainsKey(eventName))
			foreach(var it in Subscribers[eventName])
				try { it(sender, obj); } catch {}
	}
	
	public static void Subscribe(string eventName, IOResult result) {
		if(LevelLoader.LevelCurrent == null)
			return;
		if(!Subscribers.ContainsKey(eventName))
			Subscribers.Add(eventName, new List<IOResult>());
		Subscribers[eventName].Add(result);
	}
	
	public static void Unsubscribe(string eventName, IOResult result) {
		if(Subscribers.ContainsKey(eventName))
			Subscribers[eventName].Remove(result);
	}
}

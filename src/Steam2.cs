/*
 * On start, Steam2 registers itself as Instance, then marks itself failed and disables itself
 * everywhere except the editor with DisableInEditor cleared.
 */
using UnityEngine;
using System.Xml.Serialization;

public class Steam2 : MonoBehaviour {
	
	public static Steam2 Instance;
	
	public Canvas DefaultCanvas;
	public GameObject PublisherTemplate;
	
	private bool SteamFailed;
	
	public bool DisableInEditor = true;
	
#pragma warning disable 414
	private bool bStatsReceived;
#pragma warning restore 414
	
	void Start () {
		Instance = this;
		
		// Because && binds tighter than ||, this reads as web player, or editor with
		// DisableInEditor set.
		if (Application.isWebPlayer || Application.isEditor && DisableInEditor){
			bStatsReceived = SteamFailed = true;
			this.enabled = false;
			return;
		}
		else if (!Application.isEditor){
			bStatsReceived = SteamFailed = true;
			this.enabled = false;
		}
	}
}

using UnityEngine;

public class MenuAction : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Entry point for a menu action; subclasses override it with their own behaviour.
	/// </summary>
	public virtual void Init(){
	}
}

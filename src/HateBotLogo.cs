using UnityEngine;

/// <summary>
/// Follows its parent by a fixed world offset.
/// </summary>
public class HateBotLogo : MonoBehaviour {

    Transform Parent;
    Vector3 offset;

	// Use this for initialization
	void Start () {
        Parent = transform.parent;
        // The offset is captured before Grab, which may reparent this object.
        offset = transform.position - Parent.position;
        LevelLoader.Grab(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
        // Destroyed once the parent is gone; LateUpdate can still run in that frame.
        if (!Parent) Destroy(gameObject);
	}

    void LateUpdate()
    {
        // Moves in LateUpdate so it follows the parent after that frame's movement.
        transform.position = Parent.transform.position + offset;
    }
}

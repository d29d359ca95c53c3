/*
 * Sets up a rampaging boss: shows the shield, enlarges the box collider, sets the parent's speeds
 * to 256 (lateral scaled by camera size) and shortens its stun. After the descent, the parent's
 * bounce count picks a fixed direction from rampageBounces for each of the first four bounces.
 */
using UnityEngine;

public class HB_Rampaging : HB_DefaultAttack {

    public GameObject Shield;

    Vector2[] rampageBounces = new Vector2[] {
		new Vector2(1f,0f),
		new Vector2(0f,1f),
		new Vector2(-1f,0f),
		new Vector2(-1f,0f),
	};

    new void Start() {
        Shield.SetActive(true);
        GetComponent<BoxCollider2D>().size = Vector2.one * 124f;
        Parent.Reverse90DegreeRotation = true;
        Parent.SpeedDescend = Parent.SpeedLateral = 256f;
        Parent.SpeedLateral *= CamMobile.SizeMultiplier;
        Parent.StunnedTime = 1f;
    }

    // Update is called once per frame
    void Update() {
        if (Parent.IsDescending == false && Parent.bounces > -1 && Parent.bounces < 4) {
            Parent.Rigidbody.velocity = Parent.curVelocity = rampageBounces[Parent.bounces] * Parent.SpeedLateral;
        }
    }
}

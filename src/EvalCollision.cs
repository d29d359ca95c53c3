/*
 * Debug logger that prints a critter's collision details (relative velocity, object hit, contact
 * normals and points, and both colliders' bounds) when the relative speed reaches
 * fReportThreshold. Stay and exit events print a label and then reuse the enter handler.
 */
using UnityEngine;

public class EvalCollision : MonoBehaviour {

    Critter2 crit;

    bool bLogging;
    float fReportThreshold = 300;

    string output = string.Empty;
    string lastOutput = string.Empty;

	// Use this for initialization
	void Start () 
    {
        crit = GetComponent<Critter2>();	
	}
	
	// Update is called once per frame
	void Update ()
    {
        //when current target. 
        if (Target2.Instance && Target2.Instance.DragObject)
        {
            if (Target2.Instance.DragObject == crit)
            {
                bLogging = true;
            }
            else
            {
                bLogging = false;
            }
        }
	}

    void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.relativeVelocity.magnitude < fReportThreshold)
            return;

        print("Next up is STAY info:");
        OnCollisionEnter2D(collision);
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.relativeVelocity.magnitude < fReportThreshold)
            return;

        print("Next up is EXIT info:");
        OnCollisionEnter2D(collision);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        Vector2 rel = collision.relativeVelocity;
        if (rel.magnitude < fReportThreshold)
            return;

        output = "Received collision info from Critter " + gameObject.GetInstanceID();
        output += "Rel velocity = " + collision.relativeVelocity;
        output += "Obj hit = " + collision.gameObject;
        output += "Normals = ";
        foreach (ContactPoint2D contact in collision.contacts)
        {
            output += contact.normal + "\n";
        }

        output += "CPs = ";
        foreach (ContactPoint2D contact in collision.contacts)
        {
            output += contact.point + "\n";
        }

        // crit.Collider is read here, so this must sit on an object with a Critter2 whose collider
        // is set.
        output += "Their bounds: " + collision.collider.bounds + " vs ours: " + crit.Collider.bounds;

        // An identical repeated report is printed only once; lastOutput is updated each time a
        // report is built.
        if (output != lastOutput) print(Time.time + " " + output);

        lastOutput = output;
    }
}

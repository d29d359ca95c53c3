/*
 * Tracks which physics objects are inside each light source's trigger during play, and keeps a
 * static list of all light sources. When an object leaves one light and no other light still holds
 * it, any drag on it by Target2 is ended.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightSourceInteraction : MonoBehaviour {

    public static List<LightSourceInteraction> LightSources; 

    public List<PhysObject2> Tracking = new List<PhysObject2>();

    void Start() {
        // Unity's null check reports a destroyed first entry as null, so a list holding destroyed
        // sources is replaced instead of extended.
        if ((LightSources == null || LightSources[0] == null)) {
            LightSources = new List<LightSourceInteraction>();
        }
        LightSources.Add(this);
    }

    void OnTriggerStay2D(Collider2D collider) {

        if (LevelLoader.CheckState(this) != ObjectState.Ingame) {
            return;
        }

        // The physics object is looked up on the collider's object, then its children, then its
        // parents; colliders without one are ignored.
        PhysObject2 obj = collider.gameObject.GetComponent<PhysObject2>();
        if (!obj) {
            obj = collider.gameObject.GetComponentInChildren<PhysObject2>();
            if (!obj) {
                obj = collider.gameObject.GetComponentInParent<PhysObject2>();
                if (!obj) {
                    return;
                }
            }
        }

        if (!Tracking.Contains(obj)) {
            Tracking.Add(obj);
        }
    }

    void OnTriggerExit2D(Collider2D collider) {
        if (LevelLoader.CheckState(this) != ObjectState.Ingame) {
            return;
        }
        PhysObject2 obj = collider.gameObject.GetComponent<PhysObject2>();
        if (!obj) {
            obj = collider.gameObject.GetComponentInChildren<PhysObject2>();
            if (!obj) {
                obj = collider.gameObject.GetComponentInParent<PhysObject2>();
                if (!obj) {
                    return;
                }
            }
        }

        if (Tracking.Contains(obj)) {
            Tracking.Remove(obj);
            for (int i = 0; i < LightSources.Count; i++) {
                if (LightSources[i] != this &&
                    LightSources[i].Tracking.Contains(obj)) {
                    return;
                }
            }
            if (Target2.Instance && Target2.Instance.DragObject == obj) {
                obj.SelectionEnd();
            }
        }
    }
}

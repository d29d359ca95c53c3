/*
 * Caches the object's PhysObject2 in Awake and passes each collision it enters to
 * ReportCollisionInfo.
 */
using UnityEngine;

public class PhysFreezeGround : MonoBehaviour {

    PhysObject2 Physobj;

    void Awake() {
        Physobj = GetComponent<PhysObject2>();
    }

    void Update() {

    }

    void OnCollisionEnter2D(Collision2D collision) {
        ReportCollisionInfo(collision);
    }

    public void ReportCollisionInfo(Collision2D collision) {
    }
}

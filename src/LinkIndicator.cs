/*
 * Data-only component pairing an activator ID with an activator GameObject.
 */
using UnityEngine;

public class LinkIndicator : MonoBehaviour {

    public int ActivatorID;
    public GameObject Activator;
}

/*
 * Sets an AspectRatioFitter's ratio in proportion to how many direct children are active, so the
 * element grows or shrinks with its visible items. It also runs in edit mode, where Update calls
 * Start itself if Start has not run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class DynamicAspectRatio : MonoBehaviour {

    public float       DefaultAspectRatio = 1;
    public AspectRatioFitter Fitter;
    public GameObject[] children;
    private int        maxChildren;
    private float      aspectmult;
    private bool       hasStarted;

    private float      count;



	void Start () {
        if (!Fitter)
            Fitter = GetComponent<AspectRatioFitter>();

        Transform[] allChildren = this.GetComponentsInChildren<Transform>(true);
        List<GameObject> actualChildren = new List<GameObject>();

        foreach (Transform child in allChildren)
        {
            // GetComponentsInChildren also returns this transform and deeper descendants, so only
            // direct children are kept.
            if (child.parent == this.transform)
                actualChildren.Add(child.gameObject);
        }

        children = actualChildren.ToArray();
        maxChildren = children.Length;
        aspectmult = DefaultAspectRatio / (float)maxChildren;
        hasStarted = true;
	}
	
	// Update is called once per frame
	void Update () {

        if (!this.enabled)
            return;

        if (!hasStarted){
            Start();
        }

        count = 0;
        for (int i = 0; i < children.Length; i++){
            if (children[i].activeInHierarchy){
                count++;
            }
        }

        // With DefaultAspectRatio 2, four children and three of them active, the ratio is 2 / 4 *
        // 3 = 1.5.
        Fitter.aspectRatio = DefaultAspectRatio / (float)maxChildren * count;
	}
}

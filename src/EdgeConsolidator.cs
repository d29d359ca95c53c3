/*
 * Replaces the many box colliders of the level's solid objects with fewer, larger boxes on this
 * object. Start gathers the world bounds of each LevelSolidObject2's collider and merges
 * neighbours that share a whole side. It first joins boxes side by side along x until no pair is
 * left, then stacks them along y, so rows built in the first pass can combine into blocks. The
 * original colliders are disabled and one BoxCollider2D is added here for each remaining bound,
 * all sharing the first physics material found. oldStartDoesntWork and the static helpers instead
 * group this object's edge colliders into rectangles of four.
 */
using UnityEngine;
using System.Collections.Generic;

public class EdgeConsolidator : MonoBehaviour {

	// Use this for initialization
	void Start () {

        //for the level build to have colliders at all. 
        PhysicsMaterial2D Mat = null;

	    //all
        LevelSolidObject2[] allSolids = LevelLoader.Instance.LevelContainer.GetComponentsInChildren<LevelSolidObject2>();
        // The list starts with one entry per solid, in the same order, and each merge shrinks it.
        List<Bounds> bounds = new List<Bounds>();
        foreach (LevelSolidObject2 sol in allSolids)
        {
            BoxCollider2D coll = sol.GetComponent<BoxCollider2D>();
            bounds.Add(coll.bounds);

            // Only the first non-null material is kept, and every new box gets it; if no solid has
            // one, the new boxes have no material.
            if (Mat == null && coll.sharedMaterial != null) Mat = coll.sharedMaterial;
        }

        bool doItAgain = false;
        //horizontal first
        do
        {
            // After each merge the scan restarts from index 0, because RemoveAt shifts the later
            // entries; the pass ends only when a full scan finds no adjoining pair.
            doItAgain = false;
            //loop through all, up first
            for (int i = 0; i < bounds.Count; i++)
            {
                for (int j = 0; j < bounds.Count; j++)
                {
                    // Bounds compare by value, so a box is skipped against itself and also against
                    // an identical duplicate.
                    if (bounds[i] != bounds[j])
                        if (Adjoins( 0, bounds[i], bounds[j]))
                        {
                            //merge
                            bounds[i] = Merge(bounds[i], bounds[j]);

                            //remove 
                            bounds.RemoveAt(j);
                           
                            doItAgain = true;
                            break;
                        }
                }
                if (doItAgain)
                    break;
            }
        }
        while (doItAgain);

        //vertical after
        doItAgain = false;
        // The vertical pass works on the rows already widened by the first pass. For example, two
        // 64×32 rows at y 0–32 and 32–64 with the same x span become one 64×64 block.
        do
        {
            doItAgain = false;
            //loop through all, up first
            for (int i = 0; i < bounds.Count; i++)
            {
                for (int j = 0; j < bounds.Count; j++)
                {
                    if (bounds[i] != bounds[j])
                        if (Adjoins( 1, bounds[i], bounds[j]))
                    {
                        //merge
                        bounds[i] = Merge(bounds[i], bounds[j]);

                        //remove 
                        bounds.RemoveAt(j);
                        doItAgain = true;
                        break;
                    }
                }
                if (doItAgain)
                    break;
            }
        }
        while (doItAgain);

        print("TOTAL BOUNDS = " + bounds.Count);

        //disable all, make new
        foreach (LevelSolidObject2 sol in allSolids)
        {
            sol.GetComponent<BoxCollider2D>().enabled = false;
        }

        foreach (Bounds b in bounds)
        {
            BoxCollider2D newColl = gameObject.AddComponent<BoxCollider2D>();
            // The bounds are in world space but offset is local to this object, so the new boxes
            // match the originals only when this object sits at the origin, unrotated and at unit
            // scale.
            newColl.size = b.size;
            newColl.offset = b.center;
            newColl.sharedMaterial = Mat;
        }
	}

    /// <summary>
    /// Side 0 means bc1's right edge touches bc2's left edge with the same bottom and top; any
    /// other side means bc1's top touches bc2's bottom with the same left and right. Only that
    /// order counts: with the boxes swapped it returns false, so each pair is found when i is the
    /// left or lower box.
    /// </summary>
    bool Adjoins(int side, Bounds bc1, Bounds bc2)
    {
        //horizontal
        if (side == 0)
        {
            if (Mathf.Approximately(bc1.max.x, bc2.min.x))
            {
                if (Mathf.Approximately(bc1.max.y, bc2.max.y))
                {
                    if (Mathf.Approximately(bc1.min.y, bc2.min.y))
                    {
                        return true;
                    }
                }
            }
        }
        //vertical
        else
        {
            if (Mathf.Approximately(bc1.max.y, bc2.min.y))
            {
                if (Mathf.Approximately(bc1.min.x, bc2.min.x))
                {
                    if (Mathf.Approximately(bc1.max.x, bc2.max.x))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Takes b1's min and b2's max, which spans both boxes only because Adjoins put b2 to the right
    /// of or above b1. For example, min (0,0) max (32,32) with min (32,0) max (64,32) gives min
    /// (0,0) max (64,32).
    /// </summary>
    Bounds Merge(Bounds b1, Bounds b2)
    {
        b1.SetMinMax(b1.min, b2.max);
        return b1;
    }

    /// <summary>
    /// Groups this object's edge colliders four at a time into boxes. It takes the first edge,
    /// finds a parallel edge lined up with it and two crossing edges joining them, and adds a box
    /// at the average of their eight end points. It removes those four and repeats until none are
    /// left, then destroys every edge collider here.
    /// </summary>
    void oldStartDoesntWork()
    {
        EdgeCollider2D[] edges = GetComponents<EdgeCollider2D>();

        List<EdgeCollider2D> candidates = new List<EdgeCollider2D>();
        foreach (EdgeCollider2D coll in edges)
        {
            candidates.Add(coll);
        }

        print("Edge consolidation: found " + candidates.Count + " edges ");
        
        //on evert pass will will strip out up to 4 right away
        do
        {
            // Expects at least one candidate, and a partner and two connectors for each first
            // edge; if no lined-up match gives both connectors, B and C keep the last match found.
            EdgeCollider2D A = candidates[0];

            //find the closest edge that is on the same plane
            EdgeCollider2D B = null;
            EdgeCollider2D[] C = null;

            foreach (EdgeCollider2D opt in candidates)
            {
                if (opt != A)
                {
                    if (IsHorizontal(opt) == IsHorizontal(A))
                    {
                        Vector2 centerA = new Vector2(A.points[0].x + A.points[1].x, A.points[0].y + A.points[1].y);
                        centerA *= 0.5f;


                        Vector2 centerB = new Vector2(opt.points[0].x + opt.points[1].x, opt.points[0].y + opt.points[1].y);
                        centerB *= 0.5f;

                        // Horizontal edges must share a centre x, so they sit one above the other;
                        // vertical ones must share a centre y.
                        if ((IsHorizontal(opt) && Mathf.Approximately(centerA.x, centerB.x)) ||
                            (!IsHorizontal(opt) && Mathf.Approximately(centerA.y, centerB.y)))
                        {
                            B = opt;
                            C = FindConnectors(A, B, candidates);
                            
                            if (C[0] && C[1])
                                break;
                        }
                    }
                        
                }
            }

            
            //make new one, remove 4 (and 1) connections
            BoxCollider2D NewBox = gameObject.AddComponent<BoxCollider2D>();

            //find maxes.
            List<Vector2> coords = new List<Vector2>();
            coords.Add(A.points[0]);
            coords.Add(A.points[1]);
            coords.Add(B.points[0]);
            coords.Add(B.points[1]);
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 2; j++)
                    coords.Add(C[i].points[j]);
            }

            //average offset stuff. 
            Vector2 offset = Vector2.zero;
            foreach (Vector2 v in coords)
            {
                offset += v;
            }
            // Eight end points, two per edge, so dividing by 8 gives their average, the
            // rectangle's centre.
            NewBox.offset = offset / 8;
            
            // Every box gets a fixed 256 by 256 size, whatever the edge lengths.
            NewBox.size = Vector2.one * 256;

            //trim the candidate list
            candidates.Remove(A);
            candidates.Remove(B);
            candidates.Remove(C[0]);
            candidates.Remove(C[1]);
        }
        while (candidates.Count > 0);

        //we did it. 
        foreach (EdgeCollider2D coll in GetComponents<EdgeCollider2D>())
        {
            Destroy(coll);
        }
	}

    /// <summary>
    /// Midpoint of the first two points: (0,0) and (10,4) give (5,2).
    /// </summary>
    static Vector2 Center(EdgeCollider2D e)
    {
        Vector2 ret = (e.points[0] + e.points[1]) / 2;
        return ret;
    }

    /// <summary>
    /// For a horizontal edge1, collects crossing edges whose first point's x matches either end of
    /// edge1 and whose ends reach the y of both edge1 and edge2; a vertical edge1 mirrors this with
    /// y and XConnect. The first match fills slot 0 and any later ones overwrite slot 1, while
    /// unmatched slots stay null.
    /// </summary>
    static EdgeCollider2D[] FindConnectors(EdgeCollider2D edge1, EdgeCollider2D edge2, List<EdgeCollider2D> candidates)
    {
        EdgeCollider2D[] ret = new EdgeCollider2D[2];
        //config. 
        // 1 -- B -- 1
        //     |
        // |   B   |
        //     |
        // 1 -- B -- 1

        //how to find edge one. 
        //we know edges "A" "B" (cand0) and "1" and "2", but not 1 and 2 (cand1 and cand2)
        //iterate candidate list
        //look for cands with a vertical rel. to the hordzontal stuff. 
        //we know these guy by where they touch.
        //1 is touched by A or B. look for horizontbals with vertices touching these
        //1 will be B or A
        //verify that the fourth counter touches the same points in A and B
        if (IsHorizontal(edge1))
        {
            foreach (EdgeCollider2D opt in candidates)
            {
                if (IsHorizontal(opt) != IsHorizontal(edge1))
                {
                    //has a vert
                    if (Mathf.Approximately(opt.points[0].x, edge1.points[0].x) ||
                        Mathf.Approximately(opt.points[0].x, edge1.points[1].x))
                    {
                            if (YConnect(opt, edge1, edge2))
                            {
                                if (!ret[0])
                                {
                                    ret[0] = opt;
                                }
                                else
                                {
                                    ret[1] = opt;
                                }
                            }
                     }
                }
            }
        }
        else //vert
        {
            foreach (EdgeCollider2D opt in candidates)
            {
                if (IsHorizontal(opt) != IsHorizontal(edge1))
                {
                    //has a vert
                    if (Mathf.Approximately(opt.points[0].y, edge1.points[0].y) ||
                        Mathf.Approximately(opt.points[0].y, edge1.points[1].y))
                    {
                        //make sure they don't connect to A

                        if (XConnect(opt, edge1, edge2))
                        {
                            if (!ret[0])
                            {
                                ret[0] = opt;
                            }
                            else
                            {
                                ret[1] = opt;
                            }
                        }
                    }
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// True when one end's y equals a y of p1 and one end's y equals a y of p2; an edge from (0,0)
    /// to (0,10) joins horizontals at y 0 and y 10. If p1 and p2 share a y, a single end can meet
    /// both.
    /// </summary>
    static bool YConnect(EdgeCollider2D potentialVert, EdgeCollider2D p1, EdgeCollider2D p2)
    {
        bool condition1 = false;
        for (int i = 0; i < 2; i++)
        {
            if (Mathf.Approximately(potentialVert.points[i].y, p1.points[0].y) ||
                Mathf.Approximately(potentialVert.points[i].y, p1.points[1].y))
            {
                condition1 = true;
                break;
            }
        }

        if (!condition1)
            return condition1;

        bool condition2 = false;
        for (int i = 0; i < 2; i++)
        {
            if (Mathf.Approximately(potentialVert.points[i].y, p2.points[0].y) ||
                Mathf.Approximately(potentialVert.points[i].y, p2.points[1].y))
            {
                condition2 = true;
                break;
            }
        }

        return condition2;
    }

    /// <summary>
    /// Same as YConnect with x in place of y, for a horizontal edge crossing two vertical ones.
    /// </summary>
    static bool XConnect(EdgeCollider2D potentialHor, EdgeCollider2D p1, EdgeCollider2D p2)
    {
        bool condition1 = false;
        for (int i = 0; i < 2; i++)
        {
            if (Mathf.Approximately(potentialHor.points[i].x, p1.points[0].x) ||
                Mathf.Approximately(potentialHor.points[i].x, p1.points[1].x))
            {
                condition1 = true;
                break;
            }
        }

        if (!condition1)
            return condition1;

        bool condition2 = false;
        for (int i = 0; i < 2; i++)
        {
            if (Mathf.Approximately(potentialHor.points[i].x, p2.points[0].x) ||
                Mathf.Approximately(potentialHor.points[i].x, p2.points[1].x))
            {
                condition2 = true;
                break;
            }
        }

        return condition2;
    }

    /// <summary>
    /// Compares only the first two points' y, so a zero-length edge counts as horizontal and any
    /// edge whose y values differ counts as vertical.
    /// </summary>
    static bool IsHorizontal(EdgeCollider2D edge)
    {
        if (Mathf.Approximately(edge.points[0].y, edge.points[1].y))
            return true;

        return false;
    }

}

/*
 * Builds a U of three trigger boxes below and beside the screen, and a child CleanupTop above it,
 * to remove objects that leave the play area. An object entering is destroyed at once unless it
 * has particle systems, in which case emission is stopped and destruction waits until every
 * remaining particle is gone. Any critter found on the object, its parents or its children gets a
 * Fell death first.
 */
using UnityEngine;
using System.Collections;

public class CleanupBottom : MonoBehaviour
{
    public float Depth = 256f;
    public float BottomOffset = 256f;
    public float SideOffset = 512f;
    /// <summary>
    /// Objects with this tag pass through every cleanup box untouched.
    /// </summary>
    private string strDD = "DontDelete";

    void Start()
    {
        // Offsets below are worked out from the world origin, so the object is moved there first;
        // it needs at least three BoxCollider2D components.
        transform.position = Vector3.zero;
        BoxCollider2D[] c = GetComponents<BoxCollider2D>();
        // Floor box spans the screen plus both walls; with Width 1024, Depth 256 and SideOffset
        // 512 it is 1024+512+1024 = 2560 wide, centred at x 512 and 384 below y 0.
        c[0].size = new Vector2(CamMobile.Width + Depth * 2 + SideOffset * 2, Depth);
        c[0].offset = new Vector2(CamMobile.Width * .5f, -BottomOffset - Depth * .5f);

        c[1].size = new Vector2(Depth, 1600f);
        // Side walls are 1600 tall and centred half the screen height up, SideOffset beyond each
        // screen edge.
        c[1].offset = new Vector2(-SideOffset - Depth * .5f, CamMobile.Height * .5f);

        c[2].size = new Vector2(Depth, 1600f);
        c[2].offset = new Vector2(CamMobile.Width + SideOffset + Depth * .5f, CamMobile.Height * .5f);

        GameObject go = new GameObject("Cleanup Top");
        go.transform.parent = transform;
        go.AddComponent<CleanupTop>();
    }

    void Update()
    {

    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == strDD)
        {
            return;
        }

        ParticleSystem[] effects = collider.gameObject.GetComponentsInChildren<ParticleSystem>();

        // Objects without particles are removed at once; others are kept until their particles
        // have faded.
        if (effects.Length == 0)
        {
            Kill(collider.gameObject);
        }
        else
        {
            StartCoroutine(ParticleEmbargo(effects, collider.gameObject));
        }
    }

    public void Kill(GameObject go)
    {
        // The critter may be on the object hit, a parent or a child, so all three are searched in
        // that order.
        Critter2 c = go.GetComponent<Critter2>();
        if (!c)
        {
            c = go.GetComponentInParent<Critter2>();
        }
        if (!c)
        {
            c = go.GetComponentInChildren<Critter2>();
        }
        if (c)
        {
            c.Kill(DeathType.Fell);
        }
        // The object is destroyed whether or not a critter was found.
        Destroy(go);
    }

    private IEnumerator ParticleEmbargo(ParticleSystem[] emitters, GameObject go)
    {
        foreach (ParticleSystem p in emitters)
        {
            // Stops new particles while letting existing ones finish.
            p.enableEmission = false;
        }

        bool allGone = false;
        do
        {
            allGone = true;
            foreach (ParticleSystem p in emitters)
            {
                // A destroyed system counts as finished, so the wait cannot hang on it.
                if (p && p.particleCount > 0)
                {
                    allGone = false;
                    break;
                }
            }
            // Checks once per frame until no system has live particles.
            yield return null;
        } while (!allGone);

        // The object may have been destroyed elsewhere during the wait.
        if (go)
        {
            Kill(go);
        }
    }
}

/*
 * Renders pooled sprite decals (blood, large blood, explosion char marks and oil) at requested
 * positions, and moves short-lived blood droplets that can leave decals where they strike. Start
 * builds two fixed pools of hidden sprite objects: one with circle colliders for oil, and one
 * without for every other type. The static AddDecal overloads route through the single Instance to
 * addDecal, which takes an object from the matching pool and returns null when that pool is empty.
 * Oil placement is thinned by a coarse occupancy grid that allows one oil decal per cell. Blood
 * decals also send a message and play a pooled splash effect, which a coroutine later hands back
 * to its pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region Level Scene Objects

public enum DecalType
{
    Blood,
    BloodLarge,
    Explosion,
    Oil,
    OilLarge,
}

public class DecalManager2 : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so the static AddDecal and oil-grid methods need Start to have run first;
    /// called earlier they dereference a null Instance.
    /// </summary>
    public static DecalManager2 Instance;

    public int TotalColliderDecals = 256;
    public int TotalBlankDecals = 256;
    public int OilGridDensity = 16;
    public Sprite[] BloodSpatterLarge;
    public Sprite[] BloodSpatterSmall;
    public Sprite[] OilSpatter;
    public Sprite[] CharMarks;
    public Material DefaultDecalMaterial;

    private string strMessage = "addedBloodDecal";

    internal Queue<SpriteRenderer> PoolNoColliders = new Queue<SpriteRenderer>();
    internal Queue<SpriteRenderer> PoolWColliders = new Queue<SpriteRenderer>();
    /// <summary>
    /// Indexed [column, row] by position divided by OilGridDensity; true means an oil decal already
    /// sits in that cell.
    /// </summary>
    internal bool[,] OilGridOccupied;

    #region Mono Methods

    void Start()
    {
        Instance = this;

        LevelLoader.Grab(gameObject);

        // Instantiate appropriate numbers of decals for pool use with or without colliders.
        for (int i = 0; i < TotalBlankDecals; i++)
        {
            GameObject go = new GameObject("Blank " + i);
            // Pooled objects wait parked far off at (-2048, -2048) with the renderer disabled
            // until addDecal moves and enables them.
            go.transform.position = new Vector3(-2048, -2048, 0);
            go.layer = 18;
            SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
            sr.material = DefaultDecalMaterial;
            sr.enabled = false;
            sr.sortingLayerName = "Decals";
            // Random.Range with int bounds gives a sorting order in [0, 4098), so overlapping
            // decals stack in a varied order.
            sr.sortingOrder = UnityEngine.Random.Range(0, 4098);
            go.transform.parent = transform;
            PoolNoColliders.Enqueue(sr);
        }

        // Instantiate appropriate numbers of decals for pool use with or without colliders.
        for (int i = 0; i < TotalColliderDecals; i++)
        {
            GameObject go = new GameObject("Collider " + i);
            go.transform.position = new Vector3(-2048, -2048, 0);
            go.layer = 18;
            SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
            sr.material = DefaultDecalMaterial;
            sr.enabled = false;
            sr.sortingLayerName = "Decals";
            sr.sortingOrder = UnityEngine.Random.Range(0, 4098);
            go.transform.parent = transform;
            // Only this pool gets a CircleCollider2D; addDecal sets its radius when handing one
            // out for oil.
            go.AddComponent<CircleCollider2D>();

            PoolWColliders.Enqueue(sr);
        }

        // With the default density of 16 the grid is 80 by 60 cells; integer division drops any
        // remainder, and positions beyond the grid clamp into the last cell.
        OilGridOccupied = new bool[1280 / OilGridDensity, 960 / OilGridDensity];
    }

    void Update()
    {
    }

    #endregion

    #region Adding & Managing Decals

    public static GameObject AddDecal(DecalType type, Vector3 position)
    {
        // Uses a random rotation in [0, 360], unit scale and a zero collider radius.
        return AddDecal(type, position, UnityEngine.Random.value * 360, 1f, 0f);
    }

    public static GameObject AddDecal(DecalType type, Vector3 position, float rotation, float scale, float colliderRadius)
    {
        return Instance.addDecal(type, position, rotation, scale, colliderRadius, null);
    }

    public static GameObject AddDecal(DecalType type, Vector3 position, float rotation, float scale, float colliderRadius, Collider checkCollider)
    {
        return Instance.addDecal(type, position, rotation, scale, colliderRadius, checkCollider);
    }

    /// <summary>
    /// Returns the decal's GameObject, or null when the pool for the type is empty, the oil cell is
    /// already taken, or the checkCollider test fails.
    /// </summary>
    internal GameObject addDecal(DecalType type, Vector3 position, float rotation, float scale, float colliderRadius, Collider checkCollider)
    {
        SpriteRenderer decal = null;
        CircleCollider2D circle = null;

        // Oil draws from the collider pool and is refused when its grid cell is occupied; for
        // example, a second oil decal at (100, 50) with density 16 lands in cell (6, 3) again and
        // returns null.
        if (type == DecalType.Oil && PoolWColliders.Count > 0)
        {
            if (CheckOilDensity(position))
                return null;
            else
            {
                decal = PoolWColliders.Dequeue();
                circle = decal.gameObject.GetComponent<CircleCollider2D>();
                circle.radius = colliderRadius;  
            }
        }
        else if (type == DecalType.Oil && PoolWColliders.Count == 0)
            return null;
        

        // Every other type draws from the collider-less pool, so circle stays null for it and the
        // checkCollider test below is skipped.
        if (type != DecalType.Oil && PoolNoColliders.Count > 0)
        {
            decal = PoolNoColliders.Dequeue();
        }
        else if (type != DecalType.Oil && PoolNoColliders.Count == 0)
                return null;



        switch (type)
        {
            case DecalType.Oil:
                // Claims the oil grid cell so that later oil at the same cell is refused.
                SetOilDensity(position, true);
                decal.GetComponent<Collider2D>().enabled = true;
                break;
        }

        decal.transform.position = position;
        decal.transform.localScale = Vector3.one * scale;

        // When a 3D checkCollider is given, an oil decal whose circle bounds do not overlap it is
        // rejected: its collider is switched off and null is returned, and since the sprite was
        // never enabled nothing shows.
        if (checkCollider && circle)
            if (!circle.bounds.Intersects(checkCollider.bounds))
            {
                circle.enabled = false;
                return null;
            }

        // Random.Range with int bounds excludes the upper bound, so the index is valid for any
        // non-empty array; each sprite array must hold at least one sprite.
        decal.sprite = PickSprite(type)[UnityEngine.Random.Range(0, PickSprite(type).Length)];

        decal.transform.rotation = Quaternion.Euler(0, 0, rotation);

        decal.enabled = true;

        if (type == DecalType.Blood || type == DecalType.BloodLarge)
        {
            // The message's z component carries the sprite's larger texture dimension alongside
            // the x, y position; for example, a 64 by 32 sprite sends z = 64.
            InputOutput.SendMessage(strMessage, null, new Vector3(position.x, position.y, Mathf.Max(decal.sprite.textureRect.width, decal.sprite.textureRect.height)));

            ParticleSystem ps = LevelPrefabs.PoolDequeue<ParticleSystem>(LevelPrefabs.Instance.FXBloodDecalSplash, position, LevelPrefabs.Instance.FXBloodDecalSplash.transform.rotation);
            ps.Play();
            // The splash is returned to its pool later by the coroutine, once its duration has
            // elapsed.
            StartCoroutine(EnqueueBloodSplash(ps));
        }

        return decal.gameObject;
    }

    /// <summary>
    /// Waits one particle duration plus one frame's delta before returning the system to the pool;
    /// a destroyed or null system is skipped.
    /// </summary>
    private IEnumerator EnqueueBloodSplash(ParticleSystem ps)
    {
        if (ps)
        {
            yield return new WaitForSeconds(ps.duration + Time.deltaTime);
            LevelPrefabs.PoolEnqueue(LevelPrefabs.Instance.FXBloodDecalSplash, ps);
        }
    }

    /// <summary>
    /// Maps Blood, BloodLarge, Explosion and Oil to their sprite arrays; any other value yields
    /// null.
    /// </summary>
    private Sprite[] PickSprite(DecalType type)
    {
        if (type == DecalType.Blood)
            return BloodSpatterSmall;
        if (type == DecalType.BloodLarge)
            return BloodSpatterLarge;
        if (type == DecalType.Explosion)
            return CharMarks;
        if (type == DecalType.Oil)
            return OilSpatter;
        return null;
    }

    private List<SpriteRenderer> PickPool(DecalType type)
    {
        return null;
    }

    /// <summary>
    /// Maps a world position to a grid cell by dividing by OilGridDensity, clamping into the grid
    /// and truncating: (100, 50) with density 16 gives 6.25 and 3.125, so cell (6, 3); negative
    /// coordinates clamp to cell 0.
    /// </summary>
    public static bool CheckOilDensity(Vector3 position)
    {
        int x = (int)Mathf.Clamp((position.x / Instance.OilGridDensity), 0, Instance.OilGridOccupied.GetLength(0) - 1); 
        int y = (int)Mathf.Clamp((position.y / Instance.OilGridDensity), 0, Instance.OilGridOccupied.GetLength(1) - 1);

        if (Instance.OilGridOccupied[x, y])
            return true;
        return false;
    }

    /// <summary>
    /// Uses the same cell mapping as CheckOilDensity, so passing false frees the cell for a new oil
    /// decal.
    /// </summary>
    public static void SetOilDensity(Vector3 position, bool enable)
    {
        int x = (int)Mathf.Clamp((position.x / Instance.OilGridDensity), 0, Instance.OilGridOccupied.GetLength(0) - 1);
        int y = (int)Mathf.Clamp((position.y / Instance.OilGridDensity), 0, Instance.OilGridOccupied.GetLength(1) - 1);

        Instance.OilGridOccupied[x, y] = enable;
    }

    /// <summary>
    /// Returns the clamped cell indices as floats, using the same mapping as CheckOilDensity.
    /// </summary>
    public static Vector2 CheckCell(Vector3 position)
    {
        int x = (int)Mathf.Clamp((position.x / Instance.OilGridDensity), 0, Instance.OilGridOccupied.GetLength(0) - 1);
        int y = (int)Mathf.Clamp((position.y / Instance.OilGridDensity), 0, Instance.OilGridOccupied.GetLength(1) - 1);

        return new Vector2(x, y);
    }

    #endregion
}

/// <summary>
/// A pooled droplet that flies under gravity and may leave a small blood decal when it enters a
/// trigger on layer 16.
/// </summary>
public class BloodSpackle : MonoBehaviour
{
    public float Lifespan = 5f;
    public float CollideChance = .33f;

    private float timer;
    private Vector3 Velocity;
    /// <summary>
    /// Hides the inherited transform property with a cached reference that StartUp fills; StartUp
    /// must run before the first Update, or this field is null.
    /// </summary>
    private new Transform transform;

    #region Custom Methods

    public void StartUp()
    {
        transform = base.transform;
        timer = 0f;
        // The spawn rotation gives the launch direction and the spawn z coordinate is read as the
        // speed: a rotation pointing forward along +x at z = 5 yields a velocity of (5, 0, 0).
        Velocity = transform.rotation * Vector3.forward * transform.position.z;
        transform.rotation = Quaternion.identity;
        // Once z has served as the speed, depth is fixed at 1, and the rotation reset above leaves
        // the sprite upright.
        transform.position = new Vector3(transform.position.x, transform.position.y, 1);
    }

    #endregion

    #region Mono Methods

    void Update()
    {
        // Gravity affects only the vertical component; motion is integrated step by step with each
        // frame's delta.
        Velocity.y += Physics2D.gravity.y * Time.deltaTime;
        transform.position += Velocity * Time.deltaTime;

        timer += Time.deltaTime;
        // Falling below y = 0 ends the droplet, just as running out its Lifespan does.
        if (timer >= Lifespan || transform.position.y < 0) 
            Kill();
    }

    #endregion

    #region Kill

    /// <summary>
    /// Returns the droplet to its pool rather than destroying it; StartUp resets the timer and
    /// velocity on reuse.
    /// </summary>
    private void Kill()
    {
        LevelPrefabs.PoolEnqueue(LevelPrefabs.Instance.FXBloodSpackler, this);
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        // Only layer 16 colliders count, and then only with probability CollideChance (0.33 by
        // default); on a miss the droplet keeps flying.
        if (collider.gameObject.layer == 16)
            if (UnityEngine.Random.value <= CollideChance)
            {
                // After StartUp sets the identity rotation, forward is (0, 0, 1), so Atan2(0, 0)
                // gives 0 degrees unless the rotation changes later; the scale is random in [0.5,
                // 1].
                DecalManager2.AddDecal(DecalType.Blood, transform.position, 
                    Mathf.Atan2(transform.forward.y, transform.forward.x) * Mathf.Rad2Deg,
                    UnityEngine.Random.Range(0.5f, 1f), 0f);
                Kill();
            }
    }

    #endregion
}

#endregion

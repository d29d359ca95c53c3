/*
 * LightGlow flickers a glow by moving Alpha linearly from its current value toward a random goal
 * between Min and Max over each Period, then picking a new goal. It adds itself to the current
 * level and, when Parent is set, copies the parent's Enabled state. LightGlobal holds direction,
 * ambient, diffuse and tint values, with a weight that reads back clamped to 0..1.
 */
using UnityEngine;

public class LightGlow : LevelObject
{
    public LevelObject Parent;
    public float Min;
    public float Period = 0.5f;
    public float Max = 1f;

    private float timer;
    

    private float current;
    private float goal;

    public LightGlow(Vector2 position, float scale, Color color, float period, float min, float max)
    {
        BoundingRect = new Rect(0, 0, 128, 128);
        TextureID = 0;
        Visible = false;
        Type = GetType();
        CollisionRules = CollisionRules.Intangible;
        Origin = new Vector2(BoundingRect.width / 2, BoundingRect.height / 2);

        Position = position;
        Scale = scale;
        Color = color;
        Period = period;
        Min = min;
        Max = max;

        current = min;
        goal = max;

        // Starting the timer at Period makes the first update pick a fresh goal at once.
        timer = Period;

        Visible = true;
        Enabled = true;

        CTIngame.LevelCurrent.ListAllObjects.Add(this);
    }

    public override void Update(Level level)
    {
        if (Parent != null)
        {
            Enabled = Parent.Enabled;
        }

        timer += Time.deltaTime;

        if (timer >= Period)
        {
            timer = 0;
            Alpha = goal;
            current = goal;
            // The goal is drawn in 1/1024 steps from an integer range that excludes its upper
            // bound. With Min 0.2 and Max 0.8 this is Range(204, 819), giving goals from about
            // 0.199 to 0.799.
            goal = Random.Range((int)(Min * 1024), (int)(Max * 1024)) / 1024f;
        }

        // Example: halfway through a period going from 0.2 toward 0.8, Alpha is 0.5.
        Alpha = current + (goal - current) * (timer / Period);
    }
}

public class LightGlobal
{
    public Vector3 Direction;
    public Vector4 Ambient;
    public Vector4 Diffuse;
    public Vector3 Tint;
    public bool IncludeLevelSolidObjects;

    private float weight;

    public LightGlobal(Vector3 direction, Color ambient, Color diffuse)
    {
        Direction = direction;
        Ambient = ambient;
        Diffuse = diffuse;
    }

    public LightGlobal()
    {
        Weight = 0;
        IncludeLevelSolidObjects = false;
    }

    public LightGlobal(Color color, float w, bool includeLSOs)
    {
        Weight = w;
        IncludeLevelSolidObjects = includeLSOs;
    }

    public float Weight
    {
        // Any value is stored, but reads are clamped, so 1.5 reads as 1 and -0.2 reads as 0.
        get { return Mathf.Clamp(weight, 0, 1); }
        set { weight = value; }
    }
}

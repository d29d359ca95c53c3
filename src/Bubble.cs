using UnityEngine;

/// <summary>
/// Bubble that grows on top of its maker, then rises and carries one PhysObject, its Child, until
/// it pops. PhysObject collisions pick up a Child and set ScheduleRemoval; BubbleManager removes it.
/// </summary>
public class Bubble
{
    public Vector2 Position;
    public Vector2 Velocity;
    public Vector2 Origin = new Vector2(64, 64);
    public float Scale;
    public float ScaleModifier = 1f;
    public Rect BoundingRect;
    public PhysObject Child;
    public bool ScheduleRemoval;

    private float wobble;

    public Bubble(Vector2 position)
    {
        Position = position;
        BubbleManager.Bubbles.Add(this);
        CTMain.Audio.PlaySound(AudioManager.sndBubbleCreate);
    }

    public void Update()
    {
        float dt = Time.deltaTime * CTMain.GT;
        // Grows for two seconds while resting on its maker, then rises at 64 units per second.
        if (Scale < 1f)
        {
            Scale += 0.5f * dt;
            Position.y -= 48f * 0.5f * dt;
            if (Scale >= 1f)
            {
                Scale = 1f;
                Velocity = new Vector2(0, -64f);
            }
        }
        wobble += 4f * dt;
        ScaleModifier = 1f + Mathf.Sin(wobble) * 0.04f;
        Position += Velocity * dt;
        BoundingRect = new Rect(Position.x - 48f * Scale, Position.y - 48f * Scale, 96f * Scale, 96f * Scale);

        if (Child != null)
        {
            Child.Position = Position;
            Child.Velocity = Velocity;
            if (Child.Captured || Child.ScheduleRemoval || (Child is Critter && ((Critter)Child).Dead))
                ScheduleRemoval = true;
        }
        if (BoundingRect.yMax < 0)
            ScheduleRemoval = true;
    }

    /// <summary>
    /// Gives the Child its gravity back and halves its sideways speed so it drops.
    /// </summary>
    public void Pop()
    {
        if (Child != null)
        {
            Child.Gravity = CTIngame.LevelCurrent.ccGRAVITY;
            Child.Velocity.x *= 0.5f;
            Child = null;
        }
        CTMain.ParticleManager.CreateFX_BubblePop(Position);
        CTMain.Audio.PlaySound(AudioManager.sndBubblePop);
    }
}

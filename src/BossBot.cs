using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Boss robot: descends from above the screen to its placed height, patrols sideways, is stunned
/// by each explosion and breaks down after three hits, which opens the elevators. Its BossType
/// picks the attack: thrown timebombs, a saw or drill slung beneath it, an electric shield or
/// flames.
/// </summary>
public class BossBot : PhysObject
{
    [XmlIgnore] public static BossBot ActiveBot;
    [XmlIgnore] public static bool ThreatHasLooped;
    [XmlIgnore] public static int NumberOfTypes = Enum.GetValues(typeof(BossBotType)).Length;

    public BossBotType BossType;

    [XmlIgnore] public LevelObject Attachment;
    [XmlIgnore] public AudioSource vocThreat;
    [XmlIgnore] private float patrolHeight = float.NaN;
    [XmlIgnore] private bool descending;
    [XmlIgnore] private float stunnedTimer;
    [XmlIgnore] private float attackTimer = 5f;
    [XmlIgnore] private float direction = 1f;

    public BossBot()
    {
        BoundingRect = new Rect();
        Type = GetType();
        Gravity = 0;
        Bounce = 1f;
        HP = 3;
        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortPhysItems;
        Origin = new Vector2(256, 256);
        Scale = 0.5f;
    }

    public BossBot(Rect boundingRect, int texID)
        : this()
    {
        BoundingRect = boundingRect;
        TextureID = texID;
    }

    public override LevelObject Clone()
    {
        return new BossBot(BoundingRect, TextureID) { BossType = BossType };
    }

    public override void Clone(Level level)
    {
        CloneType(new BossBot { BossType = BossType }, level);
    }

    private float Speed
    {
        // Speed rises with damage taken, and the rampaging boss moves twice as fast.
        get { return (128f + 96f * (3f - HP)) * (BossType == BossBotType.Rampaging ? 2f : 1f); }
    }

    public override void Update(Level level)
    {
        float dt = Time.deltaTime * CTMain.GT;
        if (float.IsNaN(patrolHeight))
        {
            // The placed height becomes the patrol height; the bot starts just above the screen.
            patrolHeight = Position.y;
            Position = new Vector2(Position.x, -BoundingRect.height / 2f);
            descending = true;
            HP = 3;
            ActiveBot = this;
            CreateAttachment(level);
            vocThreat = AudioManager.vocBossWelcomeSE;
            if (!ThreatHasLooped && vocThreat != null)
            {
                vocThreat.Play();
                ThreatHasLooped = true;
            }
        }

        if (descending)
        {
            Velocity = new Vector2(0, 128f);
            if (Position.y >= patrolHeight)
            {
                Position = new Vector2(Position.x, patrolHeight);
                Velocity = Vector2.zero;
                descending = false;
            }
        }
        else if (stunnedTimer > 0)
        {
            stunnedTimer -= dt;
            Velocity = Vector2.zero;
        }
        else
        {
            if ((BoundingRect.xMin < CTMain.TITLESAFEAREA.xMin && direction < 0) || (BoundingRect.xMax > CTMain.TITLESAFEAREA.xMax && direction > 0))
                direction = -direction;
            Velocity = new Vector2(Speed * direction, 0);
            if (BossType == BossBotType.Timebombs)
                ThrowBombs(level, dt);
        }

        base.Update(level);

        // A wall bounce turns the patrol around.
        if (!descending && Velocity.x != 0)
            direction = Mathf.Sign(Velocity.x);
        if (Attachment != null)
            Attachment.Position = Attachment.Type == typeof(BossBotShield) ? Position : Position + new Vector2(0, BoundingRect.height / 2f);
    }

    private void CreateAttachment(Level level)
    {
        if (BossType == BossBotType.Buzzsaw || BossType == BossBotType.Drill)
            Attachment = new Buzzsaw(new Rect(0, 0, 128, 128), 10) { Chops = BossType == BossBotType.Drill };
        else if (BossType == BossBotType.Zapper)
            Attachment = new BossBotShield(new Rect(0, 0, BoundingRect.width + 64, BoundingRect.height + 64), 0);
        else if (BossType == BossBotType.Flamethrower)
            CTMain.ParticleManager.CreateFX_BossFlamethrower(this).Parent = this;
        if (Attachment != null)
        {
            Attachment.LegacyActivate(level);
            Attachment.Position = Position;
            level.ListAllObjects.Add(Attachment);
        }
    }

    /// <summary>
    /// Every ten seconds throws a fan of 1, 2 then 4 bombs, by damage taken, at the first live
    /// critter.
    /// </summary>
    private void ThrowBombs(Level level, float dt)
    {
        attackTimer += dt;
        Critter target = (Critter)level.ListAllObjects.Find(o => o.Type == typeof(Critter) && !((Critter)o).Dead && !o.Captured);
        if (attackTimer < 10f || target == null)
            return;
        attackTimer = 0;
        int count = HP >= 3 ? 1 : HP >= 2 ? 2 : 4;
        float step = MathHelper.ToRadians(15f);
        float angle = Mathf.Atan2(target.Position.y - Position.y, target.Position.x - Position.x) - step * (count - 1) / 2f;
        for (int i = 0; i < count; i++, angle += step)
        {
            new puBomb(Position, new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * (256f / 1100f));
        }
    }

    /// <summary>
    /// One hit per stun: a hit while stunned is ignored, so a single blast counts once.
    /// </summary>
    public void TakeDamage()
    {
        if (stunnedTimer > 0 || ScheduleRemoval)
            return;
        HP -= 1;
        CTMain.Audio.PlaySound(AudioManager.vocBossOw);
        CTMain.ParticleManager.CreateFX_BossDebrisScrews(this);
        if (HP > 0)
        {
            stunnedTimer = 2f;
            CTMain.ParticleManager.CreateFX_BossSmoking(this);
            return;
        }

        CTMain.Audio.PlaySound(AudioManager.vocBossDie);
        CTMain.ParticleManager.CreateFX_BossDebrisNuts(this);
        CTMain.ParticleManager.CreateFX_ExplosionNonLethal(Position, 2f);
        if (vocThreat != null)
            vocThreat.Stop();
        ScheduleRemoval = true;
        if (Attachment != null)
            Attachment.ScheduleRemoval = true;
        if (ActiveBot == this)
            ActiveBot = null;
        foreach (LevelObject lo in CTIngame.LevelCurrent.ListAllObjects)
        {
            if (lo.Type == typeof(Elevator))
                lo.Enabled = true;
        }
        if (CTIngame.LevelCurrent.SpecialLevel)
            CTIngame.LevelCurrent.Ruleset.NextBoss();
    }
}

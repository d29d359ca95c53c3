/*
 * The beam area owned by a Zapper. It adds itself to the current level, plays a looping
 * electricity animation, and on each update explodes oil drums and bombs whose bounds overlap its
 * BoundingRect while the parent zapper is enabled. The parent rewrites BoundingRect every frame,
 * so the zone acts only on the area the Zapper computed. DrawRect widens that area across the beam
 * for drawing. Hitting an oil drum in the level named by despair also sets one of two player-info
 * flags, chosen by level.testBool.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Extensions;
using UnityEngine;

public class ZapZone : LevelObject
{
    public Vector2 Position;
    public Zapper Parent;

    private Rect drawRect = new Rect();

    public Animation AnimationCurrent;
    public Vector2 ReferenceOffset = new Vector2();

    public Vector2 Origin = new Vector2(32, 0);
    public bool Enabled = true;

    public Dictionary<string, Animation> AnimationList = new Dictionary<string, Animation>();
    public Rect AnimationFrame = new Rect(0, 0, 64, 512);

	private string despair = "Despair Mail";

    public ZapZone(Zapper zapper, Vector2 offset)
    {
        Parent = zapper;
        CollisionRules = CollisionRules.Zapping;
        Type = GetType();
        ReferenceOffset = Position - Parent.Position;

        AnimationCurrent = new Animation(AnimationFrame, CTIngame.texElectricity, 12, 8, 0);
        AnimationList.Add("Idle", AnimationCurrent);
        AnimationList["Idle"].Play(true);

        // The parent gets its own copy of the shared zapper material, so changes to one zapper's
        // material leave the others alone.
        Parent.Material = (Material)Object.Instantiate(SpriteBatch2.Instance.ZapperMaterial);

        CTIngame.LevelCurrent.ListAllObjects.Add(this);
    }

    public Rect DrawRect
    {
        get
        {
            drawRect.x = BoundingRect.x;
            drawRect.y = BoundingRect.y;
            drawRect.width = BoundingRect.width;
            drawRect.height = BoundingRect.height;

            // Non-zero x means a horizontal beam, so the rect grows vertically. For example,
            // height 32 becomes 64, with y moved up 16.
            if (Parent.Direction.x != 0)
            {
                drawRect.y -= 16;
                drawRect.height += 32;
            }
            else
            {
                drawRect.x -= 16;
                drawRect.width += 32;
            }

            return drawRect;
        }
    }

    public override void Update(Level level)
    {
        AnimationCurrent.Update();

        foreach (LevelObject o in level.ListAllObjects)
        {
            // Objects already flagged for removal are skipped, so a drum explodes only once while
            // it stays in the list.
            if (o.Type == typeof(Oildrum) && !o.ScheduleRemoval && o.BoundingRect.Intersects(BoundingRect) && Parent.Enabled)
            {
				if (level.Name == despair)
				{
					if (!level.testBool)
					{
						CTMain.PlayerInfo.Ac_Despair02 = 1;
					}
					else
					{
						CTMain.PlayerInfo.Ac_Despair01 = 1;
					}
				}
				
                CTMain.ParticleManager.CreateFX_Explosion(o.Position);
                o.ScheduleRemoval = true;
                // The cast relies on the Type check above having matched Oildrum.
                Oildrum drum = (Oildrum)o;
                drum.ParticleEmitter.ScheduleRemoval = true;
            }
            else if (o.Type == typeof(puBomb) || o.Type == typeof(Bomb))
            {
                if (!o.ScheduleRemoval && o.BoundingRect.Intersects(BoundingRect) && Parent.Enabled)
                {
                    CTMain.ParticleManager.CreateFX_Explosion(o.Position);
                    o.ScheduleRemoval = true;
                }
            }
        }
    }
}

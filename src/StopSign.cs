/*
 * A stop sign that, on its first update, tries to place an invisible StopBlock on each side of
 * itself. Each block is a 16-wide, 80-high strip starting 64 above the sign's top. A side gets a
 * block only if no solid object overlaps that strip, and the done flag limits this check to one
 * pass. Each StopBlock adds itself to the current level and stores its side in Origin.x: -1 for
 * left, 1 for right.
 */
using System.Xml.Serialization;
using Extensions;
using UnityEngine;

public class StopSign : LevelObject
{
	[XmlIgnore]
	private bool done;
	
    public StopSign()
    {
        BoundingRect = new Rect();
        Type = GetType();
        CollisionRules = CollisionRules.Intangible;
        DrawOrder = CTIngame.sortSolidItems;
        DrawOrderOverride = CTIngame.sortStopBlocks;
        Origin = new Vector2(32, 32);
    }

    public StopSign(Rect boundingRect, int texID)
        : this()
    {
        BoundingRect = boundingRect;
        TextureID = texID;
    }

    public override LevelObject Clone()
    {
        return new StopSign(BoundingRect, TextureID);
    }

    public override void Clone(Level level)
    {
        StopSign t = new StopSign();
        CloneType(t, level);
    }
	
	public override void Update(Level level)
	{
		if (!done)
		{
	        for (int index = 0; index < 2; index++)
			{
				bool isEmpty = false;
				// Example: a sign at x=100 with width 64 gets a left strip over x 84..100 and a
				// right strip over x 164..180.
				Rect colliderRect = new Rect(index == 0 ? BoundingRect.x - 16 : BoundingRect.xMax, BoundingRect.y - 64, 16, 80);
				
				foreach (LevelObject o in level.ListAllObjects)
				{
					if (o.CollisionRules == CollisionRules.Solid)
					{
				        if (o.BoundingRect.Intersects(colliderRect))
				        {
							// isEmpty set to true here means the strip is blocked by a solid
							// object, so no block is placed.
							isEmpty = true;
							break;
				        }
					}
				}
				if (!isEmpty)
				{
					new StopBlock(colliderRect, index == 0 ? -1f : 1f);
				}
			}
			done = true;
		}		
	}
}

public class StopBlock : LevelObject
{
	public StopBlock() { }
    public StopBlock(Rect boundingRect, float f)
    {
        BoundingRect = boundingRect;
        TextureID = 0;
        Visible = false;
        Type = GetType();
        CollisionRules = CollisionRules.StopBlock;

        CTIngame.LevelCurrent.ListAllObjects.Add(this);

        Origin = new Vector2(f, 0);
    }
}

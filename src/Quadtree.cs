/*
 * Splits the screen area into a fixed-depth tree of quads, and in each leaf lists the solid level
 * objects whose rectangles overlap it, leaving out four object types. The root spans
 * CTMain.SCREENAREA, and every non-leaf gets four children with half its width and height. Leaves
 * are the quads whose level equals Quadtree.MaxLevels; with MaxLevels 2 that gives 4 quads at
 * level 1 and 16 leaves. CTIngame.LevelCurrent must already hold its objects when the tree is
 * built.
 */
using UnityEngine;
using System.Collections.Generic;
using Extensions;

public class Quadtree
{
    /// <summary>
    /// Shared by every tree; must be at least 1, because the leaf test checks for equality starting
    /// from level 1.
    /// </summary>
    public static int MaxLevels = 2;

    public Quad QuadRoot;

    public static bool ContainmentCheckOnly = true;

    public Quadtree()
    {
        QuadRoot = new Quad(null, 0);
    }

}

public class Quad
{
    public Rect BoundingRect;

    public Quad QuadParent;
    public Quad[] QuadChildren;

    public List<LevelObject> ListOfSolidObjects;

    public bool IsBottomQuad;

    public int QuadLevel;


    public Quad(Quad parentQuad, int creationNumber)
    {
        if (parentQuad == null)
        {
            this.BoundingRect = new Rect(0, 0, CTMain.SCREENAREA.width, CTMain.SCREENAREA.height);

            this.QuadParent = null;
            this.QuadLevel = 0;

            this.QuadChildren = new Quad[4];
            for (int i = 0; i < 4; i++)
            {
                this.QuadChildren[i] = new Quad(this, i);
            }
        }
        else
        {
            this.QuadParent = parentQuad;
            this.QuadLevel = QuadParent.QuadLevel + 1;

            if (QuadLevel == Quadtree.MaxLevels)
            {
                this.IsBottomQuad = true;
            }

            if (creationNumber == 0)
            {
                // Child numbers 0 to 3 take the parent's quadrants. With a parent at (0, 0, 800,
                // 600), child 1 is (400, 0, 400, 300) and child 3 is (400, 300, 400, 300).
                this.BoundingRect = new Rect(QuadParent.BoundingRect.x, QuadParent.BoundingRect.y, QuadParent.BoundingRect.width / 2, QuadParent.BoundingRect.height / 2);
            }
            else if (creationNumber == 1)
            {
                this.BoundingRect = new Rect(QuadParent.BoundingRect.x + QuadParent.BoundingRect.width / 2, QuadParent.BoundingRect.y, QuadParent.BoundingRect.width / 2, QuadParent.BoundingRect.height / 2);
            }
            else if (creationNumber == 2)
            {
                this.BoundingRect = new Rect(QuadParent.BoundingRect.x, QuadParent.BoundingRect.y + QuadParent.BoundingRect.height / 2, QuadParent.BoundingRect.width / 2, QuadParent.BoundingRect.height / 2);
            }
            else if (creationNumber == 3)
            {
                this.BoundingRect = new Rect(QuadParent.BoundingRect.x + QuadParent.BoundingRect.width / 2, QuadParent.BoundingRect.y + QuadParent.BoundingRect.height / 2, QuadParent.BoundingRect.width / 2, QuadParent.BoundingRect.height / 2);
            }

            if (!IsBottomQuad)
            {
                this.QuadChildren = new Quad[4];
                for (int i = 0; i < 4; i++)
                {
                    this.QuadChildren[i] = new Quad(this, i);
                }
            }
            else
            {
                // Only leaves hold objects, and an object crossing quad borders is listed in every
                // leaf it touches.
                this.ListOfSolidObjects = new List<LevelObject>();

                foreach (LevelObject l in CTIngame.LevelCurrent.ListAllObjects)
                {
                    if (l.IsSolidObject && l.Type != typeof(Buzzsaw) && l.Type != typeof(Bullseye) && l.Type != typeof(Bomb) && l.Type != typeof(Button) && l.BoundingRect.Intersects(this.BoundingRect))
                    {
                        ListOfSolidObjects.Add(l);
                    }
                }
            }
        }
    }
}

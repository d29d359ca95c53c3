/*
 * Captures nine reference points of a level object's BoundingRect at construction: four corners,
 * the center and four edge midpoints. The array is not refreshed when the object moves, and a
 * default-constructed VertexInfo has a null Vertex array.
 */
using UnityEngine;

public struct VertexInfo
{
    //Point[0] - UpperLeft    (Rect.x, Rect.Y)
    //Point[1] - UpperRight   (Rect.XMax, Rect.Y)
    //Point[2] - LowerRight   (Rect.XMax, Rect.YMax)
    //Point[3] - LowerLeft    (Rect.X, Rect.YMAx)
    //Point[4] - Center       (Rect.Center.X, Rect.Center.Y)
    //Point[5] - Midpoint West (Rect.X, Rect.YMax - (Int)(Rect.Height/2))
    //Point[6] - Midpoint South (Rect.X + Int((Rect.Width/2)), Rect.YMax)
    //Point[7] - Midpoint East (Rect.XMax, Rect.YMax - (Int)(Rect.Height/2))
    //Point[8] - Midpoint North (Rect.X + Int((Rect.Width/2)), Rect.Y)
    public Vector2[] Vertex;

    public VertexInfo(LevelObject lvlobject)
    {
        Vertex = new Vector2[9];

        // Each pass sets only the index its matching if names, so after the loop every slot holds
        // the point listed above.
        for (int i = 0; i < 9; i++)
        {
            Vertex[i] = new Vector2();
            
            if (i == 0)
            {
                Vertex[i].x = lvlobject.BoundingRect.x;
                Vertex[i].y = lvlobject.BoundingRect.y;
            }

            if (i == 1)
            {
                Vertex[i].x = lvlobject.BoundingRect.xMax;
                Vertex[i].y = lvlobject.BoundingRect.y;
            }

            if (i == 2)
            {
                Vertex[i].x = lvlobject.BoundingRect.xMax;
                Vertex[i].y = lvlobject.BoundingRect.yMax;
            }

            if (i == 3)
            {
                Vertex[i].x = lvlobject.BoundingRect.x;
                Vertex[i].y = lvlobject.BoundingRect.yMax;
            }

            if (i == 4)
            {
                Vertex[i].x = lvlobject.BoundingRect.center.x;
                Vertex[i].y = lvlobject.BoundingRect.center.y;
            }

            if (i == 5)
            {
                Vertex[i].x = lvlobject.BoundingRect.x;
                // Midpoints use half the size truncated to an int, while the center is exact. For
                // x 10, y 20, width 33 and height 15, point 5 is (10, 28), point 6 is (26, 35),
                // and the center is (26.5, 27.5).
                Vertex[i].y = lvlobject.BoundingRect.yMax - (int)(lvlobject.BoundingRect.height / 2);
            }

            if (i == 6)
            {
                Vertex[i].x = lvlobject.BoundingRect.x + (int)(lvlobject.BoundingRect.width / 2);
                Vertex[i].y = lvlobject.BoundingRect.yMax;
            }

            if (i == 7)
            {
                Vertex[i].x = lvlobject.BoundingRect.xMax;
                Vertex[i].y = lvlobject.BoundingRect.yMax - (int)(lvlobject.BoundingRect.height / 2);
            }

            if (i == 8)
            {
                Vertex[i].x = lvlobject.BoundingRect.x + (int)(lvlobject.BoundingRect.width / 2);
                Vertex[i].y = lvlobject.BoundingRect.y;
            }
        }
    }
}

/*
 * Extension methods on Unity colors, vectors and rectangles. The point and rectangle tests use
 * inclusive edges, and Intersects shares two static scratch fields between calls.
 */
using UnityEngine;

namespace Extensions
{
    /// <summary>
    /// Contains methods that have been converted from XNA to Unity.
    /// </summary>
    public static class MyExtensions
    {
        /// <summary>
        /// Scales each 0–1 channel to 0–255, so (1, 0.5, 0) gives (255, 127.5, 0); alpha is
        /// dropped.
        /// </summary>
        public static Vector3 ToVector3(this Color c)
        {
            return new Vector3(c.r*255, c.g*255, c.b*255);
        }

        private static float near, far;
        private static Vector2[] v2 = new Vector2[8];

        /// <summary>
        /// The result depends only on vecIn and vecNormal, reflected in the XY plane with z set to
        /// zero.
        /// </summary>
        public static Vector2 Reflect(this Vector2 v, Vector2 vecIn, Vector2 vecNormal)
        {
            Vector3 v3in = vecIn;
            Vector3 v3normal = vecNormal;

            Vector3 v3out = Vector3.Reflect(v3in, v3normal);

            return new Vector2(v3out.x, v3out.y);
        }

        public static bool Wtf(this Vector2 v)
        {
            return true;
        }

        /// <summary>
        /// Edges count as inside.
        /// </summary>
        public static bool Contains2(this Rect r, Point p)
        {
            if (p.x >= r.x && p.y >= r.y && p.x <= r.xMax && p.y <= r.yMax)
            {
                return true;
            }
            return false;
        }

        public static bool Contains2(this Rect r, Vector2 p)
        {
            if (p.x >= r.x && p.y >= r.y && p.x <= r.xMax && p.y <= r.yMax)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only when rin lies entirely within r, edges included.
        /// </summary>
        public static bool Contains2(this Rect r, Rect rin)
        {
            if (rin.x >= r.x && rin.x <= r.xMax && rin.xMax >= r.x && rin.xMax <= r.xMax &&
                rin.y >= r.y && rin.y <= r.yMax && rin.yMax >= r.y && rin.yMax <= r.yMax)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Two ranges overlap when their combined span is shorter than the sum of their lengths.
        /// For x 0 width 10 and x 10 width 5, the span 15 is not below 15, so touching rectangles
        /// don't intersect.
        /// </summary>
        public static bool Intersects(this Rect r, Rect other)
        {
            near = r.x < other.x ? r.x : other.x;
            far = r.xMax > other.xMax ? r.xMax : other.xMax;
            if (far - near < r.width + other.width)
            {
            }
            else
                return false;

            near = r.y < other.y ? r.y : other.y;
            far = r.yMax > other.yMax ? r.yMax : other.yMax;
            if (far - near < r.height + other.height)
            {
                return true;
            }
            return false;
        }
    }
}

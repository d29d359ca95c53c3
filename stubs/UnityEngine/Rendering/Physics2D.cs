// Stand-in for the Unity engine (UnityEngine): 2D physics bodies, colliders and queries, and the little of 3D physics the game touches. Written from Unity's documented behaviour, not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force = 0, Impulse = 1 }

	public class PhysicsMaterial2D : Object
	{
		public PhysicsMaterial2D() { }

		public float bounciness { get; set; }
	}

	/// <summary>Plain state: nothing is simulated, so velocity changes only when the game or AddForce sets it.</summary>
	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public float gravityScale { get; set; } = 1f;
		public float mass { get; set; } = 1f;
		public bool fixedAngle { get; set; }

		public void MovePosition(Vector2 position) { transform.position = new Vector3(position.x, position.y, transform.position.z); }

		/// <summary>An impulse changes velocity by force / mass at once; a force by what one fixed step of it would give.</summary>
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (isKinematic || mass <= 0f) return;
			velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
		}
	}

	/// <summary>
	/// Its bounds follow the transform. As in Unity, a box or circle collider fits itself to the sprite of a
	/// SpriteRenderer on its object; here that happens when its shape is first read or set.
	/// </summary>
	public class Collider2D : Behaviour
	{
		Vector2 offsetValue;
		bool fitted;

		public bool isTrigger { get; set; }
		public PhysicsMaterial2D sharedMaterial { get; set; }

		public Vector2 offset { get { FitToSprite(); return offsetValue; } set { FitToSprite(); offsetValue = value; } }

		public Bounds bounds { get { FitToSprite(); return WorldBounds; } }

		internal void FitToSprite()
		{
			if (fitted || gameObject == null) return;
			fitted = true;
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			if (sr == null || sr.sprite == null || !FitShape(sr.sprite.LocalBounds)) return;
			offsetValue = sr.sprite.LocalBounds.center;
		}

		internal virtual bool FitShape(Bounds spriteBounds) { return false; }

		internal virtual Bounds WorldBounds { get { return new Bounds(transform.TransformPoint(offsetValue), Vector3.zero); } }

		/// <summary>Where the segment a-b first meets the shape, as a fraction of its length; 0 when a is inside.</summary>
		internal virtual bool Intersect(Vector2 a, Vector2 b, out float fraction)
		{
			Bounds box = bounds;
			return Physics2D.SegmentBox(a, b, box.min, box.max, out fraction);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		Vector2 sizeValue = Vector2.one;

		public Vector2 size { get { FitToSprite(); return sizeValue; } set { FitToSprite(); sizeValue = value; } }

		internal override bool FitShape(Bounds spriteBounds)
		{
			sizeValue = spriteBounds.size;
			return true;
		}

		internal override Bounds WorldBounds { get { return Renderer.ToWorld(transform, new Bounds(offset, sizeValue)); } }

		internal override bool Intersect(Vector2 a, Vector2 b, out float fraction)
		{
			Vector2 half = size * 0.5f, localA = (Vector2)transform.InverseTransformPoint(a) - offset, localB = (Vector2)transform.InverseTransformPoint(b) - offset;
			return Physics2D.SegmentBox(localA, localB, -half, half, out fraction);
		}
	}

	public class CircleCollider2D : Collider2D
	{
		float radiusValue = 0.5f;

		public float radius { get { FitToSprite(); return radiusValue; } set { FitToSprite(); radiusValue = value; } }

		internal override bool FitShape(Bounds spriteBounds)
		{
			radiusValue = Math.Max(spriteBounds.extents.x, spriteBounds.extents.y);
			return true;
		}

		float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }

		internal override Bounds WorldBounds
		{
			get
			{
				float d = 2f * WorldRadius;
				return new Bounds(transform.TransformPoint(offset), new Vector3(d, d, 0f));
			}
		}

		internal override bool Intersect(Vector2 a, Vector2 b, out float fraction)
		{
			Vector2 center = transform.TransformPoint(offset), d = b - a, f = a - center;
			float r = WorldRadius;
			fraction = 0f;
			if (f.sqrMagnitude <= r * r) return true;
			float qa = Vector2.Dot(d, d), qb = 2f * Vector2.Dot(f, d), qc = f.sqrMagnitude - r * r;
			float disc = qb * qb - 4f * qa * qc;
			if (qa == 0f || disc < 0f) return false;
			fraction = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
			return fraction >= 0f && fraction <= 1f;
		}
	}

	public class EdgeCollider2D : Collider2D
	{
		Vector2[] pointArray = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

		/// <summary>Reading gives a copy and writing copies in, as in Unity.</summary>
		public Vector2[] points { get { return (Vector2[])pointArray.Clone(); } set { pointArray = (Vector2[])value.Clone(); } }

		IEnumerable<Vector2> WorldPoints { get { return pointArray.Select(p => (Vector2)transform.TransformPoint(p + offset)); } }

		internal override Bounds WorldBounds
		{
			get
			{
				float z = transform.position.z;
				Bounds b = new Bounds(transform.TransformPoint(pointArray[0] + offset), Vector3.zero);
				foreach (Vector2 p in WorldPoints) b.Encapsulate(new Vector3(p.x, p.y, z));
				return b;
			}
		}

		internal override bool Intersect(Vector2 a, Vector2 b, out float fraction)
		{
			fraction = float.MaxValue;
			Vector2[] world = WorldPoints.ToArray();
			Vector2 r = b - a;
			for (int i = 0; i + 1 < world.Length; i++)
			{
				Vector2 s = world[i + 1] - world[i], ap = world[i] - a;
				float denominator = Cross(r, s);
				if (denominator == 0f) continue;
				float t = Cross(ap, s) / denominator, u = Cross(ap, r) / denominator;
				if (t >= 0f && t <= 1f && u >= 0f && u <= 1f) fraction = Math.Min(fraction, t);
			}
			return fraction <= 1f;
		}

		static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
	}

	public struct RaycastHit2D
	{
		internal float fraction;

		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
	}

	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
	}

	/// <summary>Nothing is simulated, so the stand-in never reports a collision itself.</summary>
	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Vector2 relativeVelocity { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; } = new ContactPoint2D[0];
	}

	/// <summary>
	/// Queries test the shapes of the enabled colliders on active objects, filtered by layer mask; hits come
	/// nearest first, and a collider that holds the start point is hit at once. Triggers are hit too.
	/// </summary>
	public static class Physics2D
	{
		const int DefaultRaycastLayers = ~(1 << 2);

		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

		static IEnumerable<Collider2D> Colliders(int layerMask)
		{
			return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
		}

		internal static bool SegmentBox(Vector2 a, Vector2 b, Vector2 min, Vector2 max, out float fraction)
		{
			float enter = 0f, exit = 1f;
			Vector2 d = b - a;
			fraction = 0f;
			for (int axis = 0; axis < 2; axis++)
			{
				if (Math.Abs(d[axis]) < 1e-9f)
				{
					if (a[axis] < min[axis] || a[axis] > max[axis]) return false;
					continue;
				}
				float t1 = (min[axis] - a[axis]) / d[axis], t2 = (max[axis] - a[axis]) / d[axis];
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
				if (enter > exit) return false;
			}
			fraction = enter;
			return true;
		}

		public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Colliders(layerMask))
			{
				if (c.Intersect(start, end, out float f)) hits.Add(new RaycastHit2D { collider = c, fraction = f, point = Vector2.LerpUnclamped(start, end, f) });
			}
			return hits.OrderBy(h => h.fraction).ToArray();
		}

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers) { return LinecastAll(start, end, layerMask).FirstOrDefault(); }

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Linecast(origin, origin + direction.normalized * Math.Min(distance, 1e7f), layerMask);
		}

		/// <summary>Sweeps the box's axis-aligned extent against each collider's bounds.</summary>
		public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			float radians = angle * Mathf.Deg2Rad, cos = Math.Abs((float)Math.Cos(radians)), sin = Math.Abs((float)Math.Sin(radians));
			Vector2 half = new Vector2(cos * size.x + sin * size.y, sin * size.x + cos * size.y) * 0.5f;
			Vector2 end = origin + direction.normalized * Math.Min(distance, 1e7f);
			RaycastHit2D best = new RaycastHit2D();
			foreach (Collider2D c in Colliders(layerMask))
			{
				Bounds b = c.bounds;
				if (!SegmentBox(origin, end, (Vector2)b.min - half, (Vector2)b.max + half, out float f) || (best.collider != null && f >= best.fraction)) continue;
				Vector2 centroid = Vector2.LerpUnclamped(origin, end, f);
				best = new RaycastHit2D { collider = c, fraction = f, point = Vector2.Max(b.min, Vector2.Min(b.max, centroid)) };
			}
			return best;
		}
	}

	/// <summary>No 3D collider has a shape here: its bounds are empty, at its position.</summary>
	public class Collider : Component
	{
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
	}
}

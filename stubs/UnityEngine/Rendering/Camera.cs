// Stand-in for the Unity engine (UnityEngine): Camera and GeometryUtility. Written from Unity's documented behaviour, not Unity's code.
using System;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }

	/// <summary>Renders nothing, but converts points between screen, viewport and world with orthographic projection.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
		public RenderTexture targetTexture { get; set; }

		Vector2 PixelSize { get { return targetTexture != null ? new Vector2(targetTexture.width, targetTexture.height) : new Vector2(Screen.width, Screen.height); } }

		public float aspect { get { Vector2 p = PixelSize; return p.y == 0f ? 1f : p.x / p.y; } }

		public void Render() { }

		/// <summary>Copies the camera's settings, and its transform and layer, as Unity does.</summary>
		public void CopyFrom(Camera other)
		{
			orthographicSize = other.orthographicSize;
			nearClipPlane = other.nearClipPlane;
			farClipPlane = other.farClipPlane;
			depth = other.depth;
			cullingMask = other.cullingMask;
			clearFlags = other.clearFlags;
			backgroundColor = other.backgroundColor;
			targetTexture = other.targetTexture;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
			gameObject.layer = other.gameObject.layer;
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = orthographicSize, halfWidth = orthographicSize * aspect;
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfWidth, (position.y - 0.5f) * 2f * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = orthographicSize, halfWidth = orthographicSize * aspect;
			return new Vector3(local.x / (2f * halfWidth) + 0.5f, local.y / (2f * halfHeight) + 0.5f, local.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Vector2 p = PixelSize;
			return new Vector3(position.x / p.x, position.y / p.y, position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Vector2 p = PixelSize;
			return new Vector3(v.x * p.x, v.y * p.y, v.z);
		}

		/// <summary>The orthographic projection in OpenGL's convention: the view box maps to -1..1 on each axis.</summary>
		public Matrix4x4 projectionMatrix
		{
			get
			{
				float halfHeight = orthographicSize, halfWidth = orthographicSize * aspect, depthRange = farClipPlane - nearClipPlane;
				return new Matrix4x4 { m00 = 1f / halfWidth, m11 = 1f / halfHeight, m22 = -2f / depthRange, m23 = -(farClipPlane + nearClipPlane) / depthRange, m33 = 1f };
			}
		}

		/// <summary>Camera space looks down -z, so the camera's transform is inverted and z negated.</summary>
		public Matrix4x4 worldToCameraMatrix
		{
			get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
		}
	}

	public static class GeometryUtility
	{
		/// <summary>The planes left, right, bottom, top, near and far of the matrix's clip volume, normals inward.</summary>
		public static Plane[] CalculateFrustumPlanes(Matrix4x4 worldToProjectionMatrix)
		{
			Vector4 r0 = worldToProjectionMatrix.GetRow(0), r1 = worldToProjectionMatrix.GetRow(1);
			Vector4 r2 = worldToProjectionMatrix.GetRow(2), r3 = worldToProjectionMatrix.GetRow(3);
			Vector4[] sums = { r3 + r0, r3 - r0, r3 + r1, r3 - r1, r3 + r2, r3 - r2 };
			Plane[] planes = new Plane[6];
			for (int i = 0; i < 6; i++)
			{
				Vector3 n = new Vector3(sums[i].x, sums[i].y, sums[i].z);
				float length = n.magnitude;
				planes[i] = new Plane(n / length, sums[i].w / length);
			}
			return planes;
		}

		/// <summary>True when the box is inside or crosses every plane.</summary>
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane plane in planes)
			{
				Vector3 n = plane.normal, c = bounds.center, e = bounds.extents;
				float radius = Math.Abs(n.x) * e.x + Math.Abs(n.y) * e.y + Math.Abs(n.z) * e.z;
				if (plane.GetDistanceToPoint(c) + radius < 0f) return false;
			}
			return true;
		}
	}
}

// Stand-in for the Unity engine (UnityEngine): math value types. Written from Unity's documentation, not Unity's code.
using System;

namespace UnityEngine
{
	public struct Plane
	{
		Vector3 m_Normal;
		float m_Distance;

		public Plane(Vector3 inNormal, float d)
		{
			m_Normal = Vector3.Normalize(inNormal);
			m_Distance = d;
		}

		public Vector3 normal
		{
			get => m_Normal;
			set => m_Normal = value;
		}

		public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(m_Normal, point) + m_Distance;
	}
}

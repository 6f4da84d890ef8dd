// Stands in for UnityEngine.Transform: position, rotation and scale of a GameObject, its parent and children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_localPosition = new Vector3(0f, 0f, 0f);
		internal Quaternion m_localRotation = new Quaternion(0f, 0f, 0f, 1f);
		internal Vector3 m_localScale = new Vector3(1f, 1f, 1f);
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }

		/// <summary>
		/// Multiplies the scales down the chain component by component and ignores rotation. Under
		/// a parent with unequal scale and a child turned relative to it, the result can differ
		/// from Unity's lossyScale, which is also public, not internal.
		/// </summary>
		internal Vector3 lossyScale
		{
			get
			{
				if (m_parent == null) return m_localScale;
				Vector3 p = m_parent.lossyScale;
				return new Vector3(p.x * m_localScale.x, p.y * m_localScale.y, p.z * m_localScale.z);
			}
		}

		// Setting the parent keeps the world position, rotation and (as far as it goes) scale.
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				if (value == m_parent) return;
				for (Transform t = value; t != null; t = t.m_parent) if (t == this) return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				SetParentRaw(value);
				position = pos;
				rotation = rot;
				Vector3 ps = m_parent == null ? new Vector3(1f, 1f, 1f) : m_parent.lossyScale;
				m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				EngineLoop.Sync(gameObject);
			}
		}

		internal void SetParentRaw(Transform value)
		{
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = value;
			if (value != null) value.m_children.Add(this);
		}

		/// <summary>
		/// Internal here, though Transform.root is public in Unity.
		/// </summary>
		internal Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int GetChildCount() { return m_children.Count; }
		public Transform GetChild(int index) { return m_children[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(m_children).GetEnumerator(); }

		// A child by name, or a descendant by path "A/B/C"; inactive ones count.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.m_children) if (c.name == part && !c.m_destroyed) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		/// <summary>
		/// Internal here, while Unity's TransformPoint is public. Like Unity's, it applies scale,
		/// then rotation, then position at each level up the chain.
		/// </summary>
		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 s = new Vector3(p.x * m_localScale.x, p.y * m_localScale.y, p.z * m_localScale.z);
			Vector3 r = m_localRotation * s;
			Vector3 local = new Vector3(r.x + m_localPosition.x, r.y + m_localPosition.y, r.z + m_localPosition.z);
			return m_parent == null ? local : m_parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = m_parent == null ? p : m_parent.InverseTransformPoint(p);
			Vector3 d = new Vector3(local.x - m_localPosition.x, local.y - m_localPosition.y, local.z - m_localPosition.z);
			Vector3 r = Quaternion.Inverse(m_localRotation) * d;
			return new Vector3(Div(r.x, m_localScale.x), Div(r.y, m_localScale.y), Div(r.z, m_localScale.z));
		}

		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }

		public void Rotate(Vector3 axis, float angle)
		{
			float len = (float)System.Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
			if (len == 0f) return;
			float half = angle * (float)System.Math.PI / 360f, s = (float)System.Math.Sin(half) / len;
			m_localRotation = m_localRotation * new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)System.Math.Cos(half));
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 from = position;
			float fx = worldPosition.x - from.x, fy = worldPosition.y - from.y, fz = worldPosition.z - from.z;
			float fl = (float)System.Math.Sqrt(fx * fx + fy * fy + fz * fz);
			if (fl == 0f) return;
			fx /= fl; fy /= fl; fz /= fl;
			// right = up x forward, up' = forward x right (up = world up)
			float rx = fz, ry = 0f, rz = -fx;
			float rl = (float)System.Math.Sqrt(rx * rx + rz * rz);
			if (rl == 0f) { rx = 1f; rz = 0f; rl = 1f; }
			rx /= rl; rz /= rl;
			float ux = fy * rz - fz * ry, uy = fz * rx - fx * rz, uz = fx * ry - fy * rx;
			rotation = FromAxes(rx, ry, rz, ux, uy, uz, fx, fy, fz);
		}

		static Quaternion FromAxes(float m00, float m10, float m20, float m01, float m11, float m21, float m02, float m12, float m22)
		{
			float trace = m00 + m11 + m22;
			if (trace > 0f)
			{
				float s = (float)System.Math.Sqrt(trace + 1f) * 2f;
				return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			if (m00 > m11 && m00 > m22)
			{
				float s = (float)System.Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				return new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			if (m11 > m22)
			{
				float s = (float)System.Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				return new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			float s2 = (float)System.Math.Sqrt(1f + m22 - m00 - m11) * 2f;
			return new Quaternion((m02 + m20) / s2, (m12 + m21) / s2, 0.25f * s2, (m10 - m01) / s2);
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
	}
}

// Stand-in for the Unity engine's Transform: a parent/child tree with local position, rotation
// and scale; world values are derived from the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 localPos;
		internal Quaternion localRot = Quaternion.identity;
		internal Vector3 localScl = Vector3.one;
		Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		internal Vector3 lossyScale
		{
			get { return m_Parent == null ? localScl : Vector3.Scale(m_Parent.lossyScale, localScl); }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? localPos : m_Parent.TransformPoint(localPos); }
			set { localPos = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? localRot : m_Parent.rotation * localRot; }
			set { localRot = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * new Vector3(1, 0, 0); } }

		internal Transform root { get { return m_Parent == null ? this : m_Parent.root; } }

		// Setting the parent keeps the world pose, as in the engine.
		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == m_Parent) { return; }
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scl = lossyScale;
			bool was = gameObject.activeInHierarchy;
			if (m_Parent == null) { Engine.roots.Remove(gameObject); }
			else { m_Parent.children.Remove(this); }
			m_Parent = newParent;
			if (m_Parent == null) { if (!gameObject.asset) { Engine.roots.Add(gameObject); } }
			else { m_Parent.children.Add(this); }
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
				localScl = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
			}
			Engine.RefreshActive(gameObject, was);
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		// Finds a direct child by name ("a/b" walks down), active or not.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
				{
					if (c.name == part && !c.destroyed) { next = c; break; }
				}
				if (next == null) { return null; }
				t = next;
			}
			return t;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			// Scale is applied componentwise before rotation, so a rotated child under a
			// non-uniformly scaled parent gets no shear here, unlike Unity's matrix-based
			// TransformPoint.
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}

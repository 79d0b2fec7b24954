// Stand-in for the Unity engine's cameras and physics queries: a perspective Camera
// (position, rotation, fieldOfView, screen aspect) and ray, line and sphere tests against the
// active capsule colliders, as plain geometry. Every object is on the default layer 0.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;

		// The enabled cameras on active objects, in scene order.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Component c in Engine.Live())
				{
					Camera cam = c as Camera;
					if (cam != null && cam.enabled) { list.Add(cam); }
				}
				return list.ToArray();
			}
		}

		float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		static float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Ray ScreenPointToRay(Vector3 p)
		{
			float nx = p.x / Screen.width * 2f - 1f, ny = p.y / Screen.height * 2f - 1f;
			Vector3 dir = new Vector3(nx * TanHalf * Aspect, ny * TanHalf, 1f);
			return new Ray(transform.position, transform.rotation * dir);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float z = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
			return new Vector3(
				local.x / (z * TanHalf * Aspect) * 0.5f + 0.5f,
				local.y / (z * TanHalf) * 0.5f + 0.5f,
				local.z);
		}

		internal override void CopyTo(Component clone, Func<object, object> map)
		{
			base.CopyTo(clone, map);
			((Camera)clone).fieldOfView = fieldOfView;
		}
	}

	public class Collider : Component { }

	// An upright capsule (a sphere when height <= 2 * radius), scaled with its object.
	public class CapsuleCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		internal float height = 2f;
		internal Vector3 center;

		internal void Segment(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = transform.lossyScale;
			r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
			float half = Math.Max(0f, height * Math.Abs(s.y) * 0.5f - r);
			Vector3 c = transform.TransformPoint(center);
			Vector3 up = transform.up;
			a = c - up * half;
			b = c + up * half;
		}

		internal override void CopyTo(Component clone, Func<object, object> map)
		{
			CapsuleCollider c = (CapsuleCollider)clone;
			c.radius = radius;
			c.height = height;
			c.center = center;
		}
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~4;

		static List<CapsuleCollider> Colliders(int layerMask)
		{
			List<CapsuleCollider> list = new List<CapsuleCollider>();
			if ((layerMask & 1) == 0) { return list; }
			foreach (Component c in Engine.Live())
			{
				CapsuleCollider cc = c as CapsuleCollider;
				if (cc != null) { list.Add(cc); }
			}
			return list;
		}

		// Closest points of segment p0+t*d (t in [0,tmax]) and segment a..b; returns squared distance.
		static float Closest(Vector3 p0, Vector3 d, float tmax, Vector3 a, Vector3 b, out float t)
		{
			Vector3 e = b - a, w = p0 - a;
			float dd = Vector3.Dot(d, d), ee = Vector3.Dot(e, e), de = Vector3.Dot(d, e);
			float dw = Vector3.Dot(d, w), ew = Vector3.Dot(e, w);
			float denom = dd * ee - de * de;
			float s;
			t = denom > 1e-9f ? (de * ew - ee * dw) / denom : 0f;
			t = Mathf.Clamp(t, 0f, tmax);
			s = ee > 1e-9f ? Mathf.Clamp01((Vector3.Dot(p0 + d * t - a, e)) / ee) : 0f;
			Vector3 q = a + e * s;
			t = Mathf.Clamp(Vector3.Dot(q - p0, d) / dd, 0f, tmax);
			return (p0 + d * t - q).sqrMagnitude;
		}

		static bool Cast(Vector3 origin, Vector3 dir, float maxDistance, int layerMask, out RaycastHit hit)
		{
			hit = new RaycastHit();
			bool found = false;
			float best = float.MaxValue;
			dir = Vector3.Normalize(dir);
			foreach (CapsuleCollider c in Colliders(layerMask))
			{
				Vector3 a, b;
				float r, t;
				c.Segment(out a, out b, out r);
				float d2 = Closest(origin, dir, maxDistance, a, b, out t);
				if (d2 > r * r) { continue; }
				// An origin inside a capsule gives a hit at distance 0, whereas Unity's raycasts
				// do not detect a collider that contains the ray's origin.
				float dist = Math.Max(0f, t - (float)Math.Sqrt(r * r - d2));
				if (dist < best)
				{
					best = dist;
					found = true;
					// Only the distance and collider are filled in; point and normal stay at their
					// defaults, unlike Unity, which sets them.
					hit.distance = dist;
					hit.collider = c;
				}
			}
			return found;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Cast(ray.origin, ray.direction, maxDistance, DefaultRaycastLayers, out hitInfo);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			return Cast(start, end - start, (end - start).magnitude, layerMask, out hitInfo);
		}

		static float PointDistance(Vector3 p, CapsuleCollider c)
		{
			Vector3 a, b;
			float r, t;
			c.Segment(out a, out b, out r);
			return (float)Math.Sqrt(Closest(p, Vector3.up, 0f, a, b, out t)) - r;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> hits = new List<Collider>();
			foreach (CapsuleCollider c in Colliders(DefaultRaycastLayers))
			{
				if (PointDistance(position, c) <= radius) { hits.Add(c); }
			}
			return hits.ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask)
		{
			foreach (CapsuleCollider c in Colliders(layerMask))
			{
				if (PointDistance(position, c) <= radius) { return true; }
			}
			return false;
		}
	}
}

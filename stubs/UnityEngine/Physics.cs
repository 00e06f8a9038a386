// Stand-in for Unity's engine API (UnityEngine): colliders, rigidbodies, layers and ray casts
// against box colliders (no simulation).
using System;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		internal Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	/// <summary>
	/// Holds only the hit collider and point, filled in by Physics.Raycast, whereas Unity's
	/// RaycastHit also gives the distance, normal and more.
	/// </summary>
	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal Vector3 m_Point;

		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get { return m_Point; } }
	}

	public struct LayerMask
	{
		int m_Mask;

		/// <summary>The bit mask of layers.</summary>
		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }

		/// <summary>The project's layers: Unity's built-in ones, then Player (8) and Enemy (9); -1 when unknown.</summary>
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "TransparentFX": return 1;
				case "Ignore Raycast": return 2;
				case "Water": return 4;
				case "UI": return 5;
				case "Player": return 8;
				case "Enemy": return 9;
				default: return -1;
			}
		}
	}

	public static class Physics
	{
		/// <summary>Every layer but "Ignore Raycast".</summary>
		public const int DefaultRaycastLayers = ~(1 << 2);

		/// <summary>
		/// The nearest enabled BoxCollider of an active object on the mask's layers that the ray
		/// enters within maxDistance. A box the ray starts inside is not hit.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			bool hit = false;
			float best = maxDistance;
			foreach (GameObject go in Engine.objects)
			{
				if (((1 << go.layer) & layerMask) == 0) continue;
				foreach (Component c in go.components)
				{
					// Only box colliders are tested, whereas Unity's Raycast also hits sphere,
					// capsule, mesh and other colliders.
					BoxCollider box = c as BoxCollider;
					float d;
					if ((object)box == null || !box.enabled || !go.IsLive || !box.Intersect(ray, out d) || d > best) continue;
					best = d;
					hit = true;
					hitInfo.m_Collider = box;
					hitInfo.m_Point = ray.GetPoint(d);
				}
			}
			return hit;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		internal override void CopyEngineState(Component source)
		{
			Collider c = (Collider)source;
			enabled = c.enabled;
			isTrigger = c.isTrigger;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override void CopyEngineState(Component source)
		{
			base.CopyEngineState(source);
			BoxCollider b = (BoxCollider)source;
			center = b.center;
			size = b.size;
		}

		/// <summary>Slab test against the box, axis-aligned in world space, scaled by lossyScale.</summary>
		internal bool Intersect(Ray ray, out float distance)
		{
			distance = 0f;
			Transform t = transform;
			Vector3 s = t.lossyScale;
			Vector3 c = t.TransformPoint(center);
			// The half extents are scaled but never turned by the rotation, so a rotated box is
			// tested as if unrotated, unlike Unity, where the box turns with its transform.
			Vector3 half = Vector3.Scale(size, s) * 0.5f;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			if (!Slab(ray.origin.x, ray.direction.x, c.x, Math.Abs(half.x), ref near, ref far)) return false;
			if (!Slab(ray.origin.y, ray.direction.y, c.y, Math.Abs(half.y), ref near, ref far)) return false;
			if (!Slab(ray.origin.z, ray.direction.z, c.z, Math.Abs(half.z), ref near, ref far)) return false;
			if (near < 0f) return false;
			distance = near;
			return true;
		}

		static bool Slab(float o, float d, float c, float h, ref float near, ref float far)
		{
			if (Math.Abs(d) < 1e-9f) return o >= c - h && o <= c + h;
			float t1 = (c - h - o) / d, t2 = (c + h - o) / d;
			if (t1 > t2)
			{
				float tmp = t1;
				t1 = t2;
				t2 = tmp;
			}
			if (t1 > near) near = t1;
			if (t2 < far) far = t2;
			return near <= far;
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;

		internal override void CopyEngineState(Component source)
		{
			Rigidbody r = (Rigidbody)source;
			isKinematic = r.isKinematic;
			useGravity = r.useGravity;
		}
	}
}

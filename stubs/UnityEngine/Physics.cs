// Stand-in for Unity's 3D physics queries: Physics.Raycast against box colliders (world boxes, rotation ignored).
using System;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		internal abstract Bounds WorldBounds();
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1f, 1f, 1f);

		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			Vector3 abs = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			return new Bounds(transform.position + Vector3.Scale(center, s), Vector3.Scale(size, abs));
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
	}

	public static class Physics
	{
		// The nearest collider on an active object whose box the ray enters (rays starting inside a box miss it).
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			// Every collider found is tested; Unity's default Raycast also skips objects on the
			// Ignore Raycast layer.
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				Bounds b = c.WorldBounds();
				float enter = 0f, exit = float.PositiveInfinity;
				for (int axis = 0; axis < 3 && enter <= exit; axis++)
				{
					float origin = Axis(ray.origin, axis), dir = Axis(ray.direction, axis);
					float lo = Axis(b.min, axis), hi = Axis(b.max, axis);
					if (dir == 0f)
					{
						if (origin < lo || origin > hi)
							exit = -1f;
						continue;
					}
					float t0 = (lo - origin) / dir, t1 = (hi - origin) / dir;
					enter = Math.Max(enter, Math.Min(t0, t1));
					exit = Math.Min(exit, Math.Max(t0, t1));
				}
				if (enter <= exit && enter > 0f && enter < best)
				{
					best = enter;
					hitInfo.collider = c;
					hitInfo.point = ray.GetPoint(enter);
				}
			}
			return hitInfo.collider != null;
		}

		static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }
	}
}

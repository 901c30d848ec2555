// Stand-in for Unity's 2D physics (Box2D): bodies move by velocity, forces and gravity each fixed step;
// overlapping collider bounds raise the trigger/collision enter and exit messages. No collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity; // degrees per second
		public float gravityScale = 1f;
		public bool isKinematic;

		Vector2 m_Force;
		float m_Torque;

		/// <summary>
		/// Force is added to velocity as it is, with no division by a mass, so it acts as Unity's
		/// force would on a body of mass 1.
		/// </summary>
		public void AddForce(Vector2 force) { m_Force = m_Force + force; }
		public void AddTorque(float torque) { m_Torque += torque; }

		internal void Step(float dt)
		{
			// A kinematic body does not move here at all, whereas Unity's kinematic Rigidbody2D
			// still moves by its velocity.
			if (!isKinematic)
			{
				velocity = velocity + (Physics2D.gravity * gravityScale + m_Force) * dt;
				angularVelocity += m_Torque * dt;
				Vector3 p = transform.position;
				transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
				if (angularVelocity != 0f)
					transform.Rotate(new Vector3(0f, 0f, angularVelocity * dt));
			}
			m_Force = new Vector2(0f, 0f);
			m_Torque = 0f;
		}
	}

	// A bare Collider2D (what RequireComponent(typeof(Collider2D)) may add) has the shape of PolygonCollider2D.
	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D body = t.GetComponent<Rigidbody2D>();
					if (body != null)
						return body;
				}
				return null;
			}
		}

		// World-space x/y box of the collider; the default shape is the unit box of the transform.
		internal virtual Rect Aabb() { return BoxAabb(new Vector2(0f, 0f), new Vector2(1f, 1f)); }

		/// <summary>
		/// Tests the point against the world-space bounding box, so the corner areas of a rotated
		/// box's bounds count as inside, unlike Unity, which tests the exact shape.
		/// </summary>
		internal virtual bool Contains(Vector2 point)
		{
			Rect r = Aabb();
			return point.x >= r.x && point.x <= r.xMax && point.y >= r.y && point.y <= r.yMax;
		}

		// The corners of a local box through the transform (scale, rotation, position).
		protected Rect BoxAabb(Vector2 center, Vector2 size)
		{
			Vector3 scale = transform.lossyScale, pos = transform.position;
			Quaternion rot = transform.rotation;
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			for (int i = 0; i < 4; i++)
			{
				float lx = center.x + ((i & 1) == 0 ? -0.5f : 0.5f) * size.x;
				float ly = center.y + ((i & 2) == 0 ? -0.5f : 0.5f) * size.y;
				Vector3 w = pos + rot * new Vector3(lx * scale.x, ly * scale.y, 0f);
				x0 = Math.Min(x0, w.x); y0 = Math.Min(y0, w.y);
				x1 = Math.Max(x1, w.x); y1 = Math.Max(y1, w.y);
			}
			return new Rect(x0, y0, x1 - x0, y1 - y0);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
		public Vector2 center;

		internal override Rect Aabb() { return BoxAabb(center, size); }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		public Vector2 center;

		Vector2 WorldCenter(out float r)
		{
			Vector3 s = transform.lossyScale;
			r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			return transform.position + transform.rotation * new Vector3(center.x * s.x, center.y * s.y, 0f);
		}

		internal override Rect Aabb()
		{
			float r;
			Vector2 c = WorldCenter(out r);
			return new Rect(c.x - r, c.y - r, 2f * r, 2f * r);
		}

		internal override bool Contains(Vector2 point)
		{
			float r;
			return Vector2.Distance(WorldCenter(out r), point) <= r;
		}
	}

	public class PolygonCollider2D : Collider2D
	{
	}

	public class Collision2D
	{
		// The other side of the contact, as in Unity.
		public Collider2D collider { get; private set; }

		internal Collision2D(Collider2D other) { collider = other; }
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);

		class Contact { public Collider2D a, b; public bool trigger, touching; }
		static readonly List<Contact> s_Contacts = new List<Contact>();

		// The topmost (smallest z) enabled collider on an active object that contains the point.
		public static Collider2D OverlapPoint(Vector2 point)
		{
			Collider2D best = null;
			foreach (Collider2D c in Colliders())
				if (c.Contains(point) && (best == null || c.transform.position.z < best.transform.position.z))
					best = c;
			return best;
		}

		internal static List<Collider2D> Colliders()
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider2D)))
				if (((Collider2D)o).enabled)
					list.Add((Collider2D)o);
			return list;
		}

		// One fixed step, called by the engine after FixedUpdate.
		internal static void Simulate(float dt)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody2D)))
				((Rigidbody2D)o).Step(dt);

			List<Collider2D> colliders = Colliders();
			Rect[] boxes = new Rect[colliders.Count];
			Rigidbody2D[] bodies = new Rigidbody2D[colliders.Count];
			for (int i = 0; i < colliders.Count; i++)
			{
				boxes[i] = colliders[i].Aabb();
				bodies[i] = colliders[i].attachedRigidbody;
			}
			foreach (Contact c in s_Contacts)
				c.touching = false;

			List<Contact> entered = new List<Contact>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					if ((bodies[i] == null && bodies[j] == null) || (bodies[i] != null && bodies[i] == bodies[j]))
						continue;
					Rect p = boxes[i], q = boxes[j];
					// Only the bounding boxes are compared, so two circles whose boxes overlap at
					// their corners still raise enter messages, unlike Unity, which tests the
					// exact shapes.
					if (p.x > q.xMax || q.x > p.xMax || p.y > q.yMax || q.y > p.yMax)
						continue;
					Contact c = s_Contacts.Find(k => (ReferenceEquals(k.a, colliders[i]) && ReferenceEquals(k.b, colliders[j])) ||
						(ReferenceEquals(k.a, colliders[j]) && ReferenceEquals(k.b, colliders[i])));
					if (c == null)
					{
						c = new Contact { a = colliders[i], b = colliders[j], trigger = colliders[i].isTrigger || colliders[j].isTrigger };
						s_Contacts.Add(c);
						entered.Add(c);
					}
					c.touching = true;
				}

			List<Contact> exited = s_Contacts.FindAll(k => !k.touching);
			s_Contacts.RemoveAll(k => !k.touching);
			foreach (Contact c in exited)
				Notify(c, c.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D");
			foreach (Contact c in entered)
				Notify(c, c.trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
		}

		static void Notify(Contact c, string message)
		{
			Send(c.a, c.b, message);
			Send(c.b, c.a, message);
		}

		// To the collider's object, and to its rigidbody's object when that is a parent; not to destroyed ones.
		static void Send(Collider2D self, Collider2D other, string message)
		{
			if (self == null)
				return;
			object arg = message.StartsWith("OnTrigger") ? (object)other : new Collision2D(other);
			self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody2D body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject)
				body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}

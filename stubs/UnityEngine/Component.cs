// Stand-in for Unity's Component and Behaviour: the parts of a GameObject, and their messages.
using System;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	/// <summary>
	/// Unlike Unity's Component, this stub has no CompareTag, BroadcastMessage or
	/// SendMessageUpwards, so a script can send a message only to its own GameObject.
	/// </summary>
	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken, enableNotified, started;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner != null ? owner.name : base.name; } set { if (owner != null) owner.name = value; else base.name = value; } }

		internal virtual bool isEnabled { get { return true; } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return owner.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return owner.GetComponentsInChildren(t, includeInactive); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool enabledField = true;

		internal override bool isEnabled { get { return enabledField; } }

		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (enabledField == value) return;
				enabledField = value;
				if (!awoken || destroyed || !owner.activeInHierarchy) return;
				if (value && !enableNotified) { enableNotified = true; Messages.Call(this, "OnEnable"); }
				else if (!value && enableNotified) { enableNotified = false; Messages.Call(this, "OnDisable"); }
			}
		}
	}
}

// Stand-in for Unity's UnityEngine.Object: identity, Unity null semantics, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>
		/// Unity writes the full type name, as in Cube (UnityEngine.GameObject); this stub gives
		/// only the short name, as in Cube (GameObject).
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		// A class of the loaded assemblies by its full name, of the given base type.
		internal static Type TypeNamed(string className, Type baseType)
		{
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null && baseType.IsAssignableFrom(t));
		}

		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static implicit operator bool(Object exists) { return Alive(exists); }

		public static bool operator ==(Object x, Object y)
		{
			bool xAlive = Alive(x), yAlive = Alive(y);
			if (!xAlive || !yAlive) return !xAlive && !yAlive;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }

		public override int GetHashCode() { return id; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (Alive(obj)) EngineHost.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in EngineHost.objects.ToArray())
			{
				if (!go || !go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				found.AddRange(go.components.Where(c => c && type.IsInstanceOfType(c)));
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		public static Object Instantiate(Object original) { return Clone(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		// Copies like Unity: serialised fields, with references into the copied hierarchy pointing at the copies.
		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>();
			GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceRoot == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = copy;
				Serializer.CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			EngineHost.deferDepth++;
			GameObject root;
			try
			{
				root = CopyHierarchy(sourceRoot, null, map);
				root.name = sourceRoot.name + "(Clone)";
				foreach (var pair in map.ToArray())
					if (pair.Key is Component && !(pair.Key is Transform)) Serializer.CopyFields(pair.Key, pair.Value, map);
				if (position.HasValue) root.transform.position = position.Value;
				if (rotation.HasValue) root.transform.rotation = rotation.Value;
			}
			finally { EngineHost.deferDepth--; }
			EngineHost.AwakePending();
			return map[original];
		}

		static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name);
			copy.activeSelfField = source.activeSelfField;
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			map[source.transform] = copy.transform;
			Transform t = copy.transform, s = source.transform;
			t.SetParentRaw(parent);
			t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				map[c] = cc;
				copy.Attach(cc);
				EngineHost.Added(cc);
			}
			foreach (Transform child in s.children.ToArray()) CopyHierarchy(child.gameObject, t, map);
			return copy;
		}
	}

	// Copies field values the way Unity's serialiser does for Instantiate.
	static class Serializer
	{
		static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] result;
			if (cache.TryGetValue(type, out result)) return result;
			var list = new List<FieldInfo>();
			bool engine = type.Assembly == typeof(Object).Assembly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
				}
			return cache[type] = list.ToArray();
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
			{
				object value;
				if (TryCopy(f.GetValue(from), f.FieldType, map, out value)) f.SetValue(to, value);
			}
		}

		static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object result)
		{
			result = value;
			// A null value stays null in the copy, unlike Unity, whose serialiser gives a null
			// field of a [Serializable] class a new instance.
			if (value == null || type.IsPrimitive || type.IsEnum || value is string) return true;
			Object unityObject = value as Object;
			if (unityObject != null)
			{
				Object mapped;
				if (map.TryGetValue(unityObject, out mapped)) result = mapped;
				return true;
			}
			// Any struct is copied whole here, whether or not it is marked [Serializable]; Unity
			// copies a field of a user struct only when the struct is [Serializable], and
			// otherwise leaves it at its default.
			if (type.IsValueType) return true;
			Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			if (element != null)
			{
				IList source = (IList)value;
				IList copy = type.IsArray ? (IList)Array.CreateInstance(element, source.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < source.Count; i++)
				{
					object item;
					if (!TryCopy(source[i], element, map, out item)) return false;
					if (type.IsArray) copy[i] = item; else copy.Add(item);
				}
				result = copy;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				result = Activator.CreateInstance(type, true);
				CopyFields(value, result, map);
				return true;
			}
			return false;
		}
	}
}

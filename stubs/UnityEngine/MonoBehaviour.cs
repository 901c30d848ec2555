// Stand-in for Unity's MonoBehaviour and its coroutines, run on the engine's frames and game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object waitingOn;
		internal float resumeAt;
		internal int lastFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool Ready
		{
			get
			{
				if (lastFrame == Time.frameCount) return false;
				if (waitingOn is WaitForSeconds) return Time.time >= resumeAt;
				if (waitingOn is Coroutine) return ((Coroutine)waitingOn).done;
				if (waitingOn is WWW) return ((WWW)waitingOn).isDone;
				return true;
			}
		}

		// Runs the routine up to its next yield.
		internal void Step()
		{
			lastFrame = Time.frameCount;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); done = true; return; }
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				waitingOn = top.Current;
				if (waitingOn is IEnumerator) { stack.Push((IEnumerator)waitingOn); continue; }
				if (waitingOn is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)waitingOn).seconds;
				return;
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Begin((IEnumerator)m.Invoke(this, value == null ? null : new[] { value }), methodName);
		}

		Coroutine Begin(IEnumerator routine, string methodName)
		{
			var c = new Coroutine(this, routine, methodName);
			c.Step();
			if (!c.done) EngineHost.coroutines.Add(c);
			return c;
		}

		public void StopCoroutine(string methodName) { EngineHost.coroutines.RemoveAll(c => c.owner == this && c.methodName == methodName && (c.done = true)); }
	}

	// Finds and calls the messages Unity calls by name: on the most derived class declaring them, any access.
	static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, int args)
		{
			var key = (type, name, args);
			MethodInfo found;
			if (cache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(Component) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethod && m.GetParameters().Length <= Math.Max(args, 1) && (found == null || m.GetParameters().Length == args))
						found = m;
			return cache[key] = found;
		}

		internal static bool Has(Component c, string name) { return Find(c.GetType(), name, 0) != null; }

		// Calls the message; a method that returns IEnumerator (such as Start) runs as a coroutine.
		internal static bool Call(Component c, string name, object arg = null)
		{
			MethodInfo m = Find(c.GetType(), name, arg == null ? 0 : 1);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
			try
			{
				object result = m.Invoke(c, args);
				if (result is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}
	}
}

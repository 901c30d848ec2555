// Stand-in for the UniRx plug-in: the hidden object whose Update and coroutines drive the timers.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	class MainThreadDispatcher : MonoBehaviour
	{
		static MainThreadDispatcher instance;
		readonly List<Action> updates = new List<Action>();

		// Made on first use, kept across scene loads, made anew once destroyed (Unity null).
		static MainThreadDispatcher Instance
		{
			get
			{
				if (instance == null)
				{
					var go = new GameObject("MainThreadDispatcher");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<MainThreadDispatcher>();
				}
				return instance;
			}
		}

		// Runs action in every Update until the result is disposed.
		public static IDisposable EveryFrame(Action action)
		{
			var list = Instance.updates;
			list.Add(action);
			return Disposable.Create(() => list.Remove(action));
		}

		public static void StartRoutine(IEnumerator routine)
		{
			Instance.StartCoroutine(routine);
		}

		void Update()
		{
			foreach (var action in updates.ToArray())
				if (updates.Contains(action)) action();
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty engine with its own PlayerPrefs folder and the example's scenes registered.</summary>
public abstract class EngineTest : IDisposable
{
	readonly string folder = Path.Combine(Path.GetTempPath(), "book-test-" + Guid.NewGuid().ToString("N"));
	readonly List<Action> unsubscribe = new List<Action>();

	protected EngineTest()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
		EngineHost.Reset();
		Scenes.RegisterAll();
	}

	public virtual void Dispose()
	{
		EngineHost.Reset();
		foreach (Action a in unsubscribe) a();
		if (Directory.Exists(folder)) Directory.Delete(folder, true);
	}

	/// <summary>Collects every event of this type raised from now on.</summary>
	protected List<T> Capture<T>() where T : GameEvent
	{
		var list = new List<T>();
		Events.EventDelegate<T> listener = e => list.Add(e);
		Events.instance.AddListener(listener);
		unsubscribe.Add(() => Events.instance.RemoveListener(listener));
		return list;
	}

	/// <summary>Clicks the object where the main camera sees it.</summary>
	protected static void Click(GameObject go)
	{
		Vector3 p = EngineHost.ScreenPoint(go.transform.position);
		EngineHost.Click(p.x, p.y);
	}
}

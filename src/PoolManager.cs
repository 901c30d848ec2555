using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static pool of prefab instances: Spawn hands out an inactive pooled copy (or a new one) made
/// active; Despawn deactivates it and keeps it under imParent for the next Spawn of its prefab.
/// </summary>
public static class PoolManager
{
	public static Transform imParent;

	static Dictionary<Transform, Queue<Transform>> pools = new Dictionary<Transform, Queue<Transform>>();
	static Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();

	/// <summary>
	/// Pre-warms countEach pooled instances of every prefab.
	/// </summary>
	public static void AddList(List<Transform> prefabs, int countEach)
	{
		foreach (Transform prefab in prefabs)
		{
			for (int i = 0; i < countEach; i++)
			{
				Despawn(Make(prefab));
			}
		}
	}

	public static Transform Spawn(Transform prefab)
	{
		Transform instance = null;
		Queue<Transform> pool;
		if (pools.TryGetValue(prefab, out pool))
		{
			// Instances destroyed with their scene compare equal to null and are dropped.
			while (instance == null && pool.Count > 0)
			{
				instance = pool.Dequeue();
			}
		}
		if (instance == null)
		{
			instance = Make(prefab);
		}
		instance.gameObject.SetActive(true);
		return instance;
	}

	public static void Despawn(Transform instance)
	{
		instance.gameObject.SetActive(false);
		instance.parent = imParent;
		Transform prefab = prefabOf[instance];
		if (!pools.ContainsKey(prefab))
		{
			pools[prefab] = new Queue<Transform>();
		}
		pools[prefab].Enqueue(instance);
	}

	static Transform Make(Transform prefab)
	{
		Transform instance = Object.Instantiate(prefab) as Transform;
		prefabOf[instance] = prefab;
		return instance;
	}
}

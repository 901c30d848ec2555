using UnityEngine;
using System.Collections.Generic;

public static class Extensions
{
	/// <summary>
	/// Shuffles the list in place (Fisher-Yates).
	/// </summary>
	public static void Shuffle<T>(this IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T swap = list[i];
			list[i] = list[j];
			list[j] = swap;
		}
	}

	/// <summary>
	/// Returns the item at index and moves index to the next one, wrapping to 0 after the last.
	/// </summary>
	public static T CircularNext<T>(this IList<T> list, ref int index)
	{
		// The modulo also covers a list that shrank since index was advanced.
		T item = list[index % list.Count];
		index = (index + 1) % list.Count;
		return item;
	}

	public static Vector3 UpX(this Vector3 v, float x)
	{
		return new Vector3(x, v.y, v.z);
	}
}

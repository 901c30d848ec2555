// Stand-in for 2D Toolkit's tk2dUIScrollbar: a horizontal bar whose Value (0..1) follows the pointer while dragged on its collider.
using System;
using UnityEngine;

public class tk2dUIScrollbar : MonoBehaviour {

	// Width of the bar in world units, centred on the transform.
	public float length = 1f;

	public event Action<tk2dUIScrollbar> OnScroll;

	float value;

	// Every set raises OnScroll, also when the value stays the same.
	public float Value {
		get { return value; }
		set {
			this.value = Mathf.Clamp01(value);
			if (OnScroll != null)
				OnScroll(this);
		}
	}

	void OnMouseDown()
	{
		FollowPointer();
	}

	void OnMouseDrag()
	{
		FollowPointer();
	}

	void FollowPointer()
	{
		float x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
		float v = Mathf.Clamp01((x - (transform.position.x - length / 2f)) / length);
		if (v != value)
			Value = v;
	}
}

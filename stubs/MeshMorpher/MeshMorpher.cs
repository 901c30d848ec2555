// Stand-in for the MeshMorpher script (Unify wiki) with this project's local edits (morphBackwards, SetMorphNormalized): keeps the morph position and moves it over time; no mesh is built.
using UnityEngine;

public class MeshMorpher : MonoBehaviour {

	// Seconds for the morph to run from one end to the other.
	public float m_OneLoopLength = 1f;
	public bool morphBackwards;

	// 0 = first mesh, 1 = last mesh.
	public float MorphPosition { get; private set; }

	// t is how far along the current direction: backwards, t = 0.9 is position 0.1.
	public void SetMorphNormalized(float t)
	{
		MorphPosition = morphBackwards ? 1f - t : t;
	}

	void Update()
	{
		float step = Time.deltaTime / m_OneLoopLength;
		MorphPosition = Mathf.Clamp01(MorphPosition + (morphBackwards ? -step : step));
	}
}

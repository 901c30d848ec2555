// Stand-in for the MeshMorpher script (Unify wiki) with this project's local edits (morphBackwards, SetMorphNormalized): takes the settings the scripts give it; no mesh is built or morphed.
using UnityEngine;

public class MeshMorpher : MonoBehaviour {

	// Seconds for the morph to run from one end to the other.
	public float m_OneLoopLength = 1f;
	public bool morphBackwards;

	public void SetMorphNormalized(float t) { }
}

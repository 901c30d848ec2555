/*
 * Keeps track of the currently active sequence, which starts as the default; ReturnToDefault makes
 * the default current again, activates its object and replays it.
 */
using UnityEngine;

public class ClickSequenceMutex : MonoBehaviour {

	public Sequence defaultSequence;
	public Sequence currentSequence;
	
	void Awake()
	{
		currentSequence = defaultSequence;
	}
	
	public void ReturnToDefault()
	{
		currentSequence = defaultSequence;
		defaultSequence.gameObject.SetActive(true);
		defaultSequence.Play();
	}
	
}

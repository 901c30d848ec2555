/*
 * Records which SoundElement holds the lock; SoundElement.Play stops the previous holder before
 * taking it.
 */
using UnityEngine;

public class SoundElementMutex : MonoBehaviour
{
	
	private SoundElement _elementWithLock;
	
	public SoundElement elementWithLock
	{
		get { return _elementWithLock; }
	}
	
	void Start()
	{
	}
	
	public void makeOwner(SoundElement e)
	{
		_elementWithLock = e;
	}
}

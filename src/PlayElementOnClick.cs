/*
 * Pressing on this object plays the element if idle and, when loopWhenMouseHeldDown is set, raises
 * mouseHeldDownLoop, which SoundElement copies into its loop flag; releasing clears it.
 */
using UnityEngine;

public class PlayElementOnClick : ClickableItem
{
	public Element element;
	public bool loopWhenMouseHeldDown;
	
	void Start()
	{
		if(!element)
		{
			element = GetComponent(typeof(Element)) as Element;
		}
	}
	
	public void OnMouseUp()
	{
		if(loopWhenMouseHeldDown)
		{
			element.mouseHeldDownLoop = false;
		}
	}
	
	public void OnMouseDown()
	{
		if(!element.isPlaying)
		{
			element.Play();
			if(loopWhenMouseHeldDown)
			{
				element.mouseHeldDownLoop = true;
			}
		}
	}
}

/*
 * Plays the element when another 2D collider enters this object's trigger, unless it is already
 * playing.
 */
using UnityEngine;

public class PlayElementOnCollision : ClickableItem
{
	public Element element;
	
	void Start()
	{
		if(!element)
		{
			element = GetComponent(typeof(Element)) as Element;
		}
	}
	
	void OnTriggerEnter2D(Collider2D coll)
	{
		Debug.Log("collision registered");
		
		if (!element.isPlaying)
		{
			// Elements with a description log their page and description; 999 is logged when no
			// PageManager exists.
			if(element.description != null && element.description.Length > 0 && element.GetComponent<AfterEffectElement>() != null)
			{
				int pageIndex = 999;
				if(PageManager.instance){
					pageIndex = PageManager.instance.pageIndex;	
				}
				Debug.Log("element:p"+pageIndex+"-"+element.description+":trigger");
			}
			element.Play();
		}
	}
}

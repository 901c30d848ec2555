/*
 * Plays the element whenever a PageStartEvent is raised, unless the current page is locked behind
 * the full version or the element already plays; it can also turn on mouseHeldDownLoop.
 */
using UnityEngine;

public class PlayElementOnPageStart : ClickableItem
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
	
	void OnEnable()
	{
		Events.instance.AddListener<PageStartEvent>(OnPageStart);
	}

	void OnDisable()
	{
		Events.instance.RemoveListener<PageStartEvent>(OnPageStart);
	}

	public void OnPageStart (PageStartEvent e)
	{
		Debug.Log("Mouse down on " +  gameObject.name);
		// Pages at or past totalFreePages are locked.
		if(!InAppPurchaseHandler.instance.HaveFullVersion && InAppPurchaseHandler.instance.pageIndex > InAppPurchaseHandler.instance.totalFreePages - 1)
		{
			Debug.Log ("Blocking interaction - need full version.");
			return;
		}

		print (gameObject.name);
		// Listening starts in OnEnable, before Start fills element, so an event arriving in
		// between finds it null and is skipped.
		if(element && !element.isPlaying)
		{
			if(element.description != null && element.description.Length > 0 && element.GetComponent<AfterEffectElement>() != null)
			{
				int pageIndex = 999;
				if(PageManager.instance){
					pageIndex = PageManager.instance.pageIndex;	
				}
				Debug.Log("element:p"+pageIndex+"-"+element.description+":trigger");
			}
			element.Play();
			if(loopWhenMouseHeldDown)
			{
				element.mouseHeldDownLoop = true;
			}
		}
	}
}

/*
 * When SnapToSpot reports a failed snap, the element is stopped and played again from the start,
 * logging its description first when it carries one.
 */
using UnityEngine;

public class PlayElementOnFailedToSnap : ClickableItem 
{
	public Element element;
	public SnapToSpot snapToSpot;
	public GameType gameType;
	
	void Awake()
	{
		if(!element)
		{
			element = GetComponent(typeof(Element)) as Element;
		}
		if(!snapToSpot)
		{
			snapToSpot = GetComponent<SnapToSpot>();
		}
	}
	
	void OnEnable()
	{
		snapToSpot.failedToSnapEvent += OnFailedToSnap;
	}
	
	void OnDisable()
	{
		snapToSpot.failedToSnapEvent -= OnFailedToSnap;
	}
	
	public void OnFailedToSnap()
	{
		// SoundElement and SpriteElement clear isPlaying in Stop, so for them the play below
		// always follows, restarting the element.
		element.Stop();
		if(!element.isPlaying)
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
		}
	}
}

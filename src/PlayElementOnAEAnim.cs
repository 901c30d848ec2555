/*
 * Each Update compares the observed After Effects animation's current frame with the frame seen
 * last Update and plays the element when frameToPlayOn is reached, resetting when the animation
 * stops or goes inactive so the next run triggers again.
 */
using UnityEngine;

public class PlayElementOnAEAnim : MonoBehaviour
{
	
	public AfterEffectAnimation AEObserved;
	public Element element;
	public int frameToPlayOn = 1;
	public int repeatTimes;
	public bool stopWhenAEStops;
	
	int lastFrame;
	
	void Start()
	{
		if(!element)
		{
			element = GetComponent<Element>();
		}
	}
	void Update()
	{
		if(!AEObserved.isPlaying || !AEObserved.gameObject.activeInHierarchy)
		{
			if(stopWhenAEStops && element.isPlaying)
			{
				element.Stop();
			}
			lastFrame = 0;
			return;
		}
		// Fires when the target was crossed since last Update: lastFrame 10, currentFrame 13,
		// frameToPlayOn 12 plays.
		if (frameToPlayOn > lastFrame && frameToPlayOn <= AEObserved.currentFrame) //frame to play on didnt pass by yet
		{
			// Locked pages are those at or past totalFreePages; returning skips the lastFrame
			// update, so the check repeats next frame.
			if(!InAppPurchaseHandler.instance.HaveFullVersion && InAppPurchaseHandler.instance.pageIndex > InAppPurchaseHandler.instance.totalFreePages - 1)
			{
				Debug.Log ("Blocking interaction - need full version.");
				return;
			}
			if(element.description != null && element.description.Length > 0 && element.GetComponent<AfterEffectElement>() != null)
			{
				int pageIndex = 999;
				if(PageManager.instance){
					pageIndex = PageManager.instance.pageIndex;	
				}
				Debug.Log("element:p"+pageIndex+"-"+element.description+":trigger");
			}
			element.Play();
			element.SetRepeatQueue(repeatTimes);
		}
		else if(frameToPlayOn <= AEObserved.currentFrame && AEObserved.currentFrame < lastFrame)
		{
			// This branch covers a wrap back to an earlier frame that is still past the target:
			// frameToPlayOn 1, lastFrame 40, currentFrame 3 plays.
			if(!InAppPurchaseHandler.instance.HaveFullVersion && InAppPurchaseHandler.instance.pageIndex > InAppPurchaseHandler.instance.totalFreePages - 1)
			{
				Debug.Log ("Blocking interaction - need full version.");
				return;
			}
			if(element.description != null && element.description.Length > 0 && element.GetComponent<AfterEffectElement>() != null)
			{	
				int pageIndex = 999;
				if(PageManager.instance){
					pageIndex = PageManager.instance.pageIndex;	
				}
				Debug.Log("element:p"+pageIndex+"-"+element.description+":trigger");
			}
			element.Play();
			element.SetRepeatQueue(repeatTimes);
		}
		lastFrame = AEObserved.currentFrame;
	}
}

/*
 * On click, stops every element in elementsToStop, then plays each element in elementsToPlay and
 * logs the ones that have a description and an AfterEffectElement. The full-version gate is
 * checked inside the play loop, after the stops have already run, and returning there skips all
 * remaining plays.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayStopElementsOnClick : MonoBehaviour {
	
	public List<Element> elementsToStop = new List<Element>();
	public List<Element> elementsToPlay = new List<Element>();
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	void OnMouseDown()
	{
		foreach(Element el in elementsToStop)
		{
			el.Stop();
		}

		foreach(Element el in elementsToPlay)
		{
			if(InAppPurchaseHandler.instance.HaveFullVersion == false && InAppPurchaseHandler.instance.pageIndex > InAppPurchaseHandler.instance.totalFreePages-1)
			{
				Debug.Log("Blocking interaction - need full version.");
				return;
			}
			
			foreach(Element described in elementsToPlay)
			{		
				if(described.description != null && described.description.Length > 0 && described.GetComponent<AfterEffectElement>() != null)
				{
					// 999 is logged when there is no PageManager.
					int currPageNumber = 999;
					
					if(PageManager.instance)
					{
						currPageNumber = PageManager.instance.pageIndex;
					}

					Debug.Log("element:p" + currPageNumber + "-" + described.description + ":trigger");
				}
			}
			
			el.Play();
		}
	}
}

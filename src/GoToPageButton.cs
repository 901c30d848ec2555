/*
 * Jumps straight to a chosen page and closes the menu. Without the full version, a locked page
 * opens the purchase page instead. Locked buttons get a gray overlay loaded from Resources, which
 * is destroyed once the full version is owned or bought.
 */
using UnityEngine;

public class GoToPageButton : MonoBehaviour {
	
	tk2dUIItem button;
	
	public int pageToGoTo;
	
	GameObject grayObject;
	
	// Use this for initialization
	void Start () {
		
		// A page is locked when it lies past the free range and is not one of the last two page
		// paths. With totalFreePages 3 and 10 paths, pages 3 through 7 are locked.
		if(!InAppPurchaseHandler.instance.HaveFullVersion && pageToGoTo > InAppPurchaseHandler.instance.totalFreePages - 1 && pageToGoTo < PageManager.instance.pagePaths.Count - 2)
		{
			// The loop body ends in break, so only the first child gets an overlay, placed half a
			// unit in front of it.
			foreach(Transform child in transform)
			{
				grayObject = Instantiate(Resources.Load("pIconFilter"),child.transform.position + new Vector3(0,0,-.5f),Quaternion.identity) as GameObject;
				grayObject.transform.parent = transform;
				grayObject.transform.localScale = new Vector3(1,1,1);
				break;
			}
		}
		
		button = GetComponent<tk2dUIItem>();
		button.OnClick += HandleOnClick;
	}
	
	void HandleOnClick()
	{
		if(!InAppPurchaseHandler.instance.HaveFullVersion)
		{
			if(pageToGoTo <= InAppPurchaseHandler.instance.totalFreePages - 1 || pageToGoTo >= PageManager.instance.pagePaths.Count - 2)
			{
				PageManager.instance.GoToPageImmediate(pageToGoTo);
				MenuManager.instance.CloseMenu();
			}
			else
			{
				MenuManager.instance.ShowPurchasePage();
			}
		}
		else
		{
			PageManager.instance.GoToPageImmediate(pageToGoTo);
			MenuManager.instance.CloseMenu();
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnDisable()
	{
		Events.instance.RemoveListener<FullVersionPurchasedEvent>(OnFullVersionPurchased);
	}
	
	void OnEnable()
	{
		if(InAppPurchaseHandler.instance == null)
			return;
		
		if(InAppPurchaseHandler.instance.HaveFullVersion)
		{
			if(grayObject != null)
				Destroy(grayObject);
		}
		else
			Events.instance.AddListener<FullVersionPurchasedEvent>(OnFullVersionPurchased);
	}
	
	
	void OnFullVersionPurchased(FullVersionPurchasedEvent e)
	{
		if(grayObject != null)
			Destroy(grayObject);
	}
}

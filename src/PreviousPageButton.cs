/*
 * Steps back one page. A press on the tk2d item sets a flag, and the turn happens only on a mouse
 * release over this object's collider, after which the flag is cleared.
 */
using UnityEngine;

public class PreviousPageButton : MonoBehaviour {
	PageManager pageManager;
	tk2dUIItem button;
	
	private bool clicked;

	// Use this for initialization
	void Awake () {
		pageManager = GameObject.FindObjectOfType<PageManager>();
		button = GetComponent<tk2dUIItem>();
	}
	
	void OnEnable()
	{
		button.OnDown += OnButtonClicked;
	}
	
	void OnDisable()
	{
		button.OnDown -= OnButtonClicked;
	}
	
	void OnButtonClicked()
	{
		clicked = true;
	}
	
	void OnMouseUpAsButton()
	{
		if(clicked)
		{
			pageManager.StartGoingToNextPage(false);
			clicked = false;
		}
	}
}

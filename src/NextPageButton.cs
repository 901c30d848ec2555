using UnityEngine;

public class NextPageButton : MonoBehaviour {
	
	PageManager pageManager;
	tk2dUIItem button;
	
	private bool clicked;
	
	public bool directionForward = true;

	// Use this for initialization
	void Awake () {
		pageManager = GameObject.FindObjectOfType<PageManager>();
		button = GetComponent<tk2dUIItem>();
	}
	
	
	void OnEnable()
	{
		// Press sets a flag, and the page only turns on a release over this collider
		// (OnMouseUpAsButton), so dragging off the button cancels the turn.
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
			pageManager.StartGoingToNextPage(directionForward);
			clicked = false;
		}
	}
}

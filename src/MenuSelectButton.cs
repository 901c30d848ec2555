/*
 * Makes menu tabs mutually exclusive. A click shows this button's page and raises a
 * MenuSelectEvent naming itself, and every enabled MenuSelectButton hides its own page when the
 * event came from another sender.
 */
using UnityEngine;

public class MenuSelectEvent : GameEvent {
	public Object sender;
}

public class MenuSelectButton : MonoBehaviour {

	tk2dUIItem button;
	
	public GameObject pageToDisplay;
	
	public bool activeOnStart;
	
	void Awake()
	{
		button = GetComponent<tk2dUIItem>();
		
		if(activeOnStart)
			pageToDisplay.SetActive(true);
	}
	
	public void HandleOnClick()
	{
		pageToDisplay.SetActive(true);
		
		MenuSelectEvent e = new MenuSelectEvent();
		e.sender = this;
		Events.instance.Raise(e);
	}
	
	void OnEnable()
	{
		Events.instance.AddListener<MenuSelectEvent>(OnMenuToggled);
		button.OnClick += HandleOnClick;
	}
	
	void OnDisable()
	{
		Events.instance.RemoveListener<MenuSelectEvent>(OnMenuToggled);
		button.OnClick -= HandleOnClick;
	}
	
	void OnMenuToggled(MenuSelectEvent e)
	{
		// The comparison is by reference, so only the sender keeps its page shown.
		if(e.sender != this)
			pageToDisplay.SetActive(false);
	}
}

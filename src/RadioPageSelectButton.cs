/*
 * Acts as one of a set of page selectors. A click raises MenuToggleSelectEvent with this button's
 * index, and every enabled button shows its toggleOn marker only when the event's index matches
 * its own, including events raised by MenuSwipe.
 */
using UnityEngine;

public class RadioPageSelectButton : MonoBehaviour {

	tk2dUIItem button;
	
	public GameObject toggleOn;
	
	public int index;
	
	void Awake()
	{
		button = GetComponent<tk2dUIItem>();
	}
	
	void HandleOnClick()
	{
		MenuToggleSelectEvent e = new MenuToggleSelectEvent();
		e.index = index;
		Events.instance.Raise(e);
	}
	
	void OnEnable()
	{
		Events.instance.AddListener<MenuToggleSelectEvent>(OnMenuToggled);
		button.OnClick += HandleOnClick;
	}
	
	void OnDisable()
	{
		Events.instance.RemoveListener<MenuToggleSelectEvent>(OnMenuToggled);
		button.OnClick -= HandleOnClick;
	}
	
	void OnMenuToggled(MenuToggleSelectEvent e)
	{
		if(e.index != index)
			toggleOn.SetActive(false);
		else
			toggleOn.SetActive(true);
	}
}

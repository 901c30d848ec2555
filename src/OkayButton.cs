using UnityEngine;

public class OkayButton : MonoBehaviour {
	
	
	public GameObject MenuToClose;
	
	tk2dUIItem button;
	
	void Start ()
	{
		button = GetComponent<tk2dUIItem>();
		button.OnClick += OnButtonPress;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnButtonPress()
	{
		// After closing, the page start event is raised again when the reader is in the book, so
		// narration resumes.
		MenuToClose.SetActive(false);
		
		//start speaking bg
		if(!MenuManager.instance.mainMenu.activeSelf)
			Events.instance.Raise(new PageStartEvent());
	}
	
}

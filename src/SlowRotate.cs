/*
 * Spins the object around z at rotateSpeed degrees per second once it is activated, either at
 * Start when activateOnStart is set or when a ClickedEvent names this object. Nothing here turns
 * it off again.
 */
using UnityEngine;

public class SlowRotate : MonoBehaviour {

	public float rotateSpeed = 6.0f;
	public bool activateOnStart = true;
	
	Transform cachedTransform;
	
	void Start()
	{
		cachedTransform = transform;
		
		if(activateOnStart)
		{
			activated = true;
		}
	}
	
	bool activated;
	
	void Update()
	{
	
		if(activated)
		{
			// The rate is independent of frame rate; at the default of 6 degrees per second, a
			// full turn takes 60 seconds.
			cachedTransform.Rotate(new Vector3(0, 0, rotateSpeed * Time.deltaTime));
		}
	
	}
	
	void OnEnable()
	{
		Events.instance.AddListener<ClickedEvent>(new Events.EventDelegate<ClickedEvent>(OnClicked));
	}
	
    void OnDisable()
    {
		Events.instance.RemoveListener<ClickedEvent>(new Events.EventDelegate<ClickedEvent>(OnClicked));
	}
	
	public void OnClicked(ClickedEvent e)
	{
		if(e.gameObject == gameObject)
		{
			activated = true;
		}
	}
}

/*
 * Once a ClickedEvent names this object, it makes it fall continuously at fallingSpeed world units
 * per second. When its screen position leaves the screen, widened by horizontal margins of 5% of
 * the width and vertical margins of 28% of the height, it respawns above the top edge at a random
 * horizontal spot, so it keeps looping.
 */
using UnityEngine;

public class FallingWrap : MonoBehaviour {
		
	Camera myCamera;
	
	float rightMargin;
	float leftMargin;
	float topMargin;
	float bottomMargin;
	
	public float fallingSpeed = 6.0f;
	
	bool activated;
	
	
	
	void Start()
	{
		myCamera = Camera.main;
		
		rightMargin = Screen.width * 0.05f;
		leftMargin = Screen.width * -0.05f;
		topMargin = Screen.height * 0.28f;
		bottomMargin = Screen.height * -0.28f;
		
	}
	
	void Update()
	{

		
		if(activated)
		{
			transform.position = new Vector3(transform.position.x, transform.position.y - fallingSpeed * Time.deltaTime, transform.position.z);
			
			Vector3 screenPosition = myCamera.WorldToScreenPoint(transform.position);
			
			if(screenPosition.y < bottomMargin || 
				screenPosition.y > Screen.height + topMargin || 
				screenPosition.x < leftMargin || 
				screenPosition.x > Screen.width + rightMargin)
			{
				ResetPosition();
			}
		}
	}
	
	void ResetPosition()
	{
		// leftMargin is negative, so -0.5 * leftMargin is positive; on a 1000-pixel-wide screen, x
		// is chosen between 25 and 975.
		float spawnX = Random.Range(-0.5f * leftMargin, Screen.width - 0.5f * rightMargin);
		// The spawn height equals the top bound, so the object starts just at the edge and falls
		// back into view.
		float spawnY = Screen.height + topMargin;
		
		Vector3 verticalSpawnPosition = myCamera.ScreenToWorldPoint(new Vector3(spawnX, spawnY, 0));
		transform.position = new Vector3(verticalSpawnPosition.x, verticalSpawnPosition.y, transform.position.z);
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

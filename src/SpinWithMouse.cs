/*
 * Rotates a transform directly with the mouse and lets it coast after release. While the object is
 * held, it eases toward the pointer's angle around its centre and records a clamped angular
 * velocity; once released, it keeps turning by that velocity as the velocity decays to zero.
 * Grabbing uses the same ClickOnManager.currentItem lock as the other drag scripts.
 */
using UnityEngine;

public class SpinWithMouse : MonoBehaviour {

	bool selected = false;
	
	Camera myCamera;
	
	float smoothVelocity = 0.0f;
	
	float degreesOffset = 0;
	
	float delta;
	
	public float maxSpeed = 30.0f;
		
	public float spinFactor = 1.0f;
	
	public float deadZoneRadius = 2.0f;
	
	float angularVelocity;
	
	void Start()
	{
		myCamera = Camera.main;
	}
	
	void Update()
	{
				
		if (selected)
		{
			Vector3 mousePos = myCamera.ScreenToWorldPoint(Input.mousePosition);
			
			float deltaX = (mousePos.x - transform.position.x);
			float deltaY = (mousePos.y - transform.position.y);
			
			// Adding 90 makes a pointer straight below the centre read as 0 degrees.
			float pointerAngle = Mathf.Atan2(deltaY,deltaX) * Mathf.Rad2Deg + 90;
			
			float currZ = transform.rotation.eulerAngles.z;
			
			// Inside the dead zone the offset is re-zeroed, so jitter near the centre does not
			// whip the object around.
			if(new Vector2(deltaX, deltaY).magnitude < deadZoneRadius)
			{
				degreesOffset = Mathf.DeltaAngle(pointerAngle, currZ);
			}
			
			float prevZ = currZ;
			
			// This uses a smoothing time of 0.5 seconds; smoothVelocity carries SmoothDampAngle's
			// state from frame to frame.
			currZ = Mathf.SmoothDampAngle(currZ, pointerAngle + degreesOffset, ref smoothVelocity, 0.5f);
			
			// This keeps a scaled per-second rate for the coast after release; a 2-degree step at
			// dt 0.02 gives 7.
			angularVelocity = Mathf.DeltaAngle(prevZ, currZ) * 0.07f * spinFactor / Time.deltaTime;		
			angularVelocity = Mathf.Clamp(angularVelocity, -maxSpeed, maxSpeed);
			
			transform.rotation = Quaternion.Euler(new Vector3(0, 0, currZ));
			
			
			if(Input.GetMouseButton(0) == false)
			{
				selected = false;
				
				if(ClickOnManager.currentItem == gameObject)
				{
					ClickOnManager.currentItem = null;
				}
			}
			
		}
		
		else
		{
			angularVelocity = Mathf.MoveTowards(angularVelocity, 0, 10.0f * Time.deltaTime);
			
			float currZ = transform.rotation.eulerAngles.z;
			// The coast speed is 25 times angularVelocity in degrees per second, so 7 turns the
			// object at 175 degrees per second as it decays by 10 per second.
			currZ += angularVelocity * 25.0f * Time.deltaTime;
			transform.rotation = Quaternion.Euler(new Vector3(0, 0, currZ));
		}
	}
	
	void OnMouseDown()
	{
		if(ClickOnManager.currentItem == null || ClickOnManager.currentItem == gameObject)
		{
			ClickOnManager.currentItem = gameObject;
		
			selected = true;
			
			Vector3 mousePos = myCamera.ScreenToWorldPoint(Input.mousePosition);
			
			float deltaX = (mousePos.x - transform.position.x);
			float deltaY = (mousePos.y - transform.position.y);
			
			float pointerAngle = Mathf.Atan2(deltaY,deltaX) * Mathf.Rad2Deg + 90;
			
			float currZ = transform.rotation.eulerAngles.z;

			// The grab angle is stored as an offset, so clicking does not snap the rotation to the
			// pointer.
			degreesOffset = Mathf.DeltaAngle(pointerAngle, currZ);
		}
	}
	
    void OnDisable()
    {
		if(ClickOnManager.currentItem == gameObject)
		{
			ClickOnManager.currentItem = null;
		}
	}
}

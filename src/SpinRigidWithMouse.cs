/*
 * Spins a physics body by following the mouse's angle around its centre, through torque. Update
 * turns the pointer movement into a clamped angular velocity and lets it decay after release, and
 * FixedUpdate applies it as torque. The rotation itself is left to the Rigidbody2D.
 * ClickOnManager.currentItem is the shared lock used for grabbing.
 */
using UnityEngine;

public class SpinRigidWithMouse : MonoBehaviour {

	bool selected = false;
		
	Camera myCamera;
	
	float smoothVelocity = 0.0f;
	
	float degreesOffset = 0;
	
	float delta;
	
	public float maxSpeed = 30.0f;
		
	public float spinFactor = 1.0f;
	
	public float deadZoneRadius = 2.0f;
	
	float angularVelocity;
	
	Rigidbody2D cachedRigidBody;
	
	void Start()
	{
		myCamera = Camera.main;
		cachedRigidBody = rigidbody2D;
	}
	
	void Update()
	{
				
		if (selected)
		{
			Vector3 mousePos = myCamera.ScreenToWorldPoint(Input.mousePosition);
			
			float deltaX = (mousePos.x - transform.position.x);
			float deltaY = (mousePos.y - transform.position.y);
			
			// Adding 90 makes a pointer straight below the centre read as 0 degrees, since
			// Atan2(-1, 0) is -90.
			float pointerAngle = Mathf.Atan2(deltaY,deltaX) * Mathf.Rad2Deg + 90;
			
			float currZ = transform.rotation.eulerAngles.z;
			
			// Near the centre the pointer angle swings wildly, so inside the dead zone the offset
			// is re-zeroed to make the target equal the current rotation.
			if(new Vector2(deltaX, deltaY).magnitude < deadZoneRadius)
			{
				degreesOffset = Mathf.DeltaAngle(pointerAngle, currZ);
			}
			
			float prevZ = currZ;
			
			// smoothVelocity is kept across frames as SmoothDampAngle's state; the smoothed angle
			// is used only to measure this frame's change and is not written back to the
			// transform.
			currZ = Mathf.SmoothDampAngle(currZ, pointerAngle + degreesOffset, ref smoothVelocity, 0.5f);
			
			// For example, a 2-degree step at dt 0.02 with spinFactor 1 gives 2 * 0.07 / 0.02 = 7,
			// which is then clamped to ±maxSpeed.
			angularVelocity = Mathf.DeltaAngle(prevZ, currZ) * 0.07f * spinFactor / Time.deltaTime;		
			angularVelocity = Mathf.Clamp(angularVelocity, -maxSpeed, maxSpeed);
			
			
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
			// After release it decays by 10 per second, so 30 reaches zero in 3 seconds.
			angularVelocity = Mathf.MoveTowards(angularVelocity, 0, 10.0f * Time.deltaTime);
		}
	}
	
	//we'll add the angular velocity in the fixdedupdate since probably more accurate
	void FixedUpdate()
	{
		// This is applied every physics step, so the body is driven only while angularVelocity is
		// non-zero.
		cachedRigidBody.AddTorque(angularVelocity * 3);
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

			// Offsetting by the grab angle means the body keeps its current rotation and then
			// follows only the pointer's change in angle.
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

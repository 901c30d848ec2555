/*
 * Drags a 2D object with the mouse and moves it smoothly toward the cursor, optionally within a
 * rectangular box. When the button is released it either eases back to its starting position or
 * stays where it was dropped. ClickOnManager.currentItem acts as a shared lock: OnMouseDown claims
 * it, and release or disable frees it, so at most one item that checks it moves at a time. The
 * three delegate fields report drag start, release and arrival back at the start to listeners such
 * as ZOffsetOnDrag.
 */
using UnityEngine;

public delegate void DragReleasedEventHandler();
public delegate void StartedDragEventHandler();
public delegate void ReturnedToStartEventHandler();

public class DragWithMouse : MonoBehaviour {

	bool selected;
	
	Camera myCamera;
	Vector3 velocity;
	float maxSpeed = 60.0f;
	
	public float followSpeed = 3.0f;
	public float offsetX = 0;
	public float offsetY = 0;
	public float minX = -30.0f;
	public float minY = -40.0f;
	public float maxX =  30.0f;
	public float maxY =  40.0f;
	/// <summary>
	/// World-space shift from the pivot to the collider centre, set once in Start; it stays zero if
	/// there is no box or circle collider.
	/// </summary>
	Vector3 offset;
	
	public float dragOnRelease = 20.0f;
	
	/// <summary>
	/// Move within bounds
	/// </summary>
	public bool useLimits;
	/// <summary>
	/// Returns the object to it's original position after the mouse button is released
	/// </summary>
	public bool returnAfterDragging;
	/// <summary>
	/// Allow this object to reset it's starting position after it's re-enabled.
	/// </summary>
	public bool resetStartPosAfterEnable;
	
	public float returnSpeed = 2.0f;
	Vector3 startingPosition;
	/// <summary>
	/// Each Invoke helper below checks for null first, so the events can be raised safely when
	/// nobody has subscribed.
	/// </summary>
	Transform cachedTransform;
	
	public bool justReleased;
	public bool rememberMouseOffset;
	public Vector3 rememberedOffsetFromMouse;
	
	bool returningToStart;
	
	public DragReleasedEventHandler dragReleasedEvent;
	public StartedDragEventHandler startedDragEvent;
	public ReturnedToStartEventHandler returnedToStartEvent;
	
	void InvokeDragReleasedEvent()
	{
		if(dragReleasedEvent != null)
		{
			dragReleasedEvent();
		}
	}
	
	void InvokeStartedDragEvent()
	{
		if(startedDragEvent != null)
		{
			startedDragEvent();
		}
	}
	
	void InvokeReturnedToStartEvent()
	{
		if(returnedToStartEvent != null)
		{
			returnedToStartEvent();
		}
	}
	
	BoxCollider2D box;
	
	void Start()
	{
		myCamera = Camera.main;
	
		cachedTransform = transform;
		startingPosition = cachedTransform.position; 
		
		box = GetComponent<BoxCollider2D>();
		
		if(box)
		{
			// Scales the collider centre by localScale so that the collider centre, not the pivot,
			// sits under the cursor; for example, a centre of (1, 0) at scale 2 gives an offset of
			// (2, 0).
			offset = new Vector3(box.center.x * cachedTransform.localScale.x, box.center.y * cachedTransform.localScale.y, 0);
		}
		
		else
		{
			CircleCollider2D circle = GetComponent<CircleCollider2D>();
			
			if(circle)
			{
				offset = new Vector3(circle.center.x * cachedTransform.localScale.x, circle.center.y * cachedTransform.localScale.y, 0);
			}
		}
	}
	
	void Update()
	{
		// Cleared at the start of every frame, so justReleased is true only during the frame in
		// which the release was detected.
		justReleased = false;
		
		if (selected)
		{
			Vector3 wantedPosition = myCamera.ScreenToWorldPoint(Input.mousePosition) - offset;
			
			Vector3 desiredPosition = new Vector3(wantedPosition.x, 
			                                      wantedPosition.y,
			                                      cachedTransform.position.z);
			
			if(rememberMouseOffset)
			{
				desiredPosition += rememberedOffsetFromMouse;
			}
			
			// Covers followSpeed * deltaTime of the remaining distance each frame; with 3 at 60
			// fps, that is 5% per frame.
			Vector3 smoothPosition = Vector3.Lerp(cachedTransform.position, desiredPosition, followSpeed * Time.deltaTime);
			
			// The limits clamp the smoothed position, so the object stops at the edge of the box
			// even while the cursor moves past it.
			if(useLimits)
			{
				if (smoothPosition.x < minX) {
				   smoothPosition.x = minX;
				}
		
				if (smoothPosition.y < minY) {
				   smoothPosition.y = minY;
				}
		
				if (smoothPosition.x > maxX) {
				   smoothPosition.x = maxX;
				}
		
				if (smoothPosition.y > maxY) {
				   smoothPosition.y = maxY;
				}
			}
			
			
			// This is an estimate from the frame's displacement, scaled by 0.6 and capped at
			// maxSpeed (60).
			velocity = (smoothPosition - cachedTransform.position)/Time.deltaTime * 0.6f;
			
			if(velocity.magnitude > maxSpeed)
			{
				velocity = velocity.normalized * maxSpeed;
			}
			
			cachedTransform.position = smoothPosition;

			// The release is found by polling the button in Update rather than through a mouse-up
			// callback, so it is caught even when the cursor has left the collider.
			if(Input.GetMouseButton(0) == false)
			{
				justReleased = true;
				selected = false;
				if(returnAfterDragging)
				{
					returningToStart = true;
				}
				InvokeDragReleasedEvent();
				
				if(ClickOnManager.currentItem == gameObject)
				{
					ClickOnManager.currentItem = null;
				}
			}
		}
		
		else
		{
			if(returnAfterDragging && returningToStart)
			{
				if(cachedTransform.position != startingPosition)
				{
					// CapLerp guarantees a minimum step, so the object reaches startingPosition in
					// a finite time and the else branch eventually fires the returned event.
					cachedTransform.position = CapLerp(cachedTransform.position, startingPosition, returnSpeed);
				}
				
				else
				{
					returningToStart = false;
					InvokeReturnedToStartEvent();
				}
			}
			else
			{
				velocity = Vector3.MoveTowards(velocity, Vector3.zero, dragOnRelease * Time.deltaTime);
				velocity = Vector3.zero;
				Vector3 smoothPosition = cachedTransform.position + velocity * Time.deltaTime;
				
				// The position is clamped even while idle, so an object left outside the box is
				// pulled back inside it.
				if(useLimits)
				{
					if (smoothPosition.x < minX) {
					   smoothPosition.x = minX;
					}
			
					if (smoothPosition.y < minY) {
					   smoothPosition.y = minY;
					}
			
					if (smoothPosition.x > maxX) {
					   smoothPosition.x = maxX;
					}
			
					if (smoothPosition.y > maxY) {
					   smoothPosition.y = maxY;
					}
				}
				
				cachedTransform.position = smoothPosition;			
			}
		}
	}
	
	public bool IsSelected()
	{
		return selected;
	}
	
	public void OnMouseDown()
	{		
		// Page indices run from 0, so with totalFreePages = 3, pages 0 to 2 are allowed and page 3
		// and later are blocked without the full version.
		if(InAppPurchaseHandler.instance.HaveFullVersion == false && InAppPurchaseHandler.instance.pageIndex > InAppPurchaseHandler.instance.totalFreePages-1)
		{
			Debug.Log("Blocking interaction - need full version.");
			return;
		}
		
		// A click is taken only if no other object holds the shared lock.
		if(ClickOnManager.currentItem == null || ClickOnManager.currentItem == gameObject)
		{
			ClickOnManager.currentItem = gameObject;
		
			selected = true;
			
			Vector3 mousePos = myCamera.ScreenToWorldPoint(Input.mousePosition);
			
			Vector3 grabPoint = new Vector3(mousePos.x,
			                                mousePos.y,
			                                cachedTransform.position.z);
			
			// This stores where on the object it was grabbed; when rememberMouseOffset is set,
			// Update adds it back so the object keeps that grip instead of snapping to the cursor.
			rememberedOffsetFromMouse = cachedTransform.position - grabPoint;
			InvokeStartedDragEvent();

			
			// 999 is logged when there is no PageManager.
			int currPageNumber = 999;
			
			if(PageManager.instance)
			{
				currPageNumber = PageManager.instance.pageIndex;
			}
			
			Debug.Log("element:p" + currPageNumber + "-game-" + gameObject.name + ":drag");

		}
	}
	
	/// <summary>
	/// Because Start runs once, this lets a re-enabled object make its current spot the new return
	/// target.
	/// </summary>
	void OnEnable()
	{
		if(resetStartPosAfterEnable)
		{
			startingPosition = transform.position;
		}
	}
	
	void OnDisable()
	{
		justReleased = false;
		
		// Frees the shared lock so that another item can be grabbed after this one is disabled
		// mid-drag.
		if(ClickOnManager.currentItem == gameObject)
		{
			ClickOnManager.currentItem = null;
		}
	}
	
	/// <summary>
	/// Lerps by amount * deltaTime, but never moves less than amount * 4 * deltaTime units;
	/// MoveTowards covers the short steps and stops exactly on the target. For example, with amount
	/// 2 and dt 0.02, the Lerp covers 4% of the distance and the minimum step is 0.16, so below 4
	/// units the constant step takes over.
	/// </summary>
	Vector3 CapLerp(Vector3 current, Vector3 target, float amount)
	{
		Vector3 result = Vector3.Lerp(current, target, amount * Time.deltaTime);
		
		if(Vector3.Distance(current, result) < amount * 4.0f * Time.deltaTime)
		{
			return Vector3.MoveTowards(current, target, amount * 4.0f * Time.deltaTime);
		}
		
		else
		{
			return result;
		}
	}
}

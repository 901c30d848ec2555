/*
 * Drags a 2D rigidbody toward the mouse with a capped force instead of moving it directly.
 * ClickOnManager.currentItem holds the one object being dragged, so only one is held at a time.
 * OnMouseDown claims the object, FixedUpdate pulls it while it is held, and Update lets it go when
 * the left button is released.
 */
using UnityEngine;

public class DragRigidWithMouse : MonoBehaviour {
	
	private bool selected;
	private Camera myCamera;
	private Rigidbody2D myrigid;

	public bool justReleased;
	
	public float followForce = 6f;
	public float forceCap = 60f;
	void Start () {
		myCamera = Camera.main;
		myrigid = GetComponent(typeof(Rigidbody2D)) as Rigidbody2D;
	}

	void FixedUpdate () {
		if (selected)
		{
			Vector3 worldPos = myCamera.ScreenToWorldPoint(Input.mousePosition);
			// Matching z keeps the distance, and so the pull, in the 2D plane only.
			worldPos.z = transform.position.z;

			Vector3 distanceVector = worldPos - transform.position;
			Vector2 push = new Vector2(distanceVector.x, distanceVector.y);

			// The pull grows with distance up to the cap; 5 units away gives 5 * 6 = 30, while 20
			// units gives 120, clamped to 60.
			float strength = distanceVector.magnitude * followForce;
			strength = Mathf.Clamp(strength, 0f, forceCap);

			myrigid.AddForce(push.normalized * strength);

			
		}
	}
	
	void Update () {
		// Cleared every frame, so it reads true only until this object's next Update after a
		// release.
		justReleased = false;
		if (selected)
		{
			if (!Input.GetMouseButton(0))
			{	
				selected = false;
				justReleased = true;
				if (ClickOnManager.currentItem == gameObject)
					ClickOnManager.currentItem = null;
			}
		}
	}
	
	void OnMouseDown()
	{
		// Block interaction while in the other pages
		if (!InAppPurchaseHandler.instance.HaveFullVersion && InAppPurchaseHandler.instance.pageIndex > InAppPurchaseHandler.instance.totalFreePages-1)
		{
			Debug.Log("Blocking interaction - need full version.");
			return;
		}

		
		// Ignored while another object holds the slot.
		if (ClickOnManager.currentItem == null)
		{
			ClickOnManager.currentItem = gameObject;
			selected = true;


			// 999 is logged when there is no PageManager.
			int pageIndex = 999;
			if (PageManager.instance)
				pageIndex = PageManager.instance.pageIndex;
			Debug.Log("element:p"+pageIndex+"-game-"+gameObject.name+":drag");
		}
	}

	void OnDisable()
	{
		// Frees the slot so a held object that gets disabled does not block every other drag.
		if (ClickOnManager.currentItem == gameObject)
			ClickOnManager.currentItem = null;
		
	}
}

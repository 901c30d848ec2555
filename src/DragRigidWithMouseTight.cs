/*
 * Lets the player drag a 2D rigidbody so it sticks exactly to the cursor. It uses the same
 * ClickOnManager.currentItem slot as DragRigidWithMouse. While held, the body is kinematic and its
 * position is set from the mouse each Update; on release it becomes dynamic again.
 */
using UnityEngine;

public class DragRigidWithMouseTight : MonoBehaviour {
	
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

	void Update () {
		justReleased = false;
		if (selected)
		{
			if (!Input.GetMouseButton(0))
			{
				// Turning physics back on lets the body fall and collide again after release.
				myrigid.isKinematic = false;
				selected = false;
				justReleased = true;
				if (ClickOnManager.currentItem == gameObject)
					ClickOnManager.currentItem = null;
			}
			else
			{
				Vector3 worldPos = myCamera.ScreenToWorldPoint(Input.mousePosition);
				// Keeps the object's own z so its depth order does not change.
				transform.position = new Vector3(worldPos.x, worldPos.y, transform.position.z);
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

		if (ClickOnManager.currentItem == null)
		{
			ClickOnManager.currentItem = gameObject;
			selected = true;
			
			// Kinematic, so forces and gravity do not fight the direct position writes.
			myrigid.isKinematic = true;
			
			
			int pageIndex = 999;
			if (PageManager.instance)
				pageIndex = PageManager.instance.pageIndex;
			Debug.Log("element:p"+pageIndex+"-game-"+gameObject.name+":drag");
		}
	}

	void OnDisable()
	{
		// Releases the slot if this object is disabled while held.
		if (ClickOnManager.currentItem == gameObject)
			ClickOnManager.currentItem = null;
		
	}
}

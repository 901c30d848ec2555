/*
 * Lets a leaf drift and rock in the wind until it rests on the ground, and lets the player drag
 * it. Each physics step pushes the leaf with a side force following a sine wave and an upward lift
 * at twice that frequency, and rotates it by the same sine. Touching the ground stops the swaying;
 * leaving it resumes. Dragging stops swaying and releasing starts it again, but on pages past the
 * free range without the full version, presses are ignored.
 */
using UnityEngine;


[RequireComponent (typeof (Rigidbody2D))]
[RequireComponent (typeof (Collider2D))]
public class LeafFloat : MonoBehaviour {
	
	public Collider2D ground;
	
	private float clockOffset;
	
	public float horizontalForceStrength = 2;
	public float verticalForceStrength = 2;
	
	bool sway = true;
	
	public float oscillationSpeed = 8;
	public float swayAngle = 23;

	// Use this for initialization
	void Start () {
		// A random phase keeps several leaves from swaying in step.
		clockOffset = Random.Range (0, 2 * Mathf.PI);
	}
	
	void FixedUpdate (){
		// The clock wraps to 0 through 2π, so the sine inputs stay small however long the scene
		// runs.
		float clock = Mathf.Repeat (Time.fixedTime * oscillationSpeed + clockOffset, 2*Mathf.PI);
		
		float wave1 = Mathf.Sin (clock);
		// Shifted from -1..1 into 0..1, so the lift never pulls downward; with 2 * clock it lifts
		// twice per side swing.
		float wave2 = (Mathf.Sin (Mathf.Repeat (2*clock + 1.25f*Mathf.PI, 2*Mathf.PI)) + 1)/2;
		
		float horizontalForce = (sway) ? horizontalForceStrength * Mathf.Sin (clock) : 0;
		float verticalForce = (sway) ? verticalForceStrength * wave2 : 0;
		
		rigidbody2D.AddForce (new Vector3 (horizontalForce, verticalForce, 0));
		
		if(sway){
			// Rotate adds to the current rotation each step, so tilt builds up over a swing rather
			// than being set.
			transform.Rotate(new Vector3(0,0,swayAngle * Mathf.Sin(clock)));
		}
		
	}
	
	void OnCollisionEnter2D(Collision2D col){
		if(col.collider == ground){
			sway = false;
		}
	}
	
	void OnCollisionExit2D(Collision2D col){
		if (col.collider == ground) {
			sway = true;
		}
	}
	
	void OnMouseDown(){
		// Pages are blocked from pageIndex equal to totalFreePages onward: with 3 free pages,
		// indices 0 to 2 respond and 3 is blocked.
		if(!InAppPurchaseHandler.instance.HaveFullVersion && InAppPurchaseHandler.instance.pageIndex > InAppPurchaseHandler.instance.totalFreePages - 1){
			Debug.Log("Blocking interaction - need full version.");
			return;
		}
		// Grabbing straightens the leaf.
		transform.rotation = Quaternion.identity;
	}
	
	void OnMouseDrag(){
		if(!InAppPurchaseHandler.instance.HaveFullVersion && InAppPurchaseHandler.instance.pageIndex > InAppPurchaseHandler.instance.totalFreePages - 1){
			Debug.Log("Blocking interaction - need full version.");
			return;
		}
		
		sway = false;
	}
	
	void OnMouseUp(){
		if(!InAppPurchaseHandler.instance.HaveFullVersion && InAppPurchaseHandler.instance.pageIndex > InAppPurchaseHandler.instance.totalFreePages - 1){
			Debug.Log("Blocking interaction - need full version.");
			return;
		}

		sway = true;
	}
}

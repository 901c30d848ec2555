/*
 * Lets a dragged item drop into a bucket. Entering the bucket's enter volume marks it as over the
 * bucket. It settles in when released there, or while falling during the 5 s after a release.
 * Settling puts it on layer 9 at a fixed depth; leaving the exit volume restores its depth and
 * layer 0.
 */
using UnityEngine;


[RequireComponent(typeof(Selectable))]
public class PlaceInBucket : MonoBehaviour {
	
	private Selectable selectable;
	
	/// <summary>
	/// Over the bucket versus settled in it; both are cleared only on leaving the exit volume.
	/// </summary>
	private bool withinBucket = false;
	private bool inBucket = false;
	
	public Collider2D bucketEnterVolume;
	public Collider2D bucketExitVolume;
	
	SpriteRenderer spriteRenderer;
	
	private float inBucketz = -5.6f;
	private float defaultz;

	private Rigidbody2D cachedRigidBody2D;

	float recentlyReleasedTimer = 0.0f;

	// Use this for initialization
	void Start () {
		defaultz = transform.position.z;
		spriteRenderer = GetComponent<SpriteRenderer>();
		selectable = GetComponent<Selectable>();

		cachedRigidBody2D = rigidbody2D;

		selectable.mouseReleasedEvent += OnMouseReleased;
	}

	void OnMouseReleased(){
		if(withinBucket){
			// Releasing outside the volume still starts the timer, so the item can settle if it
			// falls in within 5 s.
			EnterBucket();
		}
		recentlyReleasedTimer = 5.0f;
	}
	
	// Update is called once per frame
	void Update () {
		recentlyReleasedTimer -= Time.deltaTime;
		if(recentlyReleasedTimer > 0){
			if(withinBucket && !inBucket){
				// A negative y velocity means it is falling.
				if(cachedRigidBody2D.velocity.y < 0.0f){
					EnterBucket();
				}
			}
		}

	}

	void OnTriggerExit2D(Collider2D other) {
		if(other == bucketExitVolume){
			ExitBucket();
		}
	}
	
	void OnTriggerEnter2D(Collider2D other) {
		if(other == bucketEnterVolume){
			withinBucket = true;
		}
	}

	void EnterBucket(){
		inBucket = true;
		transform.position = new Vector3(transform.position.x, transform.position.y, inBucketz);
		gameObject.layer = 9;
	}
	
	void ExitBucket(){
		transform.position = new Vector3(transform.position.x, transform.position.y, defaultz);
		gameObject.layer = 0;
		withinBucket = false;
		inBucket = false;
	}
	
	void OnEnable(){
		// The first subscription is made in Start; this one follows a disable.
		if(selectable) selectable.mouseReleasedEvent += OnMouseReleased;
	}
	
	void OnDisable(){
		
		selectable.mouseReleasedEvent -= OnMouseReleased;
	}
}

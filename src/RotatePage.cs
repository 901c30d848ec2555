using UnityEngine;

/// <summary>
/// Plays the page curl. It rotates about Y while MeshMorpher bends the mesh, which shows the old
/// page snapshot from renderTexture. When done it raises PageTurnedEvent.
/// </summary>
public class RotatePage : MonoBehaviour {

	// Whether or not to rotate to the right or left
	public bool rotateDirectionForward = true;

	// Constants for when the rotation stops
	private const float endTimerStartValue = 2f;
	private float endTimer;

	// Constants to interpolate between use speed
	private const float startingSpeed = 20f;
	private const float endingSpeed = 60f;
	private bool rotating;
	private MeshMorpher meshMorpher;
	private Quaternion startingRotation;
	private Quaternion backwardsStartingRotation = Quaternion.Euler(0f, -115f, 0f);
	private Transform cachedTransform;

	// The camera that sees the current page
	private Camera mainCamera;
	// The camera used for our harmony page 
	public Camera harmonyCamera;

	// The texture that represents the current page
	private RenderTexture renderTexture;
	
	void Start () {
		endTimer = endTimerStartValue;
		cachedTransform = GetComponent(typeof(Transform)) as Transform;
		meshMorpher = GetComponent(typeof(MeshMorpher)) as MeshMorpher;
		meshMorpher.enabled = false;

		startingRotation = cachedTransform.rotation;

		mainCamera = Camera.main;
		// 768x1024 with no depth buffer.
		renderTexture = new RenderTexture(768, 1024, 0);
		renderer.material.mainTexture = renderTexture;
		// This string has to match a sorting layer name in the project exactly. An order of -100
		// draws the page behind the others on that layer.
		renderer.sortingLayerName = "Defualt";
		renderer.sortingOrder = -100;
	}

	void OnDestroy() {
		Destroy(renderTexture);
	}

	public bool IsRotating()
	{
		return rotating;
	}
	

	void Update () {
		if (rotating)
		{
			endTimer -= Time.deltaTime;
			
			float speed;
			// Lerp clamps t to 0..1. Forward speed therefore rises from 20 to 60 deg/s over the
			// first second, then holds at 60, covering about 100 degrees in 2 seconds. Backward
			// runs from 60 down to 20.
			if (rotateDirectionForward)
				speed = Mathf.Lerp(startingSpeed, endingSpeed, endTimerStartValue-endTimer);
			else 
				speed = Mathf.Lerp(endingSpeed, startingSpeed, endTimerStartValue-endTimer);

			// Rotating on the right direction
			if (rotateDirectionForward)
				cachedTransform.Rotate(new Vector3(0f, speed * Time.deltaTime, 0f));
			else
				cachedTransform.Rotate(new Vector3(0f, -speed * Time.deltaTime, 0f));
			
			if (endTimer < 0f)
			{
				Stop();
			}
		}
	}
	
	// Rendering the current page to the texture (which currently should have the last page captured)
	// That way the player will still see the old page, because no rendering after this has happened yet
	// We can now capture a new image and change the texture
	public void Render()
	{
		if (harmonyCamera)
			harmonyCamera.targetTexture = renderTexture;
		// harmonyCamera renders first so the main camera draws over it. Both targets are cleared
		// afterwards so the cameras draw to the screen again.
		mainCamera.targetTexture = renderTexture;
		RenderTexture.active = renderTexture;
		if (harmonyCamera)
			harmonyCamera.Render();
		mainCamera.Render();
		RenderTexture.active = null;
		mainCamera.targetTexture = null;
		if (harmonyCamera)
			harmonyCamera.targetTexture = null;
	}	
	
	/// <summary>
	/// The same steps as Render, but the targets stay set until FinishRender is called.
	/// </summary>
	public void StartRender()
	{
		if (harmonyCamera)
			harmonyCamera.targetTexture = renderTexture;
		mainCamera.targetTexture = renderTexture;
		RenderTexture.active = renderTexture;
		if (harmonyCamera)
			harmonyCamera.Render();
		mainCamera.Render();
	}

	public void FinishRender()
	{
		RenderTexture.active = null;
		mainCamera.targetTexture = null;
		if (harmonyCamera)
			harmonyCamera.targetTexture = null;
	}

	public void Play(bool rotateDirectionForward = true)
	{
		// Ignored while a rotation is running. Forward starts from the rotation captured in Start;
		// backward starts from -115 degrees on Y.
		if (!rotating)
		{
			// So we know which direction to rotate in
			this.rotateDirectionForward = rotateDirectionForward;
	
			renderer.enabled = true;

			endTimer = endTimerStartValue;
			
			// Set the page turning bezier to the right shape
			if (rotateDirectionForward)
			{
				cachedTransform.rotation = startingRotation;
				meshMorpher.morphBackwards = false;
				meshMorpher.SetMorphNormalized(.2f);
			}
			else
			{
				cachedTransform.rotation = backwardsStartingRotation;
				meshMorpher.morphBackwards = true;
				meshMorpher.SetMorphNormalized(.9f);
			}
				
			
			meshMorpher.enabled = true;
			
			// Rotate the page by 150ish degrees
			// The book also has translation, so there's probably a more elegant way to do this
			
			meshMorpher.m_OneLoopLength = endTimer;
			
			rotating = true;
		}
	}

	private void Stop()
	{
		// Reset the page's enable bezier
		endTimer = endTimerStartValue;
		// Always restores the forward starting rotation and hides the page before raising
		// PageTurnedEvent.
		cachedTransform.rotation = startingRotation;
		
		meshMorpher.enabled = false;
		
		meshMorpher.m_OneLoopLength = endTimer;
		rotating = false;	
		renderer.enabled = false;
		

		Events.instance.Raise(new PageTurnedEvent());
	}
}

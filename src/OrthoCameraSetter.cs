/*
 * Makes the attached camera orthographic and places it so a targetWidth by targetHeight area
 * starts at the world origin, with one world unit per target pixel vertically. It also publishes
 * that size through the static screenSize.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OrthoCameraSetter : MonoBehaviour {

	private Camera camera;
	private Transform transform;
	private static Vector2 screenSize_;
	public static Vector2 screenSize { get { return screenSize_; } }
	public int targetWidth = 1024;
	public int targetHeight = 768;
	
	void Start () 	
	{
		screenSize_ = new Vector2(targetWidth, targetHeight);
		Vector2 screenSize = OrthoCameraSetter.screenSize;
		
		// Set orthographic camera:
		camera = GetComponent<Camera>();
		camera.orthographic = true;
		camera.farClipPlane = 10000;
		camera.orthographicSize = screenSize.y/2;
		
		// Set camera position
		transform = GetComponent<Transform>();
		transform.position = new Vector3(screenSize.x/2, screenSize.y/2, -1500);
	}                             
}

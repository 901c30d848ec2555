/*
 * Sets the attached camera's aspect ratio when it starts, and offers an editor-only helper that
 * reads the Game view's size through reflection.
 */
using UnityEngine;

public class CameraAspect : MonoBehaviour {

    Camera myCam;
    /// <summary>
    /// Width divided by height; the default 0.75 gives a 3:4 portrait view, such as 768 by 1024.
    /// </summary>
    public float aspectRatio = 0.75f;

	// Use this for initialization
	void Start () {
        myCam = GetComponent<Camera>();
        myCam.aspect = aspectRatio;

	}

    public static Vector2 GetMainGameViewSize()
    {
        System.Type T = System.Type.GetType("UnityEditor.GameView,UnityEditor");
        // The method is non-public and static, so it is found with NonPublic and Static flags and
        // invoked with a null target.
        System.Reflection.MethodInfo GetSizeOfMainGameView = T.GetMethod("GetSizeOfMainGameView",System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        System.Object Res = GetSizeOfMainGameView.Invoke(null, null);
        return (Vector2)Res;
    }
	// Update is called once per frame
	void Update () {
	
	}
}

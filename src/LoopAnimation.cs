using UnityEngine;

/// <summary>
/// Forces the attached Animation to loop, if there is one.
/// </summary>
public class LoopAnimation : MonoBehaviour
{
    Animation animation;
	// Use this for initialization
	void Start () {
	animation = GetComponent<Animation>();
	    if(animation != null)
	    {
            animation.wrapMode = WrapMode.Loop;
            animation.Play();
	    }
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
}

using UnityEngine;

public class ChangeParentOnStart : MonoBehaviour {

	public Transform parentToChangeTo;
	// Use this for initialization
	void Start () {
	    // Assigning parent keeps the world pose; a null parent moves the object to the scene root.
	    transform.parent = parentToChangeTo;

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

using UnityEngine;

/// <summary>
/// Has no behaviour. Attaching it changes nothing.
/// </summary>
public class NewScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

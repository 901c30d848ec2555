using UnityEngine;


public class SoundPitchArray : MonoBehaviour {

    /// <summary>
    /// Four entries of 1 by default, set in the Inspector.
    /// </summary>
    public float[] Notes = {1,1,1,1};

    void Start () {
	
	}

    // Update is called once per frame
    void Update () {
	
	}

}

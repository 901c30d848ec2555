using UnityEngine;

public class MoveElement : Element 
{
    public Vector3 deltaVector;
    public Transform transformToMove;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void Play()
    {
        // Moves the target by the same offset every time it plays, so the moves add up.
        transformToMove.position += deltaVector;
    }
}

/*
 * Moves and scales this transform in local space toward fixed targets at rates chosen so that both
 * arrive after timeToReachEnd seconds, then clears isPlaying.
 */
using UnityEngine;

public class MoveToPositionAndScaleElement : Element {
    public Vector3 targetLocalPosition;
    public Vector3 targetLocalScale;
    public float timeToReachEnd = 1.0f;

    private float scaleRate;
    private float moveRate;
    
	// Use this for initialization
	void Start () 
	{
	
	}

    public override void Play()
    {
        this.isPlaying = true;
        float scaleDistance = Vector3.Distance(transform.localScale, targetLocalScale);
        float moveDistance = Vector3.Distance(transform.localPosition,targetLocalPosition);
        // Rates are distance per second; e.g. a distance of 4 over 2 seconds gives 2. A zero
        // timeToReachEnd gives an infinite or NaN rate.
        this.scaleRate = scaleDistance/timeToReachEnd;
        this.moveRate = moveDistance/timeToReachEnd;
    }

    // Update is called once per frame
	void Update () 
	{
	    if (this.isPlaying)
	    {
	        int targetsReached = 0;
	        if (transform.localPosition != targetLocalPosition)
	        {
	            transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetLocalPosition, moveRate*Time.deltaTime);
	        }
	        else
	        {
	            targetsReached++;
	        }
	        if (transform.localScale != targetLocalScale)
	        {
                transform.localScale = Vector3.MoveTowards(transform.localScale, targetLocalScale, scaleRate * Time.deltaTime);
            }
	        else
	        {
	            targetsReached++;
	        }
	        // A target is counted only in a frame where it was already reached before moving, so
	        // playback ends one frame after both land.
	        if (targetsReached == 2)
	        {
	            this.isPlaying = false;
	        }
	    }
	}
}

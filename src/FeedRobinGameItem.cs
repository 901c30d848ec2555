using UnityEngine;

[RequireComponent (typeof(Rigidbody2D))]
public class FeedRobinGameItem : MonoBehaviour
{
	public FeedRobinGame game;
	public bool isGoodFood = false;        // food rewards points
	public bool isBadFood = false;          // food stuns the robin
	public bool isBomb = false;              // food ends game

	private bool alreadyEnteredHead = false;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	// called automatically from unity physics 
	// when a falling item passes by the collider
	void OnTriggerEnter2D (Collider2D other)
	{
		
		if (other == game.robinMouth) {
			game.Eat (this);
		}
		else if (other == game.screenBottom) {
			game.Drop (this);
		}
		else if (other == game.robinHead) {
			// set off trigger to open robins mouth 
			// only do it once even if there are many items in queue
			if (!alreadyEnteredHead) {
				// The flag is set per item, so each falling item can open the mouth once.
				alreadyEnteredHead = true;
				game.openMouthSequence.Play ();
			}
		}

	}
}

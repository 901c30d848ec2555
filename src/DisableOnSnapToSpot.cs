/*
 * Reports a piece placed for the configured game type when this piece snaps, then hides the piece.
 */
using UnityEngine;

public class DisableOnSnapToSpot : MonoBehaviour {
	
	private SnapToSpot snapToSpot;

	public GameType gameType;

	// Use this for initialization
	void Awake () {
		snapToSpot = GetComponent<SnapToSpot>();
	}
	
	void OnEnable(){
		snapToSpot.snappedToSpotEvent += OnSnappedToSpot;
	}
	
	void OnDisable(){
		snapToSpot.snappedToSpotEvent -= OnSnappedToSpot;
	}
	
	void OnSnappedToSpot(){
		PiecePlacedEvent eve = new PiecePlacedEvent();
		eve.gameType = gameType;
		Events.instance.Raise(eve);
		
		gameObject.SetActive(false);
	}
}

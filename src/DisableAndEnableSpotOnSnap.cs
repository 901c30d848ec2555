/*
 * On a snap, reports a placed piece, shows the target spot, jiggles it when it has a Jiggle
 * component and hides this piece.
 */
using UnityEngine;

public class DisableAndEnableSpotOnSnap : MonoBehaviour {
	
	private SnapToSpot snapToSpot;
	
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
		Events.instance.Raise(new PiecePlacedEvent());

		snapToSpot.spot.gameObject.SetActive(true);
		
		Jiggle jiggle = snapToSpot.spot.GetComponent<Jiggle>();
		
		if(jiggle != null){
			jiggle.StartJiggle();
		}
		
		// Deactivating runs OnDisable, which unsubscribes, so this handler fires once per
		// activation.
		gameObject.SetActive(false);
	}
}

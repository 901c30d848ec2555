/*
 * Plays one bottle sequence per placed piece, in array order.
 */
using UnityEngine;

public class CreateBottlesOnPointScored : MonoBehaviour {

	public Sequence[] bottleSequences;
	
	private int currentPoint = -1;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable(){
		Events.instance.AddListener<PiecePlacedEvent>(OnPointScored);
	}
	
	void OnDisable(){
		Events.instance.RemoveListener<PiecePlacedEvent>(OnPointScored);
	}

	void OnPointScored(PiecePlacedEvent eve){
		// The counter starts at -1, so the first event plays sequence 0; events beyond the array
		// length do nothing.
		currentPoint++;
		if (currentPoint < bottleSequences.Length) {
			bottleSequences[currentPoint].Play();
		}
	}
}

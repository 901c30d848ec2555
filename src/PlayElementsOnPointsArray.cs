/*
 * Plays the next element of elements each time a PiecePlacedEvent with a matching gameType
 * arrives. With buffer set, elements queue in bufferList, and Update starts each one only after
 * the one ahead stops reporting isPlaying.
 */
using UnityEngine;
using System.Collections.Generic;
public class PlayElementsOnPointsArray : MonoBehaviour {

	public Element[] elements = new Element[2];
	public GameType gameType;
	public bool buffer;

	private List <Element> bufferList = new List<Element>(); 

	int counter;
	private void OnPiecePlaced (PiecePlacedEvent eve) {
		if(eve.gameType == gameType && counter < elements.Length) {
			if(buffer) {
				bufferList.Add(elements[counter]);
				// Only the first queued element starts at once, and later ones wait for Update.
				if(bufferList.Count == 1) {
					bufferList[0].Play ();
				}
			} else {
				elements[counter].Play ();
			}
			// Placements past the last element play nothing.
			counter++;
			Debug.Log ("adding to buffer");
		}

	}

	void Update () {
		if(bufferList.Count > 0) {
			if(!bufferList[0].isPlaying) {
				bufferList.RemoveAt(0);
				if(bufferList.Count > 0) {
					bufferList[0].Play ();
					Debug.Log ("playing second element");
				}
			}
		}
	}

	void OnEnable () {
		Events.instance.AddListener<PiecePlacedEvent> (OnPiecePlaced);
	}

	void OnDisable () {
		Events.instance.RemoveListener<PiecePlacedEvent> (OnPiecePlaced);
	}
}

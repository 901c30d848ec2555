/*
 * Keeps one record per spot of which pearl occupies it; the record is sized from the spot list in
 * Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class PearlArray : MonoBehaviour {

	public List<Transform> pearlSpots;
	private GameObject[] pearlsPlaced;

	// Use this for initialization
	void Awake () {
		pearlsPlaced = new GameObject[pearlSpots.Count];
	}

	public void SetPearlPlaced(int i, GameObject go){
		pearlsPlaced[i] = go;
	}

	public GameObject GetPearlPlaced(int i){
		// Out of range indices return null, the same answer as an empty spot.
		if(i >= 0 && i < pearlsPlaced.Length){
			return pearlsPlaced[i];
		}else{
			return null;
		}
	}
}

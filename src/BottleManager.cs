/*
 * Spawns a fixed number of bottles in a row and owns the list that fixes their slots. After a
 * bottle is removed, every remaining bottle recomputes its slot so the row closes the gap.
 */
using UnityEngine;
using System.Collections.Generic;

public class BottleManager : MonoBehaviour {

	public List<Bottle> bottleList;
	public Sequence bottleAnim;
	public GameObject bottlePrefab;
	public FireArray fireArray;
	public int bottleAmount = 13;

	public void Start(){
		for (int i = 0; i < bottleAmount; i++) {
			GameObject spawned = Instantiate(bottlePrefab, this.transform.position,Quaternion.identity) as GameObject;
			// Each bottle starts 8 units further left, matching the spacing Bottle uses when it
			// settles into its slot.
			spawned.transform.position -= new Vector3(8 * i, 0, 0);
			spawned.transform.parent = transform.parent;

			Bottle b = spawned.GetComponent<Bottle>();
			b.Init(this, fireArray);

			b.BottlePourSequence = bottleAnim;

		}
	}
	
	public void ProperlyRemove(Bottle bottle){
		bottleList.Remove(bottle);
		foreach(Bottle b in bottleList){
			b.ReStack();
		}
	}
}

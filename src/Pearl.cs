/*
 * Slides a pearl along a string of spots until it stops against the next placed pearl or at the
 * last spot, then claims that spot. Attach must run first; it puts the pearl on spot 0 with index
 * -1.
 */
using UnityEngine;

public class Pearl : MonoBehaviour {


	private PearlArray pearlArray;
	
	private bool sliding;
	private int index = 0;

	public SoundElement attachSound;

	public void Attach(PearlArray pearlArray){
		this.pearlArray = pearlArray;
		transform.position = pearlArray.pearlSpots[0].position; 
		sliding = true;
		index = -1;
		if(attachSound){
			attachSound.Play();
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(sliding){
			// If the spot ahead is taken, the pearl stops at its current one; with index -1 spot 0
			// is already full, so it stops without being placed or raising an event.
			if (pearlArray.GetPearlPlaced(index+1) != null) {
				if(index == -1){
					sliding = false;
				}else{
					FinishSliding();
				}
			}else{
				// Moves 14 units per second; the exact position match happens because MoveTowards
				// lands on the target rather than overshooting it.
				transform.position = Vector3.MoveTowards(transform.position, pearlArray.pearlSpots[index+1].position, 14.0f * Time.deltaTime);
				if(transform.position == pearlArray.pearlSpots[index+1].position){
					// With 5 spots, reaching spot 4 leaves index at 4 and places the pearl there.
					if(index >= pearlArray.pearlSpots.Count - 2){
						index ++;
						FinishSliding();
					}else{
						index ++;
					}
				}
			}
		}
	}

	private void FinishSliding(){
		Debug.Log(index);
		pearlArray.SetPearlPlaced(index, gameObject);
		sliding = false;
		Events.instance.Raise(new PiecePlacedEvent());
	}
}

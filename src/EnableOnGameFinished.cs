/*
 * Activates a chosen object when any game finishes, whatever its type, and can restart that
 * object's sequence.
 */
using UnityEngine;

public class EnableOnGameFinished : MonoBehaviour {

	public GameObject objectToEnable;
	
	public bool reenableSequenceIfAvailable = true;

	// Use this for initialization
	protected void Start () {

	}

	protected void OnEnable(){
		Events.instance.AddListener<GameFinishedEvent>(OnGameFinished);
	}
	
	protected void OnDisable(){
		Events.instance.RemoveListener<GameFinishedEvent>(OnGameFinished);
	}

	void OnGameFinished(GameFinishedEvent e){
		objectToEnable.SetActive(true);

		if (reenableSequenceIfAvailable) {
			Sequence s = objectToEnable.GetComponent<Sequence>();

			// The object may carry no Sequence; then only activation happens.
			if(s){
				s.ReEnable();
			}
		}
	}
}

/*
 * Plays one element, and optionally stops another, when a game of the configured type finishes.
 */
using UnityEngine;

public class PlayElementOnGameFinish : MonoBehaviour {

	public Element elementToPlay;
	public Element elementToStop;
	public GameType gameType;

	// Use this for initialization
	protected void Start () {
		if(elementToPlay == null){
			// Without an assigned element, the one on this object is played.
			elementToPlay = GetComponent<Element>();
		}
	}
	
	protected void OnEnable(){
		Events.instance.AddListener<GameFinishedEvent>(OnGameFinished);
	}
	
	protected void OnDisable(){
		Events.instance.RemoveListener<GameFinishedEvent>(OnGameFinished);
	}
	
	void OnGameFinished(GameFinishedEvent e){
		if(e.gameType == this.gameType){
			Debug.Log("game finished called");
			if(elementToStop != null){
				elementToStop.Stop();
			}

			elementToPlay.Play();
		}
	}
}

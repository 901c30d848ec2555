/*
 * Counts placed pieces for one game type and raises the finish event when the count reaches the
 * goal; every other count raises an inert event instead.
 */
using UnityEngine;

public class GameFinish : MonoBehaviour {

	public GameType gameType;
	public int piecesNeededToFinish = 12;
	
	private int piecesHad;

	void OnEnable(){
		Events.instance.AddListener<PiecePlacedEvent>(OnPiecePlaced);
	}
	void OnDisable(){
		Events.instance.RemoveListener<PiecePlacedEvent>(OnPiecePlaced);
	}

	void OnPiecePlaced(PiecePlacedEvent e){
		if(e.gameType == this.gameType){
			piecesHad++;

			// Equality, not at least: with 12 needed, piece 12 finishes and a 13th counts as
			// inert.
			if(piecesHad == piecesNeededToFinish){
				GameFinishedEvent finish = new GameFinishedEvent();
				finish.gameType = this.gameType;
				Events.instance.Raise(finish);
			}else{
				InertPiecePlacedEvent inert = new InertPiecePlacedEvent();
				inert.gameType = this.gameType;
				Events.instance.Raise(inert);
			}
		}
	}
}

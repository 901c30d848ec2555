/*
 * Turns a SnapToSpot snap into a PiecePlacedEvent that carries this object and its gameType.
 */
using UnityEngine;

[RequireComponent(typeof(SnapToSpot))]

public class ScoreOnSnap : MonoBehaviour {

    public SnapToSpot snapToSpot;

    public GameType gameType;

    void Awake()
    {
        if(snapToSpot == null)
        {
            // The inspector reference is used if set; otherwise the required SnapToSpot on this
            // object is used.
            snapToSpot = GetComponent<SnapToSpot>();
        }
        snapToSpot.snappedToSpotEvent += HandleSnap;

    }

	// Use this for initialization
	void Start () 
    {

	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    void HandleSnap()
    {
        PiecePlacedEvent e = new PiecePlacedEvent();
        e.objectPlaced = gameObject;
        e.gameType = gameType;

        Events.instance.Raise(e);
    }

}

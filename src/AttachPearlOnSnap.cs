/*
 * When SnapToSpot on this object reports a snap, snapping is switched off and the Pearl component
 * attaches itself to the assigned pearlArray.
 */
using UnityEngine;

public class AttachPearlOnSnap : MonoBehaviour
{
	SnapToSpot snapToSpot;
	Pearl pearl;
	public PearlArray pearlArray;
	
	void Awake()
	{
		snapToSpot = GetComponent<SnapToSpot>();
		pearl = GetComponent<Pearl>();
	}
	
	void OnEnable()
	{
		snapToSpot.snappedToSpotEvent += OnSnappedToSpot;
	}
	
	void OnDisable()
	{
		snapToSpot.snappedToSpotEvent -= OnSnappedToSpot;
	}
	
	void OnSnappedToSpot()
	{
		snapToSpot.enabled = false;
		pearl.Attach(pearlArray);
	}
}

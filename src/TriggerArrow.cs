/*
 * Shows the arrow on OnTrig and hides it on OnTrigExit or two seconds after each OnTrig call,
 * including timers from earlier calls.
 */
using UnityEngine;
using UniRx;
using System;

public class TriggerArrow : MonoBehaviour
{
	public GameObject arrow;
	Subject<bool> unArrow = new Subject<bool> ();

	// Use this for initialization
	void Start ()
	{
		arrow.SetActive (false);
		unArrow.Delay (TimeSpan.FromSeconds (2)).Subscribe (_ => 
			{
				arrow.SetActive (false);
			}
		);
	}

	void OnTrig (string what)
	{
		arrow.SetActive (true);
		unArrow.OnNext (true);
	}

	void OnTrigExit (string what)
	{
		arrow.SetActive (false);
	}
}

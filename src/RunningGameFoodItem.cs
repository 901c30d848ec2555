using UnityEngine;

/// <summary>
/// Behaviour for running-game food items; it does nothing yet.
/// </summary>
public class RunningGameFoodItem : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}

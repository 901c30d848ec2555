/*
 * Flag that FoodControl sets and reads to tell good food from bad.
 */
using UnityEngine;
using UniRx;

public class FoodQuality : ObservableMonoBehaviour
{
	public bool good;
}

/*
 * Offers food choices on the spawn points and reacts to placements. On each PageStartEvent it
 * collects the Good and Bad foods under this object and the spawn points beside it, shuffles both
 * lists and shows a set. On each PiecePlacedEvent it shows a fresh set and plays a reaction chosen
 * by the placed object's FoodQuality flag. animState keeps a running balance of good versus bad
 * placements, and that balance picks the idle animation.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UniRx;

public class FoodControl : MonoBehaviour
{

	public List<GameObject> goodFood = new List<GameObject>();
	int goodIndx;
	public List<GameObject> badFood = new List<GameObject>();
	int badIndx;
	public List<Transform> spawnTargets = new List<Transform>();
	int animState;

	// Use this for initialization
	void Start ()
	{
		Events.instance.AddListener<PiecePlacedEvent> (PlaceSuccessEvent);
		Events.instance.AddListener<GameFinishedEvent> (GameEnd);
		Events.instance.AddListener<PageStartEvent> (Init);
	}

	void OnDestroy ()
	{
		Events.instance.RemoveListener<PiecePlacedEvent> (PlaceSuccessEvent);
		Events.instance.RemoveListener<GameFinishedEvent> (GameEnd);
		Events.instance.RemoveListener<PageStartEvent> (Init);
	}

	void Init (PageStartEvent e)
	{
		badFood = BuildList ("Bad");
		goodFood = BuildList ("Good");

		spawnTargets = SpawnPoints ();
		goodFood.Shuffle ();
		badFood.Shuffle ();

		HideFood ();
		Show3 ();
	}

	void OnEnable ()
	{
	}

	List<GameObject> BuildList (string name)
	{
		var children = gameObject.GetComponentsInChildren<Transform> ();
		var matches = from child in children 
			where child.gameObject.name == name 
			select child.gameObject;


		// First throws if no child has the given name; GetComponentsInChildren also returns the
		// matched object itself, and only objects with FoodQuality are kept.
		var prefabs = matches.First ().gameObject.GetComponentsInChildren<Transform> ()
			.Select (child => child.gameObject);
		List<GameObject> fillList = new List<GameObject> ();
		foreach (GameObject child in prefabs) {
			if (child.GetComponent<FoodQuality> () != null) {
				fillList.Add (child);
			}

		}
		return fillList;
	}

	List<Transform> SpawnPoints ()
	{
		var points = transform.parent.FindChild ("SpawnPoints");
		var list = from point in points.GetComponentsInChildren<Transform> () 
			where point.name != points.name 
								select point;
		return new List<Transform> (list);
	}

	void PlaceSuccessEvent (PiecePlacedEvent e)
	{
		// HideFood resets each listed food's flag from its list before the placed object's flag is
		// read below.
		HideFood ();
		Show3 ();
		if (e.objectPlaced.GetComponent<FoodQuality> ().good) {
			GoodFood ();
		} else {
			BadFood ();
		}
	}

	void GameEnd (GameFinishedEvent e)
	{
	}

	void HideFood ()
	{
		foreach (var food in goodFood) {
			if (food.gameObject != null) {
				food.gameObject.SetActive (false);
				food.GetComponent<FoodQuality> ().good = true;
			}
		}
		foreach (var food in badFood) {
			if (food.gameObject != null) {
				food.gameObject.SetActive (false);
				food.GetComponent<FoodQuality> ().good = false;
			}
		}
	}

	void Show3 ()
	{
		// Range with ints excludes the maximum, so good food goes to slot 0 or 1 and every other
		// spawn point gets bad food.
		int goodSlot = UnityEngine.Random.Range (0, 2);
		int i = 0;
		for (i = 0; i < spawnTargets.Count; i++) {
			Transform spawnPoint = spawnTargets [i];
			GameObject food;
			if (i == goodSlot) {
				food = goodFood.CircularNext (ref goodIndx);
			} else {
				food = badFood.CircularNext (ref badIndx);
			}
			food.transform.position = spawnPoint.position;
			food.SetActive (true);
		}

	}

	void GoodFood ()
	{
		var idle = RegisterElement.Get ("IdleAnim");
		var belly = RegisterElement.Get ("BellyRubAnim");
		// The balance before this call decides: starting from 0, the first two good placements
		// return to IdleAnim and the third, at state 2, to SatisfiedAnim; BadFood mirrors this
		// with BloatAnim at -2.
		if (animState >= 2) {
			idle = RegisterElement.Get ("SatisfiedAnim");
		}
		animState++;
		AnimFood (belly, idle);
	}

	void AnimFood (Element reaction, Element idle)
	{
		reaction.Play ();
		var disposables = new CompositeDisposable ();
		// Plays idle once, when the reaction animation reports it stopped, then disposes itself so it
		// never fires again.
		reaction.OnIsPlaying.Where (val => !val).Subscribe (e => 
			{
				idle.Play ();
				print ("Idle");
				disposables.Dispose ();
			}
		).AddTo (disposables);
	}

	void BadFood ()
	{
		var idle = RegisterElement.Get ("IdleAnim");
		var bad = RegisterElement.Get ("BadAnim");
		if (animState <= -2) {
			idle = RegisterElement.Get ("BloatAnim");
		}
		animState--;
		AnimFood (bad, idle);
	}

}

/*
 * Runs a catch-the-falling-food round. Coroutines spawn items at a growing speed, and each item
 * reports back through Eat or Drop when its trigger touches the robin's mouth or the screen
 * bottom. The score properties push each new count into a Subject and an on-screen counter. Checks
 * subscribed in Start end the round when the chocolate count hits its target or lives reach zero,
 * and win it when the veggie count hits its target. GameOver stops spawning and clears items;
 * GameStart resets the counters and restarts both coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UniRx;

public class FeedRobinGame : MonoBehaviour
{
	private const int totalHitPoints = 3;
	private float elapsedTime = 0;
	private int currentHitPoints = totalHitPoints;

	private float gameStartTime = 0;
	private int score = 0;

	public GameObject robin;
	public Collider2D robinMouth;
	public Collider2D robinHead;
	public Collider2D screenBottom;

	public List<FeedRobinGameItem> veggieItemPrefabs = new List<FeedRobinGameItem>();
	public List<FeedRobinGameItem> goodItemPrefabs = new List<FeedRobinGameItem>();
	public List<FeedRobinGameItem> badItemPrefabs = new List<FeedRobinGameItem>();

	private float currentFallSpeed = 20.8f;
	private float fallSpeedMutiplyer = 1.53f;
	public float spawnInterval = 2f;
	private int allItmIdx;
	public List<FeedRobinGameItem> allItems = new List<FeedRobinGameItem>();

	public Sequence gameOverSequence;
	public Sequence eatingSequence;
	public Sequence openMouthSequence;
	public Sequence disappointedSequence;
	public Sequence eatHappySequence;
	public Element idleElement;

	Subject<int> obsVeg = new Subject<int>();
	Subject<int> obsCho = new Subject<int>();
	Subject<int> obsLife = new Subject<int>();

	public GameObject AERobin2;
	public GameObject AErRbin1;

	CompositeDisposable disp = new CompositeDisposable();
	CompositeDisposable heroClean = new CompositeDisposable();


	bool gameIsOver;
	public CatlikeCoding.TextBox.TextBox missedFoodNumText;
	public CatlikeCoding.TextBox.TextBox scoreText;
	public Transform dropBoundsLeft;
	public Transform dropBoundsRight;

	public SpawnInLine veggie;
	public SpawnInLine choco;
	public SpawnInLine lifes;
	int _vegScore;
	int _choScore;
	int _lifeScore;

	public MoveWithClick moveRobin;

	public GameObject replayBtn;

	/// <summary>
	/// Every assignment, including ++ and --, publishes the new value to obsVeg so the win check
	/// runs, and copies it into the veggie display.
	/// </summary>
	int vegScore { 
		get { return _vegScore; } 
		set {
			_vegScore = value;
			obsVeg.OnNext (value);
			veggie.dispValue = value;
		}
	}

	int choScore { 
		get { return _choScore; } 
		set {
			print (string.Empty + value + "-" + choco.numToGen);
			_choScore = value;
			obsCho.OnNext (value);
			choco.dispValue = value;
		}
	}

	int lifeScore { 
		get { return _lifeScore; } 
		set {
			_lifeScore = value;
			obsLife.OnNext (value);
			lifes.dispValue = value;
		}
	}
	void Start ()
	{
		GameStart ();
		// The backing fields are copied straight from the displays after GameStart's reset,
		// without the setters, so nothing is published.
		_lifeScore = lifes.dispValue;
		_vegScore = veggie.dispValue;
		_choScore = choco.dispValue;



		// The flags are set on the prefabs, so every spawned copy carries them: veggie prefabs
		// count as good food, goodItemPrefabs as stunning bad food and badItemPrefabs as bombs.
		veggieItemPrefabs.ForEach (prefab => prefab.isGoodFood = true);
		goodItemPrefabs.ForEach (prefab => prefab.isBadFood = true);
		badItemPrefabs.ForEach (prefab => prefab.isBomb = true);


		var f = from v in veggieItemPrefabs 
			select v;
		var c = from g in goodItemPrefabs 
			select g;
		var s = from b in badItemPrefabs 
			select b;
		// Union drops repeats, so a prefab listed twice gets only one slot in the spawn cycle.
		var union = f.Union (c).Union (s);
		allItems.AddRange (union);

		// randomize prefabs
		allItems.Shuffle ();


		// Matches only on equality, for example the third bad item when numToGen is 3.
		obsCho.Where (x => x == choco.numToGen).Subscribe (_ => 
			{
				Override (disappointedSequence);
				print ("choco");
				GameOver ();	
			}
		);

		obsLife.Where (x => x == 0).Subscribe (_ => 
			{
				GameOver ();
				Override (disappointedSequence);
				print ("life");
			}
		);
		obsVeg.Where (x => x == veggie.numToGen).Subscribe (_ => 
			{
				GameWin ();
			}
		);
		replayBtn.SetActive (false);
	}

	void GameWin ()
	{
		// Interval repeats every 4 seconds until the game starts again or is destroyed, so the hero
		// animation is replayed until then.
		var tim = Observable.Interval (TimeSpan.FromSeconds (4));
		tim.Subscribe (_ => 
			{
			FullAnimStop ();
			var elem = RegisterElement.Get ("RobinHero");
			AERobin2.SetActive (true);
			elem.Play ();
			}
		).AddTo (heroClean);
		GameOver ();
		print ("IQIN");
	}

	void OnDestroy ()
	{
		heroClean.Dispose ();
		disp.Dispose ();
	}

	/// <summary>
	/// GameOver stops this by name, which works because GameStart starts it with the same string.
	/// </summary>
	IEnumerator DoSpawnItem ()
	{
		while (true) {
			yield return new WaitForSeconds (spawnInterval);
			SpawnNext ();
		}
	}

	IEnumerator IncreaseDifficulty ()
	{
		while (true) {
			yield return new WaitForSeconds (15);
			// After the first 15 seconds, the fall speed of 20.8 becomes about 31.8 and the
			// 2-second spawn interval becomes 1.91 seconds.
			currentFallSpeed *= fallSpeedMutiplyer;
			spawnInterval *= 0.955f;
		}
	}

	void FullAnimStop ()
	{
		gameOverSequence.Stop ();
		eatingSequence.Stop ();
		openMouthSequence.Stop ();
		disappointedSequence.Stop ();
		eatHappySequence.Stop ();
	}

	void Override (Sequence seq)
	{
		FullAnimStop ();
		seq.Play ();
	}

	void EatGood ()
	{
		eatHappySequence.Play ();
		vegScore++;
	}

	void EatBad ()
	{
		eatingSequence.Play ();
		choScore++;
		// Disposing the old container cancels a pending un-stun timer, so a second bad item
		// restarts the full 1.5-second stun.
		disp.Dispose ();
		disp = new CompositeDisposable ();
		moveRobin.stunned = true;
		Observable.Timer (TimeSpan.FromSeconds (1.5)).Subscribe (_ => 
			{
				moveRobin.stunned = false;
			}
		).AddTo (disp);
	}

	void EatBomb ()
	{
		gameOverSequence.Play ();
		GameOver ();
	}

	void SpawnNext ()
	{
		Vector3 spawnPosition = Vector3.Lerp (dropBoundsLeft.position, dropBoundsRight.position, 0.5f);
		spawnPosition.x = UnityEngine.Random.Range (dropBoundsLeft.position.x, dropBoundsRight.position.x);

		var itemPrefab = allItems.CircularNext (ref allItmIdx);

		var item = Instantiate (itemPrefab, spawnPosition, Quaternion.identity) as FeedRobinGameItem;

		item.transform.parent = transform;

		item.rigidbody2D.velocity = Vector2.up * -currentFallSpeed;

		item.game = this;
	}

	public void Eat (FeedRobinGameItem item)
	{	
		// The checks run in this order, so an item with no flag set counts as a bomb.
		if (item.isGoodFood) {
			EatGood ();
		}
		else if (item.isBadFood) {
			EatBad ();
		}
		else {
			EatBomb ();
		}
		Destroy (item.gameObject);
	}

	public void Drop (FeedRobinGameItem item)
	{
		// if it's a good item and it reached the bottom of the screen,
		// the player loses a life
		if (item.isGoodFood) {
			lifeScore--;
		}
		Destroy (item.gameObject);
	}

	void GameOver ()
	{
		gameIsOver = true;
		currentHitPoints = 0;
		StopCoroutine ("DoSpawnItem");
		StopCoroutine ("IncreaseDifficulty");

		//destroy active food items
		var objectsInScene = FindObjectsOfType (typeof(FeedRobinGameItem));
		foreach (FeedRobinGameItem obj in objectsInScene) {
			Destroy (obj.gameObject);
		}
		replayBtn.SetActive (true);

	}

	void GameStart ()
	{
		// A new container is created because a disposed CompositeDisposable would immediately
		// dispose anything added to it later.
		heroClean.Dispose ();
		heroClean = new CompositeDisposable ();
		ResetGame ();
		StartCoroutine ("DoSpawnItem");
		StartCoroutine ("IncreaseDifficulty");
		gameStartTime = Time.time;
		gameIsOver = false;
	}

	void ResetGame ()
	{
		choco.ResetValue ();
		veggie.ResetValue ();
		lifes.ResetValue ();
		currentFallSpeed = 20.8f;
		spawnInterval = 2f;
		replayBtn.SetActive (false);
		AErRbin1.SetActive (true);
		idleElement.Play ();
	
	}


}

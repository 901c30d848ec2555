/*
 * Spawns scrolling background objects from pools on fixed timers and returns them to the pool once
 * they pass a despawn line. StartSpawner's timers place road, roadside, flying and bike objects
 * and record each one in backBounds or frontBounds. A separate 5-second timer from Start despawns
 * back-list objects left of despawnBack and front-list objects right of despawnFront. StopSpawner
 * ends the spawn timers and tells road objects to stop.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UniRx;

public class SpawnBG : ObservableMonoBehaviour
{
	public List<Transform> onRoadStationary = new List<Transform>();
	int onRoadSt;
	public List<Transform> flying = new List<Transform>();
	int flyingIdx;
	public List<Transform> onRoadSlow = new List<Transform>();
	public List<Transform> sideRoad = new List<Transform>();
	int sideRoadIdx;

	public Transform onRoadPoint;
	public Transform sideRoadPoint;
	public Transform flyingPoint;
	public Transform bikePoint;
	public Transform backgroundObj;

	// velocities
	public float stationaryVel = 0.9f;
	public float flyingVel = 0.9f;
	public float passingVel = 0.9f;
	private CompositeDisposable disposal = new CompositeDisposable ();
	CompositeDisposable boundsClean = new CompositeDisposable ();
	Subject<Unit> onDispose = new Subject<Unit> ();
	public Transform despawnBack; 
	public Transform despawnFront; 

	List<Transform> backBounds  = new List<Transform> ();
	List<Transform> frontBounds  = new List<Transform> ();

	// Use this for initialization
	public override void Start ()
	{
		onRoadSlow.Shuffle ();
		onRoadStationary.Shuffle ();
		flying.Shuffle ();
		sideRoad.Shuffle ();
		PoolManager.imParent = transform;
		PoolManager.AddList (onRoadStationary, 2);
		PoolManager.AddList (flying, 1);
		PoolManager.AddList (sideRoad, 1);
		PoolManager.AddList (onRoadSlow, 1);
		StartSpawner ();
		// Despawn checks every 5 seconds; this timer is not tied to the spawner's disposal, so it
		// keeps running after StopSpawner until this object is destroyed.
		var tim = Observable.Interval (TimeSpan.FromSeconds (5));
		tim.Subscribe (_ => 
			{
			Func<Transform, bool> pred = (Transform t) =>
				{
					if (despawnBack.position.x > t.position.x) {
						return true;
					} else {
						return false;
					}
				};
			CheckBounds (backBounds, pred);
			}
		).AddTo (boundsClean);
		tim.Subscribe (_ => 
			{
			Func<Transform, bool> pred = (Transform t) =>
				{
					if (despawnFront.position.x < t.position.x) {
						return true;
					} else {
						return false;
					}
				};
			CheckBounds (frontBounds, pred);
			}
		).AddTo (boundsClean);
		base.Start ();
	}

	/// <summary>
	/// Takes a pooled copy, places and parents it at the spawn point and gives it a purely
	/// horizontal velocity, so the object needs a Rigidbody2D.
	/// </summary>
	Transform SpawnItm (Transform prefab, Transform point, float velocityX)
	{
		Transform spawned = PoolManager.Spawn (prefab);
		spawned.position = point.position;
		spawned.parent = point;
		var rb = spawned.gameObject.GetComponent<Rigidbody2D> ();
		rb.velocity = new Vector3 (velocityX, 0, 0);
		print ("Spawned: " + spawned.name);
		return spawned;
	}

	public void StopSpawner ()
	{
		// The signal goes out before disposal, because disposing first would remove the
		// subscriptions that call Kill.
		onDispose.OnNext (new Unit ());
		disposal.Dispose ();
	}

	public void StartSpawner ()
	{
		// Disposing the old subscriptions first keeps a repeated call from doubling every timer.
		disposal.Dispose ();
		disposal = new CompositeDisposable ();


		// Road objects spawn every 5 seconds, roadside 10, flying 15 and bike 21.
		var on_road_interval = Observable.Interval (TimeSpan.FromSeconds (5));
		on_road_interval.Subscribe (x =>
			{
				var on_road = SpawnItm (onRoadStationary.CircularNext (ref onRoadSt), onRoadPoint, stationaryVel);
				var msgr = on_road.gameObject.GetComponent<MsgOnCollide> ();
				backBounds.Add(on_road);
				// Each road spawn adds one more Kill hook to the shared onDispose, held until
				// StopSpawner; an object without MsgOnCollide is skipped.
				onDispose.Subscribe (_ =>
					{
						if (msgr != null)
						{
							msgr.Kill ();
						}
					}
				).AddTo (disposal);
			}
		).AddTo (disposal);




		var road_side = Observable.Interval (TimeSpan.FromSeconds (10));

		road_side.Subscribe (_ =>
			{
				// Roadside objects get no velocity: they move by following backgroundObj, and they
				// sit at z 5.
				Transform side = PoolManager.Spawn (sideRoad.CircularNext (ref sideRoadIdx));
				side.parent = sideRoadPoint;
				side.position = new Vector3(sideRoadPoint.position.x, sideRoadPoint.position.y, 5);
				FolowInOneDirection fIOD = side.gameObject.GetComponent<FolowInOneDirection>();
				fIOD.targetToFollow = backgroundObj;
				fIOD.Init();
				backBounds.Add(side);

			}
		).AddTo (disposal);

		var flying_interval = Observable.Interval (TimeSpan.FromSeconds (15));
		flying_interval.Subscribe (_ =>
			{
				Transform flyer = SpawnItm (flying.CircularNext (ref flyingIdx), flyingPoint , flyingVel);
				frontBounds.Add(flyer);
			}
		).AddTo (disposal);



		var bicycle = Observable.Interval (TimeSpan.FromSeconds (21));
		bicycle.Subscribe (_ =>
			{
				// Always uses the first entry of the shuffled onRoadSlow, so every bike in a run
				// is the same prefab, picked at start.
				Transform bike = SpawnItm(onRoadSlow[0], bikePoint, passingVel);
				frontBounds.Add(bike);
			}
		).AddTo (disposal);

	}

	public override void OnDestroy ()
	{
		StopSpawner ();
		boundsClean.Dispose ();
		base.OnDestroy ();
	}

	void CheckBounds (List<Transform> bound, Func<Transform, bool> predicate)
	{
		// Destroyed objects compare equal to null in Unity and are dropped first; matches are
		// collected before removal because a List cannot change while it is being enumerated.
		bound.RemoveAll (item => item == null);
		List<Transform> destroyMe = new List<Transform> ();
		foreach (var item in bound)
		{
			if (predicate (item)) {
				destroyMe.Add (item);
			}
		}
		foreach(var item in destroyMe){
			bound.Remove (item);
			PoolManager.Despawn (item);
		}
	}
}

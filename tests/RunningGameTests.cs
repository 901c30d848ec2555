/*
 * Builds the running game's scene by hand and drives it with simulated clicks and time. The scene
 * has a runner with jump and run animations, a spawner with pooled props at road, side, flying and
 * bike points, and a display of items passed. The tests check jumping, hits, gate passes, the
 * powerup and spawn timing. Build must run first in each test, because it fills the shared fields
 * that Y and the assertions read. RunTo takes absolute scene times, so each test's checkpoints
 * only hold in the order they are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The running game, in a scene that plays its page prefab's part: the runner at (-5, -2), props from the right.</summary>
public class RunningGameTests : EngineTest
{
	/// <summary>
	/// Adds each element's name to a static list before the base Play, so tests can check which
	/// animations started and in what order. The list is shared by every test, which is why Build
	/// clears it.
	/// </summary>
	public class Anim : AfterEffectElement { public static List<string> played = new List<string>(); public override void Play() { played.Add(name); base.Play(); } }

	RunningRobin runner;
	SpawnBG spawner;
	Anim jump, run, bg, powerup;
	Transform background, road, side, fly, bike;
	GameObject arrow;
	SpawnInLine passedDisp;

	/// <summary>
	/// Puts an AfterEffectAnimation with the given frame count on a new object and adds Anim. With
	/// register it also adds RegisterElement; Jump and Run are built without it.
	/// </summary>
	static Anim Element(string name, int frames, bool register)
	{
		var go = new GameObject(name, typeof(AfterEffectAnimation));
		go.GetComponent<AfterEffectAnimation>().totalFrames = frames;
		var e = go.AddComponent<Anim>();
		if (register) go.AddComponent<RegisterElement>();
		return e;
	}

	// A pooled prop moving by its Rigidbody2D; with `what` it is a trigger that tells the runner through MsgOnCollide.
	static Transform Prop(string name, string what = null, bool trigger = false, float width = 1, params Type[] more)
	{
		// Gravity is zeroed so the prop moves only by the velocity it is given. A prop with no
		// `what` has no collider, so it can never hit the runner.
		return EngineHost.Prefab(() => {
			var go = new GameObject(name, typeof(Rigidbody2D), typeof(RunningGameFoodItem));
			go.GetComponent<Rigidbody2D>().gravityScale = 0;
			if (what != null)
			{
				var box = go.AddComponent<BoxCollider2D>();
				box.isTrigger = true; box.size = new Vector2(width, 1);
				var msg = go.AddComponent<MsgOnCollide>();
				msg.what = what; msg.isTrigger = trigger;
			}
			foreach (Type t in more) go.AddComponent(t);
			return go;
		}).transform;
	}

	/// <summary>
	/// roadProp is the only on-road stationary prop. toPass becomes passedDisp.numToGen, and the
	/// first test expects the powerup once dispValue reaches it.
	/// </summary>
	void Build(Transform roadProp, float roadVel = -5, int toPass = 9)
	{
		Anim.played.Clear();
		EngineHost.Scene(() => {
			Scenes.MainCamera();
			new GameObject("Running Game", typeof(RobinRunningGame));
			jump = Element("Jump", 20, false);
			run = Element("Run", 12, false);
			bg = Element("BG", 12, true);
			// Jump pauses on stop so it can hold a frame in the air; Run and BG loop.
			jump.pauseOnStop = run.loop = bg.loop = true;
			powerup = Element("Powerup", 12, true);
			foreach (string n in new[] { "Fall", "Eat", "StandToRun" }) Element(n, 12, true);
			GameObject robin = Scenes.Child("Robin", null, new Vector3(-5, -2, 0), typeof(BoxCollider2D));
			robin.GetComponent<BoxCollider2D>().size = new Vector2(1, 2);
			arrow = Scenes.Child("Arrow", robin, new Vector3(-5, 0, 0));
			robin.AddComponent<TriggerArrow>().arrow = arrow;
			runner = robin.AddComponent<RunningRobin>();
			runner.gravityConstant = -20; runner.jumpStrength = 10;
			runner.jumpAnimation = jump; runner.runAnimation = run;
			runner.jumpHoldFrame = 6; runner.jumpEndFrame = 19;
			passedDisp = Scenes.Child("Passed", null, new Vector3(0, 4, 0), typeof(SpawnInLine)).GetComponent<SpawnInLine>();
			passedDisp.prefab = EngineHost.Prefab(() => new GameObject("Icon"));
			passedDisp.numToGen = toPass;
			runner.passedDisp = passedDisp;
			spawner = runner.spawner = new GameObject("Spawner", typeof(SpawnBG)).GetComponent<SpawnBG>();
			spawner.onRoadStationary.Add(roadProp);
			spawner.sideRoad.Add(Prop("Tree", more: typeof(FolowInOneDirection)));
			spawner.flying.Add(Prop("Bird"));
			spawner.onRoadSlow.Add(Prop("Bike"));
			spawner.onRoadPoint = road = Scenes.Child("Road", null, new Vector3(10, -2, 0)).transform;
			spawner.sideRoadPoint = side = Scenes.Child("Side", null, new Vector3(10, 1, 0)).transform;
			spawner.flyingPoint = fly = Scenes.Child("Fly", null, new Vector3(-10, 3, 0)).transform;
			spawner.bikePoint = bike = Scenes.Child("Bike", null, new Vector3(-12, -2, 0)).transform;
			spawner.backgroundObj = background = Scenes.Child("Background", null, Vector3.zero).transform;
			spawner.despawnBack = Scenes.Child("Back", null, new Vector3(-12, 0, 0)).transform;
			spawner.despawnFront = Scenes.Child("Front", null, new Vector3(12, 0, 0)).transform;
			spawner.stationaryVel = roadVel; spawner.flyingVel = 4; spawner.passingVel = 6;
		});
		// One frame is stepped before the background loop starts, and the RunTo checkpoints in
		// each test follow from that start.
		EngineHost.Step();
		bg.Play();
	}

	/// <summary>
	/// Turns an absolute time into a duration: at Time.time 10.5, RunTo(14.6f) runs 4.1 s.
	/// </summary>
	static void RunTo(float time) { EngineHost.Run(time - Time.time); }

	/// <summary>
	/// Every test uses this one fixed screen point as its jump input.
	/// </summary>
	static void Press() { EngineHost.Click(500, 300); }

	float Y { get { return runner.transform.position.y; } }

	/// <summary>
	/// Instantiated pool objects are found by the "(Clone)" suffix Unity gives them.
	/// </summary>
	static List<GameObject> Clones(string name) { return EngineHost.SceneObjects.Where(g => g.name == name + "(Clone)").ToList(); }

	/// <summary>
	/// Single throws unless exactly one clone of that name is active.
	/// </summary>
	static GameObject Active(string name) { return Clones(name).Single(g => g.activeInHierarchy); }

	/// <summary>
	/// Lists child names, with "+" after each one that is activeSelf.
	/// </summary>
	static string Children(Transform t) { return string.Join(" ", t.Cast<Transform>().Select(c => c.name + (c.gameObject.activeSelf ? "+" : ""))); }

	[Fact]
	public void TheRunnerJumpsPassesGatesAndPowersUp()
	{
		// Gates here move at -2 and two passes fill the display, so the powerup follows the second
		// gate.
		Build(Prop("Gate", "gate", true), roadVel: -2, toPass: 2);
		Press();
		EngineHost.Run(0.3f);
		Assert.True(Y > -1);
		EngineHost.Run(1);
		Assert.Equal(-2f, Y);
		Assert.True(run.isPlaying);
		RunTo(12.05f);
		Assert.True(arrow.activeSelf);
		Assert.Equal(1, passedDisp.dispValue);
		RunTo(13.1f);
		Assert.False(arrow.activeSelf);
		RunTo(17.95f);
		Assert.Equal(2, passedDisp.dispValue);
		Assert.False(powerup.isPlaying);
		RunTo(18.1f);
		Assert.True(powerup.isPlaying);
		// Once the powerup plays, run and background have stopped and a press no longer lifts the
		// runner.
		Assert.False(run.isPlaying || bg.isPlaying);
		Press();
		EngineHost.Run(0.3f);
		Assert.Equal(-2f, Y);
		RunTo(22.5f);
		Assert.False(arrow.activeSelf);
		Assert.DoesNotContain(EngineHost.Logs, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void TheRunnerJumpsFromTheFloorOnlyAndHoldsTheJumpFrameInTheAir()
	{
		// Bush has no collider, so nothing interrupts the runner.
		Build(Prop("Bush"));
		Press();
		EngineHost.Run(0.3f);
		Assert.False(jump.isPlaying);
		Assert.Equal(5, jump.afterAffectAnim.currentFrame);
		Press();
		// A second press in mid-air must not add an impulse. From -2 with jumpStrength 10 and
		// gravity -20, the peak is 100 / 40 = 2.5 higher, at 0.5. At 0.3 s the runner is near 0.1,
		// so a fresh jump there would carry the peak past 0.5.
		float peak = Y;
		for (int i = 0; i < 60; i++) { EngineHost.Step(); peak = Math.Max(peak, Y); }
		Assert.InRange(peak, 0.3f, 0.5f);
		Assert.Equal(-2f, Y);
		Assert.True(run.isPlaying);
		Assert.Equal(2, Anim.played.Count(n => n == "Jump"));	// the held jump plays on at landing
		Press();
		EngineHost.Run(0.2f);
		Assert.True(Y > -1);
	}

	[Theory]
	[InlineData("candy", "Fall Eat StandToRun")]
	[InlineData("rock", "Fall StandToRun")]
	public void AHitPlaysItsChainWhileTheRunStands(string what, string chain)
	{
		// The prop carries the collision message `what` and reaches the runner around 7.85 s.
		Build(Prop("Prop", what));
		RunTo(7.85f);
		Assert.False(bg.isPlaying);
		Press();
		EngineHost.Run(0.3f);
		Assert.Equal(-2f, Y);
		RunTo(10.5f);
		// BG and Run are filtered out, leaving only the hit chain, e.g. "Fall Eat StandToRun" for
		// candy.
		Assert.Equal(chain, string.Join(" ", Anim.played.Where(n => n != "BG" && n != "Run")));
		Assert.True(bg.isPlaying && run.isPlaying);
		Assert.DoesNotContain(Clones("Prop"), g => g.activeSelf);
		// The hit prop has returned to its pool, and the next one spawns by 14.6 s.
		RunTo(14.6f);
		Assert.Single(Clones("Prop"), g => g.activeSelf);
		Press();
		EngineHost.Run(0.2f);
		Assert.True(Y > -1);
	}

	[Fact]
	public void TheSpawnerDealsPooledPropsOnTheirTimersAndClearsThosePastTheBounds()
	{
		// A 14-wide gate keeps the trigger over the runner long enough for the arrow to show from
		// about 7 to 8.6 s.
		Build(Prop("Gate", "gate", true, 14));
		// The pool holds two road props and one of each other prop before anything spawns, all
		// inactive.
		Assert.Equal("Gate(Clone) Gate(Clone) Bird(Clone) Tree(Clone) Bike(Clone)", Children(spawner.transform));
		RunTo(5.05f);
		GameObject gate = Active("Gate");
		Assert.Equal(road, gate.transform.parent);
		Assert.Equal(new Vector2(-5, 0), gate.GetComponent<Rigidbody2D>().velocity);
		RunTo(7);
		Assert.True(arrow.activeSelf);
		RunTo(8.6f);
		Assert.False(arrow.activeSelf);
		RunTo(10.05f);
		// By 10.05 the gate has passed the back bound and gone back, inactive, under the spawner.
		Assert.Equal(spawner.transform, gate.transform.parent);
		Assert.False(gate.activeSelf);
		Transform tree = Active("Tree").transform;
		Assert.Equal(new Vector3(10, 1, 5), tree.position);
		Assert.Equal(side, tree.parent);
		// The tree follows the background's movement, and the test expects it at x 7 after these
		// two moves.
		background.position = new Vector3(-3, 0, 0);
		EngineHost.Step();
		background.position = new Vector3(-1, 0, 0);
		EngineHost.Step();
		Assert.Equal(7f, tree.position.x, 3);
		RunTo(15.05f);
		GameObject bird = Active("Bird");
		Assert.Equal(fly, bird.transform.parent);
		Assert.Equal(new Vector2(4, 0), bird.GetComponent<Rigidbody2D>().velocity);
		Assert.Equal(2, Clones("Gate").Count);
		RunTo(21.05f);
		Assert.Equal(bike, Active("Bike").transform.parent);
		Assert.Equal(new Vector2(6, 0), Active("Bike").GetComponent<Rigidbody2D>().velocity);
		RunTo(25.05f);
		Assert.False(bird.activeSelf);
		Assert.Equal(spawner.transform, bird.transform.parent);
	}
}

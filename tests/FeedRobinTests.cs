/*
 * Plays the feed-the-bird game in a built scene and checks catches, misses, sweets, bombs,
 * speed-ups and the end of the round. Build wires a FeedRobinGame to a bird, trigger colliders,
 * icon counters and sequences that count their plays, then runs one frame. Run advances time frame
 * by frame and records each falling item once, with the time and fall speed it had when first
 * seen. Point moves the bird by pressing the mouse at a world x. AssertOver checks that after a
 * round ends, nothing falls or throws.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The feed-the-bird game, in a scene that plays its page prefab's part (camera size 40 as PageManager sets).</summary>
public class FeedRobinTests : EngineTest
{
	/// <summary>
	/// Counts Play calls and then plays as usual, so tests can assert how often the game started
	/// each sequence.
	/// </summary>
	public class Seq : Sequence { public int plays; public override void Play() { plays++; base.Play(); } }

	FeedRobinGame game;
	Transform robin;
	Seq idle, happy, eating, mouth, sad, over, hero;
	/// <summary>
	/// Each item is recorded the first time a frame finds it, so t is its drop time within a frame
	/// and vy its starting fall speed.
	/// </summary>
	readonly List<(float t, FeedRobinGameItem item, float vy)> drops = new List<(float, FeedRobinGameItem, float)>();

	static Seq Sequence(string name) { return new GameObject(name, typeof(Seq)).GetComponent<Seq>(); }

	static Collider2D Trigger(string name, GameObject parent, Vector3 at, float w, float h)
	{
		var box = Scenes.Child(name, parent, at, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
		box.size = new Vector2(w, h); box.isTrigger = true;
		return box;
	}

	static SpawnInLine Counter(string name, GameObject icon, int count, int start)
	{
		var c = new GameObject(name, typeof(SpawnInLine)).GetComponent<SpawnInLine>();
		c.prefab = icon; c.numToGen = count; c.startValue = start;
		return c;
	}

	static List<FeedRobinGameItem> Items(string name, int n)
	{
		return Enumerable.Range(0, n).Select(i => EngineHost.Prefab(() => {
			var go = new GameObject(name, typeof(BoxCollider2D), typeof(FeedRobinGameItem));
			go.GetComponent<BoxCollider2D>().size = new Vector2(2, 2);
			// Without gravity an item falls only at the velocity the game gives it, which keeps
			// the -20.8 speed checks exact.
			go.GetComponent<Rigidbody2D>().gravityScale = 0;
			return go;
		}).GetComponent<FeedRobinGameItem>()).ToList();
	}

	// Drops fall from y 30 between x left and right; the bird sits at (0, -20): head -15..-11, mouth -19..-17, screen bottom from -37.
	void Build(float left, float right, int veggies = 0, int sweets = 0, int bombs = 0)
	{
		EngineHost.Scene(() => {
			Scenes.MainCamera().orthographicSize = 40;
			GameObject icon = EngineHost.Prefab(() => new GameObject("Icon"));
			game = new GameObject("Feed Robin", typeof(FeedRobinGame)).GetComponent<FeedRobinGame>();
			GameObject bird = Scenes.Child("Robin", null, new Vector3(0, -20, 0), typeof(MoveWithClick));
			robin = bird.transform;
			game.moveRobin = bird.GetComponent<MoveWithClick>();
			game.robinMouth = Trigger("Mouth", bird, new Vector3(0, -18, 0), 4, 2);
			game.robinHead = Trigger("Head", bird, new Vector3(0, -13, 0), 4, 4);
			game.screenBottom = Trigger("Bottom", null, new Vector3(0, -38, 0), 200, 2);
			game.dropBoundsLeft = Scenes.Child("Left", null, new Vector3(left, 30, 0)).transform;
			game.dropBoundsRight = Scenes.Child("Right", null, new Vector3(right, 30, 0)).transform;
			game.veggie = Counter("Veggies", icon, 2, 0);
			game.choco = Counter("Sweets", icon, 2, 0);
			game.lifes = Counter("Lives", icon, 3, 3);
			game.idleElement = idle = Sequence("Idle");
			game.eatHappySequence = happy = Sequence("Happy");
			game.eatingSequence = eating = Sequence("Eating");
			game.openMouthSequence = mouth = Sequence("Open Mouth");
			game.disappointedSequence = sad = Sequence("Disappointed");
			game.gameOverSequence = over = Sequence("Game Over");
			hero = Sequence("RobinHero");
			hero.gameObject.AddComponent<RegisterElement>();
			game.AErRbin1 = new GameObject("AE Robin 1");
			(game.AERobin2 = new GameObject("AE Robin 2")).SetActive(false);
			game.replayBtn = new GameObject("Replay");
			game.veggieItemPrefabs = Items("Veggie", veggies);
			game.goodItemPrefabs = Items("Sweet", sweets);
			game.badItemPrefabs = Items("Bomb", bombs);
		});
		// Runs one frame so the game has started before the first assert.
		Run(0);
	}

	// Runs frames (at least one), noting each item when it drops.
	void Run(float seconds)
	{
		// The do-while steps at least once even for zero seconds. The 1e-4 margin keeps float time
		// from adding an extra frame.
		float end = Time.time + seconds;
		do
		{
			EngineHost.Step();
			foreach (var i in Object.FindObjectsOfType<FeedRobinGameItem>())
				if (!drops.Any(d => d.item == i)) drops.Add((Time.time, i, i.rigidbody2D.velocity.y));
		} while (Time.time < end - 1e-4f);
	}

	static void Point(float x)
	{
		Vector3 p = EngineHost.ScreenPoint(new Vector3(x, 0, 0));
		EngineHost.MouseDown(p.x, p.y);
	}

	/// <summary>
	/// GetComponentsInChildren includes the counter's own transform, hence the minus one.
	/// </summary>
	static int Icons(SpawnInLine c) { return c.GetComponentsInChildren<Transform>().Length - 1; }

	string Shown() { return Icons(game.veggie) + " " + Icons(game.choco) + " " + Icons(game.lifes); }

	void AssertOver()
	{
		// After the round ends, the replay button shows, no item is left, nothing new drops over 3
		// s, and no exception was logged.
		Assert.True(game.replayBtn.activeSelf);
		Assert.Empty(Object.FindObjectsOfType<FeedRobinGameItem>());
		int dropped = drops.Count;
		Run(3);
		Assert.Equal(dropped, drops.Count);
		Assert.DoesNotContain(EngineHost.Logs, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void CatchingEnoughVeggiesWinsAndTheHeroReplays()
	{
		Build(-20, 20, veggies: 2);
		Assert.Equal(1, idle.plays);
		Assert.Equal("0 0 3", Shown());
		Assert.False(game.replayBtn.activeSelf);
		// After 2.05 s the first veggie has dropped between the bounds; each later pass drops
		// another.
		Run(2.05f);
		for (int i = 0; i < 2; i++)
		{
			FeedRobinGameItem item = drops[i].item;
			Assert.InRange(item.transform.position.x, -20f, 20f);
			Assert.Equal(-20.8f, item.rigidbody2D.velocity.y, 3);
			Point(item.transform.position.x);
			Run(2.4f);
			Assert.Equal(item.transform.position.x, robin.position.x, 3);
			Assert.False(item);
			Assert.Equal(i + 1, happy.plays);
			Assert.Equal(i + 1 + " 0 3", Shown());
		}
		Assert.False(game.AERobin2.activeSelf);
		AssertOver();
		// The win shows the second robin only after about 1.5 s more. After that the hero replays
		// once every 4 s, and destroying the game stops the replays.
		Run(1.5f);
		Assert.True(game.AERobin2.activeSelf);
		int plays = hero.plays;
		Assert.True(plays > 0);
		Run(4);
		Assert.Equal(plays + 1, hero.plays);	// one hero timer: the win ran once
		Assert.Single(EngineHost.Logs, l => l == "IQIN");
		Object.Destroy(game.gameObject);
		Run(4);
		Assert.Equal(plays + 1, hero.plays);	// the page is gone, and its hero timer with it
	}

	[Fact]
	public void SweetsOpenTheMouthStunTheBirdAndTooManyEndTheRound()
	{
		// With both bounds at 0, every drop falls straight onto the bird's mouth.
		Build(0, 0, sweets: 1);
		Run(4.3f);
		Assert.Equal(1, mouth.plays);
		Assert.Equal(1, eating.plays);
		Assert.Equal("0 1 3", Shown());
		// The eaten sweet stuns the bird, so it does not move for 1.1 s and reaches x 30 by 1.6 s.
		// The second sweet fills the two-icon counter and ends the round.
		Point(30);
		Run(1.1f);
		Assert.Equal(0f, robin.position.x);
		Run(0.5f);
		Assert.Equal(30f, robin.position.x, 3);
		Point(0);
		Run(1);
		Assert.Equal(2, mouth.plays);
		Assert.Equal("0 2 3", Shown());
		Assert.Equal(1, sad.plays);
		AssertOver();
	}

	[Fact]
	public void MissedVeggiesCostLivesUntilTheRoundIsLost()
	{
		// Drops at x 30 miss the bird at 0 and reach the bottom trigger. The first costs a life by
		// 5.3 s, and by 9.3 s all three lives are gone.
		Build(30, 30, veggies: 1);
		Run(5.3f);
		Assert.Equal("0 0 2", Shown());
		Assert.Equal(0, mouth.plays + happy.plays + sad.plays);
		Run(4);
		Assert.Equal("0 0 0", Shown());
		Assert.Equal(1, sad.plays);
		AssertOver();
	}

	[Fact]
	public void FallsSpeedUpEvery15SecondsAndABombEndsTheRound()
	{
		Build(30, 30, sweets: 1, bombs: 1);
		Run(18);
		// With drops 2 s apart, nine fall in 18 s. drops[6] still falls at the base speed, while
		// drops[7], the first after the 15-s speed-up, falls 1.53 times as fast, and the next gap
		// shrinks to 2 × 0.955 s.
		Assert.Equal(9, drops.Count);
		Assert.Equal(-20.8f, drops[6].vy, 3);
		Assert.Equal(-20.8f * 1.53f, drops[7].vy, 3);
		Assert.Equal(2f, drops[7].t - drops[6].t, 1);
		Assert.Equal(2f * 0.955f, drops[8].t - drops[7].t, 1);
		Assert.Equal(0, over.plays);
		// Moving the bird under the drop line lets a falling bomb hit it, which plays the
		// game-over sequence.
		Point(30);
		Run(4);
		Assert.Equal(1, over.plays);
		AssertOver();
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A page game's scene: the book's camera (size 40), the store on a free page, then the page's part.</summary>
public abstract class PageGameTest : EngineTest
{
	protected static void Page(Action build)
	{
		EngineHost.Scene(() =>
		{
			Scenes.MainCamera().orthographicSize = 40;
			Scenes.Child("Store", null, Vector3.zero, typeof(InAppPurchaseHandler)).GetComponent<InAppPurchaseHandler>().totalFreePages = 2;
			build();
		});
		EngineHost.Step();
	}

	/// <summary>Presses at a world point, moves the pointer to another over `moves` frames, holds, releases.</summary>
	protected static void Drag(Vector3 from, Vector3 to, int hold = 20, int moves = 10)
	{
		Vector3 a = EngineHost.ScreenPoint(from), b = EngineHost.ScreenPoint(to);
		EngineHost.MouseDown(a.x, a.y);
		EngineHost.Step();
		for (int i = 1; i <= moves; i++)
		{
			Vector3 p = Vector3.Lerp(a, b, i / (float)moves);
			EngineHost.MouseMove(p.x, p.y);
			EngineHost.Step();
		}
		EngineHost.Step(hold);
		EngineHost.MouseUp();
		EngineHost.Step();
	}

	protected static T Make<T>(string name, Vector3 at, params Type[] more) where T : Component
	{
		return Scenes.Child(name, null, at, new[] { typeof(T) }.Concat(more).ToArray()).GetComponent<T>();
	}

	protected static GameObject Draggable(string name, Vector3 at, params Type[] scripts)
	{
		GameObject go = Scenes.Child(name, null, at, typeof(SpriteRenderer), typeof(BoxCollider2D));
		go.GetComponent<BoxCollider2D>().size = new Vector2(6, 6);
		foreach (Type t in scripts) go.AddComponent(t);
		return go;
	}

	/// <summary>An After Effects element on its own animation of `frames` frames at 30 fps.</summary>
	protected static AfterEffectElement Anim(string name, int frames = 30)
	{
		var go = new GameObject(name, typeof(AfterEffectAnimation), typeof(AfterEffectElement));
		go.GetComponent<AfterEffectAnimation>().totalFrames = frames;
		return go.GetComponent<AfterEffectElement>();
	}

	protected static Sequence Seq(string name, params Element[] plays)
	{
		var s = new GameObject(name).AddComponent<Sequence>();
		foreach (Element e in plays) s.events.Add(new SequenceEvent(e, 0));
		return s;
	}
}

public class PageGameTests : PageGameTest
{
	[Fact]
	public void PearlsSlideAlongTheStringToTheLastFreeSpot()
	{
		var placed = Capture<PiecePlacedEvent>();
		PearlArray array = null;
		var pearls = new GameObject[3];
		Page(() =>
		{
			array = Make<PearlArray>("String", Vector3.zero);
			array.pearlSpots = new List<Transform> { Scenes.Child("Spot0", null, new Vector3(-7, 10, 0)).transform, Scenes.Child("Spot1", null, new Vector3(7, 10, 0)).transform };
			for (int i = 0; i < 3; i++)
			{
				pearls[i] = Draggable("Pearl" + i, new Vector3(-20 + 10 * i, -20, 0), typeof(SnapToSpot), typeof(Pearl), typeof(AttachPearlOnSnap));
				pearls[i].GetComponent<SnapToSpot>().spot = array.pearlSpots[0];
				pearls[i].GetComponent<AttachPearlOnSnap>().pearlArray = array;
			}
		});
		Drag(pearls[0].transform.position, new Vector3(-7, 10, 0), 60);
		Assert.False(pearls[0].GetComponent<SnapToSpot>().enabled);
		EngineHost.Run(0.5f);
		Assert.Equal(0, pearls[0].transform.position.x, 0);
		Assert.Empty(placed);
		EngineHost.Run(0.6f);
		Assert.Equal(new Vector3(7, 10, 0), pearls[0].transform.position);
		Assert.Single(placed);
		// The next stops on the spot behind it and scores; with the first spot taken, a third stops without scoring.
		Drag(pearls[1].transform.position, new Vector3(-7, 10, 0), 60);
		EngineHost.Step(2);
		Assert.Equal(pearls[1], array.GetPearlPlaced(0));
		Drag(pearls[2].transform.position, new Vector3(-7, 10, 0), 60);
		EngineHost.Run(1);
		Assert.Equal(2, placed.Count);
	}

	FireSpot[] fires = new FireSpot[2];
	FireArray fireArray;
	BottleManager bottles;
	Sequence pour, dance;
	AfterEffectElement antsRun;
	GameObject victory;

	// The fire page: two fires, three bottles in a row from x 30 leftwards, the ants and the victory picture.
	void FirePage()
	{
		Page(() =>
		{
			for (int i = 0; i < 2; i++)
			{
				fires[i] = Make<FireSpot>("Fire" + i, new Vector3(-30 + 20 * i, 10, 0));
				fires[i].fireTarget = fires[i].transform;
				fires[i].flameBurnElement = Anim("Flame" + i);
				fires[i].flameBurnElement.loop = true;
				fires[i].firePutOutElement = Anim("Put Out" + i);
			}
			victory = Scenes.Child("Victory", null, Vector3.zero);
			victory.SetActive(false);
			fireArray = Make<FireArray>("Fires", Vector3.zero, typeof(SwitchElement));
			fireArray.fireSpots = fires;
			fireArray.AntsDanceElements = new[] { dance = Seq("Ants Dance", Anim("Dance")) };
			fireArray.AntsRunElements = new[] { antsRun = Anim("Ants Run") };
			fireArray.playOnVictory = fireArray.GetComponent<SwitchElement>();
			fireArray.playOnVictory.objectToEnable = victory;
			bottles = Make<BottleManager>("Bottles", new Vector3(30, -30, 0));
			bottles.bottleList = new List<Bottle>();
			bottles.bottleAmount = 3;
			bottles.fireArray = fireArray;
			bottles.bottleAnim = pour = Seq("Pour", Anim("Pour Anim"));
			bottles.bottlePrefab = EngineHost.Prefab(() => Draggable("Bottle", Vector3.zero, typeof(DragWithMouse), typeof(Bottle)));
			bottles.bottlePrefab.GetComponent<Bottle>().animationOffset = new Vector3(0, 5, 0);
		});
	}

	[Fact]
	public void BottlesPutOutTheFiresTheyAreReleasedNearAndTheLastWins()
	{
		var placed = Capture<PiecePlacedEvent>();
		var finished = Capture<GameFinishedEvent>();
		FirePage();
		Assert.Equal(new[] { 30f, 22f, 14f }, bottles.bottleList.Select(b => b.transform.position.x));
		Bottle first = bottles.bottleList[0];
		Drag(first.transform.position, fires[0].transform.position + new Vector3(6.5f, 0, 0), 120);
		Assert.False(fires[0].extinguished);    // too far
		Drag(first.transform.position, fires[0].transform.position, 60);
		Assert.True(fires[0].extinguished && fires[0].firePutOutElement.isPlaying && !fires[0].flameBurnElement.isPlaying);
		Assert.True(pour.isPlaying && dance.isPlaying && !antsRun.isPlaying);
		// Poured 5 above the bottle, which was released within 6 of the fire, and gone.
		Assert.InRange(Vector3.Distance(pour.transform.position - new Vector3(0, 5, 0), fires[0].transform.position), 0, 6);
		Assert.True(first == null);
		EngineHost.Run(1.9f);
		Assert.Empty(placed);
		EngineHost.Run(0.2f);
		Assert.Single(placed);
		Assert.Equal(new[] { 30f, 22f }, bottles.bottleList.Select(b => b.transform.position.x));
		// One at the fire already out goes back to its slot; the last fire wins.
		Drag(bottles.bottleList[0].transform.position, fires[0].transform.position, 60);
		EngineHost.Run(2);
		Assert.Equal(new[] { 30f, 22f }, bottles.bottleList.Select(b => b.transform.position.x));
		Drag(bottles.bottleList[1].transform.position, fires[1].transform.position, 60);
		Assert.True(antsRun.isPlaying && victory.activeSelf);
		Assert.Single(finished);
		Events.instance.Raise(new PageStartEvent());
		Assert.True(fires.All(f => f.flameBurnElement.isPlaying));
	}

	AfterEffectElement kingA, kingB, dropA, dropB, catcher, splash;
	Sequence pourA;
	GameObject button;

	// The well page: two kings above pouring drops, a catcher below with its button.
	void WellPage()
	{
		Page(() =>
		{
			kingA = Anim("King A");
			kingA.transform.position = new Vector3(-10, 20, 0);
			kingB = Anim("King B");
			var kings = Make<KingRandomizer>("Kings", Vector3.zero, typeof(PourWaterOnFrame));
			kings.kingElementA = kingA;
			kings.kingElementB = kingB;
			var pour = kings.GetComponent<PourWaterOnFrame>();
			pour.kingElementA = kingA;
			pour.kingElementB = kingB;
			pour.waterDropA = pourA = Seq("Pour A", dropA = Anim("Drop A"));
			pour.waterDropB = Seq("Pour B", dropB = Anim("Drop B"));
			button = Scenes.Button("Catch Button", null, new Vector3(30, -30, 0), typeof(CatchWaterOnButtonPress));
			var c = button.GetComponent<CatchWaterOnButtonPress>();
			c.button = button.GetComponent<tk2dUIItem>();
			c.catchAnimation = catcher = Anim("Catcher");
			c.sequenceToStop = pourA;
			c.dropDisableSequence = Seq("Drop Gone", splash = Anim("Splash"));
		});
	}

	[Fact]
	public void KingPoursAndTheButtonCatchesTheDrop()
	{
		var placed = Capture<PiecePlacedEvent>();
		UnityEngine.Random.seed = 0;    // king A first
		WellPage();
		EngineHost.Run(2.6f);
		Assert.True(kingA.isPlaying && dropA.isPlaying);
		Click(button);
		Click(button);    // ignored while the catch plays
		Assert.True(catcher.isPlaying);
		EngineHost.Run(0.3f);
		Assert.True(splash.isPlaying && !pourA.isPlaying && !dropA.isPlaying);
		EngineHost.Run(0.3f);
		Assert.Empty(placed);
		EngineHost.Run(0.1f);
		Assert.Single(placed);
		EngineHost.Run(1);
		Assert.Single(placed);
	}

	[Fact]
	public void KingsTakeTurnsEveryThreeToFiveSecondsAndEachPlayPoursAtItsFrame()
	{
		UnityEngine.Random.seed = 0;
		WellPage();
		var plays = new List<float>();
		string log = "";
		var was = new bool[4];
		for (int f = 0; f < 60 * 20; f++)
		{
			EngineHost.Step();
			var now = new[] { kingA.isPlaying, kingB.isPlaying, dropA.isPlaying, dropB.isPlaying };
			for (int k = 0; k < 4; k++)
				if (now[k] && !was[k])
				{
					log += "ABab"[k];
					if (k < 2) plays.Add(Time.time);
					// King A stands 3 to the left while B plays; A pours on its frame 2, B on 10.
					if (k < 2) Assert.Equal(k == 0 ? -10 : -13, kingA.transform.position.x);
					else Assert.Equal(k == 2 ? 2 : 10, (k == 2 ? kingA : kingB).afterAffectAnim.currentFrame);
				}
			was = now;
		}
		Assert.Equal("AaAaBbAaAa", log);
		Assert.Equal(2.5f, plays[0], 1);
		Assert.All(plays.Zip(plays.Skip(1), (x, y) => y - x), d => Assert.InRange(d, 3, 5));
	}

	// The drop reaches its frame 10 a third of a second after it starts: a tap 14 frames after it has the catcher on frame 3.
	[Theory, InlineData(14, true), InlineData(0, false)]
	public void DropIsCaughtOnlyWhenTheCatcherIsInItsFrameWindow(int tapAfter, bool caught)
	{
		var placed = Capture<PiecePlacedEvent>();
		WaterDrop drop = null;
		AfterEffectElement sad = null;
		Page(() =>
		{
			drop = Make<WaterDrop>("Drop", Vector3.zero);
			drop.waterElement = Anim("Water");
			drop.onLoseElement = sad = Anim("Sad");
			drop.catcherElement = catcher = Anim("Catcher");
			catcher.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(6, 6);
			catcher.gameObject.AddComponent<PlayElementOnClick>();
			drop.testFrame = 10;
		});
		drop.Play();    // as the page does: no script calls WaterDrop.Play
		EngineHost.Step(tapAfter);
		Click(catcher.gameObject);
		EngineHost.Run(0.5f);
		Assert.Equal(caught ? 1 : 0, placed.Count);
		Assert.Equal(!caught, sad.isPlaying);
		Assert.Equal(!caught, drop.waterElement.gameObject.activeSelf);
	}

	GameObject[] foods = new GameObject[5];    // two good, three bad
	Transform[] points = new Transform[3];
	readonly Vector3 mouth = new Vector3(0, 20, 0);

	// The feeding page: foods under Food/Good and Food/Bad, the spawn points beside them, the mouth and the animations.
	void FeedingPage()
	{
		Page(() =>
		{
			GameObject page = Scenes.Child("Page", null, Vector3.zero);
			GameObject food = Scenes.Child("Food", page, Vector3.zero, typeof(FoodControl));
			GameObject[] kinds = { Scenes.Child("Good", food, Vector3.zero), Scenes.Child("Bad", food, Vector3.zero) };
			Transform spot = Scenes.Child("Mouth", page, mouth).transform;
			GameObject spawn = Scenes.Child("SpawnPoints", page, Vector3.zero);
			for (int i = 0; i < 3; i++) points[i] = Scenes.Child("Point" + i, spawn, new Vector3(-20 + 20 * i, -20, 0)).transform;
			for (int i = 0; i < 5; i++)
			{
				foods[i] = Draggable("Food" + i, Vector3.zero, typeof(SnapToSpot), typeof(ScoreOnSnap), typeof(FoodQuality));
				foods[i].transform.parent = kinds[i < 2 ? 0 : 1].transform;
				foods[i].GetComponent<SnapToSpot>().spot = spot;
			}
			foreach (string n in new[] { "IdleAnim", "BellyRubAnim", "SatisfiedAnim", "BadAnim", "BloatAnim" })
				Anim(n).gameObject.AddComponent<RegisterElement>();
		});
		Events.instance.Raise(new PageStartEvent());
	}

	// Checks the shown set (a food on each point, the one good food on point 0 or 1) and feeds a good or a bad one.
	void Feed(bool good)
	{
		var shown = foods.Where(f => f.activeSelf).ToList();
		Assert.All(points, p => Assert.Single(shown, f => f.transform.position == p.position));
		GameObject g = shown.Single(f => Array.IndexOf(foods, f) < 2);
		Assert.True(g.transform.position == points[0].position || g.transform.position == points[1].position);
		GameObject fed = good ? g : shown.First(f => f != g);
		Drag(fed.transform.position, mouth, 60);
	}

	static bool Playing(string name) { return RegisterElement.Get(name).isPlaying; }

	// Each food fed plays its reaction, then the idle; two more good than bad (or bad than good) make it the satisfied (or bloated) one.
	[Theory, InlineData(true, "BellyRubAnim", "SatisfiedAnim"), InlineData(false, "BadAnim", "BloatAnim")]
	public void FedFoodPlaysItsReactionThenIdleAndTheThirdOfAKindEndsSatisfiedOrBloated(bool good, string reaction, string idle)
	{
		FeedingPage();
		for (int i = 0; i < 3; i++)
		{
			Feed(good);
			Assert.True(Playing(reaction) && !Playing("IdleAnim"));
			EngineHost.Run(1.1f);
			Assert.False(Playing(reaction));
			Assert.Equal(i == 2, Playing(idle));
			Assert.Equal(i < 2, Playing("IdleAnim"));
		}
	}
}

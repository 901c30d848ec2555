/*
 * Tests the page elements and the event components that play them, each on a small scene built by
 * PageScene. PageScene's constructor sets up a camera, an inactive page root and a store object.
 * Add parents every test object under that root, so nothing on the page starts until Open
 * activates it. Two helper elements make outcomes easy to read: a Counter records its plays as
 * whole units of x position, and a Looper stays playing until it is stopped. Each test wires its
 * objects, calls Open, drives frames or time through EngineHost, and then asserts counts, flags
 * and transforms.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Xunit;

/// <summary>A small page: objects wired under an inactive root wake on Open, as a page prefab's do; the store says page 0 of 2 free.</summary>
public abstract class PageScene : EngineTest
{
	/// <summary>
	/// Keeping this root inactive defers Awake and OnEnable on every child until Open, so tests can
	/// set fields after adding components and the elements still see those values when they start.
	/// </summary>
	readonly GameObject page;

	protected PageScene()
	{
		Scenes.MainCamera();
		page = new GameObject("Page");
		page.SetActive(false);
		Add<InAppPurchaseHandler>("Store").totalFreePages = Scenes.FreePages;
	}

	protected void Open() { page.SetActive(true); }

	/// <summary>
	/// The extra component types go on before T, so they are already on the object when T is added;
	/// a Looper relies on this for its AfterEffectAnimation.
	/// </summary>
	protected T Add<T>(string name, params Type[] more) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = page.transform;
		foreach (Type t in more) go.AddComponent(t);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Returns the same component, so it can wrap an Add call; on an open page, as in the registry
	/// test, registration takes effect at once.
	/// </summary>
	protected static T Reg<T>(T c) where T : Component { c.gameObject.AddComponent<RegisterElement>(); return c; }

	// Counts its plays: each Play moves it one unit right.
	protected MoveElement Counter(string name)
	{
		var m = Add<MoveElement>(name);
		m.deltaVector = Vector3.right; m.transformToMove = m.transform;
		return m;
	}

	/// <summary>
	/// Reads the count only because each test object starts at the origin under a root at the
	/// origin; three plays put x at 3.0, and rounding absorbs float drift.
	/// </summary>
	protected static int Plays(Element e) { return (int)Math.Round(e.transform.position.x); }

	// Plays until stopped: an element looping its own After Effects animation (30 frames, 30 fps).
	protected AfterEffectElement Looper(string name)
	{
		var e = Add<AfterEffectElement>(name, typeof(AfterEffectAnimation));
		e.loop = true;
		return e;
	}
}

public class ElementTests : PageScene
{
	[Fact]
	public void SequencePlaysItsEventsOnTheirFramesUntilTheLast()
	{
		// The sequence starts the looper on frame 0 and plays the counter on frames 12 and 24, so
		// 24 is its last event.
		var seq = Add<Sequence>("Seq"); var loop = Looper("Loop"); var c = Counter("C"); var start = Add<PlaySequenceElement>("Start");
		var e = new SequenceEvent(c, 12);
		e.otherFramesToPlayOn.Add(24);
		seq.events.AddRange(new[] { new SequenceEvent(loop, 0), e });
		start.sequenceToPlay = seq;
		Open();
		start.Play();
		Assert.True(loop.isPlaying && Plays(c) == 0);
		// The asserts expect frame 12 within the first 0.5 s, frame 24 by 1 s, and the sequence
		// finished 0.1 s later. The looper keeps running after its sequence ends.
		EngineHost.Run(0.5f);
		Assert.Equal(1, Plays(c));
		EngineHost.Run(0.5f);
		Assert.True(Plays(c) == 2 && seq.isPlaying);
		EngineHost.Run(0.1f);
		Assert.True(!seq.isPlaying && loop.isPlaying);
		// Stopping the sequence also stops the looper it started, even though the sequence had
		// already finished.
		seq.Stop();
		Assert.False(loop.isPlaying);
	}

	[Fact]
	public void ElementReportsPlayingChangesOnceAFrameAndChains()
	{
		var a = Looper("A"); var c = Counter("C");
		Open();
		var seen = new List<bool>();
		// Both streams write into the same list, so one start adds two true entries.
		a.OnIsPlaying.Subscribe(seen.Add);
		a.OnStartedPlaying.Subscribe(seen.Add);
		IDisposable link = a.ChainTo(c);
		a.Play(); EngineHost.Step();
		// A Stop followed by a Play before the next step is expected to report nothing, because
		// the state at the end of the frame is unchanged. The chain also must not play c again.
		a.Stop(); a.Play(); EngineHost.Step();
		a.Stop(); EngineHost.Step();
		// The three entries are the two from the first start plus the final false. Plays(c) == 1
		// shows the chain fired on that start only.
		Assert.True(seen.Count == 3 && !seen[2] && Plays(c) == 1);
		link.Dispose();
		a.Play(); EngineHost.Step(); a.Stop(); EngineHost.Step();
		Assert.Equal(1, Plays(c));
	}

	[Fact]
	public void RegistryFindsElementsByNameWhileEnabled()
	{
		var first = Reg(Counter("Fx"));
		Open();
		var got = new List<Element>();
		RegisterElement.RegEvt("Fx", got.Add);
		// A subscription disposed before its element appears must never fire; if it did, it would
		// add null to the list.
		RegisterElement.RegEvt("Later", e => got.Add(null)).Dispose();
		RegisterElement.RegEvt("Later", got.Add);
		// A second element named Fx does not call the Fx callback again and does not replace the
		// first, as the two asserts below expect.
		Reg(Add<BatchedSoundElement>("Fx"));
		var later = Reg(Counter("Later"));
		Assert.Equal(new Element[] { first, later }, got);
		Assert.Same(first, RegisterElement.Get("Fx"));
		// A later duplicate does replace the entry, and deactivating it removes the name entirely
		// instead of falling back to the first.
		var dup = Reg(Counter("Fx"));
		Assert.Same(dup, RegisterElement.Get("Fx"));
		dup.gameObject.SetActive(false);
		Assert.Throws<KeyNotFoundException>(() => RegisterElement.Get("Fx"));
	}

	[Fact]
	public void FeedEventsPlayTheEffectEachTimeTheSequenceStarts()
	{
		Add<FeedEvents>("Feed");
		var eat = Reg(Add<Sequence>("Eating Sequence")); var boom = Reg(Add<Sequence>("Exploding Sequence"));
		var fxEat = Reg(Counter("fxEat")); var fxBoom = Reg(Counter("fxExplode"));
		Open();
		// One step after Open lets FeedEvents find the registered sequences and effects by name
		// before any sequence plays.
		EngineHost.Step();
		eat.Play(); EngineHost.Run(0.2f);
		eat.Play(); EngineHost.Run(0.2f);
		boom.Play(); EngineHost.Step();
		Assert.True(Plays(fxEat) == 2 && Plays(fxBoom) == 1);
	}

	[Fact]
	public void PointerAndCollisionTriggersPlayTheirElements()
	{
		MoveElement hit = Counter("Hit"), grab = Counter("Grab"), miss = Counter("Miss"), c = Counter("C");
		var loop = Looper("Loop"); var door = Looper("Door");
		// With 10 frames at 30 fps, one pass lasts about a third of a second, so once looping
		// stops the door is done within the 0.5 s run after the release.
		door.loop = false; door.GetComponent<AfterEffectAnimation>().totalFrames = 10;
		door.gameObject.AddComponent<BoxCollider2D>(); door.gameObject.AddComponent<PlayElementOnClick>().loopWhenMouseHeldDown = true;
		var basket = Add<PlayElementOnCollision>("Basket", typeof(BoxCollider2D));
		basket.element = hit; basket.collider2D.isTrigger = true;
		var ball = Add<Rigidbody2D>("Ball", typeof(BoxCollider2D));
		ball.isKinematic = true; ball.transform.position = new Vector3(-3, 0, 0);
		var item = Add<PlayElementOnDrag>("Item", typeof(BoxCollider2D), typeof(DragWithMouse));
		item.elementToPlay = grab; item.transform.position = new Vector3(3, 3, 0);
		var piece = Add<PlayElementOnFailedToSnap>("Piece", typeof(BoxCollider2D), typeof(SnapToSpot));
		piece.element = miss; piece.GetComponent<SnapToSpot>().spot = item.transform; piece.transform.position = new Vector3(-3, 3, 0);
		var button = Add<PlayStopElementsOnClick>("Button", typeof(BoxCollider2D));
		button.elementsToStop.Add(loop); button.elementsToPlay.Add(c); button.transform.position = new Vector3(3, -3, 0);
		Open();
		EngineHost.Step();
		// The ball moves into the basket only after a first step, so the trigger sees it enter.
		ball.transform.position = Vector3.zero;
		loop.Play();
		EngineHost.Step(2);
		// The item is dragged without a snap spot, the piece misses its spot at the item's
		// position, and the button stops the looper and plays c.
		Click(item.gameObject); Click(piece.gameObject); Click(button.gameObject);
		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { Plays(hit), Plays(grab), Plays(miss), Plays(c) });
		Assert.False(loop.isPlaying);
		Vector3 p = EngineHost.ScreenPoint(door.transform.position);
		EngineHost.MouseDown(p.x, p.y);
		EngineHost.Run(1);
		Assert.True(door.isPlaying && door.mouseHeldDownLoop);
		EngineHost.MouseUp();
		EngineHost.Run(0.5f);
		Assert.False(door.isPlaying || door.mouseHeldDownLoop);
	}

	[Fact]
	public void GameEventsPlayTheElementsOfTheirGameType()
	{
		MoveElement c = Counter("C"), normal = Counter("Normal"), inert = Counter("Inert"), c1 = Counter("C1"), c2 = Counter("C2");
		AfterEffectElement loop = Looper("Loop"), l1 = Looper("L1"), l2 = Looper("L2");
		var f = Add<PlayElementOnGameFinish>("OnFinish");
		// This finish handler reacts only to events of GameType.Second.
		f.elementToPlay = c; f.elementToStop = loop; f.gameType = GameType.Second;
		var seq = Add<Sequence>("Reward");
		// The reward starts inactive, so EnableOnGameFinished must enable it for it to play.
		seq.gameObject.SetActive(false);
		Add<EnableOnGameFinished>("Enabler").objectToEnable = seq.gameObject;
		Add<PlayElementOnPageStart>("OnStart").element = c;
		Add<FakeStartEvent>("Fake");
		var extra = Add<ExtraPageStartEventElement>("Extra");
		var a = Add<PlayElementOnPiecePlaced>("A"); a.element = normal; a.gameType = GameType.Second;
		var b = Add<PlayElementOnPiecePlaced>("B"); b.element = inert; b.gameType = GameType.Second; b.onlyReactOnInertPieces = true;
		Add<PlayElementsOnPointsArray>("Points").elements = new Element[] { c1, c2 };
		var queue = Add<PlayElementsOnPointsArray>("Queue"); queue.elements = new Element[] { l1, l2 }; queue.buffer = true;
		var place = Add<PlacePieceElement>("Place");
		var score = Add<ScoreElement>("Score"); score.gameType = GameType.Second;
		var started = Capture<PageStartEvent>();
		Open();
		EngineHost.Step();
		// The page start from FakeStartEvent plus the one from this element give two events, and
		// each plays c.
		extra.Play();
		Assert.True(started.Count == 2 && Plays(c) == 2);
		loop.Play();
		// An event with the default game type is expected to leave the looper and c alone, while
		// the enabler still shows and plays the reward.
		Events.instance.Raise(new GameFinishedEvent());
		Assert.True(loop.isPlaying && Plays(c) == 2 && seq.isPlaying && seq.gameObject.activeSelf);
		Events.instance.Raise(new GameFinishedEvent { gameType = GameType.Second });
		Assert.True(!loop.isPlaying && Plays(c) == 3);
		// After score.Play and one inert-piece event, normal has played twice and the inert-only
		// handler once. The points array has not been touched yet.
		score.Play();
		Events.instance.Raise(new InertPiecePlacedEvent { gameType = GameType.Second });
		Assert.True(Plays(normal) == 2 && Plays(inert) == 1 && Plays(c1) == 0);
		// Two placements play c1 and c2 once each. The buffered queue plays only l1 and holds l2
		// until l1 stops, one step later.
		place.Play(); place.Play();
		EngineHost.Step();
		Assert.True(Plays(normal) == 2 && Plays(c1) == 1 && Plays(c2) == 1 && l1.isPlaying && !l2.isPlaying);
		l1.Stop(); EngineHost.Step();
		Assert.True(l2.isPlaying);
	}

	[Fact]
	public void SimpleElementsSwitchMoveFadeAndEnableDragging()
	{
		var a = Add<SpriteRenderer>("A").transform; var seq = Add<Sequence>("B"); var sw = Add<SwitchElement>("Switch"); var move = Add<MoveElement>("Move");
		seq.gameObject.SetActive(false);
		// pingPong makes the second Play reverse the first. playSequencesOnEnable starts the
		// sequence when the switch enables it.
		sw.objectToDisable = a.gameObject; sw.objectToEnable = seq.gameObject; sw.pingPong = sw.playSequencesOnEnable = true;
		move.deltaVector = new Vector3(0, 2, 0); move.transformToMove = a;
		var to = Add<MoveToPositionAndScaleElement>("To");
		// Halfway through 0.5 s, at 0.25 s, the position is halfway from (0,0,0) to (4,0,0), which
		// is (2,0,0), and the scale is halfway from 1 to 3, which is 2.
		to.targetLocalPosition = new Vector3(4, 0, 0); to.targetLocalScale = new Vector3(3, 3, 3); to.timeToReachEnd = 0.5f;
		var drag = Add<EnableDragWithMouseElement>("Drag", typeof(DragWithMouse));
		drag.GetComponent<DragWithMouse>().enabled = false;
		var fadeIn = Add<FadeInSpriteElement>("In", typeof(SpriteRenderer));
		// With fadeRate 2, alpha rises from 0 to 0.5 in 0.25 s. The fade-out below uses the
		// default rate and falls from 1 to 0.75 in the same time, which is 1 per second.
		fadeIn.getSpritesFromChildren = true; fadeIn.fadeRate = 2; fadeIn.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
		var fadeOut = Add<FadeInSpriteElement>("Out", typeof(SpriteRenderer));
		fadeOut.spriteRenderers = new[] { fadeOut.GetComponent<SpriteRenderer>() }; fadeOut.fadeOut = true;
		Open();
		EngineHost.Step();
		sw.Play();
		Assert.True(!a.gameObject.activeSelf && seq.gameObject.activeSelf && seq.isPlaying);
		sw.Play();
		Assert.True(a.gameObject.activeSelf && !seq.gameObject.activeSelf);
		move.Play(); move.Play();
		Assert.Equal(new Vector3(0, 4, 0), a.position);
		drag.Play();
		Assert.True(drag.dragWithMouse.enabled);
		to.Play(); fadeIn.Play(); fadeOut.Play();
		EngineHost.Run(0.25f);
		Assert.True(to.transform.localPosition == new Vector3(2, 0, 0) && to.transform.localScale == new Vector3(2, 2, 2));
		Assert.Equal(0.5f, fadeIn.spriteRenderers[0].color.a, 2);
		Assert.Equal(0.75f, fadeOut.spriteRenderers[0].color.a, 2);
		EngineHost.Run(0.3f);
		// At 0.55 s the move has ended exactly on its targets; the fades need the extra 0.6 s to
		// finish.
		Assert.True(!to.isPlaying && to.transform.localPosition == to.targetLocalPosition && to.transform.localScale == to.targetLocalScale);
		EngineHost.Run(0.6f);
		Assert.True(!fadeIn.isPlaying && !fadeOut.isPlaying);	// both fades end past full and clear
	}
}

using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Xunit;

/// <summary>Small page scenes: a camera, the store on a free page (its lock checks pass) and the page's own components.</summary>
public abstract class PageScene : EngineTest
{
	protected static void Build(Action build)
	{
		EngineHost.Scene(() => { Scenes.MainCamera(); Add<InAppPurchaseHandler>("Store").totalFreePages = Scenes.FreePages; build(); });
	}

	protected static T Add<T>(string name, params Type[] more) where T : Component { return new GameObject(name, more).AddComponent<T>(); }

	protected static T Reg<T>(T c) where T : Component { c.gameObject.AddComponent<RegisterElement>(); return c; }

	// Counts its plays: moves itself one unit right each Play.
	protected static MoveElement Counter(string name)
	{
		var m = Add<MoveElement>(name);
		m.deltaVector = Vector3.right;
		m.transformToMove = m.transform;
		return m;
	}

	protected static int Plays(Element e) { return (int)Math.Round(e.transform.position.x); }

	// Plays until stopped: an element looping its After Effects animation.
	protected static AfterEffectElement Looper(string name, params Type[] more)
	{
		var e = new GameObject(name, more).AddComponent<AfterEffectAnimation>().gameObject.AddComponent<AfterEffectElement>();
		e.loop = true;
		return e;
	}

	protected static void Press(GameObject go) { Vector3 p = EngineHost.ScreenPoint(go.transform.position); EngineHost.MouseDown(p.x, p.y); EngineHost.Step(); }
}

public class ElementTests : PageScene
{
	[Fact]
	public void SequencePlaysItsEventsOnTheirFramesUntilTheLast()
	{
		Sequence seq = null; AfterEffectElement loop = null; MoveElement c = null; PlaySequenceElement starter = null; ClickSequenceMutex mutex = null;
		Build(() => {
			seq = Add<Sequence>("Seq");
			loop = Looper("Loop"); c = Counter("C");
			var e = new SequenceEvent(c, 12);
			e.otherFramesToPlayOn.Add(24);
			seq.events.Add(new SequenceEvent(loop, 0));
			seq.events.Add(e);
			starter = Add<PlaySequenceElement>("Starter");
			starter.sequenceToPlay = seq;
			mutex = Add<ClickSequenceMutex>("Mutex");
			mutex.defaultSequence = seq;
		});
		starter.Play();
		Assert.True(loop.isPlaying);
		Assert.Equal(0, Plays(c));
		EngineHost.Run(0.5f);
		Assert.Equal(1, Plays(c));
		EngineHost.Run(0.5f);
		Assert.Equal(2, Plays(c));
		Assert.True(seq.isPlaying);
		EngineHost.Run(0.1f);
		Assert.False(seq.isPlaying);
		Assert.True(loop.isPlaying);
		seq.Stop();
		Assert.False(loop.isPlaying);
		seq.gameObject.SetActive(false);
		seq.ReEnable();
		Assert.True(seq.gameObject.activeSelf && seq.isPlaying && loop.isPlaying);
		seq.Stop();
		seq.gameObject.SetActive(false);
		mutex.ReturnToDefault();
		Assert.True(seq.gameObject.activeSelf && seq.isPlaying && mutex.currentSequence == seq);
	}

	[Fact]
	public void ElementReportsPlayingChangesOnceAFrameAndChains()
	{
		AfterEffectElement a = null; MoveElement c = null;
		Build(() => { a = Looper("A"); c = Counter("C"); });
		var seen = new List<bool>();
		int started = 0;
		a.OnIsPlaying.Subscribe(seen.Add);
		a.OnStartedPlaying.Subscribe(_ => started++);
		IDisposable link = a.ChainTo(c);
		a.Play(); EngineHost.Step();
		a.Stop(); a.Play(); EngineHost.Step();
		a.Stop(); EngineHost.Step();
		Assert.Equal(new[] { true, false }, seen);
		Assert.Equal(1, started);
		Assert.Equal(1, Plays(c));
		link.Dispose();
		a.Play(); EngineHost.Step(); a.Stop(); EngineHost.Step();
		Assert.Equal(1, Plays(c));
	}

	[Fact]
	public void RegistryFindsElementsByNameWhileEnabled()
	{
		MoveElement first = null, later = null, dup = null; Element clone = null;
		Build(() => first = Reg(Counter("Fx")));
		var got = new List<Element>();
		RegisterElement.RegEvt("Fx", got.Add);
		RegisterElement.RegEvt("Later", e => got.Add(null)).Dispose();
		RegisterElement.RegEvt("Later", got.Add);
		EngineHost.Scene(() => { clone = Reg(Add<BatchedSoundElement>("Fx")); later = Reg(Counter("Later")); });
		Assert.Equal(new Element[] { first, later }, got);
		Assert.Same(first, RegisterElement.Get("Fx"));
		EngineHost.Scene(() => dup = Reg(Counter("Fx")));
		Assert.Same(dup, RegisterElement.Get("Fx"));
		dup.gameObject.SetActive(false);
		Assert.Throws<KeyNotFoundException>(() => RegisterElement.Get("Fx"));
		dup.gameObject.SetActive(true);
		Assert.Same(dup, RegisterElement.Get("Fx"));
	}

	[Fact]
	public void FeedEventsPlayTheEffectEachTimeTheSequenceStarts()
	{
		Sequence eat = null, boom = null; MoveElement fxEat = null, fxBoom = null;
		Build(() => {
			Add<FeedEvents>("Feed");
			eat = Reg(Add<Sequence>("Eating Sequence")); boom = Reg(Add<Sequence>("Exploding Sequence"));
			fxEat = Reg(Counter("fxEat")); fxBoom = Reg(Counter("fxExplode"));
		});
		EngineHost.Step();
		eat.Play(); EngineHost.Run(0.2f);
		eat.Play(); EngineHost.Run(0.2f);
		boom.Play(); EngineHost.Step();
		Assert.Equal(2, Plays(fxEat));
		Assert.Equal(1, Plays(fxBoom));
	}

	[Fact]
	public void ClickPlaysAndAHeldPressKeepsItLooping()
	{
		AfterEffectElement e = null;
		Build(() => {
			e = Looper("Door", typeof(BoxCollider2D));
			e.loop = false;
			e.GetComponent<AfterEffectAnimation>().totalFrames = 10;
			var click = e.gameObject.AddComponent<PlayElementOnClick>();
			click.loopWhenMouseHeldDown = true;
		});
		EngineHost.Step();
		Press(e.gameObject);
		EngineHost.Run(1);
		Assert.True(e.isPlaying && e.mouseHeldDownLoop);
		EngineHost.MouseUp();
		EngineHost.Run(0.5f);
		Assert.False(e.isPlaying || e.mouseHeldDownLoop);
	}

	[Fact]
	public void CollisionDragAndFailedSnapPlayTheirElements()
	{
		MoveElement hit = null, grabbed = null, missed = null; GameObject ball = null, item = null, piece = null;
		Build(() => {
			hit = Counter("Hit"); grabbed = Counter("Grabbed"); missed = Counter("Missed");
			var onHit = Add<PlayElementOnCollision>("Basket", typeof(BoxCollider2D));
			onHit.element = hit;
			onHit.GetComponent<BoxCollider2D>().isTrigger = true;
			ball = new GameObject("Ball", typeof(BoxCollider2D), typeof(Rigidbody2D));
			ball.GetComponent<Rigidbody2D>().isKinematic = true;
			ball.transform.position = new Vector3(-3, 0, 0);
			item = new GameObject("Item", typeof(BoxCollider2D), typeof(DragWithMouse));
			item.transform.position = new Vector3(3, 3, 0);
			item.AddComponent<PlayElementOnDrag>().elementToPlay = grabbed;
			piece = new GameObject("Piece", typeof(BoxCollider2D), typeof(SnapToSpot));
			piece.transform.position = new Vector3(-3, 3, 0);
			piece.GetComponent<SnapToSpot>().spot = item.transform;
			piece.AddComponent<PlayElementOnFailedToSnap>().element = missed;
		});
		EngineHost.Step();
		ball.transform.position = Vector3.zero;
		EngineHost.Step(2);
		Press(item);
		EngineHost.MouseUp(); EngineHost.Step();
		Click(piece);
		EngineHost.Step();
		Assert.Equal(new[] { 1, 1, 1 }, new[] { Plays(hit), Plays(grabbed), Plays(missed) });
	}

	[Fact]
	public void GameFinishPlaysMatchingElementsAndEnablesSequences()
	{
		MoveElement c = null; AfterEffectElement loop = null; Sequence seq = null;
		Build(() => {
			c = Counter("C"); loop = Looper("Loop");
			var onFinish = Add<PlayElementOnGameFinish>("OnFinish");
			onFinish.elementToPlay = c; onFinish.elementToStop = loop; onFinish.gameType = GameType.Second;
			seq = Add<Sequence>("Reward");
			seq.gameObject.SetActive(false);
			Add<EnableOnGameFinished>("Enabler").objectToEnable = seq.gameObject;
		});
		loop.Play();
		Events.instance.Raise(new GameFinishedEvent { gameType = GameType.Main });
		Assert.True(loop.isPlaying && Plays(c) == 0 && seq.isPlaying && seq.gameObject.activeSelf);
		Events.instance.Raise(new GameFinishedEvent { gameType = GameType.Second });
		Assert.True(!loop.isPlaying && Plays(c) == 1);
	}

	[Fact]
	public void PageStartEventsPlayTheElement()
	{
		MoveElement c = null; ExtraPageStartEventElement extra = null;
		var started = Capture<PageStartEvent>();
		Build(() => {
			c = Counter("C");
			Add<PlayElementOnPageStart>("OnStart").element = c;
			Add<FakeStartEvent>("Fake");
			extra = Add<ExtraPageStartEventElement>("Extra");
		});
		EngineHost.Step();
		extra.Play();
		Assert.Equal(2, started.Count);
		Assert.Equal(2, Plays(c));
	}

	[Fact]
	public void PlacedPiecesPlayElementsOfTheirGameType()
	{
		MoveElement normal = null, inert = null, c1 = null, c2 = null; AfterEffectElement l1 = null, l2 = null;
		PlacePieceElement place = null; ScoreElement score = null;
		var placed = Capture<PiecePlacedEvent>();
		Build(() => {
			normal = Counter("Normal"); inert = Counter("Inert"); c1 = Counter("C1"); c2 = Counter("C2");
			l1 = Looper("L1"); l2 = Looper("L2");
			var a = Add<PlayElementOnPiecePlaced>("A"); a.element = normal; a.gameType = GameType.Second;
			var b = Add<PlayElementOnPiecePlaced>("B"); b.element = inert; b.gameType = GameType.Second; b.onlyReactOnInertPieces = true;
			var points = Add<PlayElementsOnPointsArray>("Points"); points.elements = new Element[] { c1, c2 };
			var queue = Add<PlayElementsOnPointsArray>("Queue"); queue.elements = new Element[] { l1, l2 }; queue.buffer = true;
			place = Add<PlacePieceElement>("Place");
			score = Add<ScoreElement>("Score"); score.gameType = GameType.Second;
		});
		score.Play();
		Events.instance.Raise(new InertPiecePlacedEvent { gameType = GameType.Second });
		Assert.Equal(new[] { 2, 1 }, new[] { Plays(normal), Plays(inert) });
		place.Play(); place.Play();
		EngineHost.Step();
		Assert.Equal(new[] { GameType.Second, GameType.Main, GameType.Main }, placed.ConvertAll(e => e.gameType));
		Assert.Equal(new[] { 2, 1, 1 }, new[] { Plays(normal), Plays(c1), Plays(c2) });
		Assert.True(l1.isPlaying && !l2.isPlaying);
		l1.Stop(); EngineHost.Step();
		Assert.True(l2.isPlaying);
	}

	[Fact]
	public void ClickStopsOneListAndPlaysTheOther()
	{
		MoveElement c = null; AfterEffectElement loop = null; GameObject button = null;
		Build(() => {
			c = Counter("C"); loop = Looper("Loop");
			var s = Add<PlayStopElementsOnClick>("Button", typeof(BoxCollider2D));
			s.elementsToStop.Add(loop); s.elementsToPlay.Add(c);
			button = s.gameObject;
		});
		loop.Play();
		Click(button);
		Assert.True(!loop.isPlaying && Plays(c) == 1);
	}

	[Fact]
	public void SwitchAndMoveElements()
	{
		SwitchElement sw = null; GameObject a = null; Sequence seq = null; MoveElement move = null; DragWithMouse drag = null;
		MoveToPositionAndScaleElement to = null;
		Build(() => {
			a = new GameObject("A");
			seq = Add<Sequence>("B");
			seq.gameObject.SetActive(false);
			sw = Add<SwitchElement>("Switch");
			sw.objectToDisable = a; sw.objectToEnable = seq.gameObject; sw.pingPong = sw.playSequencesOnEnable = true;
			move = Add<MoveElement>("Move"); move.deltaVector = new Vector3(0, 2, 0); move.transformToMove = a.transform;
			to = Add<MoveToPositionAndScaleElement>("To");
			to.targetLocalPosition = new Vector3(4, 0, 0); to.targetLocalScale = new Vector3(3, 3, 3); to.timeToReachEnd = 0.5f;
			drag = Add<DragWithMouse>("Drag");
			drag.enabled = false;
			drag.gameObject.AddComponent<EnableDragWithMouseElement>();
		});
		sw.Play();
		Assert.True(!a.activeSelf && seq.gameObject.activeSelf && seq.isPlaying);
		sw.Play();
		Assert.True(a.activeSelf && !seq.gameObject.activeSelf);
		move.Play(); move.Play();
		Assert.Equal(new Vector3(0, 4, 0), a.transform.position);
		to.Play();
		EngineHost.Run(0.25f);
		Assert.Equal(2f, to.transform.localPosition.x, 2);
		Assert.Equal(2f, to.transform.localScale.x, 2);
		EngineHost.Run(0.3f);
		Assert.True(!to.isPlaying && to.transform.localPosition == to.targetLocalPosition && to.transform.localScale == to.targetLocalScale);
		drag.GetComponent<EnableDragWithMouseElement>().Play();
		Assert.True(drag.enabled);
	}

	[Fact]
	public void FadeInSpriteElementFadesItsSpritesAtItsRate()
	{
		FadeInSpriteElement fadeIn = null, fadeOut = null;
		Build(() => {
			fadeIn = Add<FadeInSpriteElement>("In");
			fadeIn.getSpritesFromChildren = true; fadeIn.fadeRate = 2;
			for (int i = 0; i < 2; i++) Scenes.Child("Sprite", fadeIn.gameObject, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
			fadeOut = Add<FadeInSpriteElement>("Out", typeof(SpriteRenderer));
			fadeOut.spriteRenderers = new[] { fadeOut.GetComponent<SpriteRenderer>() }; fadeOut.fadeOut = true;
		});
		EngineHost.Step();
		fadeIn.Play(); fadeOut.Play();
		EngineHost.Run(0.25f);
		foreach (SpriteRenderer r in fadeIn.spriteRenderers) Assert.Equal(0.5f, r.color.a, 2);
		Assert.Equal(0.75f, fadeOut.spriteRenderers[0].color.a, 2);
	}
}


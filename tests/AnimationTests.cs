/*
 * Checks the frame-playing components against a stepped engine. It covers AfterEffectElement
 * playing a whole clip or a section, once, clamped or looped. It also covers a paused element
 * resuming while a second element takes over the shared animation, observers that reparent an
 * object or play elements on given frames, Harmony animation elements, and SpriteElement driving
 * an Animator. Each test builds its objects before calling Open, then advances game time with
 * EngineHost.Run or Step before asserting on frames, playing flags and event counts.
 */
using UnityEngine;
using Xunit;

public class AnimationTests : PageScene
{
	/// <summary>
	/// A negative from leaves playOnlySection false, so Ae(false, false) plays the whole clip,
	/// while Ae(false, false, 5, 10) plays only frames 5 to 10.
	/// </summary>
	AfterEffectElement Ae(bool loop, bool clamp, int from = -1, int to = -1)
	{
		AfterEffectElement e = Looper("Ae");
		e.loop = loop; e.clampOnEnd = clamp; e.playOnlySection = from >= 0; e.sectionStartFrame = from; e.sectionEndFrame = to;
		return e;
	}

	static int Frame(AfterEffectElement e) { return e.afterAffectAnim.currentFrame; }

	[Fact]
	public void AfterEffectElementPlaysWholeOrSectionOnceOrLooped()
	{
		AfterEffectElement once = Ae(false, false), clamp = Ae(false, true), loop = Ae(true, false);
		AfterEffectElement section = Ae(false, false, 5, 10), sectionClamp = Ae(false, true, 5, 10), sectionLoop = Ae(true, false, 5, 10);
		Open();
		int stops = 0;
		once.onStopEvent += () => stops++;
		foreach (var e in new[] { once, clamp, loop, section, sectionClamp, sectionLoop }) e.Play();
		// A section element is on its start frame as soon as Play is called, before any time
		// passes.
		Assert.Equal(5, Frame(section));
		EngineHost.Run(0.5f);
		// After 0.5 s the whole-clip element has reached frame 15 and is still playing. Both
		// 5-frame sections have already ended, the plain one back on its start frame 5 and the
		// clamped one held on its end frame 10.
		Assert.True(once.isPlaying && Frame(once) == 15 && !section.isPlaying && Frame(section) == 5 && !sectionClamp.isPlaying && Frame(sectionClamp) == 10);
		Assert.True(loop.TestIfOnOrPassedFrame(15));
		loop.afterAffectAnim.currentFrame = 2; // as if it wrapped: 20 was passed since the last update, 10 before it
		Assert.True(loop.TestIfOnOrPassedFrame(20) && !loop.TestIfOnOrPassedFrame(10));
		EngineHost.Run(0.6f);
		// By 1.1 s the clip has run out. The unclamped element stops, resets to frame 0 and raises
		// onStopEvent exactly once, and the clamped one holds on frame 29. Both looped elements
		// keep playing.
		Assert.True(!once.isPlaying && Frame(once) == 0 && stops == 1 && !clamp.isPlaying && Frame(clamp) == 29 && loop.isPlaying && sectionLoop.isPlaying);
		// The looped section wraps inside its 5..10 range rather than running past frame 10.
		Assert.InRange(Frame(sectionLoop), 5, 10);
	}

	[Fact]
	public void PausedElementGoesOnAndASecondElementTakesTheAnimation()
	{
		var pause = Ae(true, false);
		// With pauseOnStop set and restartOnPlay cleared, Stop keeps the current frame and the
		// next Play carries on from it.
		pause.pauseOnStop = true; pause.restartOnPlay = false;
		// The second element lives on the same object and is limited to frames 20..25; the final
		// assert shows it taking over the same afterAffectAnim.
		var other = pause.gameObject.AddComponent<AfterEffectElement>();
		other.playOnlySection = true; other.sectionStartFrame = 20; other.sectionEndFrame = 25;
		int stops = 0;
		pause.onStopEvent += () => stops++;
		Open();
		pause.Play();
		EngineHost.Run(0.3f);
		pause.Stop();
		EngineHost.Run(0.3f);
		// 0.3 s of play reaches frame 9; the further 0.3 s after Stop leaves it there, and Stop
		// raised onStopEvent once.
		Assert.True(Frame(pause) == 9 && stops == 1);
		pause.Play();
		EngineHost.Step(2);
		// Resumed, it goes on from 9 to 10 instead of restarting at 0.
		Assert.Equal(10, Frame(pause));
		other.Play();
		// Playing the other element stops the first, jumps the shared animation to its section
		// start 20 and makes it elementCurrentlyControlling.
		Assert.True(!pause.isPlaying && other.isPlaying && Frame(other) == 20 && pause.afterAffectAnim.elementCurrentlyControlling == other);
	}

	[Fact]
	public void ObservedAnimationMovesAnObjectAndPlaysElementsOnItsFrames()
	{
		var anim = Add<AfterEffectAnimation>("Anim");
		Transform home = Add<SpriteRenderer>("Home").transform, hand = Add<SpriteRenderer>("Hand").transform;
		var cup = Add<ChangeAEParentByFrame>("Cup");
		cup.transform.parent = home; cup.transform.position = new Vector3(1, 1, 0);
		// Cup starts under home at (1, 1, 0) and is switched between defaultParent and
		// alternateParent as anim plays.
		cup.AEObserved = anim; cup.defaultParent = home; cup.alternateParent = hand;
		var c = Counter("C"); var loop = Looper("Loop");
		var a = anim.gameObject.AddComponent<PlayElementOnAEAnim>(); a.AEObserved = anim; a.element = c; a.frameToPlayOn = 3;
		// Element a plays counter c on frame 3; element b plays loop and, with stopWhenAEStops, is
		// expected to stop it once anim stops.
		var b = anim.gameObject.AddComponent<PlayElementOnAEAnim>(); b.AEObserved = anim; b.element = loop; b.stopWhenAEStops = true;
		Open();
		EngineHost.Run(0.25f);
		Assert.Same(hand, cup.transform.parent);
		hand.position = new Vector3(5, 0, 0);
		// By 0.25 s cup is under hand and kept its world offset, so moving hand to (5, 0, 0)
		// carries cup to (6, 1, 0).
		Assert.Equal(new Vector3(6, 1, 0), cup.transform.position);
		EngineHost.Run(0.2f);
		// By 0.45 s cup is back under home at its starting position.
		Assert.True(cup.transform.parent == home && cup.transform.position == new Vector3(1, 1, 0));
		EngineHost.Run(1);
		// After another second the counter has been played twice, so frame 3 was passed a second
		// time.
		Assert.True(Plays(c) == 2 && loop.isPlaying);
		anim.Stop();
		// One step lets b see that anim stopped.
		EngineHost.Step();
		Assert.False(loop.isPlaying);
	}

	[Fact]
	public void HarmonyAnimationsPlayTheirFramesAndEnds()
	{
		var section = Add<HarmonyAnimElement>("Section", typeof(HarmonyAnimation));
		section.playOnlySection = true; section.sectionStartFrame = 5; section.sectionEndFrame = 9;
		var clamp = Add<HarmonyAnimElement>("Clamp", typeof(HarmonyAnimation)); clamp.clampOnEnd = true;
		var loop = Add<HarmonyAnimElement>("Loop", typeof(HarmonyAnimation)); loop.loop = true;
		var still = Add<HarmonyAnimStartAtFrame>("Still", typeof(HarmonyAnimation), typeof(HarmonyAnimElement));
		// The still element stays on frame 7 in both checks below.
		still.frameToStartOn = 7;
		var step = Add<StepAnimation>("Step").GetComponent<HarmonyAnimation>();
		var legacy = Add<LoopAnimation>("Legacy", typeof(Animation)).GetComponent<Animation>();
		legacy.clip = new AnimationClip();
		Open();
		EngineHost.Step();
		section.Play(); clamp.Play(); loop.Play();
		EngineHost.Run(0.1f);
		System.Func<float[]> frames = () => new[] { section.harmonyAnimation.currentFrame, clamp.harmonyAnimation.currentFrame, still.animElement.harmonyAnimation.currentFrame, step.currentFrame };
		// After 0.1 s the section, started at 5, is on 7, and clamp, started at 0, is on 3. The
		// still element stays on 7, and step, never played here, is also on 3.
		Assert.Equal(new[] { 7f, 3f, 7f, 3f }, frames());
		EngineHost.Run(1.1f);
		Assert.True(!section.isPlaying && !clamp.isPlaying && loop.isPlaying && legacy.wrapMode == WrapMode.Loop && legacy.isPlaying);
		// At 1.2 s the section has ended back on its start frame 5, and clamp holds on frame 24.
		Assert.Equal(new[] { 5f, 24f, 7f, 6f }, frames());
	}

	[Fact]
	public void SpriteElementDrivesItsAnimatorState()
	{
		SpriteElement fades = Add<SpriteElement>("Fades", typeof(Animator), typeof(SpriteRenderer)),
			repeat = Add<SpriteElement>("Repeat", typeof(Animator), typeof(SpriteRenderer)), loop = Add<SpriteElement>("Loop", typeof(Animator), typeof(SpriteRenderer));
		fades.invisWhenNotPlaying = fades.fadeIn = fades.fadeOut = true; fades.fadeInSpeed = 2; fades.fadeOutNormalizedStartingTime = 0.5f;
		repeat.ClampOnEnd = true; loop.loop = true;
		Open();
		EngineHost.Step();
		Material m = fades.renderer.material;
		// Before Play the fading element is fully transparent.
		Assert.Equal(0f, m.color.a);
		fades.Play(); repeat.Play(); loop.Play();
		repeat.SetRepeatQueue(1);
		EngineHost.Run(0.25f);
		// A fadeInSpeed of 2 gives an alpha of 0.5 after 0.25 s (2 × 0.25).
		Assert.Equal(0.5f, m.color.a, 2);
		EngineHost.Run(0.5f);
		Assert.Equal(0.75f, m.color.a, 1);
		EngineHost.Run(0.35f);
		// By 1.1 s the fading element has stopped, is transparent again and has cleared the
		// Animator's ShouldPlay bool. Repeat, given SetRepeatQueue(1), is still playing.
		Assert.True(!fades.isPlaying && m.color.a == 0f && !fades.GetComponent<Animator>().GetBool("ShouldPlay") && repeat.isPlaying);
		EngineHost.Run(2);
		// Two seconds on, repeat has ended with its state held at normalizedTime 0.99, while loop
		// goes on.
		Assert.True(!repeat.isPlaying && loop.isPlaying && repeat.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime == 0.99f);
	}
}

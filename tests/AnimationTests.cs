using UnityEngine;
using Xunit;

public class AnimationTests : PageScene
{
	// An element on its own 30-frame, 30 fps animation.
	static AfterEffectElement Ae(string name, bool loop, bool clamp = false, int from = -1, int to = -1)
	{
		AfterEffectElement e = Looper(name);
		e.loop = loop; e.clampOnEnd = clamp;
		e.playOnlySection = from >= 0; e.sectionStartFrame = from; e.sectionEndFrame = to;
		return e;
	}

	static int Frame(AfterEffectElement e) { return e.afterAffectAnim.currentFrame; }

	[Fact]
	public void AfterEffectElementPlaysWholeOrSectionOnceOrLooped()
	{
		AfterEffectElement once = null, clamp = null, loop = null, section = null, sectionClamp = null, sectionLoop = null;
		Build(() => {
			once = Ae("Once", false); clamp = Ae("Clamp", false, true); loop = Ae("Loop", true);
			section = Ae("Section", false, false, 5, 10); sectionClamp = Ae("SectionClamp", false, true, 5, 10); sectionLoop = Ae("SectionLoop", true, false, 5, 10);
		});
		int stops = 0;
		once.onStopEvent += () => stops++;
		foreach (var e in new[] { once, clamp, loop, section, sectionClamp, sectionLoop }) e.Play();
		Assert.Equal(5, Frame(section));
		EngineHost.Run(0.5f);
		Assert.True(once.isPlaying && Frame(once) == 15 && !section.isPlaying && !sectionClamp.isPlaying);
		Assert.Equal(new[] { 5, 10 }, new[] { Frame(section), Frame(sectionClamp) });
		EngineHost.Run(0.6f);
		Assert.True(!once.isPlaying && !clamp.isPlaying && loop.isPlaying && sectionLoop.isPlaying);
		Assert.Equal(new[] { 0, 29 }, new[] { Frame(once), Frame(clamp) });
		Assert.InRange(Frame(sectionLoop), 5, 10);
		Assert.Equal(1, stops);
	}

	[Fact]
	public void PausedElementGoesOnAndASecondElementTakesTheAnimation()
	{
		AfterEffectElement pause = null, other = null;
		Build(() => {
			pause = Ae("Pause", true);
			pause.pauseOnStop = true; pause.restartOnPlay = false;
			other = pause.gameObject.AddComponent<AfterEffectElement>();
			other.playOnlySection = true; other.sectionStartFrame = 20; other.sectionEndFrame = 25;
		});
		pause.Play();
		EngineHost.Run(0.3f);
		pause.Stop();
		EngineHost.Run(0.3f);
		Assert.Equal(9, Frame(pause));
		pause.Play();
		EngineHost.Step(2);
		Assert.Equal(10, Frame(pause));
		Assert.Same(pause, pause.afterAffectAnim.elementCurrentlyControlling);
		other.Play();
		Assert.True(!pause.isPlaying && other.isPlaying && Frame(other) == 20);
		Assert.Same(other, pause.afterAffectAnim.elementCurrentlyControlling);
	}

	[Fact]
	public void FrameTestsCountAPassedFrameAcrossAWrap()
	{
		AfterEffectElement e = null;
		Build(() => e = Ae("Water", true));
		e.Play();
		EngineHost.Run(28 / 30f);
		Assert.Equal(28, Frame(e));
		Assert.True(e.TestIfOnOrPassedFrame(28));
		e.afterAffectAnim.currentFrame = 2;
		Assert.True(e.TestIfOnOrPassedFrame(29));
		Assert.False(e.TestIfOnOrPassedFrame(20));
	}

	[Fact]
	public void ObjectSitsUnderTheAlternateParentForTheFrameWindow()
	{
		AfterEffectAnimation anim = null; ChangeAEParentByFrame change = null; Transform home = null, hand = null;
		Build(() => {
			anim = Add<AfterEffectAnimation>("Anim");
			home = new GameObject("Home").transform; hand = new GameObject("Hand").transform;
			change = Add<ChangeAEParentByFrame>("Cup");
			change.transform.parent = home; change.transform.position = new Vector3(1, 1, 0);
			change.AEObserved = anim; change.defaultParent = home; change.alternateParent = hand;
		});
		EngineHost.Run(0.25f);
		Assert.Same(hand, change.transform.parent);
		hand.position = new Vector3(5, 0, 0);
		Assert.Equal(new Vector3(6, 1, 0), change.transform.position);
		EngineHost.Run(0.2f);
		Assert.Same(home, change.transform.parent);
		Assert.Equal(new Vector3(1, 1, 0), change.transform.position);
	}

	[Fact]
	public void ObservedAnimationFramePlaysTheElementEachLoop()
	{
		AfterEffectAnimation anim = null; MoveElement c = null; AfterEffectElement loop = null;
		Build(() => {
			anim = Add<AfterEffectAnimation>("Anim");
			anim.totalFrames = 10;
			c = Counter("C"); loop = Looper("Loop");
			var a = anim.gameObject.AddComponent<PlayElementOnAEAnim>(); a.AEObserved = anim; a.element = c; a.frameToPlayOn = 3;
			var b = anim.gameObject.AddComponent<PlayElementOnAEAnim>(); b.AEObserved = anim; b.element = loop; b.stopWhenAEStops = true;
		});
		EngineHost.Run(1);
		Assert.Equal(3, Plays(c));
		Assert.True(loop.isPlaying);
		anim.Stop();
		EngineHost.Step();
		Assert.False(loop.isPlaying);
	}

	[Fact]
	public void HarmonyElementReturnsToStartOrHoldsTheEnd()
	{
		HarmonyAnimElement section = null, clamp = null, loop = null;
		Build(() => {
			section = Add<HarmonyAnimElement>("Section", typeof(HarmonyAnimation));
			section.playOnlySection = true; section.sectionStartFrame = 5; section.sectionEndFrame = 9;
			clamp = Add<HarmonyAnimElement>("Clamp", typeof(HarmonyAnimation)); clamp.clampOnEnd = true;
			loop = Add<HarmonyAnimElement>("Loop", typeof(HarmonyAnimation)); loop.loop = true;
		});
		section.Play(); clamp.Play(); loop.Play();
		EngineHost.Run(0.1f);
		Assert.Equal(new[] { 7f, 3f }, new[] { section.harmonyAnimation.currentFrame, clamp.harmonyAnimation.currentFrame });
		EngineHost.Run(1.1f);
		Assert.True(!section.isPlaying && !clamp.isPlaying && loop.isPlaying);
		Assert.Equal(new[] { 5f, 24f }, new[] { section.harmonyAnimation.currentFrame, clamp.harmonyAnimation.currentFrame });
	}

	[Fact]
	public void HarmonyAndLegacyAnimationsStartThemselves()
	{
		HarmonyAnimation still = null, step = null; Animation legacy = null;
		Build(() => {
			still = Add<HarmonyAnimStartAtFrame>("Still", typeof(HarmonyAnimation), typeof(HarmonyAnimElement)).GetComponent<HarmonyAnimation>();
			still.GetComponent<HarmonyAnimStartAtFrame>().frameToStartOn = 7;
			step = Add<StepAnimation>("Step").GetComponent<HarmonyAnimation>();
			legacy = Add<Animation>("Legacy", typeof(LoopAnimation));
			legacy.clip = new AnimationClip();
		});
		EngineHost.Run(0.55f);
		Assert.Equal(new[] { 7f, 14f }, new[] { still.currentFrame, step.currentFrame });
		EngineHost.Run(2);
		Assert.Equal(new[] { 7f, 14f }, new[] { still.currentFrame, step.currentFrame });
		Assert.True(legacy.wrapMode == WrapMode.Loop && legacy.isPlaying);
	}

	[Fact]
	public void SpriteElementDrivesItsAnimatorState()
	{
		SpriteElement fades = null, repeat = null, loop = null;
		Build(() => {
			fades = Add<SpriteElement>("Fades", typeof(Animator), typeof(SpriteRenderer));
			fades.invisWhenNotPlaying = fades.fadeIn = fades.fadeOut = true; fades.fadeInSpeed = 2; fades.fadeOutNormalizedStartingTime = 0.5f;
			repeat = Add<SpriteElement>("Repeat", typeof(Animator), typeof(SpriteRenderer)); repeat.ClampOnEnd = true;
			loop = Add<SpriteElement>("Loop", typeof(Animator), typeof(SpriteRenderer)); loop.loop = true;
		});
		EngineHost.Step();
		Assert.Equal(0f, fades.renderer.material.color.a);
		fades.Play(); repeat.Play(); loop.Play();
		repeat.SetRepeatQueue(1);
		EngineHost.Run(0.25f);
		Assert.Equal(0.5f, fades.renderer.material.color.a, 2);
		EngineHost.Run(0.5f);
		Assert.Equal(0.75f, fades.renderer.material.color.a, 1);
		EngineHost.Run(0.35f);
		Assert.True(!fades.isPlaying && repeat.isPlaying && fades.renderer.material.color.a == 0f && !fades.GetComponent<Animator>().GetBool("ShouldPlay"));
		EngineHost.Run(1);
		Assert.True(!repeat.isPlaying && loop.isPlaying);
		EngineHost.Run(1);
		Assert.Equal(0.99f, repeat.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime);
	}
}

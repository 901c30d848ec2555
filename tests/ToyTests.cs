/*
 * Exercises toy components in small scenes built inside Stage callbacks, driving input with Press
 * and Release and advancing time with EngineHost.Run or Step. Each test stages its objects first
 * and then calls Capture before any input, so events come back in the order the presses raised
 * them. The assertions check rotations, positions, velocities, colours and captured events at
 * chosen moments.
 */
using UnityEngine;
using Xunit;

public class ToyTests : ToyTest
{
	[Fact]
	public void PressesReachClickablesAnd2DCollidersWhileTheMenuIsClosedAndStartTheToys()
	{
		// These are declared outside the lambda so that Stage's callback can assign them and the
		// later assertions can read them.
		GameObject button = null, wrap = null, spinner = null, turning = null;
		Stage(() =>
		{
			button = Scenes.Child("Button", null, new Vector3(-4, 3, 0), typeof(BoxCollider), typeof(SendEventOnClick));
			wrap = Box("Wrap", 3, 0, typeof(FallingWrap));
			spinner = Box("Spinner", -3, 0, typeof(SlowRotate));
			// With activateOnStart off, the spinner stays at 0 until it is pressed, while
			// "Turning" has no collider and rotates from the start; one second of Run is expected
			// to give about 6 (5.9 to 6.4).
			spinner.GetComponent<SlowRotate>().activateOnStart = false;
			turning = Scenes.Child("Turning", null, Vector3.zero, typeof(SlowRotate));
		});
		var clicked = Capture<ClickedEvent>();
		Press(-4, 3);
		Release();
		// The first press hits only the button, so a single ClickedEvent is captured and neither
		// toy has started yet.
		Assert.Equal(new[] { button }, clicked.ConvertAll(e => e.gameObject));
		EngineHost.Run(1);
		Assert.Equal(0f, Z(spinner));
		Assert.Equal(new Vector3(3, 0, 0), wrap.transform.position);
		Assert.InRange(Z(turning), 5.9f, 6.4f);

		// Two presses come before one release, and both register: the list grows to button,
		// spinner, wrap in press order.
		Press(-3, 0);
		Press(3, 0);
		Release();
		Assert.Equal(new[] { button, spinner, wrap }, clicked.ConvertAll(e => e.gameObject));
		EngineHost.Run(1);
		Assert.InRange(Z(spinner), 5.9f, 6.4f);
		// One second after the press, the wrap has fallen to between -6.2 and -5.5; half a second
		// later it is expected well above its start, between 5.5 and 7.8.
		Assert.InRange(wrap.transform.position.y, -6.2f, -5.5f);
		EngineHost.Run(0.5f);
		Assert.InRange(wrap.transform.position.y, 5.5f, 7.8f);

		// While the main menu is active, a press on the spinner adds no event, so the count stays
		// at 3.
		MenuManager.instance.mainMenu.SetActive(true);
		Press(-3, 0);
		Assert.Equal(3, clicked.Count);
	}

	[Fact]
	public void ColorSwatchRaisesItsColourAndPivotRecoloursOnlyItsFirstChild()
	{
		GameObject pivot = null;
		Stage(() =>
		{
			Box("Swatch", 0, 0, typeof(RaiseColorChangeOnClick)).GetComponent<RaiseColorChangeOnClick>().color = Color.red;
			pivot = Scenes.Child("Pivot", null, Vector3.zero, typeof(Pivot));
			Scenes.Child("Shape", pivot, Vector3.zero, typeof(SpriteRenderer));
			Scenes.Child("Outline", pivot, Vector3.zero, typeof(SpriteRenderer));
		});
		var changes = Capture<ColorChangeEvent>();
		Press(0, 0);
		// Assert.Single fails unless exactly one ColorChangeEvent was captured, and it must carry
		// the swatch's red.
		Assert.Equal(Color.red, Assert.Single(changes).color);
		pivot.GetComponent<Pivot>().color = Color.blue;
		// One Step lets Pivot apply the new colour; only child 0 turns blue, and child 1 keeps the
		// SpriteRenderer default of white.
		EngineHost.Step();
		Assert.Equal(Color.blue, pivot.transform.GetChild(0).GetComponent<SpriteRenderer>().color);
		Assert.Equal(Color.white, pivot.transform.GetChild(1).GetComponent<SpriteRenderer>().color);
	}

	[Fact]
	public void LeafSwaysUntilItTouchesItsGroundAndStraightensWhenPressed()
	{
		GameObject leaf = null;
		Stage(() =>
		{
			GameObject ground = Box("Ground", 0, -51);
			ground.transform.localScale = new Vector3(20, 100, 1);
			leaf = Scenes.Child("Leaf", null, new Vector3(0, 2, -1), typeof(LeafFloat));
			leaf.GetComponent<LeafFloat>().ground = ground.GetComponent<Collider2D>();
		});
		// A tenth of a second of falling is enough for the leaf to have tilted away from 0.
		EngineHost.Run(0.1f);
		Assert.NotEqual(0f, Z(leaf));
		// Pressing at the leaf's current position zeroes its tilt at once, before any further
		// frame runs.
		Press(leaf.transform.position.x, leaf.transform.position.y);
		Assert.Equal(0f, Z(leaf));
		Release();
		EngineHost.Run(1.5f);
		Assert.True(leaf.transform.position.y < -1.5f);
		// Once the leaf is below -1.5 and resting on the ground, half a second more must leave its
		// tilt unchanged.
		float rested = Z(leaf);
		EngineHost.Run(0.5f);
		Assert.Equal(rested, Z(leaf));
	}

	[Fact]
	public void RandomForceNudgesOnlyARestingBodyAndInitialForcePushesOnce()
	{
		GameObject resting = null, moving = null, pushed = null;
		Stage(() =>
		{
			resting = Body("Resting", 0, 0, typeof(AddRandomForce));
			moving = Body("Moving", 3, 0, typeof(AddRandomForce));
			moving.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -3);
			pushed = Body("Pushed", -3, 0, typeof(InitialForce));
		});
		// At 2.9 seconds the resting body is still at zero; by 3.1 seconds it has been nudged to a
		// speed of 1.79 to 2.01, almost straight up (y above 0.99 of the magnitude).
		EngineHost.Run(2.9f);
		Assert.Equal(new Vector2(0, 0), resting.GetComponent<Rigidbody2D>().velocity);
		EngineHost.Run(0.2f);
		Vector2 v = resting.GetComponent<Rigidbody2D>().velocity;
		Assert.InRange(v.magnitude, 1.79f, 2.01f);
		Assert.True(v.y > 0.99f * v.magnitude);
		// The body that was already moving must keep exactly (0, -3), so the nudge applies only to
		// a body at rest.
		Assert.Equal(new Vector2(0, -3), moving.GetComponent<Rigidbody2D>().velocity);
		// The single push from InitialForce leaves a velocity within 1e-4 of (0, -0.08).
		Near(0, -0.08f, pushed.GetComponent<Rigidbody2D>().velocity, 1e-4f);
	}

	[Fact]
	public void IceLosesHealthPerCollisionAndShattersBelowZero()
	{
		GameObject ice = null;
		Stage(() =>
		{
			ice = Scenes.Child("Ice", null, Vector3.zero, typeof(Rigidbody2D), typeof(PolygonCollider2D), typeof(SpriteRenderer), typeof(AudioSource), typeof(IceBreak));
			// With no gravity, the ice slides right at 2 units per second toward the walls at x =
			// 2 and x = 4.5.
			ice.GetComponent<Rigidbody2D>().gravityScale = 0;
			ice.GetComponent<Rigidbody2D>().velocity = new Vector2(2, 0);
			var ib = ice.GetComponent<IceBreak>();
			ib.health = 5;
			ib.audioSource = ice.GetComponent<AudioSource>();
			ib.audioSource.playOnAwake = false;
			ib.audioSource.clip = AudioClip.Create("crack", 44100, 1, 44100, false);
			ib.piecesPrefab = EngineHost.Prefab(() => Body("Shard", 0, 0)).transform;
			Box("Wall", 2, 0);
			Box("Wall", 4.5f, 0);
		});
		EngineHost.Run(2);
		// Health starts at 5 and must end at -5 after two seconds of hitting the walls.
		Assert.Equal(-5f, ice.GetComponent<IceBreak>().health);
		Assert.False(ice.GetComponent<Collider2D>().enabled);
		Assert.False(ice.GetComponent<Renderer>().enabled);
		Assert.True(ice.GetComponent<AudioSource>().isPlaying);
		// The shattered pieces are spawned as the ice's first child, which moves at about (1.2,
		// 0).
		Near(1.2f, 0, ice.transform.GetChild(0).GetComponent<Rigidbody2D>().velocity, 1e-3f);
	}
}

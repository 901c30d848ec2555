/*
 * ToyTest builds a scene with a store of one free page and a manager object carrying the menu,
 * sound and click managers with a main menu object. It then adds each test's own objects and steps
 * once. Its helpers press, move and release the mouse at world points turned into screen points.
 * DragTests uses them to check following the pointer, the z shift, returning to start, remembered
 * offsets and limits, holding one item at a time, force-based and kinematic dragging of rigid
 * bodies, and spinning.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Scenes on a free page (store, closed main menu, sound, click manager), driven by the mouse.</summary>
public abstract class ToyTest : EngineTest
{
	protected static void Stage(Action build)
	{
		EngineHost.Scene(() =>
		{
			Scenes.MainCamera();
			Scenes.Child("Store", null, Vector3.zero, typeof(InAppPurchaseHandler)).GetComponent<InAppPurchaseHandler>().totalFreePages = 1;
			Scenes.Child("Managers", null, Vector3.zero, typeof(MenuManager), typeof(SoundManager), typeof(ClickOnManager)).GetComponent<MenuManager>().mainMenu = new GameObject("Main Menu");
			build();
		});
		EngineHost.Step();
	}

	/// <summary>An object with a unit BoxCollider2D and the scripts; a Body also has a Rigidbody2D without gravity.</summary>
	protected static GameObject Box(string name, float x, float y, params Type[] scripts)
	{
		GameObject go = Scenes.Child(name, null, new Vector3(x, y, 0), typeof(BoxCollider2D));
		foreach (Type t in scripts) go.AddComponent(t);
		return go;
	}

	protected static GameObject Body(string name, float x, float y, params Type[] scripts)
	{
		// Rigidbody2D goes in through Box's type list, so it is on the object before the scripts;
		// gravityScale 0 stops it falling.
		GameObject go = Box(name, x, y, typeof(Rigidbody2D));
		go.GetComponent<Rigidbody2D>().gravityScale = 0;
		foreach (Type t in scripts) go.AddComponent(t);
		return go;
	}

	static Vector3 At(float x, float y) { return EngineHost.ScreenPoint(new Vector3(x, y, 0)); }
	/// <summary>
	/// Press and Release step one frame so the change is seen; Move runs the given seconds after
	/// moving the pointer.
	/// </summary>
	protected static void Press(float x, float y) { EngineHost.MouseDown(At(x, y).x, At(x, y).y); EngineHost.Step(); }
	protected static void Move(float x, float y, float seconds) { EngineHost.MouseMove(At(x, y).x, At(x, y).y); EngineHost.Run(seconds); }
	protected static void Release() { EngineHost.MouseUp(); EngineHost.Step(); }
	/// <summary>
	/// Only x and y are compared, within 0.02 by default, and the vector is shown when the check
	/// fails.
	/// </summary>
	protected static void Near(float x, float y, Vector3 v, float within = 0.02f) { Assert.True(Math.Abs(v.x - x) < within && Math.Abs(v.y - y) < within, v.ToString()); }
	/// <summary>
	/// eulerAngles gives 0..360, so angle changes that may wrap are compared with Mathf.DeltaAngle.
	/// </summary>
	protected static float Z(GameObject go) { return go.transform.rotation.eulerAngles.z; }
}

public class DragTests : ToyTest
{
	[Fact]
	public void DragFollowsByColliderCentreShiftsZAndReturnsToStart()
	{
		GameObject piece = null;
		Stage(() =>
		{
			piece = Box("Piece", 0, 0, typeof(DragWithMouse), typeof(ZOffsetOnDrag));
			piece.transform.position = new Vector3(0, 0, 2);
			piece.transform.localScale = new Vector3(2, 2, 1);
			// Scaled by 2 with its collider centre at local (1, 0), the collider's centre is at
			// world (2, 0), where Press grabs it.
			piece.GetComponent<BoxCollider2D>().center = new Vector2(1, 0);
			piece.GetComponent<DragWithMouse>().returnAfterDragging = true;
			piece.GetComponent<ZOffsetOnDrag>().zOffset = -1;
		});
		var drag = piece.GetComponent<DragWithMouse>();
		string said = "";
		drag.startedDragEvent += () => said += "started ";
		drag.dragReleasedEvent += () => said += "released ";
		drag.returnedToStartEvent += () => said += "returned";
		Press(2, 0);
		Move(4, 1, 0.01f);
		// With the pointer at (4, 1), the collider centre follows it, putting the transform at (2,
		// 1). After 0.01 s it has covered only 5% of the way, (0.1, 0.05).
		Near(0.1f, 0.05f, piece.transform.position, 1e-3f);
		Move(4, 1, 3);
		Near(2, 1, piece.transform.position);
		// While held, z is shifted by zOffset -1, from 2 to 1.
		Assert.Equal(1f, piece.transform.position.z);
		Release();
		EngineHost.Run(2);
		// With returnAfterDragging set, it goes back to its exact start, z included, raising the
		// three events in order.
		Assert.Equal(new Vector3(0, 0, 2), piece.transform.position);
		Assert.Equal("started released returned", said);
	}

	[Fact]
	public void RememberedOffsetAndLimitsShapeTheDragAndOnlyOneItemIsHeld()
	{
		GameObject a = null, b = null;
		Stage(() =>
		{
			a = Box("A", 0, 0, typeof(DragWithMouse));
			b = Box("B", 3, -3, typeof(DragWithMouse));
			var drag = a.GetComponent<DragWithMouse>();
			drag.rememberMouseOffset = drag.useLimits = true;
			drag.maxX = 1;
		});
		Press(0.3f, 0.2f);
		// The press on B while A is held is ignored, so only A moves.
		Press(3, -3);
		Move(3, 1.2f, 3);
		// A keeps its grab offset (0.3, 0.2). The pointer at (3, 1.2) less that offset gives (2.7,
		// 1), and maxX = 1 clamps x, so A ends at (1, 1).
		Near(1, 1, a.transform.position);
		Near(3, -3, b.transform.position, 1e-4f);
		Release();
		Press(3, -3);
		Move(2, -2, 3);
		// Once A is released, B can be taken.
		Near(2, -2, b.transform.position);
	}

	[Fact]
	public void RigidDragPullsWithACappedForceAndTightDragHoldsKinematic()
	{
		GameObject pulled = null, held = null;
		Stage(() =>
		{
			pulled = Body("Pulled", 0, 0, typeof(DragRigidWithMouse));
			pulled.GetComponent<DragRigidWithMouse>().followForce = 20;
			held = Body("Held", -3, 0, typeof(DragRigidWithMouseTight));
			held.GetComponent<Rigidbody2D>().gravityScale = 1;
		});
		// A fixed 0.02 s frame makes the velocity after one frame exact.
		EngineHost.DeltaTime = 0.02f;
		Press(0, 0);
		Move(5, 0, 0.02f);
		// One frame pulling toward a pointer 5 units away with followForce 20 leaves a velocity of
		// 1.2 along x.
		Near(1.2f, 0, pulled.GetComponent<Rigidbody2D>().velocity, 1e-3f);
		Release();

		Press(-3, 0);
		Move(-2, 1, 0.5f);
		Near(-2, 1, held.transform.position, 1e-4f);
		// The tight drag holds the body kinematic, exactly on the pointer. Its gravityScale of 1
		// then makes it fall below 0.5 within 0.5 s of release.
		Assert.True(held.GetComponent<Rigidbody2D>().isKinematic);
		Release();
		EngineHost.Run(0.5f);
		Assert.True(held.transform.position.y < 0.5f);
	}

	[Fact]
	public void SpinTurnsAfterThePointerKeepingTheGrabAngleAndCoastsToAStop()
	{
		GameObject wheel = null, rigid = null;
		Stage(() =>
		{
			wheel = Box("Wheel", 1, 0, typeof(SpinWithMouse));
			wheel.transform.localScale = new Vector3(6, 6, 1);
			wheel.transform.rotation = Quaternion.Euler(0, 0, 10);
			rigid = Body("Rigid", -5, 0, typeof(SpinRigidWithMouse));
		});
		Press(3.5f, 0);
		Move(1, 3, 3);
		// Grabbed at (3.5, 0), 0° from the centre (1, 0), and pulled to (1, 3), 90° from it.
		// Keeping the grab angle adds 90 to the starting 10, so z reaches about 100.
		Assert.InRange(Z(wheel), 99.5f, 100.5f);
		Move(-2, 0, 0.1f);
		Release();
		float atRelease = Z(wheel);
		EngineHost.Run(0.1f);
		Assert.True(Mathf.DeltaAngle(atRelease, Z(wheel)) > 1);
		EngineHost.Run(4);
		float stopped = Z(wheel);
		EngineHost.Run(1);
		// After the quick move and release it turns more than 1° in the next 0.1 s, and after 4 s
		// it no longer moves.
		Assert.Equal(stopped, Z(wheel));

		Press(-4.6f, 0);
		Move(-5, 3, 0.3f);
		// Grabbed right of its centre and pulled above it, a counter-clockwise turn, the rigid
		// spinner gets a positive angularVelocity.
		Assert.True(rigid.GetComponent<Rigidbody2D>().angularVelocity > 0);
	}
}

/*
 * Stages draggable pieces and checks snapping, the components that react to a snap, the
 * click-based simple snap and the game-finish count. Pieces are built inside Stage. After that,
 * each test subscribes to component events or uses Capture to collect the events raised, then
 * drives the pointer with Press, Move and Release. PiecePlacedEvent ties the parts together: snaps
 * raise it, and GameFinish and the bottles react to it.
 */
using System;
using UnityEngine;
using Xunit;

public class SnapTests : ToyTest
{
	/// <summary>A dragged piece snapping onto a spot at (spotX, spotY, 5), with the given scripts.</summary>
	static GameObject Piece(string name, float x, float y, float spotX, float spotY, params Type[] scripts)
	{
		GameObject piece = Box(name, x, y, typeof(DragWithMouse), typeof(SnapToSpot));
		piece.GetComponent<SnapToSpot>().spot = Scenes.Child(name + " Spot", null, new Vector3(spotX, spotY, 5)).transform;
		foreach (Type t in scripts) piece.AddComponent(t);
		return piece;
	}

	/// <summary>
	/// Presses at the start, moves to the target with 3 as Move's third argument, then releases.
	/// </summary>
	static void Drag(float x, float y, float toX, float toY) { Press(x, y); Move(toX, toY, 3); Release(); }

	[Fact]
	public void SnapToSpotSnapsWithinMaxDistanceOnXAndYAndScores()
	{
		GameObject piece = null;
		Stage(() =>
		{
			piece = Piece("Piece", 0, 0, 3, 1, typeof(ScoreOnSnap));
			piece.GetComponent<SnapToSpot>().onlySnapOnce = true;
			piece.GetComponent<ScoreOnSnap>().gameType = GameType.Second;
		});
		var snap = piece.GetComponent<SnapToSpot>();
		string said = "";
		snap.snappedToSpotEvent += () => said += "snapped ";
		snap.failedToSnapEvent += () => said += "failed ";
		var placed = Capture<PiecePlacedEvent>();
		// Ending 5.1 below the spot raises failed. Ending 4.8 below it, on the next drag, snaps.
		Drag(0, 0, 3, -4.1f);
		Drag(3, -4.1f, 3, -3.8f);
		Assert.Equal(new Vector3(3, 1, 5), piece.transform.position);
		Assert.Equal(piece, Assert.Single(placed).objectPlaced);
		Assert.Equal(GameType.Second, placed[0].gameType);
		// With onlySnapOnce, dragging the snapped piece away raises no further event.
		Drag(3, 1, -3, -3);
		Assert.Equal("failed snapped ", said);
	}

	[Fact]
	public void SnapHidesThePieceShowsAndJigglesTheSpotOrStopsTheDrag()
	{
		GameObject hidden = null, swapped = null, fixedPiece = null, spot = null;
		Stage(() =>
		{
			// DisableOnSnapToSpot hides the piece, and the placed event carries its gameType.
			hidden = Piece("Hidden", -4, 3, -4, 0, typeof(DisableOnSnapToSpot));
			hidden.GetComponent<DisableOnSnapToSpot>().gameType = GameType.Third;
			swapped = Piece("Swapped", 0, 3, 0, 0, typeof(DisableAndEnableSpotOnSnap));
			spot = swapped.GetComponent<SnapToSpot>().spot.gameObject;
			spot.AddComponent<Jiggle>();
			// The spot starts at a 10 degree tilt, and after jiggling it must settle back to
			// exactly 10.
			spot.transform.rotation = Quaternion.Euler(0, 0, 10);
			spot.SetActive(false);
			fixedPiece = Piece("Fixed", 4, 3, 4, 0, typeof(DisableDragWithMouseOnSnap));
		});
		var placed = Capture<PiecePlacedEvent>();
		Drag(-4, 3, -4, 0);
		Assert.False(hidden.activeSelf);
		Assert.Equal(GameType.Third, Assert.Single(placed).gameType);

		Drag(0, 3, 0, 0);
		Assert.False(swapped.activeSelf);
		Assert.True(spot.activeSelf);
		Assert.Equal(2, placed.Count);
		EngineHost.Step(2);
		Assert.NotEqual(10f, Z(spot), 3);
		EngineHost.DeltaTime = 0.035f; // frames turn uneven mid-jiggle
		EngineHost.Run(1);
		Assert.Equal(10f, Z(spot), 3);

		Drag(4, 3, 4, 0);
		// DisableDragWithMouseOnSnap turns dragging off but leaves the piece active.
		Assert.False(fixedPiece.GetComponent<DragWithMouse>().enabled);
		Assert.True(fixedPiece.activeSelf);
	}

	static GameObject Simple(string name, float x, Transform spot)
	{
		// Simple pieces snap when released within snapDistance 1 of their spot.
		GameObject piece = Box(name, x, 0, typeof(Selectable), typeof(SnapToSpotSimple));
		piece.GetComponent<SnapToSpotSimple>().spot = spot;
		piece.GetComponent<SnapToSpotSimple>().snapDistance = 1;
		return piece;
	}

	[Fact]
	public void SelectableReportsMovesAndReleaseOnWhichSimpleSnapSwapsForTheSpotWithinSnapDistanceWithSound()
	{
		GameObject near = null, far = null, spot = null;
		Stage(() =>
		{
			spot = Scenes.Child("Spot", null, new Vector3(0.9f, -0.9f, 0), typeof(AudioSource), typeof(Jiggle));
			var audio = spot.GetComponent<AudioSource>();
			audio.playOnAwake = false;
			audio.volume = 0.8f;
			audio.clip = AudioClip.Create("snap", 44100, 1, 44100, false);
			spot.SetActive(false);
			near = Simple("Near", 0, spot.transform);
			// Far sits at x 3 and its spot at 4.1, 1.1 apart, so a press and release there leaves
			// it active.
			far = Simple("Far", 3, Scenes.Child("Far Spot", null, new Vector3(4.1f, 0, 0)).transform);
		});
		var placed = Capture<PiecePlacedEvent>();
		// With SFX at 0.5 and the spot's source at 0.8, the snap sound is expected at 0.4.
		SoundManager.instance.SFXVolume = 0.5f;
		var sel = near.GetComponent<Selectable>();
		string said = "";
		sel.selectedEvent += () => said += "selected ";
		sel.mouseMovedEvent += d => said += "moved " + d + " ";
		sel.mouseReleasedEvent += () => said += "released";
		Press(3, 0);
		Release();
		Assert.True(far.activeSelf);
		near.SetActive(false); near.SetActive(true);	// as on a page change
		Press(0, 0);
		Move(1, 0.5f, 0.1f);
		Release();
		Assert.Equal("selected moved (0.0, 0.0, 0.0) moved (1.0, 0.5, 0.0) released", said);
		Assert.False(near.activeSelf);
		Assert.True(spot.activeSelf);
		Assert.Single(placed);
		var snapAudio = spot.GetComponent<AudioSource>();
		Assert.True(snapAudio.isPlaying);
		Assert.Equal(0.4f, snapAudio.volume, 4);
		// Only a pitch within 0.8 to 1.2 is required.
		Assert.InRange(snapAudio.pitch, 0.8f, 1.2f);
		EngineHost.Step(2);
		Assert.NotEqual(0f, Z(spot), 3);
	}

	[Fact]
	public void GameFinishCountsItsTypeToExactlyTheNeededPiecesAndBottlesPlayInTurn()
	{
		GameObject game = null;
		Sequence[] bottles = new Sequence[2];
		Stage(() =>
		{
			// Only Second pieces count toward the two needed to finish.
			game = Scenes.Child("Game", null, Vector3.zero, typeof(GameFinish), typeof(CreateBottlesOnPointScored));
			game.GetComponent<GameFinish>().gameType = GameType.Second;
			game.GetComponent<GameFinish>().piecesNeededToFinish = 2;
			for (int i = 0; i < 2; i++) bottles[i] = Scenes.Child("Bottle" + i, game, Vector3.zero, typeof(Sequence)).GetComponent<Sequence>();
			game.GetComponent<CreateBottlesOnPointScored>().bottleSequences = bottles;
		});
		var finished = Capture<GameFinishedEvent>();
		var inert = Capture<InertPiecePlacedEvent>();
		string seen = "";
		foreach (GameType type in new[] { GameType.Main, GameType.Second, GameType.Second, GameType.Second })
		{
			Events.instance.Raise(new PiecePlacedEvent { gameType = type });
			// Each entry reads finished count / inert count, then the letter of any bottle
			// playing. For example, "1/1" after the third event means the second Second piece
			// finished the game.
			seen += (finished.Count + "/" + inert.Count + (bottles[0].isPlaying ? "a" : "") + (bottles[1].isPlaying ? "b" : "") + " ");
			EngineHost.Run(0.1f);
		}
		Assert.Equal("0/0a 0/1b 1/1 1/2 ", seen);
		Assert.Equal(GameType.Second, finished[0].gameType);
	}
}

using System.Linq;
using UnityEngine;
using Xunit;

public class DressUpTests : PageGameTest
{
	ScrollBar bar;
	ScrollItem[] items = new ScrollItem[3];
	GameObject[] worn = new GameObject[3];
	readonly Vector3 head = new Vector3(0, 20, 0);

	// The dress-up page: a strip of two hats and a top below the figure's head, and an area to scroll the strip by.
	void DressUp()
	{
		Page(() =>
		{
			bar = Make<ScrollBar>("Strip", new Vector3(0, -30, 0));
			bar.minItemSpacing = 15;
			bar.minBarLength = 60;
			var area = Make<ScrollBarArea>("Strip Area", new Vector3(0, -30, 1), typeof(BoxCollider2D));
			area.GetComponent<BoxCollider2D>().size = new Vector2(100, 16);
			area.scrollBar = bar;
			Transform spot = Scenes.Child("Head", null, head).transform;
			GameObject hats = Scenes.Child("Hats", null, head), tops = Scenes.Child("Tops", null, head);
			for (int i = 0; i < 3; i++)
			{
				worn[i] = Scenes.Child("Worn" + i, i < 2 ? hats : tops, head, typeof(SpriteRenderer));
				GameObject go = Draggable("Item" + i, new Vector3(0, -30, 0), typeof(Selectable), typeof(SnapToSpot), typeof(ScrollItem), typeof(ClothingItem));
				go.GetComponent<SnapToSpot>().spot = spot;
				items[i] = go.GetComponent<ScrollItem>();
				items[i].scrollBar = bar;
				items[i].scaleForDrag = new Vector3(1.5f, 1.5f, 1);
				items[i].bringToFrontOnSelect = true;
				items[i].frontZPosition = -2;
				go.GetComponent<ClothingItem>().clothingType = i < 2 ? ClothingType.Hat : ClothingType.Top;
				go.GetComponent<ClothingItem>().replaceWithSprites = new[] { worn[i].GetComponent<SpriteRenderer>() };
			}
		});
		EngineHost.Step();
	}

	float Alpha(int i) { return items[i].GetComponent<SpriteRenderer>().color.a; }

	void AssertAttached(ScrollItem item)
	{
		Assert.Equal(ScrollItem.AttachedMode.attached, item.GetAttachedMode());
		Assert.Equal(new Vector3(item.offsetScrollBarPosition, -30, 0), item.transform.position);
		Assert.Equal(Vector3.one, item.transform.localScale);
	}

	[Fact]
	public void PuttingOnAHatSendsTheWornHatBackToTheStrip()
	{
		var placed = Capture<ClothingItemPlacedEvent>();
		DressUp();
		Drag(items[0].transform.position, head);
		Assert.Equal(new[] { true, false, false }, worn.Select(w => w.activeSelf));
		Assert.Equal(0, Alpha(0));
		Assert.DoesNotContain(items[0], bar.scrollItems);
		Drag(items[1].transform.position, head);
		Assert.Equal(new[] { false, true, false }, worn.Select(w => w.activeSelf));
		Assert.Equal(new[] { 1f, 0f }, new[] { Alpha(0), Alpha(1) });
		Assert.Equal(new[] { ClothingType.Hat, ClothingType.Hat }, placed.Select(e => e.clothingType));
		EngineHost.Run(2);
		AssertAttached(items[0]);
		// Taken off again: shown in full, the worn sprite hidden, back to the middle of the strip.
		Drag(head, new Vector3(30, 0, 0));
		Assert.False(worn[1].activeSelf);
		Assert.Equal(1, Alpha(1));
		Assert.Equal(items[1], bar.scrollItems[1]);
		EngineHost.Run(2);
		Assert.All(items, AssertAttached);
	}

	// How far the strip moved in a frame: every item by the same step (less a bar length when it wraps to the other end).
	float Moved()
	{
		float[] was = items.Select(i => i.offsetScrollBarPosition).ToArray();
		EngineHost.Step();
		var d = items.Select((i, k) => ((i.offsetScrollBarPosition - was[k]) % 60 + 90) % 60 - 30).ToList();
		Assert.All(d, x => Assert.Equal(d[0], x, 3));
		var xs = bar.scrollItems.Select(i => i.offsetScrollBarPosition).ToList();
		Assert.True(xs.SequenceEqual(xs.OrderBy(x => x)) && xs[0] >= -30 && xs[2] <= 30, string.Join(",", xs));
		return d[0];
	}

	[Fact]
	public void StripSpacingStretchesAndADragScrollsItEndlesslyWithDecayingSpeed()
	{
		DressUp();
		// Three at the minimum spacing of 15 fall short of 60, so they sit 20 apart.
		Assert.Equal(new[] { -30f, -10f, 10f }, items.Select(i => i.transform.position.x));
		foreach (int dir in new[] { 1, -1 })
		{
			// Dragged at 120 units/s, it goes on at a quarter of that, slowing by 24/s a second: 75 units
			// (a little less backwards, as wrapping at the back drops what the frame moved past 0).
			Drag(new Vector3(0, -30, 0), new Vector3(20 * dir, -30, 0), 0);
			float first = Moved();
			Assert.Equal(0.5f * dir, first, 1);
			Assert.InRange((first + Enumerable.Range(0, 400).Sum(_ => Moved())) * dir, 74f, 75.5f);
			Assert.Equal(0f, Moved());
		}
		bar.minBarLength = 30;	// three at 15 are long enough now: back to the minimum spacing
		EngineHost.Step();
		Assert.Equal(15f, bar.scrollItems[1].offsetScrollBarPosition - bar.scrollItems[0].offsetScrollBarPosition, 3);
	}

	[Fact]
	public void ItemDraggedSidewaysScrollsTheStripAndLiftedLeavesItUntilItMissesTheHead()
	{
		DressUp();
		Drag(items[1].transform.position, new Vector3(10, -31, 0), 0);
		Assert.Equal(ScrollItem.AttachedMode.attached, items[1].GetAttachedMode());
		Assert.NotEqual(-10f, items[1].transform.position.x);
		EngineHost.Run(5);
		Drag(items[1].transform.position, items[1].transform.position + new Vector3(0, 10, 0));
		Assert.Equal(ScrollItem.AttachedMode.returning, items[1].GetAttachedMode());
		Assert.Equal(new Vector3(1.5f, 1.5f, 1), items[1].transform.localScale);
		Assert.Equal(-2, items[1].transform.position.z);
		EngineHost.Run(2);
		AssertAttached(items[1]);
	}

	[Fact]
	public void RespondToClothingItemPlacedShowsItsTypeInTheColourAndHidesForItsGroup()
	{
		RespondToClothingItemPlaced red = null, blue = null, shirt = null;
		Page(() =>
		{
			red = Responder("Red", "Hat");
			blue = Responder("Blue", "Hat");
			shirt = Responder("Shirt", "Top");
		});
		Assert.False(red.gameObject.activeSelf || blue.gameObject.activeSelf || shirt.gameObject.activeSelf);
		Events.instance.Raise(new BlaClothingItemPlacedEvent { type = "Red", group = "Hat", color = Color.red });
		Events.instance.Raise(new BlaClothingItemPlacedEvent { type = "Shirt", group = "Top" });
		Assert.True(red.gameObject.activeSelf && shirt.gameObject.activeSelf && !blue.gameObject.activeSelf);
		Assert.Equal(Color.red, red.harmonyRenderer.color);
		Events.instance.Raise(new BlaClothingItemPlacedEvent { type = "Blue", group = "Hat" });
		Assert.True(blue.gameObject.activeSelf && shirt.gameObject.activeSelf && !red.gameObject.activeSelf);
	}

	static RespondToClothingItemPlaced Responder(string type, string group)
	{
		var r = Make<RespondToClothingItemPlaced>(type, Vector3.zero, typeof(HarmonyRenderer));
		r.type = type;
		r.group = group;
		r.harmonyRenderer = r.GetComponent<HarmonyRenderer>();
		return r;
	}

	[Fact]
	public void BucketTakesAToyReleasedInItOrFallingInWithinFiveSecondsAndLetsItOut()
	{
		GameObject inside = null, fast = null, slow = null;
		Page(() =>
		{
			var enter = Make<BoxCollider2D>("Bucket Mouth", new Vector3(0, -20, 1));
			var exit = Make<BoxCollider2D>("Bucket", new Vector3(0, -24, 1));
			enter.size = new Vector2(40, 4);
			exit.size = new Vector2(44, 12);
			enter.isTrigger = exit.isTrigger = true;
			foreach (float x in new[] { -12f, 0, 12 })
			{
				GameObject go = Draggable("Toy", new Vector3(x, x < 0 ? -20 : 10, 0), typeof(Rigidbody2D), typeof(DragRigidWithMouse), typeof(PlaceInBucket));
				go.GetComponent<Rigidbody2D>().gravityScale = 0;
				go.GetComponent<PlaceInBucket>().bucketEnterVolume = enter;
				go.GetComponent<PlaceInBucket>().bucketExitVolume = exit;
				if (x < 0) inside = go; else if (x == 0) fast = go; else slow = go;
			}
		});
		inside.SetActive(false); inside.SetActive(true);	// as on a page change
		Click(inside);
		Assert.True(inside.transform.position.z == -5.6f && inside.layer == 9);
		// Flung down: the fast one reaches the mouth in 3 s and drops in, the slow one after 10 s and does not.
		Drag(fast.transform.position, fast.transform.position - new Vector3(0, 10, 0), 9, 1);
		Drag(slow.transform.position, slow.transform.position - new Vector3(0, 10, 0), 1, 1);
		EngineHost.Run(3.5f);
		Assert.True(fast.transform.position.z == -5.6f && fast.layer == 9);
		EngineHost.Run(2);
		Assert.True(fast.transform.position.y < -30 && fast.transform.position.z == 0 && fast.layer == 0);
		EngineHost.Run(7);
		Assert.InRange(slow.transform.position.y, -23, -17);
		Assert.True(slow.transform.position.z == 0 && slow.layer == 0);
	}
}

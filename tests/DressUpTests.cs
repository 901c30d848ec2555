using System.Linq;
using UnityEngine;
using Xunit;

public class DressUpTests : PageGameTest
{
	ScrollBar bar;
	ScrollItem[] items = new ScrollItem[3];
	GameObject[] worn = new GameObject[3];
	readonly Vector3 head = new Vector3(0, 20, 0);

	// The dress-up page: a strip of two hats and a top under the figure's head, an area to scroll it by.
	void DressUp()
	{
		Page(() =>
		{
			bar = Scenes.Child("Strip", null, new Vector3(0, -30, 0), typeof(ScrollBar)).GetComponent<ScrollBar>();
			bar.minItemSpacing = 15;
			bar.minBarLength = 60;
			GameObject area = Scenes.Child("Strip Area", null, new Vector3(0, -30, 1), typeof(BoxCollider2D), typeof(ScrollBarArea));
			area.GetComponent<BoxCollider2D>().size = new Vector2(100, 16);
			area.GetComponent<ScrollBarArea>().scrollBar = bar;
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
				var c = go.GetComponent<ClothingItem>();
				c.clothingType = i < 2 ? ClothingType.Hat : ClothingType.Top;
				c.replaceWithSprites = new[] { worn[i].GetComponent<SpriteRenderer>() };
			}
		});
		EngineHost.Step();
	}

	float Alpha(int i) { return items[i].GetComponent<SpriteRenderer>().color.a; }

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
		Assert.Equal(ScrollItem.AttachedMode.attached, items[0].GetAttachedMode());
		Assert.Equal(new Vector3(items[0].offsetScrollBarPosition, -30, 0), items[0].transform.position);

		// Taken off again: shown in full, the worn sprite hidden, back to the strip.
		Drag(head, new Vector3(30, 0, 0));
		Assert.False(worn[1].activeSelf);
		Assert.Equal(1, Alpha(1));
		EngineHost.Run(2);
		Assert.Equal(3, bar.scrollItems.Count);
		Assert.All(items, i => Assert.Equal(ScrollItem.AttachedMode.attached, i.GetAttachedMode()));
	}

	// How far the strip moved in this frame (an item's slot, modulo the spacing of 20); items stay in the 60-unit span, in order.
	float Moved()
	{
		float a = items[0].offsetScrollBarPosition;
		EngineHost.Step();
		var xs = bar.scrollItems.Select(i => i.offsetScrollBarPosition).ToList();
		Assert.True(xs.SequenceEqual(xs.OrderBy(x => x)) && xs[0] >= -30 && xs[2] <= 30, string.Join(",", xs));
		return ((items[0].offsetScrollBarPosition - a) % 20 + 30) % 20 - 10;
	}

	[Fact]
	public void StripSpacingStretchesAndADragScrollsItEndlesslyWithDecayingSpeed()
	{
		DressUp();
		// Three items at the minimum spacing of 15 fall short of 60, so they sit 20 apart.
		Assert.Equal(new[] { -30f, -10f, 10f }, items.Select(i => i.transform.position.x));
		foreach (int dir in new[] { 1, -1 })
		{
			// Dragged at 120 units/s: it goes on at a quarter of that, slowing by 24/s each second: 75 units.
			Drag(new Vector3(0, -30, 0), new Vector3(20 * dir, -30, 0), 0);
			float first = Moved();
			Assert.Equal(0.5f * dir, first, 1);
			// (Wrapping at the back drops what the frame moved past 0, so that way goes a little short.)
			Assert.InRange((first + Enumerable.Range(0, 400).Sum(_ => Moved())) * dir, 74f, 75.5f);
			Assert.Equal(0f, Moved());
		}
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
		Assert.Equal(items[1], bar.scrollItems[1]);
		EngineHost.Run(2);
		Assert.Equal(ScrollItem.AttachedMode.attached, items[1].GetAttachedMode());
		Assert.Equal(new Vector3(1, 1, 1), items[1].transform.localScale);
		Assert.Equal(new Vector3(items[1].offsetScrollBarPosition, -30, 0), items[1].transform.position);
	}

	[Fact]
	public void RespondToClothingItemPlacedShowsItsTypeInTheColourAndHidesForItsGroup()
	{
		GameObject red = null, blue = null, shirt = null;
		Page(() =>
		{
			red = Responder("Red", "Hat");
			blue = Responder("Blue", "Hat");
			shirt = Responder("Shirt", "Top");
		});
		Assert.False(red.activeSelf || blue.activeSelf || shirt.activeSelf);
		Put("Red", "Hat");
		Put("Shirt", "Top");
		Assert.True(red.activeSelf && shirt.activeSelf && !blue.activeSelf);
		Assert.Equal(Color.red, red.GetComponent<HarmonyRenderer>().color);
		Put("Blue", "Hat");
		Assert.True(blue.activeSelf && shirt.activeSelf && !red.activeSelf);
	}

	static GameObject Responder(string type, string group)
	{
		var r = Scenes.Child(type, null, Vector3.zero, typeof(HarmonyRenderer), typeof(RespondToClothingItemPlaced)).GetComponent<RespondToClothingItemPlaced>();
		r.type = type;
		r.group = group;
		r.harmonyRenderer = r.GetComponent<HarmonyRenderer>();
		return r.gameObject;
	}

	static void Put(string type, string group)
	{
		Events.instance.Raise(new BlaClothingItemPlacedEvent { type = type, group = group, color = Color.red });
	}

	[Fact]
	public void BucketTakesAToyReleasedInItOrFallingInWithinFiveSecondsAndLetsItOut()
	{
		GameObject inside = null, fast = null, slow = null;
		Page(() =>
		{
			var enter = Scenes.Child("Bucket Mouth", null, new Vector3(0, -20, 1), typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
			var exit = Scenes.Child("Bucket", null, new Vector3(0, -24, 1), typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
			enter.size = new Vector2(40, 4);
			exit.size = new Vector2(44, 12);
			enter.isTrigger = exit.isTrigger = true;
			inside = Toy("In", new Vector3(-12, -20, 0), enter, exit);
			fast = Toy("Fast", new Vector3(0, 10, 0), enter, exit);
			slow = Toy("Slow", new Vector3(12, 10, 0), enter, exit);
		});
		Click(inside);
		Assert.Equal(new Vector3(-12, -20, -5.6f), inside.transform.position);
		Assert.Equal(9, inside.layer);
		// Flung down: the fast one reaches the mouth in 3 s and drops in, the slow one after 10 s and does not.
		Flick(fast, 10);
		Flick(slow, 2);
		EngineHost.Run(3.5f);
		Assert.Equal(-5.6f, fast.transform.position.z);
		Assert.Equal(9, fast.layer);
		EngineHost.Run(2);
		Assert.True(fast.transform.position.y < -30 && fast.transform.position.z == 0 && fast.layer == 0);
		EngineHost.Run(7);
		Assert.InRange(slow.transform.position.y, -23, -17);
		Assert.True(slow.transform.position.z == 0 && slow.layer == 0);
	}

	static void Flick(GameObject toy, int frames)
	{
		Vector3 p = EngineHost.ScreenPoint(toy.transform.position), q = EngineHost.ScreenPoint(toy.transform.position - new Vector3(0, 10, 0));
		EngineHost.MouseDown(p.x, p.y);
		EngineHost.Step();
		EngineHost.MouseMove(q.x, q.y);
		EngineHost.Step(frames);
		EngineHost.MouseUp();
		EngineHost.Step();
	}

	static GameObject Toy(string name, Vector3 at, Collider2D enter, Collider2D exit)
	{
		GameObject go = Draggable(name, at, typeof(Rigidbody2D), typeof(DragRigidWithMouse), typeof(PlaceInBucket));
		go.GetComponent<Rigidbody2D>().gravityScale = 0;
		go.GetComponent<PlaceInBucket>().bucketEnterVolume = enter;
		go.GetComponent<PlaceInBucket>().bucketExitVolume = exit;
		return go;
	}
}

using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A page game's scene: the book's camera (size 40) and the store on a free page, then the page's part.</summary>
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

	/// <summary>Presses at a world point, moves the pointer to another over ten frames, holds, releases.</summary>
	protected static void Drag(Vector3 from, Vector3 to, int hold = 20)
	{
		Vector3 a = EngineHost.ScreenPoint(from), b = EngineHost.ScreenPoint(to);
		EngineHost.MouseDown(a.x, a.y);
		EngineHost.Step();
		for (int i = 1; i <= 10; i++)
		{
			Vector3 p = Vector3.Lerp(a, b, i / 10f);
			EngineHost.MouseMove(p.x, p.y);
			EngineHost.Step();
		}
		EngineHost.Step(hold);
		EngineHost.MouseUp();
		EngineHost.Step();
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

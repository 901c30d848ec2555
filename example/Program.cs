using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The start: a console host playing Unity's part. It loads the scene named on the command line
/// (default: the book), runs frames and reads typed commands, printing what the scripts log.
/// </summary>
public static class Program
{
	const string Help = "commands: click NAME | drag NAME X Y | gui LABEL | type TEXT | key NAME | wait SECONDS | show | quit";

	public static void Main(string[] args)
	{
		EngineHost.Reset();
		EngineHost.Echo = true;
		Scenes.RegisterAll();
		EngineHost.LoadScene(args.Length > 0 ? args[0] : "Book");
		EngineHost.Step();
		Console.WriteLine(Help);
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2);
			string rest = words.Length > 1 ? words[1] : "";
			switch (words[0])
			{
				case "": break;
				case "click": Click(rest); break;
				case "drag": Drag(rest); break;
				case "gui": Gui(rest); break;
				case "type": EngineHost.TypeText(rest); EngineHost.Step(); break;
				case "key": Key(rest); break;
				case "wait": EngineHost.Run(Number(rest)); break;
				case "show": Show(); break;
				case "quit": return;
				default: Console.WriteLine(Help); break;
			}
		}
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null) Console.WriteLine("no active object named '" + name + "'");
		return go;
	}

	static void Click(string name)
	{
		GameObject go = Find(name);
		if (go == null) return;
		Vector3 p = EngineHost.ScreenPoint(go.transform.position);
		EngineHost.Click(p.x, p.y);
	}

	// Presses on the object, moves the pointer to world point (X, Y) over ten frames, releases.
	static void Drag(string rest)
	{
		// The last two words are X and Y; the rest is the name, which may hold spaces.
		string[] parts = rest.Split(' ');
		if (parts.Length < 3) { Console.WriteLine(Help); return; }
		GameObject go = Find(string.Join(" ", parts, 0, parts.Length - 2));
		if (go == null) return;
		Vector3 from = EngineHost.ScreenPoint(go.transform.position);
		Vector3 to = EngineHost.ScreenPoint(new Vector3(Number(parts[parts.Length - 2]), Number(parts[parts.Length - 1]), go.transform.position.z));
		EngineHost.Drag(from, to);
	}

	// Clicks the IMGUI button or text field drawn last frame with this label or text.
	static void Gui(string label)
	{
		var pattern = new Regex(@"^\w+ '(.*)' at \(([-\d.]+),([-\d.]+),([-\d.]+),([-\d.]+)\)");
		foreach (string drawn in EngineHost.GuiDrawn.ToList())
		{
			Match m = pattern.Match(drawn);
			if (!m.Success || m.Groups[1].Value != label) continue;
			float x = Number(m.Groups[2].Value) + Number(m.Groups[4].Value) / 2, y = Number(m.Groups[3].Value) + Number(m.Groups[5].Value) / 2;
			EngineHost.Click(x, Screen.height - y);
			return;
		}
		Console.WriteLine("no GUI control '" + label + "'");
	}

	static void Key(string name)
	{
		KeyCode key;
		if (!Enum.TryParse(name, true, out key)) { Console.WriteLine("no key '" + name + "'"); return; }
		EngineHost.KeyDown(key);
		EngineHost.Step();
		EngineHost.KeyUp(key);
		EngineHost.Step();
	}

	// What a screen would show: the active objects, where they are, and any text they display.
	static void Show()
	{
		foreach (GameObject go in EngineHost.SceneObjects.Where(g => g.activeInHierarchy))
		{
			Vector3 p = go.transform.position;
			string text = string.Join(" | ", go.GetComponents<Component>().Select(Text).Where(t => !string.IsNullOrEmpty(t)));
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} at ({1:0.##}, {2:0.##}, {3:0.##}){4}", go.name, p.x, p.y, p.z, text.Length > 0 ? ": " + text : ""));
		}
		foreach (string drawn in EngineHost.GuiDrawn) Console.WriteLine("GUI " + drawn);
	}

	static string Text(Component c)
	{
		if (c is CatlikeCoding.TextBox.TextBox) return ((CatlikeCoding.TextBox.TextBox)c).RenderedText;
		if (c is EasyFontTextMesh) return ((EasyFontTextMesh)c).Text;
		if (c is AudioSource && ((AudioSource)c).isPlaying) return string.Format(CultureInfo.InvariantCulture, "playing {0} at {1:0.#} of {2:0.#} s", ((AudioSource)c).clip.name, ((AudioSource)c).time, ((AudioSource)c).clip.length);
		if (c is tk2dUIScrollbar) return string.Format(CultureInfo.InvariantCulture, "value {0:0.##}", ((tk2dUIScrollbar)c).Value);
		return null;
	}
}

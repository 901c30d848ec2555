// Stand-in for Catlike Coding's TextBox plug-in: text with <Style>…</> markup, "rendered" as plain text per style into TextRenderer components; no meshes are built and no lines are broken.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace CatlikeCoding.TextBox {

	public class TextBox : MonoBehaviour {

		public TextStyleCollection styleCollection;
		public float width = 10f;
		public Vector2[] leftContour;
		public string text = "";

		// The text of the last RenderText without its markup, and how many renders there were.
		public string RenderedText { get; private set; }
		public int RenderCount { get; private set; }

		List<TextRenderer> renderers = new List<TextRenderer>();

		// One renderer per style: renderer i draws the characters in styles[i].
		public int TextRendererCount {
			get { EnsureRenderers(); return renderers.Count; }
		}

		public TextRenderer GetTextRenderer(int index)
		{
			EnsureRenderers();
			return renderers[index];
		}

		public void SetText(string text)
		{
			this.text = text;
		}

		// "<Name>" switches to the style called Name until the matching "</>"; other tags stay text.
		public void RenderText()
		{
			EnsureRenderers();
			TextStyle[] styles = Styles;
			StringBuilder plain = new StringBuilder();
			StringBuilder[] parts = new StringBuilder[renderers.Count];
			for (int i = 0; i < parts.Length; i++)
				parts[i] = new StringBuilder();
			Stack<int> outer = new Stack<int>();
			int style = 0;
			string source = text ?? "";
			for (int i = 0; i < source.Length; i++) {
				int close = source[i] == '<' ? source.IndexOf('>', i) : -1;
				if (close > i) {
					string tag = source.Substring(i + 1, close - i - 1);
					int named = System.Array.FindIndex(styles, s => s != null && s.name == tag);
					if (tag == "/" || named >= 0) {
						if (named >= 0) {
							outer.Push(style);
							style = named;
						} else if (outer.Count > 0) {
							style = outer.Pop();
						}
						i = close;
						continue;
					}
				}
				plain.Append(source[i]);
				parts[style].Append(source[i]);
			}
			for (int i = 0; i < renderers.Count; i++) {
				renderers[i].text = parts[i].ToString();
				renderers[i].color = i < styles.Length && styles[i] != null ? styles[i].color : Color.white;
			}
			RenderedText = plain.ToString();
			RenderCount++;
		}

		TextStyle[] Styles {
			get { return styleCollection != null && styleCollection.styles != null ? styleCollection.styles : new TextStyle[0]; }
		}

		// Style 0 draws on this object (so this box's renderer is the body text's); further styles on child objects.
		void EnsureRenderers()
		{
			int count = Mathf.Max(1, Styles.Length);
			while (renderers.Count < count) {
				GameObject host = gameObject;
				if (renderers.Count > 0) {
					host = new GameObject(name + " style " + renderers.Count);
					host.transform.parent = transform;
					host.transform.localPosition = Vector3.zero;
					host.transform.localRotation = Quaternion.identity;
					host.transform.localScale = Vector3.one;
				}
				TextRenderer existing = host.GetComponent<TextRenderer>();
				renderers.Add(existing != null ? existing : host.AddComponent<TextRenderer>());
			}
		}
	}

	// One style's share of a TextBox's text, with the colour it is drawn in; its renderer's material carries the rest (e.g. _OutlineColor).
	[RequireComponent(typeof(MeshRenderer))]
	public class TextRenderer : MonoBehaviour {
		public string text = "";
		public Color color = Color.white;
	}

	public class TextStyleCollection : ScriptableObject {
		public TextStyle[] styles = new TextStyle[0];
	}

	[System.Serializable]
	public class TextStyle {
		public string name = "";
		public Color color = Color.white;
		public TextFont font;
	}

	public class TextFont : ScriptableObject {
		// advances[i] is the advance of characters[i]; other characters advance by defaultAdvance.
		public string characters = "";
		public float[] advances = new float[0];
		public float defaultAdvance = 1f;

		public TextGlyph this[char c] {
			get {
				int i = characters.IndexOf(c);
				return new TextGlyph { advance = i >= 0 && i < advances.Length ? advances[i] : defaultAdvance };
			}
		}
	}

	public class TextGlyph {
		public float advance;
	}
}

using UnityEngine;
using CatlikeCoding.TextBox;

/// <summary>
/// Sets and re-renders the text of the TextBox on this object.
/// </summary>
public class TextboxLink : MonoBehaviour {

	public void SetText (string text) {
		TextBox textBox = GetComponent<TextBox> ();
		textBox.SetText (text);
		textBox.RenderText ();
	}
}

// Stand-in for EasyFont's EasyFontTextMesh: keeps the text it shows; no mesh is built.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour {
	public string Text { get; set; }
}
